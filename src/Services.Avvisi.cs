/*
 * Serves the alert endpoints: reading the current user's alerts, marking them read, postponing
 * one, recording which were shown, and reading or saving the alert thresholds. Each endpoint first
 * resolves the session user through utenteAvvisi, and a UserLevel of 100 or more counts as
 * administrator, which unlocks the types in _avvisiAmministratori and the AI credit alert. Alerts
 * are computed by the database from the saved thresholds and cached in static fields guarded by
 * _bloccoAvvisi, which all requests share. avvisiConCredito adds the credit alert on top of that
 * cache, and avvisiUtente merges the result with each user's stored state. Saving thresholds
 * clears the cache so the next read recomputes.
 */
using Common.Helper;
using Common.Service.ServiceModel.Avvisi;
using DbManager;
using DbManager.Interfaces;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using Common.GlobalProperties;
using Common.Helper.Extention;
using Common.Model;
using ServiceStack.Auth;

namespace Server.FenvoRia
{
    public partial class Services
    {
        public GetAvvisiResponse Any(GetAvvisiRequest request)
        {
            var utente = utenteAvvisi();
            if (utente == null)
                return new GetAvvisiResponse { Result = false, Problema = "Utente non riconosciuto: rientrare nel programma." };
            try
            {
                DbManager.DbManager.Instance(out IDbAvvisi db);
                var soglie = db.GetImpostazioniAvvisi();
                // The user state is read only when thresholds exist. Missing thresholds or missing
                // state both give an inactive response with an empty list rather than an error.
                var stato = soglie == null ? null : db.GetStatoAvvisi(utente.ID);
                var amministratore = utente.UserLevel >= 100;
                if (stato == null || !avvisiAttivi(soglie, amministratore))
                    return new GetAvvisiResponse { Attivi = false, Avvisi = new AvvisoModel[0], Calcolati = DateTime.Now };
                // Aggiorna shortens how old a cached computation may be (see avvisiCalcolati).
                // Accesso makes critical alerts show again regardless of when they were last
                // shown.
                var tutti = avvisiConCredito(db, soglie, amministratore, request?.Aggiorna ?? false, out var calcolati);
                return new GetAvvisiResponse
                {
                    Attivi = true,
                    Calcolati = calcolati,
                    Avvisi = avvisiUtente(tutti, stato, amministratore, soglie.RipetiCriticiOre, request?.Accesso ?? false, DateTime.Now)
                };
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetAvvisiResponse(ex) { Problema = "avvisi non calcolati: " + ex.GetBaseException().Message };
            }
        }

        public AvvisiResponse Any(SegnaAvvisiLettiRequest request)
        {
            var utente = utenteAvvisi();
            if (utente == null)
                return new AvvisiResponse { Result = false, Problema = "Utente non riconosciuto: rientrare nel programma." };
            try
            {
                DbManager.DbManager.Instance(out IDbAvvisi db);
                var soglie = db.GetImpostazioniAvvisi();
                if (soglie == null)
                    return new AvvisiResponse { Result = false, Problema = AvvisiDaAggiornare };
                var amministratore = utente.UserLevel >= 100;
                var chiesti = new HashSet<TipoAvviso>(request?.Tipi ?? new TipoAvviso[0]);
                // Case ids come from the same cached computation the user was shown, so what is
                // stored as read matches what was displayed. Non-administrators cannot mark
                // admin-only types, and GroupBy with First keeps one entry per type. Example: Tipi
                // [A, A, B] becomes the set {A, B}; if the computation has no B, only A's cases
                // are sent.
                var casi = avvisiConCredito(db, soglie, amministratore, false, out _)
                    .Where(w => chiesti.Contains(w.Tipo) && (amministratore || !_avvisiAmministratori.Contains(w.Tipo)))
                    .GroupBy(g => g.Tipo)
                    .ToDictionary(k => k.Key, v => v.First().Casi ?? new long[0]);
                // When no requested type is present, nothing is written and the call still
                // succeeds.
                if (casi.Count > 0 && !db.AvvisiLetti(utente.ID, casi, DateTime.Now))
                    return new AvvisiResponse { Result = false, Problema = "Per segnare gli avvisi come letti va eseguito l'aggiornamento del database (2026-10-27, 003)." };
                return new AvvisiResponse();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AvvisiResponse(ex) { Problema = "avvisi non segnati come letti: " + ex.GetBaseException().Message };
            }
        }

        public AvvisiResponse Any(RimandaAvvisoRequest request)
        {
            var utente = utenteAvvisi();
            if (utente == null || request == null)
                return new AvvisiResponse { Result = false, Problema = "Utente non riconosciuto: rientrare nel programma." };
            try
            {
                DbManager.DbManager.Instance(out IDbAvvisi db);
                // FinoADomani postpones until midnight at the start of tomorrow, otherwise for one
                // hour. Example: at 15:20 the result is 16:20, or 00:00 of the next day when
                // FinoADomani is set. avvisiUtente stops treating the alert as postponed once this
                // time has passed.
                var fino = request.FinoADomani ? DateTime.Today.AddDays(1) : DateTime.Now.AddHours(1);
                if (!db.RimandaAvviso(utente.ID, request.Tipo, fino))
                    return new AvvisiResponse { Result = false, Problema = AvvisiDaAggiornare };
                return new AvvisiResponse();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AvvisiResponse(ex) { Problema = "avviso non rimandato: " + ex.GetBaseException().Message };
            }
        }

        public AvvisiResponse Any(AvvisiMostratiRequest request)
        {
            var utente = utenteAvvisi();
            if (utente == null)
                return new AvvisiResponse { Result = false, Problema = "Utente non riconosciuto: rientrare nel programma." };
            try
            {
                DbManager.DbManager.Instance(out IDbAvvisi db);
                // The stored show time is what avvisoDaMostrare later compares against to decide
                // whether an alert pops up again.
                if (!db.AvvisiMostrati(utente.ID, request?.Tipi ?? new TipoAvviso[0], DateTime.Now))
                    return new AvvisiResponse { Result = false, Problema = AvvisiDaAggiornare };
                return new AvvisiResponse();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AvvisiResponse(ex) { Problema = "avvisi non segnati: " + ex.GetBaseException().Message };
            }
        }

        public ImpostazioniAvvisiResponse Any(GetImpostazioniAvvisiRequest request)
        {
            if (utenteAvvisi() == null)
                return new ImpostazioniAvvisiResponse { Result = false, Problema = "Utente non riconosciuto: rientrare nel programma." };
            try
            {
                DbManager.DbManager.Instance(out IDbAvvisi db);
                // Any recognized user may read the thresholds. When none are saved, an empty model
                // is returned with Disponibili false, so callers can tell "not configured" apart
                // from an error.
                var impostazioni = db.GetImpostazioniAvvisi();
                return new ImpostazioniAvvisiResponse
                {
                    Impostazioni = impostazioni ?? new ImpostazioniAvvisiModel(),
                    Disponibili = impostazioni != null
                };
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new ImpostazioniAvvisiResponse(ex) { Problema = "impostazioni degli avvisi non lette: " + ex.GetBaseException().Message };
            }
        }

        public ImpostazioniAvvisiResponse Any(SalvaImpostazioniAvvisiRequest request)
        {
            var utente = utenteAvvisi();
            if (utente == null || utente.UserLevel < 100)
                return new ImpostazioniAvvisiResponse { Result = false, Problema = "Le soglie degli avvisi le cambia solo un amministratore." };
            if (request?.Impostazioni == null)
                return new ImpostazioniAvvisiResponse { Result = false, Problema = "Impostazioni mancanti." };
            try
            {
                DbManager.DbManager.Instance(out IDbAvvisi db);
                if (!db.SalvaImpostazioniAvvisi(request.Impostazioni))
                    return new ImpostazioniAvvisiResponse { Result = false, Problema = AvvisiDaAggiornare };
                // Clearing the cache under the shared lock forces the next read to recompute, even
                // for threshold fields that the cache key in avvisiCalcolati does not include.
                lock (_bloccoAvvisi)
                {
                    _avvisiCalcolati = null;
                }
                // The thresholds are read back after saving, so the response shows the stored
                // values rather than the request's copy.
                var salvate = db.GetImpostazioniAvvisi();
                return new ImpostazioniAvvisiResponse { Impostazioni = salvate, Disponibili = salvate != null };
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new ImpostazioniAvvisiResponse(ex) { Problema = "impostazioni degli avvisi non salvate: " + ex.GetBaseException().Message };
            }
        }

        /// <summary>
        /// Gli avvisi visibili all'utente, con cio' che lui ne ha gia' fatto: rimandati, letti, da mostrare.
        /// </summary>
        private static AvvisoModel[] avvisiUtente(IEnumerable<AvvisoModel> tutti, Dictionary<string, StatoAvvisoUtente> stato, bool amministratore, int? ripetiOre, bool accesso, DateTime adesso)
        {
            // Each alert is copied so that the per-user flags set below never touch the instances
            // held in the shared cache.
            var avvisi = new List<AvvisoModel>();
            foreach (var avviso in tutti)
            {
                if (!amministratore && _avvisiAmministratori.Contains(avviso.Tipo))
                    continue;
                // User state is keyed by the enum name as a string. A type with no entry leaves
                // statoUtente null, which reads as not postponed, not read and never shown.
                stato.TryGetValue(avviso.Tipo.ToString(), out var statoUtente);
                var copia = new AvvisoModel
                {
                    Tipo = avviso.Tipo,
                    Livello = avviso.Livello,
                    Numero = avviso.Numero,
                    Importo = avviso.Importo,
                    Giorni = avviso.Giorni,
                    Data = avviso.Data,
                    Esempio = avviso.Esempio,
                    ElencoDal = avviso.ElencoDal,
                    ElencoAl = avviso.ElencoAl,
                    Promozioni = avviso.Promozioni,
                    Articoli = avviso.Articoli
                };
                copia.RimandatoFino = statoUtente != null && statoUtente.RimandatoFino > adesso ? statoUtente.RimandatoFino : null;
                // An alert is read only when every current case id is among the ids the user
                // marked. Example: Casi [5, 7] with Letti {5} gives false, so a new case makes the
                // alert unread again. An alert with an empty Casi counts as read as soon as Letti
                // exists.
                copia.Letto = statoUtente?.Letti != null && avviso.Casi != null && avviso.Casi.All(statoUtente.Letti.Contains);
                copia.DaMostrare = !copia.RimandatoFino.HasValue && !copia.Letto
                    && avvisoDaMostrare(copia.Livello, statoUtente?.Mostrato, ripetiOre, accesso, adesso);
                avvisi.Add(copia);
            }
            // Alerts are ordered by descending Livello, so ordering follows the enum's numeric
            // values, and then by Tipo.
            return avvisi.OrderByDescending(o => o.Livello).ThenBy(o => o.Tipo).ToArray();
        }

        private static List<AvvisoModel> avvisiConCredito(IDbAvvisi db, ImpostazioniAvvisiModel soglie, bool amministratore, bool aggiorna, out DateTime calcolati)
        {
            // The list is a new one, so adding the credit alert does not alter the cached array.
            var avvisi = avvisiCalcolati(db, soglie, aggiorna, out calcolati).ToList();
            if (amministratore && soglie.CreditoIaSotto.HasValue)
            {
                // The credit alert is added only for administrators with a threshold set. Example:
                // credit 12.734 below a threshold of 20 gives Importo 12.73 and Casi [12]. Once
                // marked read, it stays read while the floor is 12 and becomes unread when the
                // credit drops to 11.x.
                var credito = creditoAvvisi();
                if (credito.HasValue && credito.Value < soglie.CreditoIaSotto.Value)
                {
                    avvisi.Add(new AvvisoModel
                    {
                        Tipo = TipoAvviso.SaldoIaBasso,
                        Livello = LivelloAvviso.Informativo,
                        Numero = 1,
                        Importo = Math.Round(credito.Value, 2),
                        Casi = new[] { (long)Math.Floor(credito.Value) }
                    });
                }
            }
            return avvisi;
        }

        private static bool avvisiAttivi(ImpostazioniAvvisiModel s, bool amministratore)
        {
            if (s == null)
                return false;
            // Because && binds tighter than ||, the payment and credit thresholds activate alerts
            // only for administrators, while the other four activate them for everyone.
            return s.LottiCritici.HasValue || s.LottiImportanti.HasValue || s.Scaduti.HasValue || s.Promo.HasValue
                || amministratore && (s.Pagamenti.HasValue || s.CreditoIaSotto.HasValue);
        }

        private static bool avvisoDaMostrare(LivelloAvviso livello, DateTime? mostrato, int? ripetiOre, bool accesso, DateTime adesso)
        {
            // Important alerts pop up at most once per calendar day.
            if (livello == LivelloAvviso.Importante)
                return !mostrato.HasValue || mostrato.Value.Date < adesso.Date;
            if (livello == LivelloAvviso.Critico)
            {
                // Critical alerts always pop up at access or when never shown. Without ripetiOre
                // they pop up once per day; otherwise they pop up again after that many hours.
                // Example: ripetiOre 4 and shown at 09:00 gives false at 12:30 and true at 13:00.
                if (accesso || !mostrato.HasValue)
                    return true;
                if (!ripetiOre.HasValue)
                    return mostrato.Value.Date < adesso.Date;
                return adesso - mostrato.Value >= TimeSpan.FromHours(ripetiOre.Value);
            }
            // Other levels, such as the informational credit alert, are listed but never flagged
            // to pop up.
            return false;
        }

        private static AvvisoModel[] avvisiCalcolati(IDbAvvisi db, ImpostazioniAvvisiModel soglie, bool aggiorna, out DateTime quando)
        {
            // The cache key joins the thresholds that feed the database computation. Null values
            // become empty segments, so "||5|||" differs from "5||||".
            var chiave = string.Join("|", new object[] { soglie.LottiCritici, soglie.LottiImportanti, soglie.Scaduti, soglie.Pagamenti, soglie.Promo });
            lock (_bloccoAvvisi)
            {
                var eta = DateTime.Now - _avvisiQuando;
                // A cached result is reused only if it was computed with the same key, computed
                // today, and is younger than the limit. Aggiorna applies the seconds limit instead
                // of the minutes one, and the date check makes the first call after midnight
                // recompute.
                var valida = _avvisiCalcolati != null
                    && _avvisiSoglie == chiave
                    && _avvisiQuando.Date == DateTime.Today
                    && eta < (aggiorna ? TimeSpan.FromSeconds(SecondiAggiornaAvvisi) : TimeSpan.FromMinutes(MinutiCalcoloAvvisi));
                if (!valida)
                {
                    // A null result is stored as an empty array, so the cache stays valid and the
                    // database is not queried on every call.
                    _avvisiCalcolati = db.CalcolaAvvisi(soglie, DateTime.Now) ?? new AvvisoModel[0];
                    _avvisiQuando = DateTime.Now;
                    _avvisiSoglie = chiave;
                }
                quando = _avvisiQuando;
                // The cached array is shared across requests, so callers copy it (ToList, or
                // field-by-field copies) before changing anything.
                return _avvisiCalcolati;
            }
        }

        private static double? creditoAvvisi()
        {
            lock (_bloccoAvvisi)
            {
                // The credit is cached for MinutiCreditoAvvisi minutes.
                if (DateTime.Now - _creditoAvvisiQuando < TimeSpan.FromMinutes(MinutiCreditoAvvisi))
                    return _creditoAvvisi;
                // The timestamp is set before the remote call, so concurrent callers in that
                // window get the previous value instead of starting a second request. The call
                // itself runs outside the lock and does not block other alert requests.
                _creditoAvvisiQuando = DateTime.Now;
            }
            double? credito = null;
            try
            {
                if (string.IsNullOrWhiteSpace(GlobalServerProperty.Instance().ActivationKey))
                    return null;
                var esito = LettureIaHttps.Saldo(GlobalServerProperty.Instance().ActivationKey, Environment.MachineName);
                // The credit counts only when the key is found and enabled; otherwise null is
                // cached and no credit alert appears.
                if (esito != null && esito.Trovata && esito.Abilitata)
                    credito = esito.Saldo;
            }
            catch (Exception ex)
            {
                // A failed call is logged and null is cached for the whole window.
                Logger.Error(ex);
            }
            lock (_bloccoAvvisi)
            {
                _creditoAvvisi = credito;
            }
            return credito;
        }

        /// <summary>
        /// The name comes from UserName, or else from UserAuthName decoded from Base64, falling
        /// back to the raw value if decoding throws. Any error yields null, which the endpoints
        /// report as an unrecognized user.
        /// </summary>
        private UserModel utenteAvvisi()
        {
            try
            {
                var session = GetSession(false);
                if (session == null || !session.IsAuthenticated)
                    return null;
                var nome = session.UserName;
                if (string.IsNullOrWhiteSpace(nome) && !string.IsNullOrWhiteSpace(session.UserAuthName))
                {
                    try { nome = session.UserAuthName.Base64Decode(); }
                    catch { nome = session.UserAuthName; }
                }
                if (string.IsNullOrWhiteSpace(nome))
                    return null;
                DbManager.DbManager.Instance(out IDbLogin db);
                return db.GetUser(nome.Trim());
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return null;
            }
        }
    }
}

/*
 * Keeps the alert thresholds as one stored row and each user's alert state as one row per alert
 * type, and computes the current alerts from lots, unpaid payments and promotions. The methods
 * that mark alerts read, postponed or shown all go through aggiorna, which finds or creates the
 * user's row for each type, applies a change to it and saves once. CalcolaAvvisi asks lotti or
 * avviso for one AvvisoModel per threshold that is set. avviso returns null when there are no
 * cases, and those nulls are dropped at the end. Day ranges are inclusive of their last day: the
 * code turns that day into the start of the next day and compares with "<".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Model;
using Common.Service.ServiceModel.Avvisi;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    public class DbAvvisi : IDbAvvisi
    {
        /// <summary>
        /// Returns the row with the lowest ID, or null when no thresholds have been saved yet.
        /// </summary>
        public ImpostazioniAvvisiModel GetImpostazioniAvvisi() => EntityStore.List<ImpostazioniAvvisiModel>(q => q.OrderBy(o => o.ID)).FirstOrDefault();

        /// <summary>
        /// The thresholds are one row: saving replaces it.
        /// </summary>
        public bool SalvaImpostazioniAvvisi(ImpostazioniAvvisiModel model)
        {
            // Reusing the stored row's ID makes the save replace that row; with no stored row the
            // ID is 0.
            model.ID = GetImpostazioniAvvisi()?.ID ?? 0;
            EntityStore.AddOrUpdate(model);
            return true;
        }

        /// <summary>
        /// The dictionary is keyed by Tipo, the enum name that aggiorna stores. ToDictionary throws
        /// if a user has two rows of the same type, so the store relies on aggiorna reusing an
        /// existing row rather than adding a new one.
        /// </summary>
        public Dictionary<string, StatoAvvisoUtente> GetStatoAvvisi(long userId)
            => EntityStore.List<StatoAvvisoUtente>(q => q.Where(w => w.UserId == userId)).ToDictionary(k => k.Tipo);

        /// <summary>
        /// The cases read now replace those read before.
        /// </summary>
        public bool AvvisiLetti(long userId, Dictionary<TipoAvviso, long[]> casi, DateTime adesso)
            => aggiorna(userId, casi.Keys, (s, t) => s.Letti = casi[t]);

        /// <summary>
        /// Only RimandatoFino changes; what was read or shown stays as it was.
        /// </summary>
        public bool RimandaAvviso(long userId, TipoAvviso tipo, DateTime fino)
            => aggiorna(userId, new[] { tipo }, (s, t) => s.RimandatoFino = fino);

        /// <summary>
        /// Every listed type is stamped with the same moment.
        /// </summary>
        public bool AvvisiMostrati(long userId, TipoAvviso[] tipi, DateTime adesso)
            => aggiorna(userId, tipi, (s, t) => s.Mostrato = adesso);

        /// <summary>
        /// Applies cambia to the user's state row for each type, creating missing rows, and saves
        /// all of them in one SaveChanges.
        /// </summary>
        private static bool aggiorna(long userId, IEnumerable<TipoAvviso> tipi, Action<StatoAvvisoUtente, TipoAvviso> cambia)
        {
            using var db = new DatabaseEntities(false);
            // Distinct is needed because the lookup below queries the database, which does not see
            // a row added earlier in this loop and still unsaved; a repeated type would otherwise
            // add a second row.
            foreach (var tipo in tipi.Distinct())
            {
                // The type is stored by its enum name, the string that GetStatoAvvisi keys on.
                var nome = tipo.ToString();
                var stato = db.StatiAvvisi.FirstOrDefault(f => f.UserId == userId && f.Tipo == nome);
                if (stato == null)
                    db.StatiAvvisi.Add(stato = new StatoAvvisoUtente { UserId = userId, Tipo = nome });
                cambia(stato, tipo);
            }
            db.SaveChanges();
            return true;
        }

        /// <summary>
        /// One alert for each type whose threshold is set and that has cases: lots (with quantity) expired in the last days,
        /// expiring within the critical days and then within the important ones; unpaid payments due by the days set (overdue
        /// included); active promotions ending within the days set.
        /// </summary>
        public AvvisoModel[] CalcolaAvvisi(ImpostazioniAvvisiModel soglie, DateTime adesso)
        {
            using var db = new DatabaseEntities(true);
            // Ranges are built from the start of today, so the time of day in adesso does not
            // shift them.
            var oggi = adesso.Date;
            var avvisi = new List<AvvisoModel>();
            // Expired lots run from Scaduti days ago through yesterday. For example, with Scaduti
            // 7 on day 10 the range is day 3 to day 9.
            if (soglie.Scaduti.HasValue)
                avvisi.Add(lotti(db, TipoAvviso.LottiScaduti, LivelloAvviso.Critico, soglie.Scaduti, oggi.AddDays(-soglie.Scaduti.Value), oggi.AddDays(-1)));
            if (soglie.LottiCritici.HasValue)
                avvisi.Add(lotti(db, TipoAvviso.LottiCritici, LivelloAvviso.Critico, soglie.LottiCritici, oggi, oggi.AddDays(soglie.LottiCritici.Value)));
            // The important range starts the day after the critical one, so no lot is counted in
            // both. With no critical threshold, (-1) + 1 = 0 and it starts today. With critical 3
            // and important 10 it covers days 4 to 10 from today.
            if (soglie.LottiImportanti.HasValue)
                avvisi.Add(lotti(db, TipoAvviso.LottiImportanti, LivelloAvviso.Importante, soglie.LottiImportanti, oggi.AddDays((soglie.LottiCritici ?? -1) + 1), oggi.AddDays(soglie.LottiImportanti.Value)));
            if (soglie.Pagamenti.HasValue)
            {
                // This is the exclusive bound, the day after the last one. There is no lower
                // bound, so overdue unpaid payments are included.
                var fine = oggi.AddDays(soglie.Pagamenti.Value + 1);
                var pagamenti = db.Payments.Where(w => !w.Confirmed && w.DueDate < fine).OrderBy(o => o.DueDate).ToArray();
                // The payments are sorted by due date, so the first due date becomes both the
                // alert's Data and the start of its listed range.
                avvisi.Add(avviso(TipoAvviso.PagamentiInScadenza, LivelloAvviso.Importante, soglie.Pagamenti, pagamenti.FirstOrDefault()?.DueDate, oggi.AddDays(soglie.Pagamenti.Value),
                    pagamenti.Select(p => (p.ID, p.DueDate, (double?)p.Amount, $"{p.Description}: {p.Amount:0.00} euro, scadenza {p.DueDate:dd/MM/yyyy}"))));
            }
            if (soglie.Promo.HasValue)
            {
                var fine = oggi.AddDays(soglie.Promo.Value + 1);
                // Only active promotions that have not already ended and that end within Promo
                // days; ordered so the soonest end is the example.
                var promo = db.SellPromo.Where(w => w.Active && w.EndDate >= oggi && w.EndDate < fine).OrderBy(o => o.EndDate).ToArray();
                // A promotion with null Items counts as having none. Each item ID is kept once,
                // and the IDs are then turned into item descriptions for Articoli.
                var articoli = promo.SelectMany(p => p.Items ?? new List<SellPromoItemModel>()).Select(s => s.ItemId).Distinct().ToArray();
                avvisi.Add(avviso(TipoAvviso.PromoInScadenza, LivelloAvviso.Informativo, soglie.Promo, oggi, oggi.AddDays(soglie.Promo.Value),
                    promo.Select(p => (p.ID, p.EndDate.Value, (double?)null, $"{p.Description}: fine {p.EndDate:dd/MM/yyyy}")),
                    db.Items.Where(w => articoli.Contains(w.ID)).Select(s => s.Description).ToArray(), promo.Select(s => s.Description).ToArray()));
            }
            // Drops the null alerts that avviso returns for types with no cases.
            return avvisi.Where(w => w != null).ToArray();
        }

        /// <summary>
        /// Lists the lots that expire between dal and al (both whole days included) and still have
        /// a positive quantity, sorted by expiry date so the soonest one is the example.
        /// </summary>
        private static AvvisoModel lotti(DatabaseEntities db, TipoAvviso tipo, LivelloAvviso livello, int? giorni, DateTime dal, DateTime al)
        {
            // Turns the inclusive last day into an exclusive bound, so lots expiring at any time
            // on day al are counted.
            var fine = al.AddDays(1);
            // Lots with no expiration date fail both comparisons and are left out. The quantity
            // check runs in memory after AsEnumerable.
            var casi = db.ItemsLots.Where(w => w.ExpirationDate >= dal && w.ExpirationDate < fine)
                .Join(db.Items, l => l.ItemId, i => i.ID, (l, i) => new { l.ID, l.Lot, l.Quantity, Data = l.ExpirationDate.Value, i.Description })
                .AsEnumerable().Where(w => w.Quantity > 0).OrderBy(o => o.Data).ToArray();
            // Each item description appears once in Articoli, even when the item has several lots.
            return avviso(tipo, livello, giorni, dal, al, casi.Select(c => (c.ID, c.Data, (double?)null, $"{c.Description}, lotto {c.Lot}: scadenza {c.Data:dd/MM/yyyy}")),
                casi.Select(s => s.Description).Distinct().ToArray());
        }

        /// <summary>
        /// The cases are read once. The first case supplies Data and Esempio, so callers pass them
        /// already sorted. Importo is the rounded sum only when the first case has an amount:
        /// payments carry one, lots and promotions pass null.
        /// </summary>
        private static AvvisoModel avviso(TipoAvviso tipo, LivelloAvviso livello, int? giorni, DateTime? dal, DateTime al, IEnumerable<(long id, DateTime data, double? importo, string testo)> casi, string[] articoli = null, string[] promozioni = null)
        {
            var elenco = casi.ToArray();
            // A type with no cases gives no alert.
            if (elenco.Length == 0)
                return null;
            return new AvvisoModel
            {
                Tipo = tipo,
                Livello = livello,
                Numero = elenco.Length,
                Importo = elenco[0].importo.HasValue ? Math.Round(elenco.Sum(s => s.importo.Value), 2) : null,
                Giorni = giorni,
                Data = elenco[0].data,
                Esempio = elenco[0].testo,
                ElencoDal = dal,
                ElencoAl = al,
                Articoli = articoli,
                Promozioni = promozioni,
                Casi = elenco.Select(s => s.id).ToArray()
            };
        }
    }
}

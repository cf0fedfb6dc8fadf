/*
 * Serves statistics queries, AI document reading, the reading-credit balance and the AI assistant,
 * calling a remote service with the server's activation key and machine name. A document read is
 * validated, sent, timed and then logged to the database whatever its outcome. An assistant
 * question runs through a multi-step loop in agenteIa. Each step sends the growing message list to
 * the remote service and runs any tools it asks for locally: charts, files, manual sections or
 * database analyses. If the agent endpoint answers 404 on its first step, a single-shot question
 * call is used instead. The question is then logged and the response archived.
 */
using Common.GlobalProperties;
using Common.Helper;
using Common.Service.ServiceModel.AdvancedStatistic;
using Common.Service.ServiceModel.Avvisi;
using Common.Service.ServiceModel.Customers;
using Common.Service.ServiceModel.LettureIa;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;
using StandardHelper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Timers;


namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {

        /// <summary>
        /// Limits for document reading. The byte limit is the "20 MB" named in the refusal message.
        /// </summary>
        private const int MaxPagineIa = 10;
        /// <summary>
        /// Equals 20,971,520 bytes. It is compared with the summed length of all page images, not
        /// with each page, so ten pages of 2,100,000 bytes together are refused.
        /// </summary>
        private const long MaxByteIa = 20L * 1024 * 1024;
        private const int MaxDomandaIa = 2000;
        private const int MaxTurniIa = 10;
        private const int MaxStoricoIa = 30000;
        /// <summary>
        /// Bounds the agent loop to steps 1 through 6. The sixth request is flagged UltimoPasso,
        /// and if that step still asks for tools the question ends without an answer.
        /// </summary>
        private const int MaxPassiIa = 6;
        /// <summary>
        /// Cap on a single tool result's text sent back to the model. A 30,000-character result
        /// keeps its first 25,000 characters plus a truncation note.
        /// </summary>
        private const int MaxRisultatoIa = 25000;
        /// <summary>
        /// Running total of result text across every step of one question, counted in agenteIa
        /// through the totali variable.
        /// </summary>
        private const int MaxRisultatiIa = 300000;

        /// <summary>
        /// These two tool names are handled in-process by graficoIa and fileIa instead of going
        /// through the strumento delegate.
        /// </summary>
        private const string StrumentoGraficoIa = "grafico";
        private const string StrumentoFileIa = "crea_file";
        /// <summary>
        /// Returned as the tool's error text whenever the tool input cannot be deserialized into
        /// ParametriAnalisiIa.
        /// </summary>
        private const string ParametriNonValidiIa = "Parametri non validi: date come testo AAAA-MM-GG, numeri interi, elenchi di testi.";

        private const int MaxGraficiIa = 4;
        private const int MaxFileIa = 3;
        private const int MaxColonneGraficoIa = 4;
        private const int MaxPuntiGraficoIa = 60;
        private const int PuntiGraficoIa = 30;
        private const int MaxFetteIa = 8;
        private const int MaxTestoFileIa = 100000;
        private const int MaxTitoloGraficoIa = 120;
        private const int MaxDettagliIa = 50;

        private static readonly string[] _strumentiDatiIa = new string[]
            {
               "cerca_rubrica","conta_clienti","conta_articoli_catalogo","conta_fornitori","cerca_articoli",
               "ordini_periodo","conta_ordini","articoli_per_cliente","clienti_per_articolo",
               "vendite_per_categoria","vendite_per_articolo","vedi_ordine","corrieri_ordini","corrieri_vendite","vendite_per_corriere",
               "fatture_clienti","fatture_fornitori","arrivi","consumi","consumi_per_prodotto","costi_materie_prime",
               "documenti_fornitori","dichiarazioni_intento","riepilogo_clienti","anagrafica_cliente","articolo","scadenze",
               "scadenze_ordini","tempi","stampe_operatori","stampe_reparti","ordini_forzati"
            };
        private const string StrumentoOrdineIa = "proposta_ordine";
        private const string StrumentoPromozioneIa = "proposta_promozione";
        private const string CartellaArchivioIa = "AssistenteIA\\Archive";

        private const int MinutiCalcoloAvvisi = 4;
        private const int SecondiAggiornaAvvisi = 30;
        private const int MinutiCreditoAvvisi = 30;
        private static readonly object _bloccoAvvisi = new();
        private static AvvisoModel[] _avvisiCalcolati;
        private static DateTime _avvisiQuando;
        private static string _avvisiSoglie;
        private static double? _creditoAvvisi;
        private static DateTime _creditoAvvisiQuando;
        private static readonly TipoAvviso[] _avvisiAmministratori = { TipoAvviso.CreditoFatture, TipoAvviso.FattureEmesse, TipoAvviso.StatisticheDaCalcolare, TipoAvviso.BackupDatabase, TipoAvviso.Aggiornamenti, TipoAvviso.FrasiRigatexti };
        private const string AvvisiDaAggiornare = "Nel database del gestionale mancano le impostazioni degli avvisi: va eseguito l'aggiornamento del database.";

        private static readonly ConcurrentDictionary<long, object> _orderLocks = new ConcurrentDictionary<long, object>();
        private static readonly object _offlineOpenLock = new object();
        private const string BisSuffix = "Bis";
        private const int MaxBisTables = 50;
        private const string HalfPrefix = "1/2 ";
        private static ConcurrentDictionary<string, SubscriptionInfo> _subscriptions = new ConcurrentDictionary<string, SubscriptionInfo>();
        private static bool _isBusy;

        /// <summary>
        /// Failures never surface as exceptions here. They are logged and passed to the response
        /// through its exception-taking constructor, and the statistics are materialized into an
        /// array before the response is built.
        /// </summary>
        public GetAdvancedStatisticResponse Any(GetAdvancedStatisticRequest request)
        {
            try
            {
                IDbAdvancedStatistics dbmanager;
                // The out parameter's interface type selects which access object the manager hands
                // back.
                DbManager.DbManager.Instance(out dbmanager);
                return new GetAdvancedStatisticResponse(dbmanager.GetAdvancedStatistics(request.Filter).ToArray());
            }
            catch (Exception err)
            {
                Logger.Error(err);
                return new GetAdvancedStatisticResponse(err);
            }
        }

        public LeggiDocumentoIaResponse Any(LeggiDocumentoIaRequest request)
        {
            // The stopwatch covers validation, the remote call and error handling, but not the
            // database insert below. SecondiTotali is rounded to one decimal, so 3.46 s becomes
            // 3.5.
            var orologio = Stopwatch.StartNew();
            var response = new LeggiDocumentoIaResponse();

            try
            {
                // A non-null text means the request was refused locally: no remote call is made
                // and Esito keeps its default false.
                var problema = controllaLetturaIa(request);
                if (problema != null)
                {
                    response.Motivo = problema;
                }
                else
                {
                    // The activation key and machine name identify this server to the reading
                    // service, which returns the document together with cost and balance figures.
                    var esito = LettureIaHttps.Leggi(GlobalServerProperty.Instance().ActivationKey, Environment.MachineName, request);
                    response.Esito = esito.Esito;
                    response.Motivo = esito.Motivo;
                    response.Documento = esito.Documento;
                    response.Modello = esito.Modello;
                    response.Pagine = esito.Pagine;
                    response.SecondiServizio = esito.Secondi;
                    response.CostoEuro = esito.CostoEuro;
                    response.Saldo = esito.Saldo;
                    response.LimiteNegativo = esito.LimiteNegativo;

                    // A success without a document is turned into a failure, so callers never get
                    // Esito true with a null Documento.
                    if (response.Esito && response.Documento == null)
                    {
                        response.Esito = false;
                        response.Motivo = "Risposta del servizio di lettura senza documento.";
                    }
                }
            }
            catch (RispostaIaException err)
            {
                // A RispostaIaException carries the service's own reason through Motivo(). Any
                // other exception is reported as a connectivity problem.
                Logger.Error(err);
                response.Esito = false;
                response.Motivo = err.Motivo();
            }
            catch (Exception err)
            {
                Logger.Error(err);
                response.Esito = false;
                response.Motivo = "Servizio di lettura non raggiungibile: controllare la connessione a internet del server e riprovare.";
            }

            orologio.Stop();
            response.SecondiTotali = Math.Round(orologio.Elapsed.TotalSeconds, 1);
            // If the service reported no page count, for example when validation failed or the
            // call threw, the number of pages sent is used instead. A null request gives 0.
            if (response.Pagine == 0)
                response.Pagine = request?.Pagine?.Length ?? 0;

            try
            {
                // The log row is written for successes and failures alike. It has its own try so a
                // database error is only logged and the response still returns, with IdLettura
                // left at its default.
                IDbLettureIa accesso;
                DbManager.DbManager.Instance(out accesso);
                var documento = response.Documento;
                // Saldo is stored only when the service reported a model or a non-zero balance;
                // otherwise BalanceAfter is null. ServiceSeconds is null unless positive, and
                // Files joins the page file names with ", ".
                response.IdLettura = accesso.AddLetturaIa(new LetturaIaModel
                {
                    ReadingDate = DateTime.Now,
                    UserName = request?.Utente,
                    Context = request?.Contesto,
                    Files = string.Join(", ", (request?.Pagine ?? new PaginaIa[0]).Select(s => s?.NomeFile)),
                    Pages = response.Pagine,
                    Success = response.Esito,
                    Message = response.Motivo,
                    DocumentType = documento?.TipoDocumento,
                    SupplierName = documento?.Fornitore?.RagioneSociale,
                    SupplierVat = documento?.Fornitore?.PartitaIva,
                    DocumentNumber = documento?.NumeroDocumento,
                    DocumentDate = documento?.DataDocumento,
                    Lines = documento?.Righe?.Count ?? 0,
                    Model = response.Modello,
                    ServiceSeconds = response.SecondiServizio > 0 ? (decimal?)response.SecondiServizio : null,
                    TotalSeconds = (decimal)response.SecondiTotali,
                    CostEur = (decimal)response.CostoEuro,
                    BalanceAfter = response.Modello != null || response.Saldo != 0 ? (decimal?)response.Saldo : null,
                    OperationId = request?.IdOperazione ?? Guid.Empty
                });
            }
            catch (Exception err)
            {
                Logger.Error(err);
            }

            return response;
        }

        /// <summary>
        /// Checks run in order and the first failing one wins. The per-page null and empty test
        /// comes before the size sum, so Sum never reads a null Immagine, and the sum is taken in
        /// long.
        /// </summary>
        private static string controllaLetturaIa(LeggiDocumentoIaRequest r)
        {
            if (r == null || r.Pagine == null || r.Pagine.Length == 0)
                return "Nessuna pagina da leggere.";
            if (r.Pagine.Length > MaxPagineIa)
                return "Al massimo " + MaxPagineIa + " pagine per documento.";
            if (r.IdOperazione == Guid.Empty)
                return "Richiesta senza identificativo.";
            if (r.Pagine.Any(s => s == null || s.Immagine == null || s.Immagine.Length == 0))
                return "Una delle pagine e' vuota.";
            if (r.Pagine.Sum(s => (long)s.Immagine.Length) > MaxByteIa)
                return "Documento troppo grande (oltre 20 MB).";
            if (string.IsNullOrWhiteSpace(GlobalServerProperty.Instance().ActivationKey))
                return "Chiave di attivazione del server mancante.";
            return null;
        }

        /// <summary>
        /// Never throws. On failure only Problema is set, and Trovata, Abilitata, Saldo and the
        /// other fields keep their defaults.
        /// </summary>
        public SaldoIaResponse Any(SaldoIaRequest request)
        {
            var response = new SaldoIaResponse();
            try
            {
                var esito = LettureIaHttps.Saldo(GlobalServerProperty.Instance().ActivationKey, Environment.MachineName);
                response.Trovata = esito.Trovata;
                response.Abilitata = esito.Abilitata;
                response.Disponibile = esito.Disponibile;
                response.Saldo = esito.Saldo;
                response.LimiteNegativo = esito.LimiteNegativo;
            }
            catch (RispostaIaException err)
            {
                Logger.Error(err);
                response.Problema = err.Motivo();
            }
            catch (Exception err)
            {
                Logger.Error(err);
                response.Problema = "servizio di lettura non raggiungibile: controllare la connessione a internet del server.";
            }
            return response;
        }

        public ChiediAssistenteIaResponse Any(ChiediAssistenteIaRequest request)
        {
            var orologio = Stopwatch.StartNew();
            var response = new ChiediAssistenteIaResponse();

            // amministratoreIa gives a user name, or null with the refusal reason in its out
            // value. A refused user returns at once, so nothing is timed, logged or archived.
            var amministratore = amministratoreIa(out var utente);
            if (amministratore == null)
            {
                response.Motivo = utente;
                return response;
            }
            try
            {
                var problema = controllaDomandaIa(request);
                if (problema != null)
                {
                    response.Motivo = problema;
                }
                else
                {
                    var chiave = GlobalServerProperty.Instance().ActivationKey;
                    var pc = Environment.MachineName;
                    try
                    {
                        // The tool delegate closes over the same key and machine name, so manual
                        // lookups are made for this server. agenteIa fills response directly.
                        agenteIa(request, amministratore, chiave, pc, response, LettureIaHttps.Agente, (nome, input) => strumentoIa(chiave, pc, nome, input));
                    }
                    catch (RispostaIaException err) when (err.Codice == 404)
                    {
                        Logger.Error(err);
                        var esito = LettureIaHttps.Chiedi(chiave, pc, amministratore, request);
                        response.Esito = esito.Esito;
                        response.Motivo = esito.Motivo;
                        response.Risposta = esito.Risposta;
                        response.Fonti = esito.Fonti ?? new string[0];
                        response.Modello = esito.Modello;
                        response.SecondiServizio = esito.Secondi;
                        response.CostoEuro = esito.CostoEuro;
                        response.Saldo = esito.Saldo;
                        response.LimiteNegativo = esito.LimiteNegativo;
                    }

                    // Applies to both paths: a reported success with a blank answer is downgraded
                    // to a failure.
                    if (response.Esito && string.IsNullOrWhiteSpace(response.Risposta))
                    {
                        response.Esito = false;
                        response.Motivo = "Risposta dell'assistente vuota.";
                    }
                }
            }
            catch (RispostaIaException err)
            {
                Logger.Error(err);
                response.Esito = false;
                response.Motivo = err.MotivoAssistente();
            }
            catch (Exception err)
            {
                Logger.Error(err);
                response.Esito = false;
                response.Motivo = "Assistente non raggiungibile: controllare la connessione a internet del server e riprovare.";
            }

            orologio.Stop();
            response.SecondiTotali = Math.Round(orologio.Elapsed.TotalSeconds, 1);

            try
            {
                IDbLettureIa accesso;
                DbManager.DbManager.Instance(out accesso);
                // Sources are logged as the source paths followed by the analysis titles, joined
                // with " | ". The column is null when both lists are empty.
                var fonti = (response.Fonti ?? new string[0]).Concat(response.Analisi ?? new string[0]).ToArray();
                response.IdDomanda = accesso.AddDomandaAssistenteIa(new DomandaAssistenteIaModel
                {
                    QuestionDate = DateTime.Now,
                    UserName = amministratore,
                    Question = request?.Domanda ?? "",
                    Answer = response.Risposta,
                    Sources = fonti.Length == 0 ? null : string.Join(" | ", fonti),
                    Success = response.Esito,
                    Message = response.Motivo,
                    Model = response.Modello,
                    ServiceSeconds = response.SecondiServizio > 0 ? (decimal?)response.SecondiServizio : null,
                    TotalSeconds = (decimal)response.SecondiTotali,
                    CostEur = (decimal)response.CostoEuro,
                    BalanceAfter = response.Modello != null || response.Saldo != 0 ? (decimal?)response.Saldo : null,
                    OperationId = request?.IdOperazione ?? Guid.Empty
                });
            }
            catch (Exception err)
            {
                Logger.Error(err);
            }

            try
            {
                // Archiving runs after logging in its own try, so a file-system error cannot
                // change the response. A null request archives under Guid.Empty.
                archiviaRispostaIa(cartellaArchivioIa(), request?.IdOperazione ?? Guid.Empty, response);
            }
            catch (Exception err)
            {
                Logger.Error(err);
            }

            return response;
        }

        /// <summary>
        /// Drives the multi-step exchange. turni accumulates assistant and tool-result messages and
        /// is resent in full on every step. fatte, grafici and files collect tables, charts and
        /// files across steps, and totali counts the result text against MaxRisultatiIa. The
        /// response fields are assembled after the loop, however it ended.
        /// </summary>
        private static void agenteIa(ChiediAssistenteIaRequest r, string utente, string chiave, string pc,
                                     ChiediAssistenteIaResponse res,
                                     Func<RichiestaAgenteIaHttps, EsitoAgenteIaHttps> passo,
                                     Func<string, string, RisultatoStrumentoIa> strumento)
        {
            var turni = new List<MessaggioAgenteIaHttps>();
            var fonti = new List<string>();
            var analisi = new List<string>();
            var fatte = new List<AnalisiFattaIa>();
            var grafici = new List<GraficoIa>();
            var files = new List<FileIa>();
            // Earlier conversation turns are converted once and sent unchanged with every step.
            var storico = (r.Storico ?? new TurnoAssistenteIa[0]).Select(s => new TurnoAssistenteIaHttps { Domanda = s.Domanda, Risposta = s.Risposta }).ToArray();
            var totali = 0;

            for (int i = 1; i <= MaxPassiIa; i++)
            {
                EsitoAgenteIaHttps esito;
                try
                {
                    // Each step gets its own operation id from idPassoIa: step 1 reuses the
                    // question's id, later steps get a distinct id derived from it.
                    esito = passo(new RichiestaAgenteIaHttps
                    {
                        ActivationKey = chiave,
                        PcName = pc,
                        IdOperazione = idPassoIa(r.IdOperazione, i).ToString(),
                        Utente = utente,
                        Domanda = r.Domanda,
                        Passo = i,
                        UltimoPasso = i == MaxPassiIa,
                        Storico = storico,
                        Messaggi = turni.ToArray()
                    });
                }
                catch (Exception err) when (i > 1)
                {
                    Logger.Error(err);
                    res.Motivo = err is RispostaIaException rispostaIa ? rispostaIa.MotivoAssistente() : "Assistente non raggiungibile: controllare la connessione a internet del server e riprovare.";
                    break;
                }

                // Cost and service seconds add up over the steps, while balance and negative limit
                // take the latest step's values. The model name keeps the last non-blank value.
                res.CostoEuro += esito.CostoEuro;
                res.SecondiServizio += esito.Secondi;
                res.Saldo = esito.Saldo;
                res.LimiteNegativo = esito.LimiteNegativo;
                if (!string.IsNullOrWhiteSpace(esito.Modello))
                    res.Modello = esito.Modello;

                // A failure reported by the service ends the loop with its reason, without running
                // tools.
                if (!esito.Esito)
                {
                    res.Motivo = esito.Motivo;
                    break;
                }

                var blocchi = esito.Blocchi ?? new BloccoAgenteIaHttps[0];
                var uso = blocchi.Where(w => w.Tipo == BloccoAgenteIaHttps.TipoUso).ToArray();
                // The loop ends when the service says it is finished or asks for no tools. The
                // answer joins the trimmed non-blank text blocks with a blank line, so blocks "A "
                // and "B" give "A\n\nB".
                if (esito.Fine || uso.Length == 0)
                {
                    res.Risposta = string.Join("\n\n", blocchi.Where(w => w.Tipo == BloccoAgenteIaHttps.TipoTesto && !string.IsNullOrWhiteSpace(w.Testo)).Select(s => s.Testo.Trim()));
                    res.Esito = !string.IsNullOrWhiteSpace(res.Risposta);
                    if (!res.Esito)
                        res.Motivo = "Risposta dell'assistente vuota.";
                    break;
                }

                // Tools requested on the last step are not run, because no further step could use
                // their results.
                if (i == MaxPassiIa)
                {
                    res.Motivo = "L'assistente non e' arrivato a una risposta: provare con una domanda piu' precisa.";
                    break;
                }

                // The assistant's blocks go in first, and then all tool results as one user
                // message. Each result carries its request's Id, so the next step sees each
                // request paired with its result.
                turni.Add(new MessaggioAgenteIaHttps { Ruolo = MessaggioAgenteIaHttps.Assistente, Blocchi = blocchi });
                var risposte = new List<BloccoAgenteIaHttps>();
                foreach (var usoStrumento in uso)
                {
                    RisultatoStrumentoIa risultato;
                    try
                    {
                        // Chart and file tools get the tables gathered so far in fatte. Every
                        // other name goes to the data delegate, whose null result becomes an error
                        // result.
                        if (usoStrumento.Nome == StrumentoGraficoIa)
                            risultato = graficoIa(usoStrumento.Input, fatte, grafici);
                        else if (usoStrumento.Nome == StrumentoFileIa)
                            risultato = fileIa(usoStrumento.Input, fatte, files);
                        else
                            risultato = strumento(usoStrumento.Nome, usoStrumento.Input) ?? new RisultatoStrumentoIa { Testo = "Nessun risultato.", Errore = true };
                    }
                    catch (Exception err)
                    {
                        Logger.Error(err);
                        var sql = err.GetBaseException() as SqlException;
                        risultato = new RisultatoStrumentoIa { Testo = sql != null && sql.Number == -2 ? "Analisi troppo lunga: usare un periodo piu' breve o meno raggruppamenti." : "Analisi non riuscita.", Errore = true };
                    }
                    // Only error-free tabular results are numbered, in order across all steps, so
                    // the first becomes "[Analisi 1] ..." and is kept in fatte with its tool name,
                    // parameters and title.
                    if (risultato.Tabella != null && !risultato.Errore)
                    {
                        var analisiNuova = new AnalisiIaModel { Numero = fatte.Count + 1, Strumento = usoStrumento.Nome, Parametri = usoStrumento.Input, Titolo = risultato.Tabella.Titolo };
                        fatte.Add(new AnalisiFattaIa { Modello = analisiNuova, Tabella = risultato.Tabella });
                        risultato.Testo = $"[Analisi {analisiNuova.Numero}] " + risultato.Testo;
                    }
                    var testo = risultato.Testo ?? "";
                    if (testo.Length > MaxRisultatoIa)
                        testo = testo.Substring(0, MaxRisultatoIa) + "\n[risultato troncato: chiedere meno righe]";
                    // A result that would take the total past MaxRisultatiIa is replaced by the
                    // short notice and flagged as an error. The notice's length still counts
                    // toward the total. Sources and analysis titles of a replaced result are still
                    // gathered.
                    if (totali + testo.Length > MaxRisultatiIa)
                    {
                        testo = "Troppi dati per questa domanda: rispondere con quelli gia' avuti.";
                        risultato.Errore = true;
                    }
                    // Example: with totali at 290,000, a 20,000-character result is replaced by
                    // the notice and only the notice's length is added.
                    totali += testo.Length;
                    risposte.Add(new BloccoAgenteIaHttps { Tipo = BloccoAgenteIaHttps.TipoRisultato, Id = usoStrumento.Id, Testo = testo, Errore = risultato.Errore });
                    // Blank sources are dropped here, and duplicates are removed when the final
                    // arrays are built.
                    if (risultato.Fonti != null)
                        fonti.AddRange(risultato.Fonti.Where(w => !string.IsNullOrWhiteSpace(w)));
                    if (!string.IsNullOrWhiteSpace(risultato.Analisi))
                        analisi.Add(risultato.Analisi);
                }
                turni.Add(new MessaggioAgenteIaHttps { Ruolo = MessaggioAgenteIaHttps.Utente, Blocchi = risposte.ToArray() });
            }

            // Results are built even after an early break, so partial sources, charts and files
            // still reach the caller. Cost is rounded to 4 decimals and seconds to 1.
            res.Fonti = fonti.Distinct().ToArray();
            res.Analisi = analisi.Distinct().ToArray();
            res.AnalisiFatte = fatte.Select(s => s.Modello).ToArray();
            res.Grafici = grafici.ToArray();
            res.File = files.ToArray();
            res.CostoEuro = Math.Round(res.CostoEuro, 4);
            res.SecondiServizio = Math.Round(res.SecondiServizio, 1);
        }

        /// <summary>
        /// Deterministic: the same question id and step always give the same Guid. For steps after
        /// the first, the MD5 hash covers the 16 id bytes followed by the 4 step bytes, and its
        /// 16-byte digest becomes the Guid.
        /// </summary>
        private static Guid idPassoIa(Guid domanda, int passo)
        {
            if (passo == 1)
                return domanda;
            using var md5 = MD5.Create();
            return new Guid(md5.ComputeHash(domanda.ToByteArray().Concat(BitConverter.GetBytes(passo)).ToArray()));
        }

        private static RisultatoStrumentoIa strumentoIa(string chiave, string pc, string nome, string input)
        {
            // Input is parsed before the name is checked, so malformed JSON gives the same error
            // text for every tool, the manual included.
            var parametri = parametriIa<ParametriAnalisiIa>(input);
            if (parametri == null)
                return new RisultatoStrumentoIa { Testo = ParametriNonValidiIa, Errore = true };

            if (nome == "leggi_manuale")
            {
                EsitoManualeIaHttps manuale;
                try
                {
                    manuale = LettureIaHttps.Manuale(chiave, pc, parametri.Sezioni);
                }
                catch (RispostaIaException err) when (err.Codice == 400)
                {
                    return new RisultatoStrumentoIa { Testo = (err.Testo ?? "").Trim().Trim('"'), Errore = true };
                }
                if (!string.IsNullOrWhiteSpace(manuale.Motivo))
                    return new RisultatoStrumentoIa { Testo = manuale.Motivo, Errore = true };
                var sezioni = manuale.Sezioni ?? new SezioneManualeIaHttps[0];
                var testo = new StringBuilder();
                // Each section becomes "[id] path", a newline, its text and a blank line. Missing
                // sections are listed after them, and the result counts as an error only when no
                // section came back.
                foreach (var sezione in sezioni)
                    testo.Append('[').Append(sezione.Id).Append("] ").Append(sezione.Percorso).Append('\n').Append(sezione.Testo).Append("\n\n");
                if ((manuale.NonTrovate?.Length ?? 0) > 0)
                    testo.Append("Sezioni non trovate: ").Append(string.Join(", ", manuale.NonTrovate)).Append('.');
                return new RisultatoStrumentoIa { Testo = testo.ToString().Trim(), Errore = sezioni.Length == 0, Fonti = sezioni.Select(s => s.Percorso).ToArray() };
            }

            IDbLettureIa accesso;
            DbManager.DbManager.Instance(out accesso);
            // Any other tool name becomes a database analysis. A non-null Errore marks failure,
            // the title counts as an analysis only on success, and the table is attached either
            // way, though agenteIa records it only when there is no error.
            var dati = accesso.AnalisiIa(nome, parametri);
            return new RisultatoStrumentoIa { Testo = dati.Testo(), Errore = dati.Errore != null, Analisi = dati.Errore == null ? dati.Titolo : null, Tabella = dati };
        }

        /// <summary>
        /// Blank input is read as "{}", so a tool called without arguments gets an object with
        /// default values. Any deserialization failure yields null, which strumentoIa reports as
        /// invalid parameters.
        /// </summary>
        private static T parametriIa<T>(string input) where T : class
        {
            try
            {
                using var flusso = new MemoryStream(Encoding.UTF8.GetBytes(string.IsNullOrWhiteSpace(input) ? "{}" : input));
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(flusso);
            }
            catch (Exception)
            {
                return null;
            }
        }

    }
}

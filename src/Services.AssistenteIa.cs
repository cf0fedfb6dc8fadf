/*
 * Builds charts and downloadable files from analyses already run in the same answer, and serves
 * the assistant's administrator endpoints. graficoIa and fileIa look up an analysis by its number
 * in the shared fatte list, check the request, and append the result to per-answer lists whose
 * size caps the count. The column, cell and number helpers read the tables by name and by
 * invariant-culture parsing. Tool failures are returned as RisultatoStrumentoIa with Errore set,
 * not thrown. Each Any endpoint first passes amministratoreIa, then reads through IDbLettureIa or
 * the archive folder that archiviaRispostaIa writes one JSON file per answer into.
 */
using Common.GlobalProperties;
using Common.Helper;
using Common.Model;
using Common.Service.ServiceModel.LettureIa;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        /// <summary>
        /// Runs the checks in order: parameters, chart cap, analysis number, type, label column,
        /// value columns. Any failure returns an error before anything is added to grafici. On
        /// success it builds labels and series, stores the chart, and returns a short summary text
        /// with any notes about dropped, merged or zeroed values.
        /// </summary>
        private static RisultatoStrumentoIa graficoIa(
            string input, List<AnalisiFattaIa> fatte, List<GraficoIa> grafici)
        {
            ParametriGraficoIa p = parametriIa<ParametriGraficoIa>(input);
            if (p == null) return erroreIa(ParametriNonValidiIa);
            // The list is shared by every call in one answer, so this caps charts per answer.
            if (grafici.Count >= MaxGraficiIa) return erroreIa(
                "Al massimo " + MaxGraficiIa + " grafici per risposta.");

            string problema;
            AnalisiFattaIa fatta = analisiFattaIa(fatte, p.Analisi, out problema);
            if (fatta == null) return erroreIa(problema);

            // A missing type means bars. The value is trimmed and lower-cased first, so " Torta "
            // is accepted as a pie.
            string tipo = (p.Tipo ?? "barre").Trim().ToLowerInvariant();
            if (tipo != "barre" && tipo != "linee" && tipo != "torta") return erroreIa(
                "tipo: barre, linee o torta.");

            TabellaIa origine = fatta.Tabella;
            if (origine.Righe.Count == 0) return erroreIa(
                "L'analisi " + fatta.Modello.Numero + " non ha righe.");

            int etichetta = colonnaIa(origine, p.Etichette);
            if (etichetta < 0) return erroreIa(
                "Colonna \"" + p.Etichette + "\" non trovata nell'analisi " + fatta.Modello.Numero +
                ". Colonne: " + string.Join(", ", origine.Colonne) + ".");

            // Blank names are dropped and duplicates are removed ignoring case before counting, so
            // ["Totale", "totale", " "] counts as one column.
            string[] colonneNome = (p.Valori ?? new string[0]).Where(w => !string.IsNullOrWhiteSpace(w))
                .Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
            // && binds tighter than ||, so the single-column rule applies only to pies. Two value
            // columns are fine for lines but rejected for a pie.
            if (colonneNome.Length == 0 || colonneNome.Length > MaxColonneGraficoIa
                || tipo == "torta" && colonneNome.Length != 1) return erroreIa(
                "valori: da 1 a " + MaxColonneGraficoIa + " colonne di numeri (una sola per la torta).");

            List<int> valori = new List<int>();
            foreach (string nome in colonneNome)
            {
                int c = colonnaIa(origine, nome);
                if (c < 0) return erroreIa(
                    "Colonna \"" + nome + "\" non trovata nell'analisi " + fatta.Modello.Numero +
                    ". Colonne: " + string.Join(", ", origine.Colonne) + ".");
                // A column is accepted if at least one row parses as a number. Non-numeric cells
                // in it later count as zero.
                if (!origine.Righe.Any(r => numeroIa(cellaIa(r, c)) != null)) return erroreIa(
                    "La colonna \"" + origine.Colonne[c] + "\" non contiene numeri.");
                valori.Add(c);
            }

            List<string> note = new List<string>();
            string[] etichetteVoci;
            SerieGraficoIa[] serie;

            if (tipo == "torta")
            {
                // Each row becomes a label/value pair. A missing or unparsable value becomes 0, so
                // it is counted among the excluded entries below.
                List<Coppia<string, double>> voci = origine.Righe.Select(r => new Coppia<string, double>(
                    cellaIa(r, etichetta), numeroIa(cellaIa(r, valori[0])) ?? 0)).ToList();
                int zeri = voci.Count(c => c.Valore <= 0);
                if (zeri > 0) note.Add(zeri + " voci con valore zero o negativo escluse dalla torta.");
                // The sort must come before the cut, so that the smallest entries are the ones
                // merged into "Altri".
                voci = voci.Where(w => w.Valore > 0).OrderByDescending(o => o.Valore).ToList();
                if (voci.Count == 0) return erroreIa("Nessun valore positivo per la torta.");
                if (voci.Count > MaxFetteIa)
                {
                    // The largest entries stay and the rest merge into "Altri", so the pie has at
                    // most MaxFetteIa slices.
                    double resto = voci.Skip(MaxFetteIa - 1).Sum(s => s.Valore);
                    note.Add("Le " + (voci.Count - MaxFetteIa + 1) + " voci piu' piccole sono sommate in \"Altri\".");
                    voci = voci.Take(MaxFetteIa - 1).Concat(new[] { new Coppia<string, double>("Altri", resto) }).ToList();
                }
                etichetteVoci = voci.Select(s => s.Nome).ToArray();
                // A pie has exactly one series, named after its value column. Values are rounded
                // to two decimals only here, after the sort and the sum, so rounding does not
                // change the order.
                serie = new[] { new SerieGraficoIa
                {
                    Nome = origine.Colonne[valori[0]],
                    Valori = voci.Select(s => Math.Round(s.Valore, 2)).ToArray()
                }};
            }
            else
            {
                // The point count is clamped between 2 and MaxPuntiGraficoIa, with PuntiGraficoIa
                // when not given. A request for 1 point yields 2.
                int punti = Math.Max(2, Math.Min(MaxPuntiGraficoIa, p.MassimoPunti ?? PuntiGraficoIa));
                // Rows are taken in the analysis's own order, without any sorting, so the chart
                // shows the first rows, not the largest.
                List<string[]> righe = origine.Righe.Take(punti).ToList();
                if (origine.Righe.Count > punti)
                    note.Add("Mostrati i primi " + punti + " punti di " + origine.Righe.Count + ", nell'ordine dell'analisi.");
                // This only adds a note. The actual zero substitution happens through ?? 0 when
                // the series are built.
                if (righe.Any(r => valori.Any(c => numeroIa(cellaIa(r, c)) == null)))
                    note.Add("I valori mancanti contano zero.");

                etichetteVoci = righe.Select(r => cellaIa(r, etichetta)).ToArray();
                serie = valori.Select(c => new SerieGraficoIa
                {
                    Nome = origine.Colonne[c],
                    Valori = righe.Select(r => Math.Round(numeroIa(cellaIa(r, c)) ?? 0, 2)).ToArray()
                }).ToArray();
            }

            // If no title is given, the analysis table's title is used. Either one is cut to
            // MaxTitoloGraficoIa characters.
            string titolo = string.IsNullOrWhiteSpace(p.Titolo) ? origine.Titolo : p.Titolo.Trim();
            if (titolo.Length > MaxTitoloGraficoIa) titolo = titolo.Substring(0, MaxTitoloGraficoIa);
            // The chart is added only after every check has passed, so failed calls do not use up
            // the per-answer cap.
            grafici.Add(new GraficoIa { Titolo = titolo, Tipo = tipo, Etichette = etichetteVoci, Serie = serie });

            return new RisultatoStrumentoIa
            {
                Testo = "Grafico pronto, l'utente lo vede sotto la risposta: " + tipo + ", " +
                    etichetteVoci.Length + " punti, " + string.Join(", ", serie.Select(s => s.Nome)) + "." +
                    (note.Count > 0 ? " " + string.Join(" ", note) : "")
            };
        }

        /// <summary>
        /// Checks the format and content, then resolves every requested analysis number and column
        /// name. On success it appends a FileIa that holds the analyses' Modello rather than their
        /// tables, and returns a text telling the user where to save it. The first failing check
        /// returns an error and adds nothing.
        /// </summary>
        private static RisultatoStrumentoIa fileIa(
            string input, List<AnalisiFattaIa> fatte, List<FileIa> file)
        {
            ParametriFileIa p = parametriIa<ParametriFileIa>(input);
            if (p == null) return erroreIa(ParametriNonValidiIa);
            // The cap is per answer, as with charts.
            if (file.Count >= MaxFileIa) return erroreIa("Al massimo " + MaxFileIa + " file per risposta.");

            // A leading dot is removed and aliases are mapped, so ".XLS" and "excel" become
            // "xlsx", and "testo" becomes "txt".
            string formato = (p.Formato ?? "").Trim().TrimStart('.').ToLowerInvariant();
            if (formato == "excel" || formato == "xls") formato = "xlsx";
            if (formato == "testo") formato = "txt";
            if (formato != "xlsx" && formato != "csv" && formato != "txt" && formato != "pdf")
                return erroreIa("formato: xlsx, csv, txt o pdf.");

            bool testo = !string.IsNullOrWhiteSpace(p.Testo);
            // Repeated analysis numbers collapse, so [3, 3] puts analysis 3 in the file once.
            int[] scelta = (p.Analisi ?? new int[0]).Distinct().ToArray();
            // For formats other than pdf, exactly one of text or analyses must be given: both, or
            // neither, is an error. A pdf skips this check, so it may carry both.
            if (formato != "pdf" && testo == (scelta.Length > 0)) return erroreIa(
                "Indicare o le analisi da mettere nel file (analisi) o il contenuto scritto (testo), uno dei due.");
            if (testo && formato == "xlsx") return erroreIa(
                "Un file Excel si fa con le analisi: indicare i loro numeri, oppure scegliere csv o txt.");
            if (testo && p.Testo.Length > MaxTestoFileIa) return erroreIa(
                "Testo oltre " + MaxTestoFileIa + " caratteri.");

            List<AnalisiFattaIa> analisiScelte = new List<AnalisiFattaIa>();
            foreach (int numero in scelta)
            {
                string problema;
                AnalisiFattaIa fatta = analisiFattaIa(fatte, numero, out problema);
                if (fatta == null) return erroreIa(problema);
                analisiScelte.Add(fatta);
            }

            string[] colonne = (p.Colonne ?? new string[0]).Where(w => !string.IsNullOrWhiteSpace(w))
                .Select(s => s.Trim()).ToArray();
            // Each column name must exist, by colonnaIa's matching, in at least one chosen
            // analysis. When no analyses are chosen, any column name is reported as missing.
            string manca = colonne.FirstOrDefault(c => !analisiScelte.Any(a => colonnaIa(a.Tabella, c) >= 0));
            if (manca != null) return erroreIa(
                "Colonna \"" + manca + "\" non trovata. Colonne: " + string.Join("; ",
                    analisiScelte.Select(s => "analisi " + s.Modello.Numero + ": " + string.Join(", ", s.Tabella.Colonne))) + ".");

            FileIa f = new FileIa
            {
                Nome = FileAssistenteIa.NomeFile(p.Nome, formato),
                Formato = formato,
                Testo = testo ? p.Testo : null,
                Analisi = analisiScelte.Select(s => s.Modello).ToArray(),
                Colonne = colonne
            };
            file.Add(f);

            return new RisultatoStrumentoIa
            {
                Testo = "File \"" + f.Nome + "\" pronto: l'utente lo salva con il pulsante sotto la risposta" +
                    (analisiScelte.Count > 0 ? ", con tutte le righe delle analisi (non solo quelle mostrate qui)." : ".")
            };
        }

        /// <summary>
        /// Finds the analysis with that number among those done in the current answer. On a miss it
        /// returns null and sets problema, either telling the caller to run an analysis first or
        /// listing the numbers that exist.
        /// </summary>
        private static AnalisiFattaIa analisiFattaIa(List<AnalisiFattaIa> fatte, int? numero, out string problema)
        {
            problema = null;
            AnalisiFattaIa f = fatte.FirstOrDefault(a => a.Modello.Numero == numero);
            if (f != null) return f;
            problema = fatte.Count == 0
                ? "Nessuna analisi fatta in questa domanda: prima va fatta l'analisi con i dati, poi si usa il suo numero."
                : "Analisi " + numero + " non trovata: in questa domanda ci sono le analisi " +
                    string.Join(", ", fatte.Select(s => s.Modello.Numero)) + ".";
            return null;
        }

        /// <summary>
        /// Matching is case-insensitive after trimming. An exact match wins; otherwise the name
        /// must be a substring of exactly one column. With columns ["Totale netto", "Totale
        /// lordo"], "netto" gives 0 but "totale" gives -1 because two columns match. A blank name,
        /// or a table without columns, gives -1.
        /// </summary>
        private static int colonnaIa(TabellaIa t, string nome)
        {
            string n = (nome ?? "").Trim();
            if (n == "" || t.Colonne == null) return -1;
            int pari = Array.FindIndex(t.Colonne, c => string.Equals(c, n, StringComparison.OrdinalIgnoreCase));
            if (pari >= 0) return pari;
            int[] simili = Enumerable.Range(0, t.Colonne.Length)
                .Where(c => t.Colonne[c].IndexOf(n, StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
            return simili.Length == 1 ? simili[0] : -1;
        }

        /// <summary>
        /// Short rows and null cells read as "", which numeroIa turns into null, so ragged rows
        /// never throw.
        /// </summary>
        private static string cellaIa(string[] riga, int c) => c < riga.Length ? (riga[c] ?? "") : "";

        /// <summary>
        /// Parsing uses the invariant culture without thousands separators, so "1234.5" and "-2e3"
        /// parse, while "12,5" and "1.234,5" give null.
        /// </summary>
        private static double? numeroIa(string s)
        {
            double v;
            return double.TryParse((s ?? "").Trim(), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out v) ? v : null;
        }

        private static RisultatoStrumentoIa erroreIa(string testo) => new RisultatoStrumentoIa { Testo = testo, Errore = true };

        // Esportazione delle analisi: nessuna chiamata al modello, il server rilegge le tabelle
        // in modalita' esportazione.
        public EsportaAnalisiIaResponse Any(EsportaAnalisiIaRequest request)
        {
            string accesso;
            // amministratoreIa returns null when access is denied and puts the reason in accesso,
            // which becomes the response's problem text.
            if (amministratoreIa(out accesso) == null) return new EsportaAnalisiIaResponse { Result = false, Problema = accesso };

            AnalisiIaModel[] richieste = request?.Analisi ?? new AnalisiIaModel[0];
            // A null request or null list counts as empty, and between 1 and 20 analyses are
            // accepted.
            if (richieste.Length == 0 || richieste.Length > 20) return new EsportaAnalisiIaResponse
            {
                Result = false,
                Problema = "Da 1 a " + 20 + " analisi da esportare."
            };

            try
            {
                IDbLettureIa dbIa;
                DbManager.DbManager.Instance<IDbLettureIa>(out dbIa);

                List<TabellaIa> tabelle = new List<TabellaIa>();
                foreach (AnalisiIaModel r in richieste)
                {
                    // Only tools listed in _strumentiDatiIa are accepted. A null element, an
                    // unknown tool, or parameters that do not parse all give p null, and the whole
                    // export is rejected.
                    ParametriAnalisiIa p = r != null && Array.IndexOf(_strumentiDatiIa, r.Strumento) >= 0
                        ? parametriIa<ParametriAnalisiIa>(r.Parametri) : null;
                    if (p == null) return new EsportaAnalisiIaResponse
                    {
                        Result = false,
                        Problema = "Analisi non valida: " + r?.Strumento
                    };
                    // The flag is set on the parsed parameters before the query, so the table is
                    // read in export mode rather than as the model saw it.
                    p.Esportazione = true;
                    TabellaIa tabella = dbIa.AnalisiIa(r.Strumento, p);
                    // The first analysis that reports an error stops the export, and tables
                    // already read are discarded rather than returned in part.
                    if (tabella.Errore != null) return new EsportaAnalisiIaResponse { Result = false, Problema = tabella.Errore };
                    tabelle.Add(tabella);
                }

                return new EsportaAnalisiIaResponse { Tabelle = tabelle.ToArray() };
            }
            catch (Exception e)
            {
                Logger.Error(e, 1000);
                return new EsportaAnalisiIaResponse(e, 0) { Problema = "esportazione non riuscita: " + e.GetBaseException().Message };
            }
        }

        /// <summary>
        /// Returns null when the question can be sent, otherwise the message to show.
        /// </summary>
        private static string controllaDomandaIa(ChiediAssistenteIaRequest r)
        {
            if (r == null || string.IsNullOrWhiteSpace(r.Domanda)) return "Domanda vuota.";
            if (r.Domanda.Length > MaxDomandaIa) return "Domanda oltre " + MaxDomandaIa + " caratteri.";
            if (r.IdOperazione == Guid.Empty) return "Richiesta senza identificativo.";
            TurnoAssistenteIa[] s = r.Storico ?? new TurnoAssistenteIa[0];
            // The || chain short-circuits, so the length sum runs only when no turn is null or
            // blank, and a.Domanda.Length cannot hit a null.
            if (s.Length > MaxTurniIa
                || s.Any(a => a == null || string.IsNullOrWhiteSpace(a.Domanda) || string.IsNullOrWhiteSpace(a.Risposta))
                || s.Sum(a => a.Domanda.Length + a.Risposta.Length) > MaxStoricoIa)
                return "Conversazione precedente troppo lunga: iniziarne una nuova.";
            // The question is refused when the server has no activation key, even if everything
            // else is valid.
            if (string.IsNullOrWhiteSpace(GlobalServerProperty.Instance().ActivationKey)) return "Chiave di attivazione del server mancante.";
            return null;
        }

        // Le domande fatte all'assistente e quanto ha risposto, dal database del gestionale.
        public GetDomandeAssistenteIaResponse Any(GetDomandeAssistenteIaRequest request)
        {
            string accesso;
            if (amministratoreIa(out accesso) == null) return new GetDomandeAssistenteIaResponse { Result = false, Problema = accesso };
            try
            {
                IDbLettureIa dbIa;
                DbManager.DbManager.Instance<IDbLettureIa>(out dbIa);
                return new GetDomandeAssistenteIaResponse
                {
                    Domande = dbIa.GetDomandeAssistenteIa(request?.Dal, request?.Al)
                };
            }
            catch (Exception e)
            {
                Logger.Error(e, 1000);
                // A missing table is recognised by its name appearing in the database error text,
                // so the user is told to update the database instead of seeing the raw message.
                string problema = e.GetBaseException().Message ?? "";
                return new GetDomandeAssistenteIaResponse(e, 0)
                {
                    Problema = problema.Contains("AiAssistantQuestions")
                        ? "nel database del gestionale manca la tabella delle domande all'assistente (AiAssistantQuestions): va eseguito l'aggiornamento del database."
                        : "domande non leggibili: " + problema
                };
            }
        }

        /// <summary>
        /// Prepara l'ordine o la promozione proposti, senza chiamare il modello.
        /// </summary>
        public PreparaPropostaIaResponse Any(PreparaPropostaIaRequest request)
        {
            string accesso;
            if (amministratoreIa(out accesso) == null) return new PreparaPropostaIaResponse { Result = false, Problema = accesso };

            AnalisiIaModel r = request?.Analisi;
            // Only the order and promotion tools are accepted here. Any other tool, a null
            // analysis, or parameters that do not parse are rejected before the database is
            // opened.
            ParametriAnalisiIa p = r != null && (r.Strumento == StrumentoOrdineIa || r.Strumento == StrumentoPromozioneIa)
                ? parametriIa<ParametriAnalisiIa>(r.Parametri) : null;
            if (p == null) return new PreparaPropostaIaResponse { Result = false, Problema = "Proposta non valida: " + r?.Strumento };

            try
            {
                IDbLettureIa dbIa;
                DbManager.DbManager.Instance<IDbLettureIa>(out dbIa);
                string problema;
                // Orders and promotions are read by different calls. A null result means failure,
                // with a generic message used when the database gives no reason.
                if (r.Strumento == StrumentoOrdineIa)
                {
                    OrderModel[] ordini = dbIa.OrdiniIa(p, out problema);
                    return ordini == null ? new PreparaPropostaIaResponse { Result = false, Problema = problema ?? "ordine non preparato." }
                        : new PreparaPropostaIaResponse { Ordini = ordini };
                }
                SellPromoModel promozione = dbIa.PromozioneIa(p, out problema);
                return promozione == null ? new PreparaPropostaIaResponse { Result = false, Problema = problema ?? "promozione non preparata." }
                    : new PreparaPropostaIaResponse { Promozione = promozione };
            }
            catch (Exception e)
            {
                Logger.Error(e, 1000);
                return new PreparaPropostaIaResponse(e, 0) { Problema = "proposta non preparata: " + e.GetBaseException().Message };
            }
        }

        /// <summary>
        /// Grafici e file delle domande selezionate, letti dall'archivio sul server.
        /// </summary>
        public GetDettagliDomandeAssistenteIaResponse Any(GetDettagliDomandeAssistenteIaRequest request)
        {
            string accesso;
            if (amministratoreIa(out accesso) == null) return new GetDettagliDomandeAssistenteIaResponse { Result = false, Problema = accesso };

            Guid[] ids = request?.OperationIds ?? new Guid[0];
            // Only the upper bound is checked, so an empty list is passed on to
            // dettagliRisposteIa.
            if (ids.Length > MaxDettagliIa) return new GetDettagliDomandeAssistenteIaResponse
            {
                Result = false,
                Problema = "Al massimo " + MaxDettagliIa + " domande alla volta."
            };

            try
            {
                return new GetDettagliDomandeAssistenteIaResponse { Dettagli = dettagliRisposteIa(cartellaArchivioIa(), ids) };
            }
            catch (Exception e)
            {
                Logger.Error(e, 1000);
                return new GetDettagliDomandeAssistenteIaResponse(e, 0) { Problema = "grafici e file non leggibili: " + e.GetBaseException().Message };
            }
        }

        /// <summary>
        /// La cartella dell'archivio: un file per risposta, salvato solo se la risposta
        /// ha analisi, grafici o file.
        /// </summary>
        private static string cartellaArchivioIa() => System.IO.Path.Combine(
            GlobalServerProperty.Instance().ServerBasePath ?? AppDomain.CurrentDomain.BaseDirectory,
            CartellaArchivioIa);

        /// <summary>
        /// Writes nothing for an empty id, a null or failed response, or an answer with no
        /// analyses, charts or files. Otherwise it writes &lt;id&gt;.json and replaces any earlier
        /// file for the same operation.
        /// </summary>
        private static void archiviaRispostaIa(string cartella, Guid id, ChiediAssistenteIaResponse r)
        {
            if (id == Guid.Empty || r == null || !r.Esito) return;
            DettaglioDomandaAssistenteIa d = new DettaglioDomandaAssistenteIa
            {
                OperationId = id,
                AnalisiFatte = r.AnalisiFatte,
                Grafici = r.Grafici,
                File = r.File
            };
            if ((d.AnalisiFatte?.Length ?? 0) + (d.Grafici?.Length ?? 0) + (d.File?.Length ?? 0) == 0) return;
            System.IO.Directory.CreateDirectory(cartella);
            string dove = System.IO.Path.Combine(cartella, id.ToString("D") + ".json");
            string temp = dove + ".tmp";
            // Prima il tmp: se la scrittura non riesce, il file precedente resta.
            System.IO.File.WriteAllBytes(temp, System.Text.Json.JsonSerializer.SerializeToUtf8Bytes(d, JsonArchivioIa.Opzioni));
            // File.Move throws when the destination exists, so the old archive is deleted just
            // before the temp file is renamed into its place.
            if (System.IO.File.Exists(dove)) System.IO.File.Delete(dove);
            System.IO.File.Move(temp, dove);
        }
    }
}

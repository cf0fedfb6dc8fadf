// Stand-in for the remote AI service (reading, credit, assistant, agent, manual): plain answers built from each request.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace IaService
{
    public class IaStandIn
    {
        private static readonly string[] Strumenti = ("cerca_rubrica conta_clienti conta_articoli_catalogo conta_fornitori cerca_articoli " +
            "ordini_periodo conta_ordini articoli_per_cliente clienti_per_articolo vendite_per_categoria vendite_per_articolo vedi_ordine " +
            "corrieri_ordini corrieri_vendite vendite_per_corriere fatture_clienti fatture_fornitori arrivi consumi consumi_per_prodotto " +
            "costi_materie_prime documenti_fornitori dichiarazioni_intento riepilogo_clienti anagrafica_cliente articolo scadenze " +
            "scadenze_ordini tempi stampe_operatori stampe_reparti ordini_forzati leggi_manuale grafico crea_file").Split(' ');
        private static readonly string[][] Manuale =
        {
            new[] { "articoli", "Manuale > Anagrafiche > Articoli", "Gli articoli si creano da Anagrafiche > Articoli." },
            new[] { "documenti", "Manuale > Documenti", "I documenti dei fornitori si registrano da Documenti > Nuovo." },
            new[] { "cassa", "Manuale > Cassa", "La cassa registra le vendite; a fine giornata si fa la chiusura." }
        };
        private static readonly JsonSerializerOptions Opzioni = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        // What a call costs: a reading by the page, a question by the character of the request.
        private const double CostoPagina = 0.01;
        private const double CostoCarattere = 0.00001;
        private readonly object _blocco = new object();
        private double _credito;
        private HttpListener _listener;

        public string Prefix { get; private set; }
        // Set only in-process, by the tests: the credit, the one activation key found and enabled (none by default),
        // an old service without the agent (its calls answer 404) and an agent that asks for its tools again and again.
        public double Credit { get { lock (_blocco) return _credito; } set { lock (_blocco) _credito = value; } }
        public string Key { get; set; }
        public bool OldService { get; set; }
        public bool Repeat { get; set; }

        public void Start(string urlPrefix)
        {
            Prefix = urlPrefix.EndsWith("/") ? urlPrefix : urlPrefix + "/";
            var listener = _listener = new HttpListener();
            listener.Prefixes.Add(Prefix);
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await listener.GetContextAsync(); } catch { break; }
                    _ = Task.Run(() => servi(ctx));
                }
            });
        }

        public void Stop()
        {
            try { _listener?.Close(); } catch { }
            _listener = null;
        }

        private void servi(HttpListenerContext ctx)
        {
            try
            {
                var orologio = Stopwatch.StartNew();
                var radice = new Uri(Prefix).AbsolutePath;
                var percorso = ctx.Request.Url.AbsolutePath;
                if (percorso.StartsWith(radice, StringComparison.OrdinalIgnoreCase)) percorso = percorso.Substring(radice.Length);
                percorso = percorso.Trim('/').ToLowerInvariant();
                var corpo = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                JsonObject r = null;
                try { r = JsonNode.Parse(corpo) as JsonObject; } catch { }
                double costo = CostoCarattere * corpo.Length;
                Action<HttpListenerContext, JsonObject> h = ctx.Request.HttpMethod != "POST" ? null : percorso switch
                {
                    "ia/saldo" => saldo,
                    "ia/leggi" => (c, q) => leggi(c, q, orologio),
                    "ia/assistente" => (c, q) => json(c, esito(q, new JsonObject { ["Risposta"] = "Risposta a: " + str(q["Domanda"]), ["Fonti"] = new JsonArray() }, orologio, costo)),
                    "ia/agente" => (c, q) => agente(c, q, orologio, costo),
                    "ia/manuale" => leggiManuale,
                    _ => null
                };
                if (h == null) testo(ctx, 404, "Non trovato.");
                else if (r == null) testo(ctx, 400, "Richiesta non valida.");
                else h(ctx, r);
            }
            catch (Exception err) { try { testo(ctx, 500, err.Message); } catch { } }
        }

        private bool trovata(JsonObject r)
        {
            var chiave = str(r["ActivationKey"]);
            return chiave.Length > 0 && chiave == Key;
        }

        private void saldo(HttpListenerContext ctx, JsonObject r)
        {
            bool t = trovata(r);
            double credito = t ? Credit : 0;
            json(ctx, new JsonObject { ["Trovata"] = t, ["Abilitata"] = t, ["Disponibile"] = credito > 0, ["Saldo"] = credito, ["LimiteNegativo"] = 0 });
        }

        // A call with a key not found is refused with none of its answer; time and cost are those of this request.
        private JsonObject esito(JsonObject r, JsonObject o, Stopwatch orologio, double costo)
        {
            bool t = trovata(r);
            if (!t) o = new JsonObject();
            o["Esito"] = t; o["Motivo"] = t ? null : "Chiave di attivazione non trovata.";
            o["Modello"] = "stand-in"; o["Secondi"] = Math.Round(orologio.Elapsed.TotalSeconds, 3); o["CostoEuro"] = t ? Math.Round(costo, 5) : 0;
            o["Saldo"] = t ? Credit : 0; o["LimiteNegativo"] = 0;
            return o;
        }

        private void leggi(HttpListenerContext ctx, JsonObject r, Stopwatch orologio)
        {
            var pagine = (r["Pagine"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
            if (pagine.Count == 0) { testo(ctx, 400, "Nessuna pagina da leggere."); return; }
            var righe = new JsonArray();
            string fornitore = null, partitaIva = null, tipo = null;
            for (int i = 0; i < pagine.Count; i++)
            {
                var nome = str(pagine[i]["NomeFile"]);
                byte[] dati;
                try { dati = Convert.FromBase64String(str(pagine[i]["Dati"])); } catch { dati = new byte[0]; }
                if (dati.Length == 0) { testo(ctx, 400, "Pagina " + (i + 1) + " (" + nome + "): immagine vuota o non in Base64."); return; }
                var linee = testoSemplice(dati)?.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
                if (linee == null || linee.Count == 0) continue;
                fornitore ??= linee[0];
                foreach (var linea in linee.Skip(1))
                {
                    var campi = linea.Split(';');
                    if (campi.Length == 3 && numero(campi[1]) is double quantita && numero(campi[2]) is double prezzo)
                        righe.Add(new JsonObject { ["Descrizione"] = campi[0].Trim(), ["Quantita"] = quantita, ["Prezzo"] = prezzo });
                    else
                    {
                        if (Regex.IsMatch(linea, @"\bfattura\b", RegexOptions.IgnoreCase)) tipo ??= "Fattura";
                        partitaIva ??= Regex.Match(linea, @"(?<!\d)\d{11}(?!\d)") is { Success: true } m ? m.Value : null;
                    }
                }
            }
            var documento = new JsonObject
            {
                ["TipoDocumento"] = tipo,
                ["Fornitore"] = new JsonObject { ["RagioneSociale"] = fornitore, ["PartitaIva"] = partitaIva },
                ["NumeroDocumento"] = Path.GetFileNameWithoutExtension(str(pagine[0]["NomeFile"])),
                ["Righe"] = righe
            };
            json(ctx, esito(r, new JsonObject { ["Documento"] = documento, ["Pagine"] = pagine.Count }, orologio, CostoPagina * pagine.Count));
        }

        // The page as text when it is UTF-8 with no control characters but line ends and tabs; null for an image.
        private static string testoSemplice(byte[] dati)
        {
            string t;
            try { t = new UTF8Encoding(false, true).GetString(dati); } catch (ArgumentException) { return null; }
            return t.Any(c => char.IsControl(c) && c != '\n' && c != '\r' && c != '\t') ? null : t;
        }

        private static double? numero(string s)
        {
            s = s.Trim();
            if (!s.Contains('.')) s = s.Replace(',', '.');
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : null;
        }

        private void agente(HttpListenerContext ctx, JsonObject r, Stopwatch orologio, double costo)
        {
            if (OldService) { testo(ctx, 404, "Agente non disponibile."); return; }
            var domanda = str(r["Domanda"]);
            var risposta = esito(r, new JsonObject { ["Fine"] = false }, orologio, costo);
            if (!trovata(r)) { json(ctx, risposta); return; }
            var blocchi = (r["Messaggi"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .SelectMany(m => (m["Blocchi"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()).ToList();
            var risultati = blocchi.Where(b => str(b["Tipo"]) == "risultato").ToList();
            var usati = blocchi.Where(b => str(b["Tipo"]) == "uso").Select(b => str(b["Nome"])).ToList();
            // Tool names in order of appearance, each with the first object written right after it.
            var nomi = new List<string>();
            var input = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(domanda, @"\w+"))
            {
                var nome = Strumenti.FirstOrDefault(s => string.Equals(s, m.Value, StringComparison.OrdinalIgnoreCase));
                if (nome == null) continue;
                if (!nomi.Contains(nome)) nomi.Add(nome);
                var o = oggetto(domanda, m.Index + m.Length);
                if (o != null && !input.ContainsKey(nome)) input[nome] = o;
            }
            var prossimo = nomi.FirstOrDefault(n => !usati.Contains(n));
            string finale = null;
            if (risultati.Count > 0 && !Repeat && prossimo == null)
                finale = "Risultati ricevuti:" + string.Concat(risultati.Select(b =>
                {
                    var t = str(b["Testo"]);
                    return "\n" + (t.Length > 300 ? t.Substring(0, 300) : t) + (b["Errore"] is JsonValue e && e.TryGetValue(out bool x) && x ? " (errore)" : "");
                }));
            else if (nomi.Count > 0)
            {
                var nome = prossimo ?? nomi[usati.Count % nomi.Count];
                risposta["Blocchi"] = new JsonArray(new JsonObject { ["Tipo"] = "uso", ["Id"] = "uso-" + str(r["Passo"]), ["Nome"] = nome, ["Input"] = input.TryGetValue(nome, out var i) ? i : "{}" });
            }
            else finale = "Nessuno strumento richiesto: " + domanda;
            if (finale != null)
            {
                risposta["Blocchi"] = new JsonArray(new JsonObject { ["Tipo"] = "testo", ["Testo"] = finale });
                risposta["Fine"] = true;
            }
            json(ctx, risposta);
        }

        private void leggiManuale(HttpListenerContext ctx, JsonObject r)
        {
            var chieste = (r["Sezioni"] as JsonArray ?? new JsonArray()).Select(str).Where(s => s.Trim().Length > 0).ToList();
            if (chieste.Count == 0) { testo(ctx, 400, "Indicare almeno una sezione del manuale."); return; }
            var trovate = new JsonArray();
            var mancanti = new JsonArray();
            foreach (var id in chieste)
            {
                var s = Manuale.FirstOrDefault(m => string.Equals(m[0], id.Trim(), StringComparison.OrdinalIgnoreCase));
                if (s != null) trovate.Add(new JsonObject { ["Id"] = s[0], ["Percorso"] = s[1], ["Testo"] = s[2] });
                else mancanti.Add(id);
            }
            json(ctx, new JsonObject { ["Motivo"] = null, ["Sezioni"] = trovate, ["NonTrovate"] = mancanti });
        }

        // The {...} right after a tool name (spaces/colon between); an unclosed one runs to the end.
        private static string oggetto(string t, int da)
        {
            int i = da;
            while (i < t.Length && (char.IsWhiteSpace(t[i]) || t[i] == ':')) i++;
            if (i >= t.Length || t[i] != '{') return null;
            int livello = 0;
            bool stringa = false;
            for (int j = i; j < t.Length; j++)
            {
                char c = t[j];
                if (stringa) { if (c == '\\') j++; else if (c == '"') stringa = false; }
                else if (c == '"') stringa = true;
                else if (c == '{') livello++;
                else if (c == '}' && --livello == 0) return t.Substring(i, j - i + 1);
            }
            return t.Substring(i);
        }

        private static string str(JsonNode n)
        {
            try { return n?.GetValue<string>() ?? ""; } catch { return n?.ToJsonString() ?? ""; }
        }

        private static void json(HttpListenerContext ctx, JsonObject o) => scrivi(ctx, 200, "application/json; charset=utf-8", o.ToJsonString(Opzioni));

        private static void testo(HttpListenerContext ctx, int codice, string t) => scrivi(ctx, codice, "text/plain; charset=utf-8", t);

        private static void scrivi(HttpListenerContext ctx, int codice, string tipo, string t)
        {
            var dati = Encoding.UTF8.GetBytes(t);
            var res = ctx.Response;
            res.StatusCode = codice;
            res.ContentType = tipo;
            res.ContentLength64 = dati.Length;
            res.OutputStream.Write(dati);
            res.Close();
        }
    }
}

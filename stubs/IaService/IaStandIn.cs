// Stand-in for the remote AI service (reading, credit, assistant, agent, manual): plain answers built from each request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace IaService;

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
    private readonly object _blocco = new object();
    private double _credito;
    private HttpListener _listener;

    public string Prefix { get; private set; }
    public double Credit { get { lock (_blocco) return _credito; } set { lock (_blocco) _credito = value; } }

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
                _ = Task.Run(() => Servi(ctx));
            }
        });
    }

    public void Stop()
    {
        try { _listener?.Close(); } catch { }
        _listener = null;
    }

    private void Servi(HttpListenerContext ctx)
    {
        try
        {
            var radice = new Uri(Prefix).AbsolutePath;
            var percorso = ctx.Request.Url.AbsolutePath;
            if (percorso.StartsWith(radice, StringComparison.OrdinalIgnoreCase)) percorso = percorso.Substring(radice.Length);
            percorso = percorso.Trim('/').ToLowerInvariant();
            JsonObject r = null;
            try { r = JsonNode.Parse(new StreamReader(ctx.Request.InputStream).ReadToEnd()) as JsonObject; } catch { }
            Action<HttpListenerContext, JsonObject> h = ctx.Request.HttpMethod != "POST" ? null : percorso switch
            {
                "ia/saldo" => (c, q) => Json(c, new JsonObject { ["Trovata"] = true, ["Abilitata"] = true, ["Disponibile"] = Credit > 0, ["Saldo"] = Credit, ["LimiteNegativo"] = 0 }),
                "ia/prova/saldo" => ProvaSaldo,
                "ia/leggi" => Leggi,
                "ia/assistente" => (c, q) => Json(c, Esito(new JsonObject { ["Risposta"] = "Risposta a: " + Str(q["Domanda"]), ["Fonti"] = new JsonArray() }, 0.1, 0.002)),
                "ia/agente" => Agente,
                "ia/manuale" => LeggiManuale,
                _ => null
            };
            if (h == null) Testo(ctx, 404, "Non trovato.");
            else if (r == null) Testo(ctx, 400, "Richiesta non valida.");
            else h(ctx, r);
        }
        catch (Exception err) { try { Testo(ctx, 500, err.Message); } catch { } }
    }

    private void ProvaSaldo(HttpListenerContext ctx, JsonObject r)
    {
        if (r["Saldo"] is not JsonValue v || !v.TryGetValue(out double saldo)) { Testo(ctx, 400, "Indicare Saldo (numero)."); return; }
        Json(ctx, new JsonObject { ["Saldo"] = Credit = saldo });
    }

    private JsonObject Esito(JsonObject o, double secondi, double costo)
    {
        o["Esito"] = true; o["Modello"] = "stand-in"; o["Secondi"] = secondi; o["CostoEuro"] = costo; o["Saldo"] = Credit; o["LimiteNegativo"] = 0;
        return o;
    }

    private void Leggi(HttpListenerContext ctx, JsonObject r)
    {
        var pagine = (r["Pagine"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
        if (pagine.Count == 0) { Testo(ctx, 400, "Nessuna pagina da leggere."); return; }
        var righe = new JsonArray();
        for (int i = 0; i < pagine.Count; i++)
        {
            var nome = Str(pagine[i]["NomeFile"]);
            bool valida;
            try { valida = Convert.FromBase64String(Str(pagine[i]["Dati"])).Length > 0; } catch { valida = false; }
            if (!valida) { Testo(ctx, 400, "Pagina " + (i + 1) + " (" + nome + "): immagine vuota o non in Base64."); return; }
            righe.Add(new JsonObject { ["Descrizione"] = "Pagina " + (i + 1) + ": " + nome, ["Quantita"] = 1, ["Prezzo"] = 0 });
        }
        var numero = Path.GetFileNameWithoutExtension(Str(pagine[0]["NomeFile"]));
        long ms = (long)(DateTime.Today - new DateTime(1970, 1, 1)).TotalMilliseconds;
        var documento = new JsonObject
        {
            ["TipoDocumento"] = "Fattura",
            ["Fornitore"] = new JsonObject { ["RagioneSociale"] = "Fornitore di Prova S.r.l.", ["PartitaIva"] = "01234567890" },
            ["NumeroDocumento"] = numero.Length > 0 ? numero : "1",
            ["DataDocumento"] = "/Date(" + ms + ")/",
            ["Righe"] = righe
        };
        Json(ctx, Esito(new JsonObject { ["Documento"] = documento, ["Pagine"] = pagine.Count }, Math.Round(0.2 * pagine.Count, 1), Math.Round(0.01 * pagine.Count, 4)), true);
    }

    private void Agente(HttpListenerContext ctx, JsonObject r)
    {
        var domanda = Str(r["Domanda"]);
        var esito = Esito(new JsonObject { ["Motivo"] = null, ["Fine"] = false }, 0.1, 0.001);
        if (Ha(domanda, "rifiuta"))
        {
            esito["Esito"] = false;
            esito["Motivo"] = "Domanda rifiutata dal servizio.";
            Json(ctx, esito);
            return;
        }
        if (Ha(domanda, "vecchio servizio")) { Testo(ctx, 404, "Agente non disponibile."); return; }
        var blocchi = (r["Messaggi"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
            .SelectMany(m => (m["Blocchi"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()).ToList();
        var risultati = blocchi.Where(b => Str(b["Tipo"]) == "risultato").ToList();
        var usati = blocchi.Where(b => Str(b["Tipo"]) == "uso").Select(b => Str(b["Nome"])).ToList();
        // Tool names in order of appearance, each with the first object written right after it.
        var nomi = new List<string>();
        var input = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(domanda, @"\w+"))
        {
            var nome = Strumenti.FirstOrDefault(s => string.Equals(s, m.Value, StringComparison.OrdinalIgnoreCase));
            if (nome == null) continue;
            if (!nomi.Contains(nome)) nomi.Add(nome);
            var o = Oggetto(domanda, m.Index + m.Length);
            if (o != null && !input.ContainsKey(nome)) input[nome] = o;
        }
        var prossimo = nomi.FirstOrDefault(n => !usati.Contains(n));
        string testo = null;
        if (risultati.Count > 0 && !Ha(domanda, "ripeti") && prossimo == null)
            testo = "Risultati ricevuti:" + string.Concat(risultati.Select(b =>
            {
                var t = Str(b["Testo"]);
                return "\n" + (t.Length > 300 ? t.Substring(0, 300) : t) + (b["Errore"] is JsonValue e && e.TryGetValue(out bool x) && x ? " (errore)" : "");
            }));
        else if (nomi.Count > 0)
        {
            var nome = prossimo ?? nomi[usati.Count % nomi.Count];
            esito["Blocchi"] = new JsonArray(new JsonObject { ["Tipo"] = "uso", ["Id"] = "uso-" + Str(r["Passo"]), ["Nome"] = nome, ["Input"] = input.TryGetValue(nome, out var i) ? i : "{}" });
        }
        else testo = "Nessuno strumento richiesto: " + domanda;
        if (testo != null)
        {
            esito["Blocchi"] = new JsonArray(new JsonObject { ["Tipo"] = "testo", ["Testo"] = testo });
            esito["Fine"] = true;
        }
        Json(ctx, esito);
    }

    private void LeggiManuale(HttpListenerContext ctx, JsonObject r)
    {
        var chieste = (r["Sezioni"] as JsonArray ?? new JsonArray()).Select(Str).Where(s => s.Trim().Length > 0).ToList();
        if (chieste.Count == 0) { Testo(ctx, 400, "Indicare almeno una sezione del manuale."); return; }
        var trovate = new JsonArray();
        var mancanti = new JsonArray();
        foreach (var id in chieste)
        {
            var s = Manuale.FirstOrDefault(m => string.Equals(m[0], id.Trim(), StringComparison.OrdinalIgnoreCase));
            if (s != null) trovate.Add(new JsonObject { ["Id"] = s[0], ["Percorso"] = s[1], ["Testo"] = s[2] });
            else mancanti.Add(id);
        }
        Json(ctx, new JsonObject { ["Motivo"] = null, ["Sezioni"] = trovate, ["NonTrovate"] = mancanti });
    }

    // The {...} right after a tool name (spaces/colon between); an unclosed one runs to the end.
    private static string Oggetto(string t, int da)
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

    private static bool Ha(string testo, string parola) => testo.IndexOf(parola, StringComparison.OrdinalIgnoreCase) >= 0;

    private static string Str(JsonNode n)
    {
        try { return n?.GetValue<string>() ?? ""; } catch { return n?.ToJsonString() ?? ""; }
    }

    private static void Json(HttpListenerContext ctx, JsonObject o, bool date = false)
    {
        var testo = o.ToJsonString(Opzioni);
        // DataContractJsonSerializer reads dates written as "\/Date(ms)\/".
        if (date) testo = testo.Replace("\"/Date(", "\"\\/Date(").Replace(")/\"", ")\\/\"");
        Scrivi(ctx, 200, "application/json; charset=utf-8", testo);
    }

    private static void Testo(HttpListenerContext ctx, int codice, string testo) => Scrivi(ctx, codice, "text/plain; charset=utf-8", testo);

    private static void Scrivi(HttpListenerContext ctx, int codice, string tipo, string testo)
    {
        var dati = Encoding.UTF8.GetBytes(testo);
        var res = ctx.Response;
        res.StatusCode = codice;
        res.ContentType = tipo;
        res.ContentLength64 = dati.Length;
        res.OutputStream.Write(dati);
        res.Close();
    }
}

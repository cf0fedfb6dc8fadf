/*
 * Sends each IA request as a JSON POST over HTTPS and reads back a typed JSON reply. The public
 * methods (read, balance, assistant, agent, manual) turn caller data into a per-service request
 * contract, filling in null lists as empty arrays. Every call goes through the generic invia,
 * which builds the address from configuration, serializes with DataContractJsonSerializer and
 * blocks until the reply arrives or the wait runs out. A non-success HTTP status becomes a
 * RispostaIaException, whose Motivo methods turn the status code into a user message. The
 * remaining classes fix the JSON key names on both sides.
 */
using Common.Service.ServiceModel;
using Common.Service.ServiceModel.Avvisi;
using Common.Service.ServiceModel.LettureIa;
using ServiceStack;
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Threading;

namespace Server.FenvoRia {
  // Le chiamate HTTPS verso la funzione di lettura, il saldo, l'assistente, l'agente e il manuale.
  // Ciascuna ha un contratto di invio dedicato (i campi cambiano per servizio).
  public static class LettureIaHttps {
    /// <summary>
    /// Used by Url whenever the LicenseApiUrl setting is missing, empty or only whitespace.
    /// </summary>
    public const string UrlPredefinito = "https://update.cyneren.example/api/";
    /// <summary>
    /// A single client shared by every call. Its Timeout is set to the longest wait, so the
    /// per-call cancellation token in invia decides the real limit, which is 4 minutes for most
    /// calls.
    /// </summary>
    private static readonly HttpClient _http;
    /// <summary>
    /// Passed only by Leggi, because requests that carry page images take the longest.
    /// </summary>
    private static readonly TimeSpan AttesaLettura = TimeSpan.FromMinutes(12);
    private static readonly TimeSpan AttesaNormale = TimeSpan.FromMinutes(4);
    /// <summary>
    /// Runs once, before the first use of the class. OR-ing adds TLS 1.2 without turning off
    /// protocols that are already enabled, and ServicePointManager settings apply to the whole
    /// process.
    /// </summary>
    static LettureIaHttps() {
      ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
      _http = new HttpClient { Timeout = AttesaLettura };
    }
    public static string Url {
      get {
        var conf = ConfigurationManager.AppSettings["LicenseApiUrl"];
        return string.IsNullOrWhiteSpace(conf) ? UrlPredefinito : conf.Trim();
      }
    }
    /// <summary>
    /// A null page list is sent as an empty array, and a page with null Immagine is sent as an empty
    /// string. Base64 makes each page about 4/3 its size, so 3 MB of image becomes about 4 MB of
    /// JSON.
    /// </summary>
    public static EsitoLetturaIaHttps Leggi(string activationKey, string pcName, LeggiDocumentoIaRequest r)
      => invia<RichiestaLetturaIaHttps, EsitoLetturaIaHttps>("ia/leggi",
        new RichiestaLetturaIaHttps {
          ActivationKey = activationKey, PcName = pcName, IdOperazione = r.IdOperazione.ToString(),
          Contesto = r.Contesto, Utente = r.Utente,
          Pagine = (r.Pagine ?? new PaginaIa[0]).Select(s => new PaginaIaHttps { NomeFile = s.NomeFile, MediaType = s.MediaType, Dati = Convert.ToBase64String(s.Immagine ?? new byte[0]) }).ToArray()
        }, AttesaLettura);
    /// <summary>
    /// Passes no wait, so invia falls back to AttesaNormale.
    /// </summary>
    public static EsitoSaldoIaHttps Saldo(string activationKey, string pcName)
      => invia<RichiestaSaldoIaHttps, EsitoSaldoIaHttps>("ia/saldo",
        new RichiestaSaldoIaHttps { ActivationKey = activationKey, PcName = pcName });
    /// <summary>
    /// Utente comes from the parameter, not from r. A null Storico is sent as an empty array, and
    /// each turn is copied field by field.
    /// </summary>
    public static EsitoAssistenteIaHttps Chiedi(string activationKey, string pcName, string utente, ChiediAssistenteIaRequest r)
      => invia<RichiestaAssistenteIaHttps, EsitoAssistenteIaHttps>("ia/assistente",
        new RichiestaAssistenteIaHttps {
          ActivationKey = activationKey, PcName = pcName, IdOperazione = r.IdOperazione.ToString(), Utente = utente,
          Domanda = r.Domanda, Storico = (r.Storico ?? new TurnoAssistenteIa[0]).Select(s => new TurnoAssistenteIaHttps { Domanda = s.Domanda, Risposta = s.Risposta }).ToArray()
        });
    /// <summary>
    /// The caller builds the request, and it is sent exactly as given. Unlike the other calls, no
    /// null list is replaced with an empty array here.
    /// </summary>
    public static EsitoAgenteIaHttps Agente(RichiestaAgenteIaHttps r)
      => invia<RichiestaAgenteIaHttps, EsitoAgenteIaHttps>("ia/agente", r);
    /// <summary>
    /// A null sezioni is sent as an empty array, so the server always receives a list.
    /// </summary>
    public static EsitoManualeIaHttps Manuale(string activationKey, string pcName, string[] sezioni)
      => invia<RichiestaManualeIaHttps, EsitoManualeIaHttps>("ia/manuale",
        new RichiestaManualeIaHttps { ActivationKey = activationKey, PcName = pcName, Sezioni = sezioni ?? new string[0] });
    /// <summary>
    /// Blocks the calling thread until the reply arrives, because each async call is awaited with
    /// GetResult. A wait that runs out cancels the POST and throws a cancellation exception instead
    /// of returning a result.
    /// </summary>
    private static TRisposta invia<TRichiesta, TRisposta>(string percorso, TRichiesta richiesta, TimeSpan? attesa = null) {
      var indirizzo = Url;
      if(!indirizzo.EndsWith("/")) indirizzo += "/";
      indirizzo += percorso;
      byte[] corpo;
      using(var m = new System.IO.MemoryStream()) {
        // Uses the DataMember names, not the C# property names, as the JSON keys. The body is
        // serialized fully into memory first, so its length is known before sending.
        new DataContractJsonSerializer(typeof(TRichiesta)).WriteObject(m, richiesta);
        corpo = m.ToArray();
      }
      using(var contenuto = new ByteArrayContent(corpo))
      using(var attesaMassima = new CancellationTokenSource(attesa ?? AttesaNormale)) {
        // Set explicitly because ByteArrayContent adds no content type of its own.
        contenuto.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json") { CharSet = "utf-8" };
        // The token's deadline starts when the token source is created just above, so it covers
        // both connecting and reading the reply.
        using(var risposta = _http.PostAsync(indirizzo, contenuto, attesaMassima.Token).GetAwaiter().GetResult()) {
          if(!risposta.IsSuccessStatusCode) {
            var testo = "";
            // Reading the error body is best effort. If it fails, the exception is still thrown
            // with an empty text, so the status code is never lost.
            try { testo = risposta.Content.ReadAsStringAsync().GetAwaiter().GetResult(); } catch { }
            // Caps the detail kept in the exception. A 1000-character error page is cut to its
            // first 300 characters.
            if(testo.Length > 300) testo = testo.Substring(0, 300);
            // With an empty body, the message ends in ". " and Trim removes the trailing space,
            // giving for example "…/ia/leggi: risposta 503 Service Unavailable."
            throw new RispostaIaException((int)risposta.StatusCode, testo, string.Format("{0}: risposta {1} {2}. {3}", indirizzo, (int)risposta.StatusCode, risposta.ReasonPhrase, testo).Trim());
          }
          // A reply with no Content-Type header gives an empty string, which fails the check
          // below.
          var formato = risposta.Content.Headers.ContentType?.MediaType ?? "";
          // This is a substring test, so "application/problem+json" also passes. An HTML error
          // page that arrives with status 200 is rejected here instead of breaking the
          // deserializer.
          if(!formato.Contains("json")) throw new System.IO.InvalidDataException(indirizzo + ": risposta non JSON (" + formato + ").");
          // The reply is read from the stream without being buffered. JSON members that the
          // contract does not declare are ignored, and declared members missing from the JSON keep
          // their default values.
          using(var stream = risposta.Content.ReadAsStreamAsync().GetAwaiter().GetResult())
            return (TRisposta)new DataContractJsonSerializer(typeof(TRisposta)).ReadObject(stream);
        }
      }
    }
  }

  /// <summary>
  /// Keeps the HTTP status code and the shortened reply text separately, so callers can pick a user
  /// message without parsing the exception message.
  /// </summary>
  public sealed class RispostaIaException : Exception {
    public int Codice { get; }
    public string Testo { get; }
    public RispostaIaException(int codice, string testo, string messaggio) : base(messaggio) { Codice = codice; Testo = testo; }

    /// <summary>
    /// Only 404, 400 and 429 get specific wording, and every other code gets the generic retry
    /// message. For 400, a Testo of " pagina vuota " adds ": pagina vuota", while a blank Testo
    /// just ends the message with a period.
    /// </summary>
    public string Motivo() {
      switch(Codice) {
        case 404: return "Il servizio di lettura non e' ancora attivo (errore 404): contattare l'assistenza Cyneren.";
        case 400: return "Il servizio di lettura non ha accettato il documento" + (string.IsNullOrWhiteSpace(Testo) ? "." : ": " + Testo.Trim());
        case 429: return "Troppe letture in poco tempo: riprovare tra un minuto.";
        default: return string.Format("Il servizio di lettura non ha risposto (errore {0}): riprovare piu' tardi.", Codice);
      }
    }

    /// <summary>
    /// Uses the same code mapping as Motivo, with assistant wording, for errors from the assistant
    /// and agent calls.
    /// </summary>
    public string MotivoAssistente() {
      switch(Codice) {
        case 404: return "L'assistente non e' ancora attivo (errore 404): contattare l'assistenza Cyneren.";
        case 400: return "L'assistente non ha accettato la domanda" + (string.IsNullOrWhiteSpace(Testo) ? "." : ": " + Testo.Trim());
        case 429: return "Troppe domande in poco tempo: riprovare tra un minuto.";
        default: return string.Format("L'assistente non ha risposto (errore {0}): riprovare piu' tardi.", Codice);
      }
    }
  }

  /// <summary>
  /// The Name on each DataMember fixes the JSON key, so a C# property can be renamed without
  /// changing what goes over the wire.
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public sealed class RichiestaLetturaIaHttps {
    [System.Runtime.Serialization.DataMember(Name = "ActivationKey")] public string ActivationKey { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "PcName")] public string PcName { get; set; }
    /// <summary>
    /// Filled from the caller's value through ToString, so it always travels as a JSON string.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Name = "IdOperazione")] public string IdOperazione { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Contesto")] public string Contesto { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Utente")] public string Utente { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Pagine")] public PaginaIaHttps[] Pagine { get; set; }
  }

  [System.Runtime.Serialization.DataContract]
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public sealed class PaginaIaHttps {
    [System.Runtime.Serialization.DataMember(Name = "NomeFile")] public string NomeFile { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "MediaType")] public string MediaType { get; set; }
    /// <summary>
    /// Base64 text of the page bytes, as produced in Leggi.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Name = "Dati")] public string Dati { get; set; }
  }

  [System.Runtime.Serialization.DataContract]
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public sealed class EsitoLetturaIaHttps {
    [System.Runtime.Serialization.DataMember(Name = "Esito")] public bool Esito { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Motivo")] public string Motivo { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Documento")] public DocumentoLettoIa Documento { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Modello")] public string Modello { get; set; }
    /// <summary>
    /// A number in the reply, while in the request Pagine is the array of pages.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Name = "Pagine")] public int Pagine { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Secondi")] public double Secondi { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "CostoEuro")] public double CostoEuro { get; set; }
    /// <summary>
    /// The reply reports the balance after the charge, with the same fields that EsitoSaldoIaHttps
    /// returns.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Name = "Saldo")] public double Saldo { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "LimiteNegativo")] public double LimiteNegativo { get; set; }
  }

  [System.Runtime.Serialization.DataContract]
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public sealed class RichiestaSaldoIaHttps {
    [System.Runtime.Serialization.DataMember(Name = "ActivationKey")] public string ActivationKey { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "PcName")] public string PcName { get; set; }
  }

  [System.Runtime.Serialization.DataContract]
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public sealed class RichiestaAssistenteIaHttps {
    [System.Runtime.Serialization.DataMember(Name = "ActivationKey")] public string ActivationKey { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "PcName")] public string PcName { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "IdOperazione")] public string IdOperazione { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Utente")] public string Utente { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Domanda")] public string Domanda { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Storico")] public TurnoAssistenteIaHttps[] Storico { get; set; }
  }

  [System.Runtime.Serialization.DataContract]
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public sealed class TurnoAssistenteIaHttps {
    [System.Runtime.Serialization.DataMember(Name = "Domanda")] public string Domanda { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Risposta")] public string Risposta { get; set; }
  }

  [System.Runtime.Serialization.DataContract]
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public sealed class EsitoAssistenteIaHttps {
    [System.Runtime.Serialization.DataMember(Name = "Esito")] public bool Esito { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Motivo")] public string Motivo { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Risposta")] public string Risposta { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Fonti")] public string[] Fonti { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Modello")] public string Modello { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Secondi")] public double Secondi { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "CostoEuro")] public double CostoEuro { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Saldo")] public double Saldo { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "LimiteNegativo")] public double LimiteNegativo { get; set; }
  }

  [System.Runtime.Serialization.DataContract]
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public sealed class EsitoSaldoIaHttps {
    /// <summary>
    /// Three separate flags come back, so callers must check each one. A missing key in the JSON
    /// leaves its flag false.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Name = "Trovata")] public bool Trovata { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Abilitata")] public bool Abilitata { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Disponibile")] public bool Disponibile { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Saldo")] public double Saldo { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "LimiteNegativo")] public double LimiteNegativo { get; set; }
  }

  [System.Runtime.Serialization.DataContract]
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public sealed class RichiestaAgenteIaHttps {
    [System.Runtime.Serialization.DataMember(Name = "ActivationKey")] public string ActivationKey { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "PcName")] public string PcName { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "IdOperazione")] public string IdOperazione { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Utente")] public string Utente { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Domanda")] public string Domanda { get; set; }
    /// <summary>
    /// Filled in by the caller of Agente. Nothing in this class checks them.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Name = "Passo")] public int Passo { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "UltimoPasso")] public bool UltimoPasso { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Storico")] public TurnoAssistenteIaHttps[] Storico { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Messaggi")] public MessaggioAgenteIaHttps[] Messaggi { get; set; }
  }

  [System.Runtime.Serialization.DataContract]
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public sealed class MessaggioAgenteIaHttps {
    /// <summary>
    /// The allowed values for Ruolo. They are constants, not DataMembers, so they are never
    /// serialized, and Ruolo itself is a plain string that this code does not validate.
    /// </summary>
    public const string Assistente = "assistente";
    public const string Utente = "utente";
    [System.Runtime.Serialization.DataMember(Name = "Ruolo")] public string Ruolo { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Blocchi")] public BloccoAgenteIaHttps[] Blocchi { get; set; }
  }

  [System.Runtime.Serialization.DataContract]
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public sealed class BloccoAgenteIaHttps {
    /// <summary>
    /// The allowed values for Tipo. As with Ruolo, any string is accepted and sent unchanged.
    /// </summary>
    public const string TipoTesto = "testo";
    public const string TipoUso = "uso";
    public const string TipoRisultato = "risultato";
    [System.Runtime.Serialization.DataMember(Name = "Tipo")] public string Tipo { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Testo")] public string Testo { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Firma")] public string Firma { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Dati")] public string Dati { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Id")] public string Id { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Nome")] public string Nome { get; set; }
    [System.Runtime.Serialization.DataMember(Name = "Input")] public string Input { get; set; }
    /// <summary>
    /// Defaults to false when the key is missing from the JSON.
    /// </summary>
    [System.Runtime.Serialization.DataMember(Name = "Errore")] public bool Errore { get; set; }
  }
}

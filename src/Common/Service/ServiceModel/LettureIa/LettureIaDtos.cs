/*
 * Defines the messages for the AI features: reading document pages, checking the balance, asking
 * the assistant, exporting or turning its analyses into proposals, and listing past questions and
 * readings. Analyses come back from the assistant as AnalisiIaModel values, and the same type is
 * what EsportaAnalisiIaRequest and PreparaPropostaIaRequest take, so results of one call feed the
 * next. The listing responses return records with an OperationId, and
 * GetDettagliDomandeAssistenteIaRequest takes such Guids to fetch the details. Several responses
 * report their outcome in their own fields, such as Esito, Motivo or Problema, besides
 * ResponseBase.
 */
using System;
using Common.Model;
using ServiceStack;

namespace Common.Service.ServiceModel.LettureIa
{
    public class LeggiDocumentoIaRequest : IReturn<LeggiDocumentoIaResponse>
    {
        /// <summary>
        /// IdOperazione is a caller-supplied Guid sent with the request.
        /// </summary>
        public Guid IdOperazione { get; set; }
        public string Utente { get; set; }
        public string Contesto { get; set; }
        /// <summary>
        /// The request carries the page images as PaginaIa values, each with a file name and media
        /// type. The response's Pagine is only an int count.
        /// </summary>
        public PaginaIa[] Pagine { get; set; }
    }

    /// <summary>
    /// This response declares no constructors, so it has only the implicit parameterless one, and
    /// every field is set by assignment.
    /// </summary>
    public class LeggiDocumentoIaResponse : ResponseBase
    {
        /// <summary>
        /// Esito and Motivo report the outcome inside the payload itself, apart from whatever
        /// ResponseBase holds.
        /// </summary>
        public bool Esito { get; set; }
        public string Motivo { get; set; }
        public DocumentoLettoIa Documento { get; set; }
        public string Modello { get; set; }
        public int Pagine { get; set; }
        public double SecondiServizio { get; set; }
        public double SecondiTotali { get; set; }
        public double CostoEuro { get; set; }
        public double Saldo { get; set; }
        public double LimiteNegativo { get; set; }
        public long IdLettura { get; set; }
    }

    /// <summary>
    /// The request carries no data at all.
    /// </summary>
    public class SaldoIaRequest : IReturn<SaldoIaResponse>
    {
    }

    public class SaldoIaResponse : ResponseBase
    {
        public bool Trovata { get; set; }
        public bool Abilitata { get; set; }
        public bool Disponibile { get; set; }
        public double Saldo { get; set; }
        public double LimiteNegativo { get; set; }
        public string Problema { get; set; }
    }

    public class ChiediAssistenteIaRequest : IReturn<ChiediAssistenteIaResponse>
    {
        public Guid IdOperazione { get; set; }
        public string Domanda { get; set; }
        /// <summary>
        /// Storico sends earlier question and answer pairs as TurnoAssistenteIa values together
        /// with the new Domanda.
        /// </summary>
        public TurnoAssistenteIa[] Storico { get; set; }
    }

    public class ChiediAssistenteIaResponse : ResponseBase
    {
        public bool Esito { get; set; }
        public string Motivo { get; set; }
        public string Risposta { get; set; }
        public string[] Fonti { get; set; }
        public string[] Analisi { get; set; }
        /// <summary>
        /// AnalisiFatte holds the structured analyses, while Analisi is only a string array. The
        /// structured form is what the export and proposal requests accept.
        /// </summary>
        public AnalisiIaModel[] AnalisiFatte { get; set; }
        public GraficoIa[] Grafici { get; set; }
        public FileIa[] File { get; set; }
        public string Modello { get; set; }
        public double SecondiServizio { get; set; }
        public double SecondiTotali { get; set; }
        public double CostoEuro { get; set; }
        public double Saldo { get; set; }
        public double LimiteNegativo { get; set; }
        public long IdDomanda { get; set; }
    }

    public class EsportaAnalisiIaRequest : IReturn<EsportaAnalisiIaResponse>
    {
        public AnalisiIaModel[] Analisi { get; set; }
    }

    public class EsportaAnalisiIaResponse : ResponseBase
    {
        public TabellaIa[] Tabelle { get; set; }
        public string Problema { get; set; }
        public EsportaAnalisiIaResponse() { }
        /// <summary>
        /// This constructor passes both the exception and an error code to ResponseBase. There is
        /// no result constructor, so Tabelle and Problema are set by assignment.
        /// </summary>
        public EsportaAnalisiIaResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
    }

    public class GetDomandeAssistenteIaRequest : IReturn<GetDomandeAssistenteIaResponse>
    {
        /// <summary>
        /// Both bounds are nullable, so either end of the period can be left open.
        /// </summary>
        public DateTime? Dal { get; set; }
        public DateTime? Al { get; set; }
    }

    public class GetDomandeAssistenteIaResponse : ResponseBase
    {
        public DomandaAssistenteIaModel[] Domande { get; set; }
        public string Problema { get; set; }
        public GetDomandeAssistenteIaResponse() { }
        public GetDomandeAssistenteIaResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
    }

    public class PreparaPropostaIaRequest : IReturn<PreparaPropostaIaResponse>
    {
        public AnalisiIaModel Analisi { get; set; }
    }

    public class PreparaPropostaIaResponse : ResponseBase
    {
        public OrderModel[] Ordini { get; set; }
        public SellPromoModel Promozione { get; set; }
        public string Problema { get; set; }
        public PreparaPropostaIaResponse() { }
        public PreparaPropostaIaResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
    }

    public class GetDettagliDomandeAssistenteIaRequest : IReturn<GetDettagliDomandeAssistenteIaResponse>
    {
        /// <summary>
        /// OperationIds takes the OperationId values of the question records. Each returned
        /// DettaglioDomandaAssistenteIa repeats its own OperationId so replies can be matched.
        /// </summary>
        public Guid[] OperationIds { get; set; }
    }

    public class GetDettagliDomandeAssistenteIaResponse : ResponseBase
    {
        public DettaglioDomandaAssistenteIa[] Dettagli { get; set; }
        public string Problema { get; set; }
        public GetDettagliDomandeAssistenteIaResponse() { }
        public GetDettagliDomandeAssistenteIaResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
    }

    public class GetLettureIaRequest : IReturn<GetLettureIaResponse>
    {
        public DateTime? Dal { get; set; }
        public DateTime? Al { get; set; }
        public string Contesto { get; set; }
    }

    public class GetLettureIaResponse : ResponseBase
    {
        public LetturaIaModel[] Letture { get; set; }
        public string Problema { get; set; }
        public GetLettureIaResponse() { }
        /// <summary>
        /// Unlike its neighbours, this response takes the exception without an error code.
        /// </summary>
        public GetLettureIaResponse(Exception ex) : base(ex) { }
    }
}

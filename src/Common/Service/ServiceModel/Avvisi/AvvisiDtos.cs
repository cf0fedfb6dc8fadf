/*
 * Declares the ServiceStack DTOs for alerts: fetching the alert list, marking types read,
 * postponing one type, recording types as shown, and reading and saving the alert settings. The
 * settings model and the per-user state model travel inside these messages. Each response extends
 * ResponseBase and has no constructor taking a result, so its fields are set by property.
 */
using System;
using ServiceStack;

namespace Common.Service.ServiceModel.Avvisi
{
    /// <summary>
    /// The alert thresholds (one stored row), null turns that alert off: days ahead for lots, payments and promotions ending,
    /// days back for expired lots, euro for the AI credit.
    /// </summary>
    public class ImpostazioniAvvisiModel
    {
        public long ID { get; set; }
        public int? LottiCritici { get; set; }
        public int? LottiImportanti { get; set; }
        public int? Scaduti { get; set; }
        public int? Pagamenti { get; set; }
        public int? Promo { get; set; }
        public double? CreditoIaSotto { get; set; }
        public int? RipetiCriticiOre { get; set; }
    }

    /// <summary>
    /// What a user did with one alert type: the cases read, postponed until, last shown.
    /// </summary>
    public class StatoAvvisoUtente
    {
        public long ID { get; set; }
        public long UserId { get; set; }
        /// <summary>
        /// Tipo is held as a string here, while the requests below carry TipoAvviso enum values.
        /// </summary>
        public string Tipo { get; set; }
        public long[] Letti { get; set; }
        public DateTime? RimandatoFino { get; set; }
        public DateTime? Mostrato { get; set; }
    }

    public class GetAvvisiRequest : IReturn<GetAvvisiResponse>
    {
        public bool Aggiorna { get; set; }
        public bool Accesso { get; set; }
    }

    /// <summary>
    /// Attivi, Avvisi, Calcolati and Problema are all set by property; Problema is a text field of
    /// its own, separate from whatever ResponseBase carries.
    /// </summary>
    public class GetAvvisiResponse : ResponseBase
    {
        public bool Attivi { get; set; }
        public AvvisoModel[] Avvisi { get; set; }
        public DateTime Calcolati { get; set; }
        public string Problema { get; set; }
        public GetAvvisiResponse() { }
        public GetAvvisiResponse(Exception ex) : base(ex) { }
    }

    /// <summary>
    /// This request, RimandaAvvisoRequest and AvvisiMostratiRequest share AvvisiResponse, which
    /// carries only Problema; this one and AvvisiMostratiRequest take several types at once,
    /// RimandaAvvisoRequest a single one.
    /// </summary>
    public class SegnaAvvisiLettiRequest : IReturn<AvvisiResponse>
    {
        public TipoAvviso[] Tipi { get; set; }
    }

    public class RimandaAvvisoRequest : IReturn<AvvisiResponse>
    {
        public TipoAvviso Tipo { get; set; }
        public bool FinoADomani { get; set; }
    }

    public class AvvisiMostratiRequest : IReturn<AvvisiResponse>
    {
        public TipoAvviso[] Tipi { get; set; }
    }

    public class AvvisiResponse : ResponseBase
    {
        public string Problema { get; set; }
        public AvvisiResponse() { }
        public AvvisiResponse(Exception ex) : base(ex) { }
    }

    /// <summary>
    /// Has no fields; reading and saving the settings both return ImpostazioniAvvisiResponse, so a
    /// save answers with the same shape as a read.
    /// </summary>
    public class GetImpostazioniAvvisiRequest : IReturn<ImpostazioniAvvisiResponse>
    {
    }

    public class SalvaImpostazioniAvvisiRequest : IReturn<ImpostazioniAvvisiResponse>
    {
        public ImpostazioniAvvisiModel Impostazioni { get; set; }
    }

    public class ImpostazioniAvvisiResponse : ResponseBase
    {
        public ImpostazioniAvvisiModel Impostazioni { get; set; }
        public bool Disponibili { get; set; }
        public string Problema { get; set; }
        public ImpostazioniAvvisiResponse() { }
        public ImpostazioniAvvisiResponse(Exception ex) : base(ex) { }
    }
}

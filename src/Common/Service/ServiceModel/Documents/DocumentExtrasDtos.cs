/*
 * Request and response messages for document operations beyond plain saving and reading: till
 * tickets, delete checks, statistics, electronic invoice XML, cost checks, totals summaries, the
 * main document of a linked one, conversion into invoices and resending. Several responses inherit
 * from GetDocumentResponse, GetDocumentsResponse or GetDocumentLinesResponse, so code that reads
 * those base shapes can read these replies too. The five GetSummary* responses add no members to
 * DocumentsSummaryResponse. Their separate types let each summary request name its own return type
 * through IReturn<T>.
 */
using System;
using Common.Enum;
using Common.Enums;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.Documents.Response;
using ServiceStack;

namespace Common.Service.ServiceModel.Documents
{
    public class GetSellCashTicketRequest : IReturn<GetSellCashTicketResponse>
    {
        public long DocumentTicketId { get; set; }
    }

    /// <summary>
    /// Passes every constructor through to GetDocumentResponse. The reply therefore carries a
    /// single DocumentsModel, not an array.
    /// </summary>
    public class GetSellCashTicketResponse : GetDocumentResponse
    {
        public GetSellCashTicketResponse() { }
        public GetSellCashTicketResponse(Exception ex) : base(ex) { }
        public GetSellCashTicketResponse(DocumentsModel documentsModel) : base(documentsModel) { }
    }

    /// <summary>
    /// A ticket is found by Date, CashCode and TicketNo together rather than by a numeric id. The
    /// reply holds document lines, not a whole document.
    /// </summary>
    public class GetCustDocLineFromTicketRequest : IReturn<GetCustDocLineFromTicketResponse>
    {
        public DateTime Date { get; set; }
        public string CashCode { get; set; }
        public int TicketNo { get; set; }
        public string User { get; set; }
        public bool NotaCredito { get; set; }
    }

    public class GetCustDocLineFromTicketResponse : GetDocumentLinesResponse
    {
        public GetCustDocLineFromTicketResponse() { }
        public GetCustDocLineFromTicketResponse(Exception ex) : base(ex) { }
        public GetCustDocLineFromTicketResponse(DocumentLinesModel[] documentLinesModels) : base(documentLinesModels) { }
    }

    public class CanDeleteDocumentRequest : IReturn<CanDeleteDocumentResponse>
    {
        public long DocId { get; set; }
    }

    /// <summary>
    /// CanDelete keeps its default of false when built from an exception. A false value therefore
    /// means either a refusal or a failed call, and the caller has to tell the two apart through
    /// the ResponseBase members.
    /// </summary>
    public class CanDeleteDocumentResponse : ResponseBase
    {
        public bool CanDelete { get; set; }
        public CanDeleteDocumentResponse() { }
        public CanDeleteDocumentResponse(Exception ex) : base(ex) { }
        public CanDeleteDocumentResponse(bool canDelete) { CanDelete = canDelete; }
    }

    public class GetTicketsFromCashDatetimeRequest : IReturn<GetTicketsFromCashDatetimeResponse>
    {
        public DateTime Date { get; set; }
        public long CashId { get; set; }
        /// <summary>
        /// Nullable, so a client can leave the customer unset. Date and CashId are value types and
        /// always serialize with some value.
        /// </summary>
        public long? CustomerID { get; set; }
    }

    /// <summary>
    /// The payload is the DocumentsModel array from GetDocumentsResponse, because the reply can
    /// hold several tickets.
    /// </summary>
    public class GetTicketsFromCashDatetimeResponse : GetDocumentsResponse
    {
        public GetTicketsFromCashDatetimeResponse() { }
        public GetTicketsFromCashDatetimeResponse(Exception ex) : base(ex) { }
        public GetTicketsFromCashDatetimeResponse(DocumentsModel[] documentsModels) : base(documentsModels) { }
    }

    public class GetStatisticsRequest : IReturn<GetStatisticsResponse>
    {
        public StatisticType StatisticType { get; set; }
        /// <summary>
        /// FromDate and ToDate are not nullable. If a client leaves them unset, they serialize as
        /// DateTime.MinValue rather than as missing.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public StatisticsFilter StatisticsFilter { get; set; }
    }

    public class GetStatisticsResponse : ResponseBase
    {
        public StatisticModel[] StatisticModels { get; set; }
        public GetStatisticsResponse() { }
        public GetStatisticsResponse(Exception ex) : base(ex) { }
        public GetStatisticsResponse(StatisticModel[] statisticModels) { StatisticModels = statisticModels; }
    }

    public class GetDocumentXmlRequest : IReturn<GetDocumentXmlResponse>
    {
        public long DocumentID { get; set; }
    }

    /// <summary>
    /// The electronic invoice XML; with Result false, the validation errors instead.
    /// </summary>
    public class GetDocumentXmlResponse : ResponseBase
    {
        public string Xml { get; set; }
        public GetDocumentXmlResponse() { }
        public GetDocumentXmlResponse(Exception ex) : base(ex) { }
        public GetDocumentXmlResponse(string xml) { Xml = xml; }
    }

    public class CheckCostsDocumentRequest : IReturn<CheckCostsDocumentResponse>
    {
        public long DocId { get; set; }
    }

    public class CheckCostsDocumentResponse : ResponseBase
    {
        /// <summary>
        /// Each cost comes as an amount paired with a percentage. The four doubles are independent,
        /// so nothing here keeps a pair consistent.
        /// </summary>
        public double ActualAddCost { get; set; }
        public double ActualAddCostPerc { get; set; }
        public double EstimateCost { get; set; }
        public double EstimateCostPerc { get; set; }
        public CheckCostsDocumentResponse() { }
        public CheckCostsDocumentResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// The only data constructor sets just Result, which comes from ResponseBase. The four cost
        /// figures have to be assigned afterwards and otherwise stay 0.
        /// </summary>
        public CheckCostsDocumentResponse(bool result) { Result = result; }
    }

    /// <summary>
    /// Base for the GetSummary* replies: a document count plus taxable, VAT and total amounts as
    /// doubles. It has no payload constructor, so the figures are assigned after construction and
    /// stay 0 when not set.
    /// </summary>
    public class DocumentsSummaryResponse : ResponseBase
    {
        public int Count { get; set; }
        public double Taxable { get; set; }
        public double Vat { get; set; }
        public double Total { get; set; }
        public DocumentsSummaryResponse() { }
        public DocumentsSummaryResponse(Exception ex) : base(ex) { }
    }

    public class GetSummarySuppInvoiceRequest : IReturn<GetSummarySuppInvoiceResponse>
    {
        public DocumentsFilter Filter { get; set; }
    }

    /// <summary>
    /// Adds nothing to DocumentsSummaryResponse. The same holds for the other four summary
    /// responses below.
    /// </summary>
    public class GetSummarySuppInvoiceResponse : DocumentsSummaryResponse
    {
        public GetSummarySuppInvoiceResponse() { }
        public GetSummarySuppInvoiceResponse(Exception ex) : base(ex) { }
    }

    public class GetSummarySuppPackingSlipRequest : IReturn<GetSummarySuppPackingSlipResponse>
    {
        public DocumentsFilter Filter { get; set; }
    }

    public class GetSummarySuppPackingSlipResponse : DocumentsSummaryResponse
    {
        public GetSummarySuppPackingSlipResponse() { }
        public GetSummarySuppPackingSlipResponse(Exception ex) : base(ex) { }
    }

    public class GetSummaryCustInvoiceRequest : IReturn<GetSummaryCustInvoiceResponse>
    {
        public DocumentsFilter Filter { get; set; }
    }

    public class GetSummaryCustInvoiceResponse : DocumentsSummaryResponse
    {
        public GetSummaryCustInvoiceResponse() { }
        public GetSummaryCustInvoiceResponse(Exception ex) : base(ex) { }
    }

    public class GetSummaryCustPackingSlipRequest : IReturn<GetSummaryCustPackingSlipResponse>
    {
        public DocumentsFilter Filter { get; set; }
    }

    public class GetSummaryCustPackingSlipResponse : DocumentsSummaryResponse
    {
        public GetSummaryCustPackingSlipResponse() { }
        public GetSummaryCustPackingSlipResponse(Exception ex) : base(ex) { }
    }

    public class GetSummarySellCashBarrierRequest : IReturn<GetSummarySellCashBarrierResponse>
    {
        public DocumentsFilter Filter { get; set; }
    }

    public class GetSummarySellCashBarrierResponse : DocumentsSummaryResponse
    {
        public GetSummarySellCashBarrierResponse() { }
        public GetSummarySellCashBarrierResponse(Exception ex) : base(ex) { }
    }

    public class GetDocumentMainDocumentOfRequest : IReturn<GetDocumentMainDocumentOfResponse>
    {
        /// <summary>
        /// SlaveDocId is the id of the linked document whose main document is wanted. The reply
        /// holds one DocumentsModel through GetDocumentResponse.
        /// </summary>
        public long SlaveDocId { get; set; }
        public bool WithLine { get; set; }
    }

    public class GetDocumentMainDocumentOfResponse : GetDocumentResponse
    {
        public GetDocumentMainDocumentOfResponse() { }
        public GetDocumentMainDocumentOfResponse(Exception ex) : base(ex) { }
        public GetDocumentMainDocumentOfResponse(DocumentsModel documentsModel) : base(documentsModel) { }
    }

    public class ConvertIntoInvoiceRequest : IReturn<ConvertIntoInvoiceResponse>
    {
        /// <summary>
        /// Several document ids go in, and the reply, built on GetDocumentResponse, holds a single
        /// DocumentsModel. DocumentTypeDestination gives the target DocumentType.
        /// </summary>
        public long[] DocumentIDs { get; set; }
        public DocumentType DocumentTypeDestination { get; set; }
    }

    public class ConvertIntoInvoiceResponse : GetDocumentResponse
    {
        public ConvertIntoInvoiceResponse() { }
        public ConvertIntoInvoiceResponse(Exception ex) : base(ex) { }
        public ConvertIntoInvoiceResponse(DocumentsModel documentsModel) : base(documentsModel) { }
    }

    public class ReSendSellToCediRequest : IReturn<ReSendSellToCediResponse>
    {
        public long DocumentID { get; set; }
    }

    /// <summary>
    /// Has no payload of its own, so only the inherited ResponseBase members tell the caller the
    /// outcome.
    /// </summary>
    public class ReSendSellToCediResponse : ResponseBase
    {
        public ReSendSellToCediResponse() { }
        public ReSendSellToCediResponse(Exception ex) : base(ex) { }
    }
}

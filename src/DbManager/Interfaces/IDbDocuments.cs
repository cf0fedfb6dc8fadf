/*
 * Declares the document contract: filtered listing and counting, fetching with or without lines,
 * saving with a flag for documents from the cashier, validation, and deleting or reverting by ids.
 * It also covers confirmation, line queries and per-type summaries. Further calls tie documents to
 * till tickets and statistics, find the main document of a slave document, convert documents into
 * a given destination type and send a sale.
 */
using System;
using Common.Enum;
using Common.Enums;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel;
using Common.Service.ServiceModel.Documents;

namespace DbManager.Interfaces
{
    public interface IDbDocuments
    {
        DocumentsModel[] GetDocuments(DocumentsFilter filter);
        /// <summary>
        /// Because withLines defaults to true, a plain GetDocument(id) asks for the lines as well.
        /// </summary>
        DocumentsModel GetDocument(long id, bool withLines = true);
        int GetCount(DocumentsFilter filter);
        DocumentsModel AddOrUpdateDocument(DocumentsModel model, bool fromCashier);
        ResponseBase ValidationDocument(DocumentsModel model);
        bool DeleteDocuments(long[] ids);
        /// <summary>
        /// Unlike deleting, reverting takes the user name along with the ids.
        /// </summary>
        bool RevertDocuments(long[] ids, string user);
        DocumentsModel ConfirmedDocument(DocumentsModel model, bool sendToCedi);
        int GetLinesCount(DocumentLinesFilter filter);
        DocumentLinesModel[] GetDocumentLines(DocumentLinesFilter filter);
        DocumentLinesModel[] LoadDocLine(long docId, long suppId, string documentNo, DateTime date);
        GetSellCashTicketResponse GetSellCashTicket(long documentTicketId);
        DocumentLinesModel[] GetCustDocLineFromTicket(DateTime date, string cashCode, int ticketNo, string user, bool notaCredito);
        bool CanDeleteDocument(long docId);
        DocumentsModel[] GetTicketsFromCashDatetime(DateTime date, long cashId, long? customerId);
        StatisticModel[] GetStatistics(StatisticType statisticType, DateTime fromDate, DateTime toDate, StatisticsFilter filter);
        GetSummarySuppInvoiceResponse GetSummarySuppInvoice(DocumentsFilter filter);
        GetSummarySuppPackingSlipResponse GetSummarySuppPackingSlip(DocumentsFilter filter);
        GetSummaryCustInvoiceResponse GetSummaryCustInvoice(DocumentsFilter filter);
        GetSummaryCustPackingSlipResponse GetSummaryCustPackingSlip(DocumentsFilter filter);
        GetSummarySellCashBarrierResponse GetSummarySellCashBarrier(DocumentsFilter filter);
        GetDocumentMainDocumentOfResponse GetDocumentMainDocumentOf(long slaveDocId, bool withLines);
        ConvertIntoInvoiceResponse ConvertIntoInvoice(long[] documentIds, DocumentType destination);
        void SendSell(DocumentsModel document, bool throwOnError);
    }
}

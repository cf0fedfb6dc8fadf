/*
 * Request messages for the core document operations: listing, fetching one, counting, saving,
 * deleting, reverting, confirming, reading lines, loading imports and building an item list from a
 * document. Each request names its reply class in the Response namespace through IReturn<T>. When
 * a request is added or renamed, its reply in DocumentResponses.cs has to be kept in step.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.Documents.Response;
using ServiceStack;

namespace Common.Service.ServiceModel.Documents.Request
{
    public class GetDocumentsRequest : IReturn<GetDocumentsResponse>
    {
        public DocumentsFilter Filter { get; set; }
    }

    public class GetDocumentRequest : IReturn<GetDocumentResponse>
    {
        public long DocumentId { get; set; }
        /// <summary>
        /// A plain bool, so a client that omits it sends false.
        /// </summary>
        public bool WithLines { get; set; }
    }

    public class GetDocumentsCountRequest : IReturn<GetDocumentsCountResponse>
    {
        public DocumentsFilter Filter { get; set; }
    }

    public class AddOrUpdateDocumentsRequest : IReturn<AddOrUpdateDocumentsResponse>
    {
        public DocumentsModel DocumentsModel { get; set; }
        /// <summary>
        /// Defaults to false, so a save is marked as coming from the cashier only when the caller
        /// sets this flag.
        /// </summary>
        public bool FromCashier { get; set; }
    }

    public class DeleteDocumentsRequest : IReturn<DeleteDocumentsResponse>
    {
        /// <summary>
        /// Deletes by id. AddOrUpdateDocumentsRequest and ConfirmedDocumentRequest send a whole
        /// DocumentsModel instead.
        /// </summary>
        public long[] DocumentIds { get; set; }
    }

    public class RevertDocumentsRequest : IReturn<RevertDocumentsResponse>
    {
        /// <summary>
        /// Named DocIds, while DeleteDocumentsRequest uses DocumentIds. ServiceStack serializes by
        /// property name, so a client must use each spelling exactly as it stands.
        /// </summary>
        public long[] DocIds { get; set; }
        public string User { get; set; }
    }

    public class ConfirmedDocumentRequest : IReturn<ConfirmedDocumentResponse>
    {
        public DocumentsModel DocumentsModel { get; set; }
    }

    public class GetDocumentLinesCountRequest : IReturn<GetDocumentLinesCountResponse>
    {
        public DocumentLinesFilter Filter { get; set; }
    }

    public class GetDocumentLinesRequest : IReturn<GetDocumentLinesResponse>
    {
        public DocumentLinesFilter Filter { get; set; }
    }

    /// <summary>
    /// Has no fields. The reply is a plain array of document numbers.
    /// </summary>
    public class LoadDocToImportRequest : IReturn<LoadDocToImportResponse>
    {
    }

    public class LoadDocLineRequest : IReturn<LoadDocLineResponse>
    {
        public long DocId { get; set; }
        public long SuppId { get; set; }
        public string DocumentNo { get; set; }
        public DateTime Date { get; set; }
    }

    public class CreateItemListFromDocRequest : IReturn<CreateItemListFromDocResponse>
    {
        public long[] ItemToList { get; set; }
        public string User { get; set; }
        public string DocumentNo { get; set; }
    }
}

/*
 * Response messages for the core document operations, all derived from ResponseBase.
 * Single-document replies build on GetDocumentResponse. It and its two subtypes also accept
 * another ResponseBase, which they hand up the chain. Count replies build on
 * GetDocumentsCountResponse and line replies build on GetDocumentLinesResponse, so each subtype
 * carries exactly its parent's payload and only renames it for its own request.
 */
using System;
using Common.Model;

namespace Common.Service.ServiceModel.Documents.Response
{
    public class GetDocumentsResponse : ResponseBase
    {
        public DocumentsModel[] DocumentsModels { get; set; }
        public GetDocumentsResponse() { }
        public GetDocumentsResponse(Exception ex) : base(ex) { }
        public GetDocumentsResponse(DocumentsModel[] documentsModels) { DocumentsModels = documentsModels; }
    }

    public class GetDocumentResponse : ResponseBase
    {
        public DocumentsModel DocumentsModel { get; set; }
        public GetDocumentResponse() { }
        public GetDocumentResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// Passes another response to the ResponseBase constructor, so a handler can return that
        /// call's outcome under this type. DocumentsModel stays null in that case.
        /// </summary>
        public GetDocumentResponse(ResponseBase other) : base(other) { }
        public GetDocumentResponse(DocumentsModel documentsModel) { DocumentsModel = documentsModel; }
    }

    public class AddOrUpdateDocumentsResponse : GetDocumentResponse
    {
        public AddOrUpdateDocumentsResponse() { }
        public AddOrUpdateDocumentsResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// Chains the other response through GetDocumentResponse to ResponseBase.
        /// ConfirmedDocumentResponse below works the same way.
        /// </summary>
        public AddOrUpdateDocumentsResponse(ResponseBase other) : base(other) { }
        public AddOrUpdateDocumentsResponse(DocumentsModel documentsModel) : base(documentsModel) { }
    }

    public class ConfirmedDocumentResponse : GetDocumentResponse
    {
        public ConfirmedDocumentResponse() { }
        public ConfirmedDocumentResponse(Exception ex) : base(ex) { }
        public ConfirmedDocumentResponse(ResponseBase other) : base(other) { }
        public ConfirmedDocumentResponse(DocumentsModel documentsModel) : base(documentsModel) { }
    }

    public class GetDocumentsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetDocumentsCountResponse() { }
        public GetDocumentsCountResponse(Exception ex) : base(ex) { }
        public GetDocumentsCountResponse(int count) { Count = count; }
    }

    /// <summary>
    /// Reuses Count from GetDocumentsCountResponse. Here it counts document lines for a
    /// DocumentLinesFilter, not documents.
    /// </summary>
    public class GetDocumentLinesCountResponse : GetDocumentsCountResponse
    {
        public GetDocumentLinesCountResponse() { }
        public GetDocumentLinesCountResponse(Exception ex) : base(ex) { }
        public GetDocumentLinesCountResponse(int count) : base(count) { }
    }

    public class DeleteDocumentsResponse : ResponseBase
    {
        /// <summary>
        /// Set only by the bool constructor, so it stays false when the response is built from an
        /// exception.
        /// </summary>
        public bool Deleted { get; set; }
        public DeleteDocumentsResponse() { }
        public DeleteDocumentsResponse(Exception ex) : base(ex) { }
        public DeleteDocumentsResponse(bool deleted) { Deleted = deleted; }
    }

    public class RevertDocumentsResponse : ResponseBase
    {
        /// <summary>
        /// Like Deleted above, stays false when the response is built from an exception.
        /// </summary>
        public bool Reverted { get; set; }
        public RevertDocumentsResponse() { }
        public RevertDocumentsResponse(Exception ex) : base(ex) { }
        public RevertDocumentsResponse(bool reverted) { Reverted = reverted; }
    }

    public class GetDocumentLinesResponse : ResponseBase
    {
        public DocumentLinesModel[] DocumentLinesModels { get; set; }
        public GetDocumentLinesResponse() { }
        public GetDocumentLinesResponse(Exception ex) : base(ex) { }
        public GetDocumentLinesResponse(DocumentLinesModel[] documentLinesModels) { DocumentLinesModels = documentLinesModels; }
    }

    /// <summary>
    /// Carries the same DocumentLinesModel array as its base. Its own type lets LoadDocLineRequest
    /// name it as its reply.
    /// </summary>
    public class LoadDocLineResponse : GetDocumentLinesResponse
    {
        public LoadDocLineResponse() { }
        public LoadDocLineResponse(Exception ex) : base(ex) { }
        public LoadDocLineResponse(DocumentLinesModel[] documentLinesModels) : base(documentLinesModels) { }
    }

    public class LoadDocToImportResponse : ResponseBase
    {
        /// <summary>
        /// The reply to LoadDocToImportRequest carries only document numbers as strings, not
        /// document models.
        /// </summary>
        public string[] DocumentNumbers { get; set; }
        public LoadDocToImportResponse() { }
        public LoadDocToImportResponse(Exception ex) : base(ex) { }
        public LoadDocToImportResponse(string[] documentNumbers) { DocumentNumbers = documentNumbers; }
    }

    public class CreateItemListFromDocResponse : ResponseBase
    {
        /// <summary>
        /// A single list made from the document named in CreateItemListFromDocRequest.
        /// </summary>
        public ItemListModel ItemListModel { get; set; }
        public CreateItemListFromDocResponse() { }
        public CreateItemListFromDocResponse(Exception ex) : base(ex) { }
        public CreateItemListFromDocResponse(ItemListModel itemListModel) { ItemListModel = itemListModel; }
    }
}

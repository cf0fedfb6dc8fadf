/*
 * Holds rows of an import buffer and the ServiceStack request and response messages that read,
 * count, update and delete them. Each request implements IReturn<T>, which ties it to its response
 * type so a typed ServiceStack client knows what to deserialize. Reads, counts and distinct
 * queries all carry an ImportsBufferFilter, while deletion goes either by explicit ids or by
 * filter. Several responses derive from another response and reuse its payload: update and
 * distinct replies carry the same row array as a plain read, distinct counts reuse Count and
 * filter deletes reuse Deleted. Each response also has a constructor taking an Exception, which it
 * passes on to ResponseBase.
 */
using System;
using Common.Model.Filter;
using Common.Service.ServiceModel;
using ServiceStack;

namespace Common.Model
{
    /// <summary>
    /// One imported row waiting to be loaded; ImportType 4 rows are the lines of a supplier document.
    /// </summary>
    public class ImportsBufferModel
    {
        public long ID { get; set; }
        public int ImportType { get; set; }
        public string DocumentNumber { get; set; }
        public DateTime? DocumentDate { get; set; }
        public long? SupplierId { get; set; }
        public string ItemCode { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public double UnitPrice { get; set; }
        public double VatRate { get; set; }
    }

    /// <summary>
    /// Read request: the filter chooses which buffered rows come back in GetImportedBufferResponse.
    /// </summary>
    public class GetImportedBufferRequest : IReturn<GetImportedBufferResponse>
    {
        public ImportsBufferFilter Filter { get; set; }
    }

    public class GetImportedBufferResponse : ResponseBase
    {
        public ImportsBufferModel[] ImportsBufferModels { get; set; }
        public GetImportedBufferResponse() { }
        public GetImportedBufferResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// Stores the array reference as given; the rows are not copied.
        /// </summary>
        public GetImportedBufferResponse(ImportsBufferModel[] importsBufferModels) { ImportsBufferModels = importsBufferModels; }
    }

    /// <summary>
    /// Same filter as the read request, but the reply carries only the number of matching rows.
    /// </summary>
    public class GetImportedBufferCountRequest : IReturn<GetImportedBufferCountResponse>
    {
        public ImportsBufferFilter Filter { get; set; }
    }

    public class GetImportedBufferCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetImportedBufferCountResponse() { }
        public GetImportedBufferCountResponse(Exception ex) : base(ex) { }
        public GetImportedBufferCountResponse(int count) { Count = count; }
    }

    /// <summary>
    /// Sends whole rows back; the reply type inherits the row array of GetImportedBufferResponse.
    /// </summary>
    public class UpdateImportedBufferRequest : IReturn<UpdateImportedBufferResponse>
    {
        public ImportsBufferModel[] ImportModels { get; set; }
    }

    public class UpdateImportedBufferResponse : GetImportedBufferResponse
    {
        public UpdateImportedBufferResponse() { }
        public UpdateImportedBufferResponse(Exception ex) : base(ex) { }
        public UpdateImportedBufferResponse(ImportsBufferModel[] importsBufferModels) : base(importsBufferModels) { }
    }

    /// <summary>
    /// Deletes rows by ID; the reply reports the outcome in a single Deleted flag.
    /// </summary>
    public class DeleteImportedBufferRequest : IReturn<DeleteImportedBufferResponse>
    {
        public long[] IdsToDel { get; set; }
    }

    public class DeleteImportedBufferResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteImportedBufferResponse() { }
        public DeleteImportedBufferResponse(Exception ex) : base(ex) { }
        public DeleteImportedBufferResponse(bool deleted) { Deleted = deleted; }
    }

    /// <summary>
    /// Deletes by filter instead of by ids; its response reuses DeleteImportedBufferResponse and
    /// its Deleted flag.
    /// </summary>
    public class DeleteImportedBufferFromFilterRequest : IReturn<DeleteImportedBufferFromFilterResponse>
    {
        public ImportsBufferFilter Filter { get; set; }
    }

    public class DeleteImportedBufferFromFilterResponse : DeleteImportedBufferResponse
    {
        public DeleteImportedBufferFromFilterResponse() { }
        public DeleteImportedBufferFromFilterResponse(Exception ex) : base(ex) { }
        public DeleteImportedBufferFromFilterResponse(bool deleted) : base(deleted) { }
    }

    /// <summary>
    /// Distinct counterpart of the read request, with the same filter and row-array reply.
    /// </summary>
    public class GetImportedBufferDistinctRequest : IReturn<GetImportedBufferDistinctResponse>
    {
        public ImportsBufferFilter Filter { get; set; }
    }

    public class GetImportedBufferDistinctResponse : GetImportedBufferResponse
    {
        public GetImportedBufferDistinctResponse() { }
        public GetImportedBufferDistinctResponse(Exception ex) : base(ex) { }
        public GetImportedBufferDistinctResponse(ImportsBufferModel[] importsBufferModels) : base(importsBufferModels) { }
    }

    /// <summary>
    /// Distinct counterpart of the count request, with the same filter and Count reply.
    /// </summary>
    public class GetImportedBufferDistinctCountRequest : IReturn<GetImportedBufferDistinctCountResponse>
    {
        public ImportsBufferFilter Filter { get; set; }
    }

    public class GetImportedBufferDistinctCountResponse : GetImportedBufferCountResponse
    {
        public GetImportedBufferDistinctCountResponse() { }
        public GetImportedBufferDistinctCountResponse(Exception ex) : base(ex) { }
        public GetImportedBufferDistinctCountResponse(int count) : base(count) { }
    }
}

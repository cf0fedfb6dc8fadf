/*
 * Request and response types for the references of a supplier: fetch all of them for one supplier
 * id, or add one. Both responses extend ResponseBase with an empty constructor, an exception
 * constructor forwarded to ResponseBase, and a payload constructor.
 */
using System;
using Common.Model;
using ServiceStack;

namespace Common.Service.ServiceModel.SupplierReference
{
    public class GetSuppRefRequest : IReturn<GetSuppRefResponse>
    {
        /// <summary>
        /// The supplier id is the only selector: there is no filter and no paging, and the reply is
        /// an array.
        /// </summary>
        public long SupplierId { get; set; }
    }

    public class GetSuppRefResponse : ResponseBase
    {
        public SupplierReferenceModel[] SupplierReferenceModels { get; set; }
        public GetSuppRefResponse() { }
        public GetSuppRefResponse(Exception ex) : base(ex) { }
        public GetSuppRefResponse(SupplierReferenceModel[] supplierReferenceModels) { SupplierReferenceModels = supplierReferenceModels; }
    }

    public class AddItemReferenceRequest : IReturn<AddItemReferenceResponse>
    {
        /// <summary>
        /// Named SuppRefModel in the request but SupplierReferenceModel in the response.
        /// </summary>
        public SupplierReferenceModel SuppRefModel { get; set; }
    }

    public class AddItemReferenceResponse : ResponseBase
    {
        public SupplierReferenceModel SupplierReferenceModel { get; set; }
        public AddItemReferenceResponse() { }
        public AddItemReferenceResponse(Exception ex) : base(ex) { }
        public AddItemReferenceResponse(SupplierReferenceModel supplierReferenceModel) { SupplierReferenceModel = supplierReferenceModel; }
    }
}

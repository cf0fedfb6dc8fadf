/*
 * Request and response types for listing, counting, saving and deleting suppliers, spread over
 * three namespaces in one file. Every response extends ResponseBase with an empty constructor, an
 * exception constructor forwarded to ResponseBase, and a payload constructor. The using of the
 * Response namespace at the top lets the requests in both request namespaces name their replies in
 * IReturn<T>.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.Supplier.Response;
using ServiceStack;

namespace Common.Service.ServiceModel.Supplier
{
    public class GetSuppliersRequest : IReturn<GetSuppliersResponse>
    {
        /// <summary>
        /// Shares SuppliersFilter with GetSuppliersCountRequest, so one filter can drive a list and
        /// its total.
        /// </summary>
        public SuppliersFilter Filter { get; set; }
    }

    public class AddOrUpdateSupplierRequest : IReturn<AddOrUpdateSupplierResponse>
    {
        public SupplierModel SupplierModel { get; set; }
    }

    public class DeleteSuppliersRequest : IReturn<DeleteSuppliersResponse>
    {
        /// <summary>
        /// Deletion sends whole models; one Deleted flag answers for the batch.
        /// </summary>
        public SupplierModel[] SupplierModels { get; set; }
    }
}

namespace Common.Service.ServiceModel.Supplier.Request
{
    /// <summary>
    /// This count request sits in the Request namespace while the other supplier requests sit in
    /// the parent namespace, so a caller that uses both needs both usings.
    /// </summary>
    public class GetSuppliersCountRequest : IReturn<GetSuppliersCountResponse>
    {
        public SuppliersFilter Filter { get; set; }
    }
}

namespace Common.Service.ServiceModel.Supplier.Response
{
    public class GetSuppliersResponse : ResponseBase
    {
        public SupplierModel[] SupplierModels { get; set; }
        public GetSuppliersResponse() { }
        public GetSuppliersResponse(Exception ex) : base(ex) { }
        public GetSuppliersResponse(SupplierModel[] supplierModels) { SupplierModels = supplierModels; }
    }

    public class GetSuppliersCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetSuppliersCountResponse() { }
        public GetSuppliersCountResponse(Exception ex) : base(ex) { }
        public GetSuppliersCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateSupplierResponse : ResponseBase
    {
        public SupplierModel SupplierModel { get; set; }
        public AddOrUpdateSupplierResponse() { }
        public AddOrUpdateSupplierResponse(Exception ex) : base(ex) { }
        public AddOrUpdateSupplierResponse(SupplierModel supplierModel) { SupplierModel = supplierModel; }
    }

    public class DeleteSuppliersResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteSuppliersResponse() { }
        public DeleteSuppliersResponse(Exception ex) : base(ex) { }
        public DeleteSuppliersResponse(bool deleted) { Deleted = deleted; }
    }
}

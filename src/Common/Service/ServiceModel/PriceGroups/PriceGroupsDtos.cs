/*
 * Contracts for price groups: filtered list and count, add-or-update of one group and batch
 * delete, with requests in the Request namespace and responses in the Response namespace. Each
 * request names its response through IReturn so a ServiceStack typed client knows what to
 * deserialize. Responses follow the ResponseBase pattern: error constructors set Result false,
 * payload constructors keep it true.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.PriceGroups.Response;
using ServiceStack;

namespace Common.Service.ServiceModel.PriceGroups.Request
{
    public class GetPriceGroupsRequest : IReturn<GetPriceGroupsResponse>
    {
        /// <summary>
        /// Same PriceGroupsFilter type as the count request, so rows and total can come from one
        /// filter.
        /// </summary>
        public PriceGroupsFilter Filter { get; set; }
    }

    public class GetPriceGroupsCountRequest : IReturn<GetPriceGroupsCountResponse>
    {
        public PriceGroupsFilter Filter { get; set; }
    }

    public class AddOrUpdatePriceGroupsRequest : IReturn<AddOrUpdatePriceGroupsResponse>
    {
        /// <summary>
        /// The type name is plural but holds one model, which the response returns.
        /// </summary>
        public PriceGroupsModel PriceGroupsModel { get; set; }
    }

    public class DeletePriceGroupsRequest : IReturn<DeletePriceGroupsResponse>
    {
        /// <summary>
        /// Whole models, not ids, are sent for deletion.
        /// </summary>
        public PriceGroupsModel[] PriceGroupsModels { get; set; }
    }
}

namespace Common.Service.ServiceModel.PriceGroups.Response
{
    public class GetPriceGroupsResponse : ResponseBase
    {
        public PriceGroupsModel[] PriceGroupsModels { get; set; }
        public GetPriceGroupsResponse() { }
        public GetPriceGroupsResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// Payload constructor; the base constructor leaves Result true.
        /// </summary>
        public GetPriceGroupsResponse(PriceGroupsModel[] priceGroupsModels) { PriceGroupsModels = priceGroupsModels; }
    }

    public class GetPriceGroupsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetPriceGroupsCountResponse() { }
        public GetPriceGroupsCountResponse(Exception ex) : base(ex) { }
        public GetPriceGroupsCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdatePriceGroupsResponse : ResponseBase
    {
        /// <summary>
        /// Null when the response was built from an exception.
        /// </summary>
        public PriceGroupsModel PriceGroupsModel { get; set; }
        public AddOrUpdatePriceGroupsResponse() { }
        public AddOrUpdatePriceGroupsResponse(Exception ex) : base(ex) { }
        public AddOrUpdatePriceGroupsResponse(PriceGroupsModel priceGroupsModel) { PriceGroupsModel = priceGroupsModel; }
    }

    public class DeletePriceGroupsResponse : ResponseBase
    {
        /// <summary>
        /// One flag for the whole batch of groups.
        /// </summary>
        public bool Deleted { get; set; }
        public DeletePriceGroupsResponse() { }
        public DeletePriceGroupsResponse(Exception ex) : base(ex) { }
        public DeletePriceGroupsResponse(bool deleted) { Deleted = deleted; }
    }
}

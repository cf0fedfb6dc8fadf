/*
 * Request and response messages for item lists, split over three namespaces in one file: Request
 * holds the requests, Response their replies, and the parent ItemLists namespace the
 * GenerateListFromFilter pair. The using of ItemLists.Response lets the requests name their reply
 * types in IReturn<T>. The parent namespace is visible from its children without a using. Besides
 * the list operations for saving and reading there are calls for a list code, for items whose
 * price changed, and for building a list from an item filter.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.ItemLists.Response;
using ServiceStack;

namespace Common.Service.ServiceModel.ItemLists.Request
{
    public class GetItemListRequest : IReturn<GetItemListResponse>
    {
        /// <summary>
        /// A long, so an unset ListId serializes as 0.
        /// </summary>
        public long ListId { get; set; }
    }

    public class GetItemListsRequest : IReturn<GetItemListsResponse>
    {
        /// <summary>
        /// GetItemListsCountRequest takes the same filter type, so a page of lists and its count
        /// can come from one filter.
        /// </summary>
        public ItemListsFilter Filter { get; set; }
    }

    public class GetItemListsCountRequest : IReturn<GetItemListsCountResponse>
    {
        public ItemListsFilter Filter { get; set; }
    }

    public class AddOrUpdateItemListRequest : IReturn<AddOrUpdateItemListResponse>
    {
        public ItemListModel ItemListModel { get; set; }
    }

    public class DeleteItemListsRequest : IReturn<DeleteItemListsResponse>
    {
        /// <summary>
        /// Deletes whole models, as departments and gift cards do, rather than ids.
        /// </summary>
        public ItemListModel[] ItemListModels { get; set; }
    }

    /// <summary>
    /// Has no fields. The reply carries one Code string.
    /// </summary>
    public class GetItemListCodeRequest : IReturn<GetItemListCodeResponse>
    {
    }

    /// <summary>
    /// The items whose price changed since FromDate (none: ever), priced for PriceGroupId.
    /// </summary>
    public class GetItemListPriceChangedRequest : IReturn<GetItemListPriceChangedResponse>
    {
        public DateTime? FromDate { get; set; }
        /// <summary>
        /// Both fields are nullable, so null stays distinct from DateTime.MinValue or an id of 0.
        /// </summary>
        public long? PriceGroupId { get; set; }
    }
}

namespace Common.Service.ServiceModel.ItemLists.Response
{
    public class GetItemListResponse : ResponseBase
    {
        public ItemListModel ItemListModel { get; set; }
        public GetItemListResponse() { }
        public GetItemListResponse(Exception ex) : base(ex) { }
        public GetItemListResponse(ItemListModel itemListModel) { ItemListModel = itemListModel; }
    }

    public class GetItemListsResponse : ResponseBase
    {
        public ItemListModel[] ItemListModels { get; set; }
        public GetItemListsResponse() { }
        public GetItemListsResponse(Exception ex) : base(ex) { }
        public GetItemListsResponse(ItemListModel[] itemListModels) { ItemListModels = itemListModels; }
    }

    public class GetItemListsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetItemListsCountResponse() { }
        public GetItemListsCountResponse(Exception ex) : base(ex) { }
        public GetItemListsCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateItemListResponse : ResponseBase
    {
        public ItemListModel ItemListModel { get; set; }
        public AddOrUpdateItemListResponse() { }
        public AddOrUpdateItemListResponse(Exception ex) : base(ex) { }
        public AddOrUpdateItemListResponse(ItemListModel itemListModel) { ItemListModel = itemListModel; }
    }

    public class DeleteItemListsResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteItemListsResponse() { }
        public DeleteItemListsResponse(Exception ex) : base(ex) { }
        public DeleteItemListsResponse(bool deleted) { Deleted = deleted; }
    }

    public class GetItemListCodeResponse : ResponseBase
    {
        /// <summary>
        /// Null when the response is built from an exception, because only the string constructor
        /// sets it.
        /// </summary>
        public string Code { get; set; }
        public GetItemListCodeResponse() { }
        public GetItemListCodeResponse(Exception ex) : base(ex) { }
        public GetItemListCodeResponse(string code) { Code = code; }
    }

    public class GetItemListPriceChangedResponse : ResponseBase
    {
        /// <summary>
        /// The reply holds individual ItemListItemModel entries, not an ItemListModel.
        /// </summary>
        public ItemListItemModel[] ItemListItemModels { get; set; }
        public GetItemListPriceChangedResponse() { }
        public GetItemListPriceChangedResponse(Exception ex) : base(ex) { }
        public GetItemListPriceChangedResponse(ItemListItemModel[] itemListItemModels) { ItemListItemModels = itemListItemModels; }
    }
}

namespace Common.Service.ServiceModel.ItemLists
{
    /// <summary>
    /// A new list, named Description, of the items that Filter selects, priced for PriceGroupId.
    /// </summary>
    public class GenerateListFromFilterRequest : IReturn<GenerateListFromFilterResponse>
    {
        /// <summary>
        /// An ItemsFilter over items, not the ItemListsFilter used to search lists.
        /// </summary>
        public ItemsFilter Filter { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Nullable, so null leaves the price group unset rather than meaning group 0.
        /// </summary>
        public long? PriceGroupId { get; set; }
        /// <summary>
        /// A plain string, as in CreateItemListFromDocRequest and RevertDocumentsRequest.
        /// </summary>
        public string User { get; set; }
    }

    public class GenerateListFromFilterResponse : ResponseBase
    {
        /// <summary>
        /// Holds the one generated list, the same payload as AddOrUpdateItemListResponse.
        /// </summary>
        public ItemListModel ItemListModel { get; set; }
        public GenerateListFromFilterResponse() { }
        public GenerateListFromFilterResponse(Exception ex) : base(ex) { }
        public GenerateListFromFilterResponse(ItemListModel itemListModel) { ItemListModel = itemListModel; }
    }
}

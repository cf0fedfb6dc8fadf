/*
 * Defines the messages for listing, counting, saving and deleting item categories over
 * ServiceStack, with requests and responses in separate namespaces that the usings join. Each
 * request names its response type through IReturn. Each response extends ResponseBase and has an
 * empty constructor, a constructor that passes an exception to ResponseBase, and a constructor
 * that stores the result.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.ItemsCategories.Response;
using ServiceStack;

namespace Common.Service.ServiceModel.ItemsCategories.Request
{
    public class GetItemsCategoriesRequest : IReturn<GetItemsCategoriesResponse>
    {
        public ItemsCategoriesFilter Filter { get; set; }
    }

    public class GetItemsCategoriesCountRequest : IReturn<GetItemsCategoriesCountResponse>
    {
        public ItemsCategoriesFilter Filter { get; set; }
    }

    public class AddOrUpdateItemsCategoryRequest : IReturn<AddOrUpdateItemsCategoryResponse>
    {
        public ItemsCategoryModel ItemsCategoryModel { get; set; }
        /// <summary>
        /// UpdateImage travels beside the model as a separate flag and defaults to false when the
        /// caller leaves it unset.
        /// </summary>
        public bool UpdateImage { get; set; }
    }

    public class DeleteItemsCategoriesRequest : IReturn<DeleteItemsCategoriesResponse>
    {
        /// <summary>
        /// Whole category models are sent for deletion, not only their IDs.
        /// </summary>
        public ItemsCategoryModel[] ItemsCategoryModels { get; set; }
    }
}

namespace Common.Service.ServiceModel.ItemsCategories.Response
{
    public class GetItemsCategoriesResponse : ResponseBase
    {
        public ItemsCategoryModel[] ItemsCategoryModels { get; set; }
        public GetItemsCategoriesResponse() { }
        public GetItemsCategoriesResponse(Exception ex) : base(ex) { }
        public GetItemsCategoriesResponse(ItemsCategoryModel[] itemsCategoryModels) { ItemsCategoryModels = itemsCategoryModels; }
    }

    public class GetItemsCategoriesCountResponse : ResponseBase
    {
        /// <summary>
        /// Count is 0 after a failure and also when nothing matches.
        /// </summary>
        public int Count { get; set; }
        public GetItemsCategoriesCountResponse() { }
        public GetItemsCategoriesCountResponse(Exception ex) : base(ex) { }
        public GetItemsCategoriesCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateItemsCategoryResponse : ResponseBase
    {
        public ItemsCategoryModel ItemsCategoryModel { get; set; }
        public AddOrUpdateItemsCategoryResponse() { }
        public AddOrUpdateItemsCategoryResponse(Exception ex) : base(ex) { }
        public AddOrUpdateItemsCategoryResponse(ItemsCategoryModel itemsCategoryModel) { ItemsCategoryModel = itemsCategoryModel; }
    }

    public class DeleteItemsCategoriesResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteItemsCategoriesResponse() { }
        public DeleteItemsCategoriesResponse(Exception ex) : base(ex) { }
        public DeleteItemsCategoriesResponse(bool deleted) { Deleted = deleted; }
    }
}

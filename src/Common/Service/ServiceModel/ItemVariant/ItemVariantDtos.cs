/*
 * Defines the request and response messages for reading, counting, saving and deleting item
 * variants over ServiceStack. Each request names its response type through IReturn, so a typed
 * client call returns that type. Each response extends ResponseBase and has three constructors: an
 * empty one, one that hands an exception to ResponseBase, and one that takes the result.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel
{
    public class GetItemVariantRequest : IReturn<GetItemVariantResponse>
    {
        public long ID { get; set; }
    }

    public class GetItemVariantResponse : ResponseBase
    {
        public ItemVariantModel ItemVariantModel { get; set; }
        /// <summary>
        /// Declaring the other constructors removes C#'s implicit parameterless one, so it is
        /// written out for code that creates an empty response and fills its properties afterwards.
        /// </summary>
        public GetItemVariantResponse() { }
        /// <summary>
        /// On this path ItemVariantModel stays null and only ResponseBase receives the exception.
        /// </summary>
        public GetItemVariantResponse(Exception ex) : base(ex) { }
        public GetItemVariantResponse(ItemVariantModel itemVariantModel) { ItemVariantModel = itemVariantModel; }
    }

    public class GetItemVariantsRequest : IReturn<GetItemVariantsResponse>
    {
        public ItemVariantsFilter Filter { get; set; }
    }

    public class GetItemVariantsResponse : ResponseBase
    {
        public ItemVariantModel[] ItemVariantModels { get; set; }
        public GetItemVariantsResponse() { }
        public GetItemVariantsResponse(Exception ex) : base(ex) { }
        public GetItemVariantsResponse(ItemVariantModel[] itemVariantModels) { ItemVariantModels = itemVariantModels; }
    }

    public class GetItemVariantCountRequest : IReturn<GetItemVariantCountResponse>
    {
        public ItemVariantsFilter Filter { get; set; }
    }

    public class GetItemVariantCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetItemVariantCountResponse() { }
        /// <summary>
        /// Count stays 0 here, the same value as a filter that matches nothing, so Count alone
        /// cannot tell a failure from an empty result.
        /// </summary>
        public GetItemVariantCountResponse(Exception ex) : base(ex) { }
        public GetItemVariantCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateItemVariantRequest : IReturn<AddOrUpdateItemVariantResponse>
    {
        public ItemVariantModel ItemVariantModel { get; set; }
    }

    public class AddOrUpdateItemVariantResponse : ResponseBase
    {
        public ItemVariantModel ItemVariantModel { get; set; }
        public AddOrUpdateItemVariantResponse() { }
        public AddOrUpdateItemVariantResponse(Exception ex) : base(ex) { }
        public AddOrUpdateItemVariantResponse(ItemVariantModel itemVariantModel) { ItemVariantModel = itemVariantModel; }
    }

    public class DeleteItemVariantsRequest : IReturn<DeleteItemVariantsResponse>
    {
        /// <summary>
        /// Whole variant models are sent here, while DeleteItemsRequest sends only long IDs.
        /// </summary>
        public ItemVariantModel[] ItemVariantsModels { get; set; }
    }

    public class DeleteItemVariantsResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteItemVariantsResponse() { }
        public DeleteItemVariantsResponse(Exception ex) : base(ex) { }
        public DeleteItemVariantsResponse(bool deleted) { Deleted = deleted; }
    }
}

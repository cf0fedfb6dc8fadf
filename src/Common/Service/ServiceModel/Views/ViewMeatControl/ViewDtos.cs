/*
 * Read-only request and response types for three families: item references and items, each
 * readable by long ID, as a filtered list or as a count, and meat controls, readable only as a
 * filtered list or a count. No request here adds, updates or deletes anything. In each family the
 * list and count requests take the same filter type, so a page and its total can share one filter.
 * Every response extends ResponseBase and has an empty constructor, an exception constructor
 * forwarded to ResponseBase, and a payload constructor.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.Views.ViewMeatControl
{
    public class GetViewItemReferenceRequest : IReturn<GetViewItemReferenceResponse>
    {
        /// <summary>
        /// A single reference is picked by a long ID alone, without a filter.
        /// </summary>
        public long ID { get; set; }
    }

    public class GetViewItemReferenceResponse : ResponseBase
    {
        public ViewItemReferenceModel ViewItemReferenceModel { get; set; }
        public GetViewItemReferenceResponse() { }
        public GetViewItemReferenceResponse(Exception ex) : base(ex) { }
        public GetViewItemReferenceResponse(ViewItemReferenceModel viewItemReferenceModel) { ViewItemReferenceModel = viewItemReferenceModel; }
    }

    public class GetViewItemReferencesRequest : IReturn<GetViewItemReferencesResponse>
    {
        /// <summary>
        /// The same ViewItemReferencesFilter type is taken by the count request below.
        /// </summary>
        public ViewItemReferencesFilter Filter { get; set; }
    }

    public class GetViewItemReferencesResponse : ResponseBase
    {
        public ViewItemReferenceModel[] ViewItemReferenceModels { get; set; }
        public GetViewItemReferencesResponse() { }
        public GetViewItemReferencesResponse(Exception ex) : base(ex) { }
        public GetViewItemReferencesResponse(ViewItemReferenceModel[] viewItemReferenceModels) { ViewItemReferenceModels = viewItemReferenceModels; }
    }

    public class GetViewItemReferencesCountRequest : IReturn<GetViewItemReferencesCountResponse>
    {
        public ViewItemReferencesFilter Filter { get; set; }
    }

    public class GetViewItemReferencesCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetViewItemReferencesCountResponse() { }
        public GetViewItemReferencesCountResponse(Exception ex) : base(ex) { }
        public GetViewItemReferencesCountResponse(int count) { Count = count; }
    }

    public class GetViewItemRequest : IReturn<GetViewItemResponse>
    {
        /// <summary>
        /// A single item is picked by a long ID alone, like the item reference read above.
        /// </summary>
        public long ID { get; set; }
    }

    public class GetViewItemResponse : ResponseBase
    {
        public ViewItemModel ViewItemModel { get; set; }
        public GetViewItemResponse() { }
        public GetViewItemResponse(Exception ex) : base(ex) { }
        public GetViewItemResponse(ViewItemModel viewItemModel) { ViewItemModel = viewItemModel; }
    }

    public class GetViewItemsRequest : IReturn<GetViewItemsResponse>
    {
        /// <summary>
        /// The same ViewItemsFilter type is taken by the count request below.
        /// </summary>
        public ViewItemsFilter Filter { get; set; }
    }

    public class GetViewItemsResponse : ResponseBase
    {
        public ViewItemModel[] ViewItemModels { get; set; }
        public GetViewItemsResponse() { }
        public GetViewItemsResponse(Exception ex) : base(ex) { }
        public GetViewItemsResponse(ViewItemModel[] viewItemModels) { ViewItemModels = viewItemModels; }
    }

    public class GetViewItemsCountRequest : IReturn<GetViewItemsCountResponse>
    {
        public ViewItemsFilter Filter { get; set; }
    }

    public class GetViewItemsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetViewItemsCountResponse() { }
        public GetViewItemsCountResponse(Exception ex) : base(ex) { }
        public GetViewItemsCountResponse(int count) { Count = count; }
    }

    /// <summary>
    /// Meat controls have no by-ID request, unlike the two families above; single rows come back
    /// only inside this array.
    /// </summary>
    public class GetViewMeatControlsRequest : IReturn<GetViewMeatControlsResponse>
    {
        public ViewMeatControlsFilter Filter { get; set; }
    }

    public class GetViewMeatControlsResponse : ResponseBase
    {
        public ViewMeatControlModel[] ViewMeatControlModels { get; set; }
        public GetViewMeatControlsResponse() { }
        public GetViewMeatControlsResponse(Exception ex) : base(ex) { }
        public GetViewMeatControlsResponse(ViewMeatControlModel[] viewMeatControlModels) { ViewMeatControlModels = viewMeatControlModels; }
    }

    public class GetViewMeatControlsCountRequest : IReturn<GetViewMeatControlsCountResponse>
    {
        /// <summary>
        /// Takes the same filter type as the list request above, so the count can match the list it
        /// goes with.
        /// </summary>
        public ViewMeatControlsFilter Filter { get; set; }
    }

    public class GetViewMeatControlsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetViewMeatControlsCountResponse() { }
        public GetViewMeatControlsCountResponse(Exception ex) : base(ex) { }
        public GetViewMeatControlsCountResponse(int count) { Count = count; }
    }
}

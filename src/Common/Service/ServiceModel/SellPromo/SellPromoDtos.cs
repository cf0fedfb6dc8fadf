/*
 * Request and response types for listing, counting, saving and deleting sell promotions, split
 * into a Request namespace and a Response namespace in the same file. The using of the Response
 * namespace at the top applies to the whole file, so each request can name its reply in
 * IReturn<T>. Every response extends ResponseBase, with an empty constructor, an exception
 * constructor forwarded to ResponseBase, and a payload constructor.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.SellPromo.Response;
using ServiceStack;

namespace Common.Service.ServiceModel.SellPromo.Request
{
    /// <summary>
    /// No request here reads one promotion by id; this request always gets an array back in
    /// SellPromoModels.
    /// </summary>
    public class GetSellPromoRequest : IReturn<GetSellPromoResponse>
    {
        public SellPromoFilter Filter { get; set; }
    }

    public class GetSellPromoCountRequest : IReturn<GetSellPromoCountResponse>
    {
        public SellPromoFilter Filter { get; set; }
    }

    public class AddOrUpdateSellPromoRequest : IReturn<AddOrUpdateSellPromoResponse>
    {
        public SellPromoModel SellPromoModel { get; set; }
    }

    public class DeleteSellPromosRequest : IReturn<DeleteSellPromosResponse>
    {
        /// <summary>
        /// Among the delete requests in these files, this is the only one that sends ids instead of
        /// models.
        /// </summary>
        public long[] SellPromoIds { get; set; }
    }
}

namespace Common.Service.ServiceModel.SellPromo.Response
{
    public class GetSellPromoResponse : ResponseBase
    {
        public SellPromoModel[] SellPromoModels { get; set; }
        public GetSellPromoResponse() { }
        public GetSellPromoResponse(Exception ex) : base(ex) { }
        public GetSellPromoResponse(SellPromoModel[] sellPromoModels) { SellPromoModels = sellPromoModels; }
    }

    public class GetSellPromoCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetSellPromoCountResponse() { }
        public GetSellPromoCountResponse(Exception ex) : base(ex) { }
        public GetSellPromoCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateSellPromoResponse : ResponseBase
    {
        public SellPromoModel SellPromoModel { get; set; }
        public AddOrUpdateSellPromoResponse() { }
        public AddOrUpdateSellPromoResponse(Exception ex) : base(ex) { }
        public AddOrUpdateSellPromoResponse(SellPromoModel sellPromoModel) { SellPromoModel = sellPromoModel; }
    }

    public class DeleteSellPromosResponse : ResponseBase
    {
        /// <summary>
        /// One flag covers the whole id array.
        /// </summary>
        public bool Deleted { get; set; }
        public DeleteSellPromosResponse() { }
        public DeleteSellPromosResponse(Exception ex) : base(ex) { }
        public DeleteSellPromosResponse(bool deleted) { Deleted = deleted; }
    }
}

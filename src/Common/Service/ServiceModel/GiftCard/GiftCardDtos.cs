/*
 * Request and response messages for gift card administration (listing, counting, fetching by id,
 * saving, deleting) and for two lookups by code on the cash side. GetGiftCardForCashRequest
 * searches by CardCode and GetCouponForCashRequest by Code. Both lookups reply with a
 * GiftCardsModel. Each response derives from ResponseBase and has a parameterless constructor, one
 * that passes an Exception to the base and one that takes the payload.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.GiftCard
{
    public class GetGiftCardsRequest : IReturn<GetGiftCardsResponse>
    {
        /// <summary>
        /// GetGiftCardsCountRequest takes the same filter type, so one filter can ask for a page of
        /// cards and also for their count.
        /// </summary>
        public GiftCardsFilter Filter { get; set; }
    }

    public class GetGiftCardsResponse : ResponseBase
    {
        public GiftCardsModel[] GiftCardsModels { get; set; }
        public GetGiftCardsResponse() { }
        public GetGiftCardsResponse(Exception ex) : base(ex) { }
        public GetGiftCardsResponse(GiftCardsModel[] giftCardsModels) { GiftCardsModels = giftCardsModels; }
    }

    public class GetGiftCardRequest : IReturn<GetGiftCardResponse>
    {
        public long ID { get; set; }
    }

    public class GetGiftCardResponse : ResponseBase
    {
        public GiftCardsModel GiftCardsModel { get; set; }
        public GetGiftCardResponse() { }
        public GetGiftCardResponse(Exception ex) : base(ex) { }
        public GetGiftCardResponse(GiftCardsModel giftCardsModel) { GiftCardsModel = giftCardsModel; }
    }

    public class GetGiftCardsCountRequest : IReturn<GetGiftCardsCountResponse>
    {
        public GiftCardsFilter Filter { get; set; }
    }

    public class GetGiftCardsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetGiftCardsCountResponse() { }
        public GetGiftCardsCountResponse(Exception ex) : base(ex) { }
        public GetGiftCardsCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateGiftCardRequest : IReturn<AddOrUpdateGiftCardResponse>
    {
        public GiftCardsModel GiftCardsModel { get; set; }
        /// <summary>
        /// A plain bool, so it is false unless the caller sets it.
        /// </summary>
        public bool UpdateAll { get; set; }
    }

    public class AddOrUpdateGiftCardResponse : ResponseBase
    {
        public GiftCardsModel GiftCardsModel { get; set; }
        public AddOrUpdateGiftCardResponse() { }
        public AddOrUpdateGiftCardResponse(Exception ex) : base(ex) { }
        public AddOrUpdateGiftCardResponse(GiftCardsModel giftCardsModel) { GiftCardsModel = giftCardsModel; }
    }

    public class DeleteGiftCardsRequest : IReturn<DeleteGiftCardsResponse>
    {
        /// <summary>
        /// Deletes whole models, as departments and item lists do, rather than ids.
        /// </summary>
        public GiftCardsModel[] GiftCardsModels { get; set; }
    }

    public class DeleteGiftCardsResponse : ResponseBase
    {
        /// <summary>
        /// Stays false when the response is built from an exception.
        /// </summary>
        public bool Deleted { get; set; }
        public DeleteGiftCardsResponse() { }
        public DeleteGiftCardsResponse(Exception ex) : base(ex) { }
        public DeleteGiftCardsResponse(bool deleted) { Deleted = deleted; }
    }

    public class GetGiftCardForCashRequest : IReturn<GetGiftCardForCashResponse>
    {
        /// <summary>
        /// Looks the card up by a string code, whereas GetGiftCardRequest uses the numeric ID.
        /// </summary>
        public string CardCode { get; set; }
    }

    public class GetGiftCardForCashResponse : ResponseBase
    {
        public GiftCardsModel GiftCardsModel { get; set; }
        public GetGiftCardForCashResponse() { }
        public GetGiftCardForCashResponse(Exception ex) : base(ex) { }
        public GetGiftCardForCashResponse(GiftCardsModel giftCardsModel) { GiftCardsModel = giftCardsModel; }
    }

    /// <summary>
    /// A coupon is a gift card that the till redeems by its code.
    /// </summary>
    public class GetCouponForCashRequest : IReturn<GetCouponForCashResponse>
    {
        public string Code { get; set; }
    }

    /// <summary>
    /// Same shape as GetGiftCardForCashResponse, so a coupon also comes back as a GiftCardsModel.
    /// </summary>
    public class GetCouponForCashResponse : ResponseBase
    {
        public GiftCardsModel GiftCardsModel { get; set; }
        public GetCouponForCashResponse() { }
        public GetCouponForCashResponse(Exception ex) : base(ex) { }
        public GetCouponForCashResponse(GiftCardsModel giftCardsModel) { GiftCardsModel = giftCardsModel; }
    }
}

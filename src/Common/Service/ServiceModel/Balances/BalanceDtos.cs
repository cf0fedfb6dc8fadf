/*
 * Declares the ServiceStack DTOs for scales: list, count, add-or-update and batch delete of
 * BalanceModel, plus reading and replacing a scale's PLU list for one price group. Each request
 * names its response through IReturn<T>, and each response extends ResponseBase with empty,
 * exception and result constructors. The PLU requests address a list by the pair of scale id and
 * price group id rather than by a filter.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.Balances
{
    public class GetBalancesRequest : IReturn<GetBalancesResponse>
    {
        /// <summary>
        /// Named BalanceFilter, not Filter as in most other list requests; the count request uses
        /// the same name and type.
        /// </summary>
        public BalanceFilter BalanceFilter { get; set; }
    }

    public class GetBalancesResponse : ResponseBase
    {
        public BalanceModel[] BalanceModels { get; set; }
        public GetBalancesResponse() { }
        public GetBalancesResponse(Exception ex) : base(ex) { }
        public GetBalancesResponse(BalanceModel[] balanceModels) { BalanceModels = balanceModels; }
    }

    public class GetBalancesCountRequest : IReturn<GetBalancesCountResponse>
    {
        public BalanceFilter BalanceFilter { get; set; }
    }

    public class GetBalancesCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetBalancesCountResponse() { }
        public GetBalancesCountResponse(Exception ex) : base(ex) { }
        public GetBalancesCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateBalanceRequest : IReturn<AddOrUpdateBalanceResponse>
    {
        public BalanceModel BalanceModel { get; set; }
    }

    public class AddOrUpdateBalanceResponse : ResponseBase
    {
        public BalanceModel BalanceModel { get; set; }
        public AddOrUpdateBalanceResponse() { }
        public AddOrUpdateBalanceResponse(Exception ex) : base(ex) { }
        public AddOrUpdateBalanceResponse(BalanceModel balanceModel) { BalanceModel = balanceModel; }
    }

    /// <summary>
    /// Takes an array of whole models, and the response reports one Deleted flag for the batch, not
    /// a result per model.
    /// </summary>
    public class DeleteBalancesRequest : IReturn<DeleteBalancesResponse>
    {
        public BalanceModel[] BalanceModels { get; set; }
    }

    public class DeleteBalancesResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteBalancesResponse() { }
        public DeleteBalancesResponse(Exception ex) : base(ex) { }
        public DeleteBalancesResponse(bool deleted) { Deleted = deleted; }
    }

    public class GetPluListRequest : IReturn<GetPluListResponse>
    {
        /// <summary>
        /// Both ids are longs; one left unset reaches the service as 0.
        /// </summary>
        public long BalanceId { get; set; }
        public long PriceGroupId { get; set; }
    }

    public class GetPluListResponse : ResponseBase
    {
        public PluModel[] PluModels { get; set; }
        public GetPluListResponse() { }
        public GetPluListResponse(Exception ex) : base(ex) { }
        public GetPluListResponse(PluModel[] pluModels) { PluModels = pluModels; }
    }

    /// <summary>
    /// The whole PLU list of the scale for the price group: it replaces the stored one.
    /// </summary>
    public class AddOrUpdatePluListRequest : IReturn<AddOrUpdatePluListResponse>
    {
        public long BalanceId { get; set; }
        public long PriceGroupId { get; set; }
        public PluModel[] PluModels { get; set; }
    }

    public class AddOrUpdatePluListResponse : ResponseBase
    {
        /// <summary>
        /// Returns a PluModel array, the same shape the request sends and GetPluListResponse
        /// returns.
        /// </summary>
        public PluModel[] PluModels { get; set; }
        public AddOrUpdatePluListResponse() { }
        public AddOrUpdatePluListResponse(Exception ex) : base(ex) { }
        public AddOrUpdatePluListResponse(PluModel[] pluModels) { PluModels = pluModels; }
    }
}

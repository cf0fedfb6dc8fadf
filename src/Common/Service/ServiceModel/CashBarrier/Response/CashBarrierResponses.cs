/*
 * Declares the responses for the cash barrier requests, each extending ResponseBase with empty,
 * exception and result constructors.
 */
using System;
using Common.Model;

namespace Common.Service.ServiceModel.CashBarrier.Response
{
    public class GetCashBarrierResponse : ResponseBase
    {
        /// <summary>
        /// Null when the response comes from the exception constructor or the parameterless one.
        /// </summary>
        public CashBarrierModel[] CashBarrierModels { get; set; }
        public GetCashBarrierResponse() { }
        public GetCashBarrierResponse(Exception ex) : base(ex) { }
        public GetCashBarrierResponse(CashBarrierModel[] cashBarrierModels) { CashBarrierModels = cashBarrierModels; }
    }

    public class GetCashBarrierCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetCashBarrierCountResponse() { }
        public GetCashBarrierCountResponse(Exception ex) : base(ex) { }
        public GetCashBarrierCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateCashBarrierResponse : ResponseBase
    {
        public CashBarrierModel CashBarrierModel { get; set; }
        public AddOrUpdateCashBarrierResponse() { }
        public AddOrUpdateCashBarrierResponse(Exception ex) : base(ex) { }
        public AddOrUpdateCashBarrierResponse(CashBarrierModel cashBarrierModel) { CashBarrierModel = cashBarrierModel; }
    }

    public class DeleteCashBarriersResponse : ResponseBase
    {
        /// <summary>
        /// Stays false on the exception path, since only the bool constructor sets it.
        /// </summary>
        public bool Deleted { get; set; }
        public DeleteCashBarriersResponse() { }
        public DeleteCashBarriersResponse(Exception ex) : base(ex) { }
        public DeleteCashBarriersResponse(bool deleted) { Deleted = deleted; }
    }
}

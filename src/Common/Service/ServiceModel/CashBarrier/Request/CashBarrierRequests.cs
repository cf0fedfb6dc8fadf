/*
 * Declares the ServiceStack requests for cash barriers, each naming its response in the Response
 * namespace through IReturn<T>.
 */
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.CashBarrier.Response;
using ServiceStack;

namespace Common.Service.ServiceModel.CashBarrier.Request
{
    public class GetCashBarrierRequest : IReturn<GetCashBarrierResponse>
    {
        /// <summary>
        /// Named CashBarrierFilter here but Filter in the count request, although both hold a
        /// CashBarrierFilter.
        /// </summary>
        public CashBarrierFilter CashBarrierFilter { get; set; }
    }

    public class GetCashBarrierCountRequest : IReturn<GetCashBarrierCountResponse>
    {
        public CashBarrierFilter Filter { get; set; }
    }

    public class AddOrUpdateCashBarrierRequest : IReturn<AddOrUpdateCashBarrierResponse>
    {
        public CashBarrierModel CashBarrierModel { get; set; }
    }

    public class DeleteCashBarriersRequest : IReturn<DeleteCashBarriersResponse>
    {
        public CashBarrierModel[] CashBarrierModels { get; set; }
    }
}

/*
 * ServiceStack request message holding a mobile statistics query's filters (statistic kind,
 * aggregation, date range, warehouse ids), typed to return GetMobileStatiticsResponse.
 */
using Common.Enum;
using ServiceStack;
using StandardHelper.Enum;
using StandardHelper.Models.Services.Interfaces;
using StandardHelper.Models.Services.Response;
using System;

namespace Server.Service.ServerServices.All.Mobile.Request
{
    [Serializable]
    public class GetMobileStatiticsRequest : IReturn<GetMobileStatiticsResponse>, IGetMobileStatiticsRequest
    {
        public MobileStatisticType MobileStatisticType { get; set; }
        public AggregationType AggregationType { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        /// <summary>
        /// Stays null if the client omits it, since no default is set here.
        /// </summary>
        public long[] WarehousesIds { get; set; }
    }
}

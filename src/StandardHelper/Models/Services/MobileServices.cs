/*
 * Declares the request shapes and responses for the mobile warehouse and statistics calls. The
 * statistics request carries the statistic kind, aggregation level, date range and warehouse IDs.
 * Its response returns an array of points, each holding a period start and a value. Each response
 * has three constructors: empty, from an exception handed to ResponseBase, and from its result
 * array.
 */
using System;
using Common.Model;
using Common.Service.ServiceModel;
using StandardHelper.Enum;

namespace StandardHelper.Models.Services.Interfaces
{
    /// <summary>
    /// An empty marker interface: the base warehouses request carries no parameters.
    /// </summary>
    public interface IGetBaseWarehousesRequest
    {
    }

    public interface IGetMobileStatiticsRequest
    {
        MobileStatisticType MobileStatisticType { get; set; }
        AggregationType AggregationType { get; set; }
        DateTime FromDate { get; set; }
        DateTime ToDate { get; set; }
        long[] WarehousesIds { get; set; }
    }
}

namespace StandardHelper.Models.Services.Response
{
    public class GetBaseWarehousesResponse : ResponseBase
    {
        public WarehouseModel[] Warehouses { get; set; }
        public GetBaseWarehousesResponse() { }
        /// <summary>
        /// The exception constructor leaves the result array null, so readers check the base
        /// response before using it.
        /// </summary>
        public GetBaseWarehousesResponse(Exception ex) : base(ex) { }
        public GetBaseWarehousesResponse(WarehouseModel[] warehouses) { Warehouses = warehouses; }
    }

    public class GetMobileStatiticsResponse : ResponseBase
    {
        public MobileStatisticModel[] Statistics { get; set; }
        public GetMobileStatiticsResponse() { }
        public GetMobileStatiticsResponse(Exception ex) : base(ex) { }
        public GetMobileStatiticsResponse(MobileStatisticModel[] statistics) { Statistics = statistics; }
    }

    /// <summary>
    /// One point of a mobile statistic: the start of its period and its value.
    /// </summary>
    public class MobileStatisticModel
    {
        public DateTime Period { get; set; }
        /// <summary>
        /// A double is used for every statistic kind, including counts such as receipts.
        /// </summary>
        public double Value { get; set; }
    }
}

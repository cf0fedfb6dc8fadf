/*
 * Contracts for order work over ServiceStack: filtered listing and counting, fetch by id, save,
 * delete, getting an order code, building a pre-order for a supplier and warehouse, and combining
 * several orders into one. Each response derives from ResponseBase, so callers check Result and
 * Error before reading the payload, which stays null on the error constructors.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.Orders
{
    public class GetOrdersRequest : IReturn<GetOrdersResponse>
    {
        public OrdersFilter Filter { get; set; }
    }

    public class GetOrdersResponse : ResponseBase
    {
        public OrderModel[] OrderModels { get; set; }
        public GetOrdersResponse() { }
        public GetOrdersResponse(Exception ex) : base(ex) { }
        public GetOrdersResponse(OrderModel[] orderModels) { OrderModels = orderModels; }
    }

    public class GetOrderRequest : IReturn<GetOrderResponse>
    {
        /// <summary>
        /// A long, so it arrives as 0 when the client omits it.
        /// </summary>
        public long OrderId { get; set; }
    }

    public class GetOrderResponse : ResponseBase
    {
        public OrderModel OrderModel { get; set; }
        public GetOrderResponse() { }
        public GetOrderResponse(Exception ex) : base(ex) { }
        public GetOrderResponse(OrderModel orderModel) { OrderModel = orderModel; }
    }

    public class GetOrdersCountRequest : IReturn<GetOrdersCountResponse>
    {
        /// <summary>
        /// Same OrdersFilter type as GetOrdersRequest, so one filter yields both the rows and their
        /// total.
        /// </summary>
        public OrdersFilter Filter { get; set; }
    }

    public class GetOrdersCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetOrdersCountResponse() { }
        public GetOrdersCountResponse(Exception ex) : base(ex) { }
        public GetOrdersCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateOrderRequest : IReturn<AddOrUpdateOrderResponse>
    {
        public OrderModel OrderModel { get; set; }
    }

    public class AddOrUpdateOrderResponse : ResponseBase
    {
        public OrderModel OrderModel { get; set; }
        public AddOrUpdateOrderResponse() { }
        public AddOrUpdateOrderResponse(Exception ex) : base(ex) { }
        public AddOrUpdateOrderResponse(OrderModel orderModel) { OrderModel = orderModel; }
    }

    public class DeleteOrdersRequest : IReturn<DeleteOrdersResponse>
    {
        /// <summary>
        /// Whole OrderModel objects are sent for deletion, unlike the merge request, which sends
        /// ids.
        /// </summary>
        public OrderModel[] OrderModels { get; set; }
    }

    public class DeleteOrdersResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteOrdersResponse() { }
        public DeleteOrdersResponse(Exception ex) : base(ex) { }
        public DeleteOrdersResponse(bool deleted) { Deleted = deleted; }
    }

    /// <summary>
    /// Has no fields: the order code is requested with no input.
    /// </summary>
    public class GetOrderCodeRequest : IReturn<GetOrderCodeResponse>
    {
    }

    public class GetOrderCodeResponse : ResponseBase
    {
        /// <summary>
        /// Null when the response was built with the error constructor.
        /// </summary>
        public string Code { get; set; }
        public GetOrderCodeResponse() { }
        public GetOrderCodeResponse(Exception ex) : base(ex) { }
        public GetOrderCodeResponse(string code) { Code = code; }
    }

    public class GetPreOrderRequest : IReturn<GetPreOrderResponse>
    {
        public long SupplierId { get; set; }
        public long WarehouseId { get; set; }
        /// <summary>
        /// LoadPromo and LoadMrp are plain bools, so they are false unless the client sets them.
        /// </summary>
        public bool LoadPromo { get; set; }
        public bool LoadMrp { get; set; }
        /// <summary>
        /// Nullable, so leaving it null differs from sending department 0.
        /// </summary>
        public long? DepartmentId { get; set; }
    }

    public class GetPreOrderResponse : ResponseBase
    {
        public OrderModel OrderModel { get; set; }
        public GetPreOrderResponse() { }
        public GetPreOrderResponse(Exception ex) : base(ex) { }
        public GetPreOrderResponse(OrderModel orderModel) { OrderModel = orderModel; }
    }

    public class MargeOrdersRequest : IReturn<MargeOrdersResponse>
    {
        /// <summary>
        /// Takes order ids rather than whole models.
        /// </summary>
        public long[] OrderModelsID { get; set; }
    }

    public class MargeOrdersResponse : ResponseBase
    {
        /// <summary>
        /// A single order comes back for the whole set of ids.
        /// </summary>
        public OrderModel OrderModel { get; set; }
        public MargeOrdersResponse() { }
        public MargeOrdersResponse(Exception ex) : base(ex) { }
        public MargeOrdersResponse(OrderModel orderModel) { OrderModel = orderModel; }
    }
}

/*
 * Response types for the warehouse requests in the Request namespace. The file needs no
 * ServiceStack using: only the requests implement IReturn<T>, and these classes only extend
 * ResponseBase. Each has an empty constructor, an exception constructor forwarded to ResponseBase,
 * and a payload constructor. Property names follow the requests (Warehouses, Warehouse) rather
 * than the Model suffix used elsewhere.
 */
using System;
using Common.Model;

namespace Common.Service.ServiceModel.Warehouse.Response
{
    public class GetWarehousesResponse : ResponseBase
    {
        /// <summary>
        /// Named Warehouses, the same as the property of DeleteWarehousesRequest.
        /// </summary>
        public WarehouseModel[] Warehouses { get; set; }
        public GetWarehousesResponse() { }
        public GetWarehousesResponse(Exception ex) : base(ex) { }
        public GetWarehousesResponse(WarehouseModel[] warehouses) { Warehouses = warehouses; }
    }

    public class GetWarehousesCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetWarehousesCountResponse() { }
        public GetWarehousesCountResponse(Exception ex) : base(ex) { }
        public GetWarehousesCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateWarehouseResponse : ResponseBase
    {
        public WarehouseModel Warehouse { get; set; }
        public AddOrUpdateWarehouseResponse() { }
        public AddOrUpdateWarehouseResponse(Exception ex) : base(ex) { }
        public AddOrUpdateWarehouseResponse(WarehouseModel warehouse) { Warehouse = warehouse; }
    }

    public class DeleteWarehousesResponse : ResponseBase
    {
        /// <summary>
        /// One flag for the whole array sent in DeleteWarehousesRequest.
        /// </summary>
        public bool Deleted { get; set; }
        public DeleteWarehousesResponse() { }
        public DeleteWarehousesResponse(Exception ex) : base(ex) { }
        public DeleteWarehousesResponse(bool deleted) { Deleted = deleted; }
    }
}

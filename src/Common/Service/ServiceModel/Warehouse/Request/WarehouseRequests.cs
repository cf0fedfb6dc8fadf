/*
 * Request types for listing, counting, saving and deleting warehouses; their replies are in the
 * Response namespace imported at the top so IReturn<T> can name them. The list and count requests
 * share WarehousesFilter, and the save and delete requests carry whole models under the names
 * Warehouse and Warehouses.
 */
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.Warehouse.Response;
using ServiceStack;

namespace Common.Service.ServiceModel.Warehouse.Request
{
    public class GetWarehousesRequest : IReturn<GetWarehousesResponse>
    {
        public WarehousesFilter Filter { get; set; }
    }

    public class GetWarehousesCountRequest : IReturn<GetWarehousesCountResponse>
    {
        public WarehousesFilter Filter { get; set; }
    }

    public class AddOrUpdateWarehouseRequest : IReturn<AddOrUpdateWarehouseResponse>
    {
        public WarehouseModel Warehouse { get; set; }
    }

    public class DeleteWarehousesRequest : IReturn<DeleteWarehousesResponse>
    {
        public WarehouseModel[] Warehouses { get; set; }
    }
}

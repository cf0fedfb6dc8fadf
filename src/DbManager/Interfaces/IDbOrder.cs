/*
 * Declares order reads by filter or ID, a count, save and delete, plus GetPreOrder, which takes a
 * supplier, a warehouse, two load flags and an optional department, and MargeOrders, which takes
 * order IDs and returns one order.
 */
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbOrder
    {
        OrderModel[] GetOrders(OrdersFilter filter);
        OrderModel GetOrder(long id);
        int GetCount(OrdersFilter filter);
        OrderModel AddOrUpdateOrder(OrderModel model);
        bool DeleteOrders(OrderModel[] models);
        OrderModel GetPreOrder(long supplierId, long warehouseId, bool loadPromo, bool loadMrp, long? departmentId);
        OrderModel MargeOrders(long[] ids);
    }
}

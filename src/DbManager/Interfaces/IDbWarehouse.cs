using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbWarehouse
    {
        WarehouseModel[] GetWarehouses(WarehousesFilter filter);
        int GetCount(WarehousesFilter filter);
        WarehouseModel AddOrUpdateWarehouse(WarehouseModel model);
        bool DeleteWarehouses(WarehouseModel[] models);

        /// <summary>
        /// True when the warehouse can be stored: it has a Code that no other warehouse uses.
        /// </summary>
        bool CheckWarehouse(WarehouseModel model);
    }
}

using Common.Model;

namespace DbManager.Interfaces
{
    public partial interface IDbServerConfig
    {
        ServerConfigModel GetServerConfig();
        ServerConfigModel AddOrUpdateServerConfig(ServerConfigModel model);
        PriceGroupsModel GetDefaultPriceGroup();
        WarehouseModel GetDefaultWarehouse();
    }
}

/*
 * Declares reading and saving the single server configuration, plus reads of the default price
 * group, the default warehouse and the main account.
 */
using Common.Model;

namespace DbManager.Interfaces
{
    public interface IDbServerConfig
    {
        ServerConfigModel GetServerConfig();
        ServerConfigModel AddOrUpdateServerConfig(ServerConfigModel model);
        PriceGroupsModel GetDefaultPriceGroup();
        WarehouseModel GetDefaultWarehouse();
        AccountingAccountsModel GetMainAccount();
    }
}

using System.Linq;
using Common.Model;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    public class DbServerConfig : IDbServerConfig
    {
        /// <summary>
        /// The one stored configuration, or a new empty one before the first save.
        /// </summary>
        public ServerConfigModel GetServerConfig()
            => EntityStore.List<ServerConfigModel>(q => q.OrderBy(o => o.ID)).FirstOrDefault() ?? new ServerConfigModel();

        /// <summary>
        /// The configuration is one row: a save without ID replaces the stored one.
        /// </summary>
        public ServerConfigModel AddOrUpdateServerConfig(ServerConfigModel model)
        {
            if (model.ID == 0)
                model.ID = GetServerConfig().ID;
            return EntityStore.AddOrUpdate(model);
        }

        public PriceGroupsModel GetDefaultPriceGroup()
        {
            var id = GetServerConfig().DefaultPriceGroupId;
            return id.HasValue ? EntityStore.Get<PriceGroupsModel>(id.Value) : null;
        }

        public WarehouseModel GetDefaultWarehouse()
        {
            var id = GetServerConfig().DefaultWarehouseId;
            return id.HasValue ? EntityStore.Get<WarehouseModel>(id.Value) : null;
        }

        public AccountingAccountsModel GetMainAccount()
        {
            var id = GetServerConfig().MainAccountingAccountId;
            return id.HasValue ? EntityStore.Get<AccountingAccountsModel>(id.Value) : null;
        }
    }
}

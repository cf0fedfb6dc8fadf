using Common.Model;
using DbManager.DbOperatons;

namespace DbManager
{
    public partial class DbServerConfig
    {
        public AccountingAccountsModel GetMainAccount()
        {
            var id = GetServerConfig().MainAccountingAccountId;
            return id.HasValue ? EntityStore.Get<AccountingAccountsModel>(id.Value) : null;
        }
    }
}

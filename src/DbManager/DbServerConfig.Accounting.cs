using Common.Model;
using DbManager.DbOperatons;

namespace DbManager
{
    public partial class DbServerConfig
    {
        /// <summary>
        /// The account the configuration names as main, or null while it names none.
        /// </summary>
        public AccountingAccountsModel GetMainAccount()
        {
            var id = GetServerConfig().MainAccountingAccountId;
            return id.HasValue ? EntityStore.Get<AccountingAccountsModel>(id.Value) : null;
        }
    }
}

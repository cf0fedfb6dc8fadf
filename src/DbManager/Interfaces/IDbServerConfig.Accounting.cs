using Common.Model;

namespace DbManager.Interfaces
{
    public partial interface IDbServerConfig
    {
        AccountingAccountsModel GetMainAccount();
    }
}

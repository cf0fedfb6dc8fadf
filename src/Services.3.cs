using System;
using Common.Helper;
using Common.Service.ServiceModel.AccountingAccounts;
using Common.Service.ServiceModel.AccountingAccounts.Response;
using DbManager;
using DbManager.Interfaces;
using Common.Model;
using ServiceStack.Auth;
using System.Net.Mail;
using Common.GlobalProperties;
using System.Text.Json;

namespace Server.FenvoRia
{
    public partial class Services
    {
        public GetAccountingAccountsResponse Any(GetAccountingAccountsRequest getAccounts)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbAccountingAccounts dbAccountingAccounts);
                return new GetAccountingAccountsResponse(dbAccountingAccounts.GetAccountingAccounts(getAccounts.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetAccountingAccountsResponse(e);
            }
        }
    }
}

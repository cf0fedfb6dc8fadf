using System;
using Common.Helper;
using Common.Service.ServiceHelper;
using Common.Service.ServiceModel.AccountingAccounts;
using Common.Service.ServiceModel.AccountingAccounts.Response;
using DbManager;
using DbManager.Interfaces;
using Common.Model;
using Common.Service.ServiceModel.UnassignedAI;
using ServiceStack.Auth;
using Common.Model.Models.System;
using Common.Model.Fattura;
using Common.Service.ServiceModel.Users;
using NLog.Fluent;
using System.Net.Mail;
using Common.Service.ServiceModel.Email;
using Common.GlobalProperties;
using Common.GlobalProperties.Setup;
using Common.GlobalProperties.Setup.Campagna;
using Common.Model.Models;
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

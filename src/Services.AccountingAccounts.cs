/*
 * Exposes accounting-account operations as ServiceStack endpoints, where each Any overload is
 * chosen by the type of its request DTO. Each handler gets a database-layer object through
 * DbManager.DbManager.Instance, passes it one field of the request and wraps the result in the
 * matching response type. Listing, counting, add-or-update and delete go through
 * IDbAccountingAccounts, while the main-account lookup goes through IDbServerConfig. Every handler
 * uses the same try/catch shape, so a failure is logged and returned inside a response object
 * instead of being thrown to the caller.
 */
using System;
using Common.Service.ServiceModel.AccountingAccounts;
using Common.Service.ServiceModel.AccountingAccounts.Request;
using Common.Service.ServiceModel.AccountingAccounts.Response;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;
using Logger = Common.Helper.Logger;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        /// <summary>
        /// Handles the listing request by passing the Filter object to the database layer
        /// unchanged, so any selection rules it carries are applied there and not in this handler.
        /// </summary>
        public GetAccountingAccountsResponse Any(GetAccountingAccountsRequest getAccounts)
        {
            try
            {
                // Instance fills the out variable with an implementation of the requested
                // interface. The lookup is repeated on every call, and the handler keeps no field
                // that holds the object.
                DbManager.DbManager.Instance(out IDbAccountingAccounts dbAccountingAccounts);
                return new GetAccountingAccountsResponse(dbAccountingAccounts.GetAccountingAccounts(getAccounts.Filter));
            }
            catch (Exception e)
            {
                // The exception is logged here and also passed to the response constructor, so the
                // client gets a reply of the expected type instead of the exception escaping the
                // handler.
                Logger.Error(e);
                return new GetAccountingAccountsResponse(e);
            }
        }
        /// <summary>
        /// Gets the accounting accounts count.
        /// </summary>
        /// <param name="getAccounts">The Get accounts model.</param>
        /// <returns>GetAccountingAccountsCountResponse.</returns>
        public GetAccountingAccountsCountResponse Any(GetAccountingAccountsCountRequest getAccounts)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbAccountingAccounts database);
                // GetCount receives the same kind of Filter as the listing handler, so both
                // results describe the same selection when the client sends the same filter to
                // each.
                return new GetAccountingAccountsCountResponse(database.GetCount(getAccounts.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetAccountingAccountsCountResponse(e);
            }
        }
        /// <summary>
        /// Adds or update accounting account.
        /// </summary>
        /// <param name="accountingAccount">The accounting account.</param>
        /// <returns>AddOrUpdateAccountingAccountsResponse.</returns>
        public AddOrUpdateAccountingAccountsResponse Any(AddOrUpdateAccountingAccountsRequest accountingAccount)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbAccountingAccounts database);
                // The whole AccountingAccountsModel is passed on, and AddOrUpdateAccountingAccount
                // decides whether it is inserted or updated; this handler does not decide that.
                return new AddOrUpdateAccountingAccountsResponse(database.AddOrUpdateAccountingAccount(accountingAccount.AccountingAccountsModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new AddOrUpdateAccountingAccountsResponse(e);
            }
        }
        /// <summary>
        /// Deletes the accounting account.
        /// </summary>
        /// <param name="deleteAccountingAccounts">The delete accounting accounts.</param>
        /// <returns>DeleteAccountingAccountsResponse.</returns>
        public DeleteAccountingAccountsResponse Any(DeleteAccountingAccountsRequest deleteAccountingAccounts)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbAccountingAccounts database);
                return new DeleteAccountingAccountsResponse(database.DeleteAccountingAccount(deleteAccountingAccounts.AccountingAccountsModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new DeleteAccountingAccountsResponse(e);
            }
        }

        /// <summary>
        /// Gets the main accounting accounts.
        /// </summary>
        /// <param name="getAccounts">The get accounts.</param>
        /// <returns>GetMainAccountingAccountsResponse.</returns>
        public GetMainAccountingAccountsResponse Any(GetMainAccountingAccountsRequest getAccounts)
        {
            try
            {
                // Unlike the other handlers in this file, the main account is read through the
                // server-configuration interface rather than IDbAccountingAccounts.
                DbManager.DbManager.Instance(out IDbServerConfig database);
                return new GetMainAccountingAccountsResponse(database.GetMainAccount());
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetMainAccountingAccountsResponse(e);
            }
        }
    }
}

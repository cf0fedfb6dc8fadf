/*
 * Exposes accounting ledger entries through three ServiceStack endpoints: a filtered list, a count
 * over the same filter, and a summary. Each handler obtains an IDbAccountingLeadgerEntry from
 * DbManager, passes request.Filter to it, and returns the outcome as the matching response type.
 * Failures are logged and returned inside the response instead of propagating, so callers must
 * check the response for an error.
 */
using Common.Service.ServiceModel.AccountingLeadgerEntry;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetAccountingLeadgerEntryResponse Any(GetAccountingLeadgerEntryRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbAccountingLeadgerEntry db);
                return new GetAccountingLeadgerEntryResponse(db.GetAccountingLeadgerEntryModels(request.Filter));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetAccountingLeadgerEntryResponse(ex);
            }
        }

        public GetAccountingLeadgerEntryCountResponse Any(GetAccountingLeadgerEntryCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbAccountingLeadgerEntry db);
                return new GetAccountingLeadgerEntryCountResponse(db.GetCount(request.Filter));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetAccountingLeadgerEntryCountResponse(ex);
            }
        }
        
        public GetSummaryAccountingLegerEntryResponse Any(GetSummaryAccountingLegerEntryRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbAccountingLeadgerEntry db);
                // The summary query already yields a complete response object, so it is returned
                // as is rather than wrapped. Only a thrown exception leads to the error-carrying
                // response below.
                return db.GetSummaryAccountingLegerEntry(request.Filter);
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetSummaryAccountingLegerEntryResponse(ex);
            }
        }
    }
}

/*
 * Serves item ledger entries through three endpoints that share one shape: get an
 * IDbItemLeadgerEntry from DbManager, run a query with the request's Filter, and return a
 * response. The list and count handlers build their response from the query result, while the
 * summary handler returns the data layer's response directly. Any exception is logged and turned
 * into an error response of the same type, so the client receives a typed reply in both cases.
 */
using Common.Service.ServiceModel.ItemLeadgerEntry;
using Common.Service.ServiceModel.ItemLeadgerEntry.Request;
using Common.Service.ServiceModel.ItemLeadgerEntry.Response;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetItemLeadgerEntryResponse Any(GetItemLeadgerEntryRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemLeadgerEntry db);
                return new GetItemLeadgerEntryResponse(db.GetItemLeadgerEntryModels(request.Filter));
               
             }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetItemLeadgerEntryResponse(ex);
            }
        }

        public GetItemLeadgerEntryCountResponse Any(GetItemLeadgerEntryCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemLeadgerEntry db);
                return new GetItemLeadgerEntryCountResponse(db.GetCount(request.Filter));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetItemLeadgerEntryCountResponse(ex);
            }
        }

        /// <summary>
        /// The summary types are in Common.Service.ServiceModel.ItemLeadgerEntry itself.
        /// GetSummaryItemLegerEntry already returns that response type, so its result is returned
        /// unwrapped.
        /// </summary>
        public Common.Service.ServiceModel.ItemLeadgerEntry.GetSummaryItemLegerEntryResponse Any(Common.Service.ServiceModel.ItemLeadgerEntry.GetSummaryItemLegerEntryRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemLeadgerEntry db);
                return db.GetSummaryItemLegerEntry(request.Filter);
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new Common.Service.ServiceModel.ItemLeadgerEntry.GetSummaryItemLegerEntryResponse(ex);
            }
        }
    }
}

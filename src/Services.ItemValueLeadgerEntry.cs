/*
 * Serves item value ledger entries in the same three forms as the other ledgers: filtered entries,
 * their count, and a summary, all through an IDbItemValueLeadgerEntry from DbManager. List and
 * count results are wrapped in new responses, while the summary handler returns the object
 * produced by the data layer. In each handler, a thrown exception is logged with
 * Common.Helper.Logger and returned as an error response of the declared type.
 */
using Common.Service.ServiceModel.ItemValueLeadgerEntry;
using Common.Service.ServiceModel.ItemValueLeadgerEntry.Request;
using Common.Service.ServiceModel.ItemValueLeadgerEntry.Response;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetItemValueLeadgerEntryResponse Any(GetItemValueLeadgerEntryRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemValueLeadgerEntry db);
                // The filtered entries become the response payload; the filtering rules are
                // applied entirely inside GetItemValueLeadgerEntryModels.
                return new GetItemValueLeadgerEntryResponse(db.GetItemValueLeadgerEntryModels(request.Filter));
               
             }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetItemValueLeadgerEntryResponse(ex);
            }
        }

        public GetItemValueLeadgerEntryCountResponse Any(GetItemValueLeadgerEntryCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemValueLeadgerEntry db);
                return new GetItemValueLeadgerEntryCountResponse(db.GetCount(request.Filter));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetItemValueLeadgerEntryCountResponse(ex);
            }
        }

        public Common.Service.ServiceModel.ItemValueLeadgerEntry.GetSummaryItemValueLegerEntryResponse Any(Common.Service.ServiceModel.ItemValueLeadgerEntry.GetSummaryItemValueLegerEntryRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemValueLeadgerEntry db);
                // There is no wrapping here, because GetSummaryItemValueLegerEntry already returns
                // the response type this method declares.
                return db.GetSummaryItemValueLegerEntry(request.Filter);
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new Common.Service.ServiceModel.ItemValueLeadgerEntry.GetSummaryItemValueLegerEntryResponse(ex);
            }
        }
    }
}

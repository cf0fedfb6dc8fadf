/*
 * Serves payment ledger entries. Listing and counting go through IDbPaymentLeadgerEntry with the
 * request's Filter and are wrapped in their responses, while the summary call gets its complete
 * response object directly from the database layer. Every handler logs any exception and returns a
 * response built from it instead.
 */
using System;
using Common.Service.ServiceModel.AccountingLeadgerEntry;
using DbManager;
using ServiceStack;
using Logger = Common.Helper.Logger;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetPaymentLeadgerEntryResponse Any(GetPaymentLeadgerEntryRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbPaymentLeadgerEntry dbPaymentsLeadgerEntry);

                return new GetPaymentLeadgerEntryResponse(dbPaymentsLeadgerEntry.GetPaymentLeadgerEntryModels(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new GetPaymentLeadgerEntryResponse(e);
            }
        }
        public GetPaymentsLeadgerEntryCountResponse Any(GetPaymentsLeadgerEntryCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbPaymentLeadgerEntry dbPaymentsLeadgerEntry);

                // Count and listing use the same Filter type, so one filter gives a total that
                // matches the listed entries.
                return new GetPaymentsLeadgerEntryCountResponse(dbPaymentsLeadgerEntry.GetCount(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new GetPaymentsLeadgerEntryCountResponse(e);
            }
        }
        public GetSummaryPaymentsLegerEntryResponse Any(GetSummaryPaymentsLegerEntryRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbPaymentLeadgerEntry dbPaymentsLeadgerEntry);

                // The database layer builds the summary response itself, so no wrapping
                // constructor is called on success; only the error path builds a response in this
                // handler.
                return dbPaymentsLeadgerEntry.GetSummaryPaymentsLegerEntry(request.Filter);
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new GetSummaryPaymentsLegerEntryResponse(e);
            }
        }
    }
}

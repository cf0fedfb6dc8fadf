/*
 * Serves point-fidelity ledger entries in the same three forms as the payment entries. A filtered
 * list and a count are wrapped in their responses, and a summary response object comes finished
 * from IDbPointFidelityLeadgerEntry. Each handler resolves that interface through
 * DbManager.Instance and turns any exception into a logged response of the same type.
 */
using System;
using Common.Service.ServiceModel.PointFidelityLeadgerEntry;
using DbManager;
using ServiceStack;
using Logger = Common.Helper.Logger;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetPointFidelityLeadgerEntryResponse Any(GetPointFidelityLeadgerEntryRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbPointFidelityLeadgerEntry dbPointFidelityLeadgerEntry);

                // The list returned by GetPointFidelityLeadgerEntryModels is passed unchanged to
                // the response constructor.
                return new GetPointFidelityLeadgerEntryResponse(dbPointFidelityLeadgerEntry.GetPointFidelityLeadgerEntryModels(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new GetPointFidelityLeadgerEntryResponse(e);
            }
        }
        public GetPointFidelityLeadgerEntryCountResponse Any(GetPointFidelityLeadgerEntryCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbPointFidelityLeadgerEntry dbPointFidelityLeadgerEntry);

                // The count is built from the same Filter type as the listing, so one filter gives
                // a total that matches the listed entries.
                return new GetPointFidelityLeadgerEntryCountResponse(dbPointFidelityLeadgerEntry.GetCount(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new GetPointFidelityLeadgerEntryCountResponse(e);
            }
        }
        public GetSummaryPointFidelityLegerEntryResponse Any(GetSummaryPointFidelityLegerEntryRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbPointFidelityLeadgerEntry dbPointFidelityLeadgerEntry);

                // The summary method returns the response type itself, so success needs no
                // wrapping. The request's Filter is its only input.
                return dbPointFidelityLeadgerEntry.GetSummaryPointFidelityLeadgerEntryEntry(request.Filter);
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new GetSummaryPointFidelityLegerEntryResponse(e);
            }
        }
    }
}

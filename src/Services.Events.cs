/*
 * Serves the event log together with a set of counters for pending and faulty items. The listing
 * handler first fetches events through IDbEvents, then opens its own DatabaseEntities context to
 * fill ten counters on the same response. The delete and add-or-update handlers only forward their
 * requests to IDbEvents. Because the counters are read after the events, a failure while counting
 * discards the events already loaded, and the caller receives only the error response.
 */
using System;
using System.Linq;
using Common.Helper;
using Common.Service.ServiceModel.Events;
using DbManager;
using Microsoft.EntityFrameworkCore;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using ServiceStack;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetEventsResponse Any(GetEventsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbEvents eventsManager);
                // The response is created before the context is opened so the counters can be set
                // on it. The context is disposed when the using block ends, which happens before
                // the response is returned.
                GetEventsResponse response = new GetEventsResponse(eventsManager.GetEvents(request.Filter));
                using (DatabaseEntities db = new DatabaseEntities(true, 180))
                {
                    // This counts every untransmitted item, so it also includes the promo and
                    // price ones below. An item flagged for both shows in each count.
                    response.ItemsToSend = db.Items.AsNoTracking().Where(w => w.Trasmitted == false).Count();
                    // Each Count runs as its own query, so the figures are not guaranteed to come
                    // from one consistent snapshot if rows change between queries.
                    response.PromoToSend = db.Items.AsNoTracking().Where(w => w.PromoVariation == true && w.Trasmitted == false).Count();
                    response.PriceToSend = db.Items.AsNoTracking().Where(w => w.PriceVariation == true && w.Trasmitted == false).Count();
                    // Only promotions of the Main type count as active; promotions with any other
                    // SellPromoType value are left out.
                    response.ActivePromo = db.SellPromo.AsNoTracking().Where(w => w.Active == true && w.SellPromoType == (int)SellPromoType.Main).Count();
                    response.ActiveCash = db.CashBarrier.AsNoTracking().Where(w => w.Enabled == true && w.State == (int)CashBarrierState.Ok).Count();
                    // Any state other than Ok counts as an error, so ActiveCash plus ErrorCash
                    // equals the number of enabled barriers, and disabled barriers appear in
                    // neither count. The balance and server pairs below split their rows the same
                    // way, using None as the healthy state.
                    response.ErrorCash = db.CashBarrier.AsNoTracking().Where(w => w.Enabled == true && w.State != (int)CashBarrierState.Ok).Count();
                    response.ActiveBalance = db.Balances.AsNoTracking().Where(w => w.Active == true && w.State == (int)BalanceState.None).Count();
                    response.ErrorBalance = db.Balances.AsNoTracking().Where(w => w.Active == true && w.State != (int)BalanceState.None).Count();
                    response.ActiveServer = db.ServerSlave.AsNoTracking().Where(w => w.Enabled == true && w.State == (int)ServerSlaveStateType.None).Count();
                    response.ErrorServer = db.ServerSlave.AsNoTracking().Where(w => w.Enabled == true && w.State != (int)ServerSlaveStateType.None).Count();
                }
                return response;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetEventsResponse(e);
            }
        }
        public DeleteEventsResponse Any(DeleteEventsRequest delete)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbEvents eventsManager);
                return new DeleteEventsResponse(eventsManager.DeleteEvents(delete.EventIDs));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new DeleteEventsResponse(e);
            }
        }

        public AddOrUpdateEventResponse Any(AddOrUpdateEventRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbEvents eventsManager);
                return new AddOrUpdateEventResponse(eventsManager.AddOrUpdateEvent(request.EventModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new AddOrUpdateEventResponse(e);
            }
        }
    }
}

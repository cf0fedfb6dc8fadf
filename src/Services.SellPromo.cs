/*
 * Handles promotion requests. Each handler gets an IDbSellPromo object from
 * DbManager.DbManager.Instance, forwards one request field and wraps the result in the matching
 * response type. Lists and counts use a Filter, saving takes a model and deleting takes
 * identifiers. No state is shared across calls. Any exception is logged and returned in a response
 * built from it rather than being rethrown.
 */
using Common.Helper;
using Common.Service.ServiceModel.SellPromo.Response;
using Common.Service.ServiceModel.SellPromo.Request;
using DbManager;
using DbManager.Interfaces;
using System;


namespace Server.FenvoRia
{
    public partial class Services
    {
        /// <summary>
        /// Although the request and response names are singular, GetSellPromos returns whatever
        /// matches the Filter.
        /// </summary>
        public GetSellPromoResponse Any(GetSellPromoRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbSellPromo>(out var dbInstance);
                return new GetSellPromoResponse(dbInstance.GetSellPromos(request.Filter));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new GetSellPromoResponse(exception);
            }
        }

        /// <summary>
        /// Counts the promotions matching request.Filter through GetCount.
        /// </summary>
        public GetSellPromoCountResponse Any(GetSellPromoCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbSellPromo>(out var dbInstance);
                return new GetSellPromoCountResponse(dbInstance.GetCount(request.Filter));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new GetSellPromoCountResponse(exception);
            }
        }
        /// <summary>
        /// Deletes by SellPromoIds, that is by identifiers rather than full models, in one
        /// DeleteSellPromos call.
        /// </summary>
        public DeleteSellPromosResponse Any(DeleteSellPromosRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbSellPromo>(out var dbInstance);
                return new DeleteSellPromosResponse(dbInstance.DeleteSellPromos(request.SellPromoIds));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new DeleteSellPromosResponse(exception);
            }
        }
        /// <summary>
        /// AddOrUpdateSellPromo receives SellPromoModel as sent and decides between insert and
        /// update.
        /// </summary>
        public AddOrUpdateSellPromoResponse Any(AddOrUpdateSellPromoRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbSellPromo>(out var dbInstance);
                return new AddOrUpdateSellPromoResponse(dbInstance.AddOrUpdateSellPromo(request.SellPromoModel));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new AddOrUpdateSellPromoResponse(exception);
            }
        }
    }
}

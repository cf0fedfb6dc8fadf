/*
 * Reads and updates item lot and expiration data through IDbItems: a filtered list, a count over
 * the same filter, and a batch update. Each handler gets the data interface from DbManager,
 * forwards the relevant request field and wraps the result. Exceptions are logged and returned
 * inside the response.
 */
using Common.Service.ServiceModel.Items;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetItemLotsAndExpirationsResponse Any(GetItemLotsAndExpirationsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItems db);

                return new GetItemLotsAndExpirationsResponse(db.GetItemsLotsAndExp(request.Filter));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetItemLotsAndExpirationsResponse(ex);
            }
        }
        public GetItemLotsAndExpirationsCountResponse Any(GetItemLotsAndExpirationsCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItems db);

                // The count uses GetItemsLotsAndExpCount with the same Filter shape as the list
                // query, so a list and its total can be requested with one filter.
                return new GetItemLotsAndExpirationsCountResponse(db.GetItemsLotsAndExpCount(request.Filter));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetItemLotsAndExpirationsCountResponse(ex);
            }
        }

        public Common.Service.ServiceModel.ItemsLotsAndExpirations.UpdateLotAndExpResponse Any(Common.Service.ServiceModel.ItemsLotsAndExpirations.UpdateLotAndExpRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItems db);

                // ListToUpd carries the entries to change, and all of them go to UpdateLotAndExp
                // in a single call whose result becomes the response payload.
                return new Common.Service.ServiceModel.ItemsLotsAndExpirations.UpdateLotAndExpResponse(db.UpdateLotAndExp(request.ListToUpd));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new Common.Service.ServiceModel.ItemsLotsAndExpirations.UpdateLotAndExpResponse(ex);
            }
        }
    }
}

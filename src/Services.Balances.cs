/*
 * Exposes balance and PLU-list operations as service handlers, each one getting an IDbBalances
 * accessor from DbManager.DbManager.Instance and wrapping that accessor's result in the matching
 * response type. The handlers share no state and do not depend on any call order. Each request is
 * served on its own. Any exception goes to Logger.Error and is returned inside the same response
 * type, so callers get an error response instead of a thrown fault.
 */
using System;
using Common.Helper;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.Balances;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        /// <summary>
        /// The balance filter from the request goes unchanged to GetBalanceModels. Any filtering or
        /// paging it describes is applied by the database layer, not here.
        /// </summary>
        public GetBalancesResponse Any(GetBalancesRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbBalances>(out var db);
                return new GetBalancesResponse(db.GetBalanceModels(request.BalanceFilter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetBalancesResponse(e);
            }
        }

        public GetBalancesCountResponse Any(GetBalancesCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbBalances>(out var db);
                return new GetBalancesCountResponse(db.GetCount(request.BalanceFilter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetBalancesCountResponse(e);
            }
        }

        /// <summary>
        /// Whether the model is inserted or updated is decided by AddOrUpdateBalance. The handler
        /// only forwards the model and wraps what comes back.
        /// </summary>
        public AddOrUpdateBalanceResponse Any(AddOrUpdateBalanceRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbBalances>(out var db);
                return new AddOrUpdateBalanceResponse(db.AddOrUpdateBalance(request.BalanceModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new AddOrUpdateBalanceResponse(e);
            }
        }

        public DeleteBalancesResponse Any(DeleteBalancesRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbBalances>(out var db);
                return new DeleteBalancesResponse(db.DeleteBalances(request.BalanceModels));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new DeleteBalancesResponse(e);
            }
        }

        /// <summary>
        /// Here the accessor is requested by naming IDbBalances on the out variable rather than as
        /// a generic argument. It resolves the same accessor type as the other handlers. The PLU
        /// list is selected by the pair of balance id and price group id.
        /// </summary>
        public GetPluListResponse Any(GetPluListRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbBalances database);
                return new GetPluListResponse(database.GetPluList(request.BalanceId,request.PriceGroupId));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetPluListResponse(e);
            }

        }

        /// <summary>
        /// The balance id and price group id select which PLU list receives the supplied PLU
        /// models.
        /// </summary>
        public AddOrUpdatePluListResponse Any(AddOrUpdatePluListRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbBalances>(out var db);
                return new AddOrUpdatePluListResponse(db.AddOrUpdatePluList(request.BalanceId, request.PriceGroupId, request.PluModels));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new AddOrUpdatePluListResponse(e);
            }
        }

    }
}

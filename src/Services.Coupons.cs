/*
 * Looks up a coupon by the code in the request by passing request.Code to
 * IDbCoupons.GetCouponForCash. It returns that result, or, after logging any exception, a response
 * built from the exception.
 */
using System;
using Common.Service.ServiceModel.GiftCard;
using DbManager;
using ServiceStack;
using Logger = Common.Helper.Logger;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetCouponForCashResponse Any(GetCouponForCashRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbCoupons database);
                return new GetCouponForCashResponse(database.GetCouponForCash(filter.Code));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetCouponForCashResponse(e);
            }
        }
    }
}

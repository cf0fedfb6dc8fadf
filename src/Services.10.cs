using Common.Service.ServiceModel.Balances;
using ServiceStack;
using System;
using Logger = Common.Helper.Logger;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetPluListResponse Any(GetPluListRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbBalances database);
                // Both IDs go to the store as received. Nothing here checks them for missing or
                // zero values.
                return new GetPluListResponse(database.GetPluList(request.BalanceId,request.PriceGroupId));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetPluListResponse(e);
            }

        }
    }
}

/*
 * Serves the mobile client by passing each request object whole to IDbMobile, which builds the
 * response itself for the warehouse and statistics calls. Each call resolves IDbMobile through
 * DbManager.Instance, and any exception is logged and turned into a response of the expected type.
 */
using System;
using Common.Service.ServiceModel.Events;
using DbManager.Interfaces;
using Server.Service.ServerServices.All.Mobile.Request;
using ServiceStack;
using StandardHelper.Models.Services.Response;
using Logger = Common.Helper.Logger;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetBaseWarehousesResponse Any(GetBaseWarehousesRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbMobile manager);
                // The manager returns the finished response, so this handler adds nothing to it.
                return manager.GetBaseWarehouses(request);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetBaseWarehousesResponse(e);
            }
        }
        public GetMobileStatiticsResponse Any(GetMobileStatiticsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbMobile manager);
                return manager.GetMobileStatitics(request);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetMobileStatiticsResponse(e);
            }
        }
        public SendDataToBoResponse Any(SendDataToBoRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbMobile manager);
                // Success is reported by returning a newly built response once SendDataToBo
                // returns without throwing.
                manager.SendDataToBo(request);
                return new SendDataToBoResponse();
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new SendDataToBoResponse(e);
            }
        }
    }
}

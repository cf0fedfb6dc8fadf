/*
 * Handles price group requests. Each Any overload gets an IDbPriceGroups object from
 * DbManager.DbManager.Instance through an out parameter, calls one method with a single request
 * field and wraps the result in its response type. Lists and counts take a Filter, while saving
 * and deleting take models. No state is kept between calls. Exceptions are logged with
 * Logger.Error and returned in a response built from the exception.
 */
using System;
using Common.Helper;
using Common.Service.ServiceModel;
using Common.Service.ServiceModel.PriceGroups.Response;
using Common.Service.ServiceModel.PriceGroups.Request;
using DbManager;
using DbManager.Interfaces;

namespace Server.FenvoRia
{
   public partial class Services
    {
      
       /// <summary>
       /// The Filter goes to GetPriceGroupsModels, and the returned models become the response
       /// content.
       /// </summary>
       public GetPriceGroupsResponse Any(GetPriceGroupsRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance<IDbPriceGroups>(out var dbInstance);
                return new GetPriceGroupsResponse(dbInstance.GetPriceGroupsModels(filter.Filter));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new GetPriceGroupsResponse(exception);
            }
        }

        /// <summary>
        /// Counts the price groups matching Filter through GetCount, without loading them into the
        /// response.
        /// </summary>
        public GetPriceGroupsCountResponse Any(GetPriceGroupsCountRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance<IDbPriceGroups>(out var dbInstance);
                return new GetPriceGroupsCountResponse(dbInstance.GetCount(filter.Filter));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new GetPriceGroupsCountResponse(exception);
            }
        }
        /// <summary>
        /// Saves PriceGroupsModel through AddOrUpdatePriceGroup; the data layer chooses between
        /// insert and update.
        /// </summary>
        public AddOrUpdatePriceGroupsResponse Any(AddOrUpdatePriceGroupsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbPriceGroups>(out var dbInstance);
                return new AddOrUpdatePriceGroupsResponse(dbInstance.AddOrUpdatePriceGroup(request.PriceGroupsModel));
            }catch(Exception exception)
            {
                Logger.Error(exception);
                return new AddOrUpdatePriceGroupsResponse(exception);
            }
        }
        /// <summary>
        /// Removes every model in PriceGroupsModels with one DeletePriceGroups call and returns
        /// whatever that call reports.
        /// </summary>
        public DeletePriceGroupsResponse Any(DeletePriceGroupsRequest deletePriceGroup)
        {
            try
            {
                DbManager.DbManager.Instance<IDbPriceGroups>(out var dbInstance);
                return new DeletePriceGroupsResponse(dbInstance.DeletePriceGroups(deletePriceGroup.PriceGroupsModels));
            }catch(Exception exception)
            {
                Logger.Error(exception);
                return new DeletePriceGroupsResponse(exception);
            }
        }
    }
}

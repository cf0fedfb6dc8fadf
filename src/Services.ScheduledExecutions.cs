/*
 * Handles scheduled execution requests. Each handler gets an IDbScheduledExecution object from
 * DbManager.DbManager.Instance, forwards one field of the request and wraps the result in the
 * matching response. A single item is read by ID, lists and counts use a Filter, and saving and
 * deleting use models. Failures never escape a handler: they are logged and returned in a response
 * built from the exception. The delete handler logs through a different Logger.Error call than the
 * others.
 */
using Common.Helper;
using Common.Service.ServiceModel.ScheduledExecution;
using DbManager;
using DbManager.Interfaces;
using System;

namespace Server.FenvoRia
{
    public partial class Services
    {
        /// <summary>
        /// Reads one scheduled execution by request.ID; the list handler below takes a Filter
        /// instead.
        /// </summary>
        public GetScheduledExecutionResponse Any(GetScheduledExecutionRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbScheduledExecution>(out var dbInstance);
                return new GetScheduledExecutionResponse(dbInstance.GetScheduledExecution(request.ID));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new GetScheduledExecutionResponse(exception);
            }
        }
        /// <summary>
        /// The Filter is forwarded unchanged to GetScheduledExecutions, which alone decides what is
        /// returned.
        /// </summary>
        public GetScheduledExecutionsResponse Any(GetScheduledExecutionsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbScheduledExecution>(out var dbInstance);
                return new GetScheduledExecutionsResponse(dbInstance.GetScheduledExecutions(request.Filter));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new GetScheduledExecutionsResponse(exception);
            }
        }
        /// <summary>
        /// Returns the GetCount result for Filter, so a total can be obtained without fetching the
        /// items.
        /// </summary>
        public GetScheduledExecutionsCountResponse Any(GetScheduledExecutionsCountRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance<IDbScheduledExecution>(out var dbInstance);
                return new GetScheduledExecutionsCountResponse(dbInstance.GetCount(filter.Filter));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new GetScheduledExecutionsCountResponse(exception);
            }
        }
        /// <summary>
        /// Passes request.Model to AddOrUpdateScheduledExecution, which decides whether to insert
        /// or update.
        /// </summary>
        public AddOrUpdateScheduledExecutionResponse Any(AddOrUpdateScheduledExecutionRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbScheduledExecution>(out var dbInstance);
                return new AddOrUpdateScheduledExecutionResponse(dbInstance.AddOrUpdateScheduledExecution(request.Model));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new AddOrUpdateScheduledExecutionResponse(exception);
            }
        }
        /// <summary>
        /// Deletes all entries in deleteReq.Models through one DeleteScheduledExecutions call.
        /// </summary>
        public DeleteScheduledExecutionsResponse Any(DeleteScheduledExecutionsRequest deleteReq)
        {
            try
            {
                DbManager.DbManager.Instance<IDbScheduledExecution>(out var dbInstance);
                return new DeleteScheduledExecutionsResponse(dbInstance.DeleteScheduledExecutions(deleteReq.Models));
            }
            catch (Exception exception)
            {
                // Unlike most handlers here, this one passes 1000 as a second argument to
                // Logger.Error; the failure response is built the same way.
                Logger.Error(exception, 1000);
                return new DeleteScheduledExecutionsResponse(exception);
            }

        }
    }
}

/*
 * Reads and saves the server configuration and reads the default price group and warehouse, all
 * through IDbServerConfig from DbManager.DbManager.Instance. Saving is the one handler that does
 * more than forward a call. After the database call returns, it sends the saved configuration as a
 * MsgModels message through FunctionHelper.Pipe. Exceptions in any handler are logged and returned
 * in the handler's response type.
 */
using Common.Helper;
using Common.Service.ServiceModel.ServerConfig;
using DbManager;
using DbManager.Interfaces;
using System;
using Common.FunctionsHelper;
using Common.Model;
using Common;
using Common.Enum;

namespace Server.FenvoRia
{
    public partial class Services
    {
        /// <summary>
        /// The request carries nothing used here; GetServerConfig takes no arguments.
        /// </summary>
        public GetServerConfigResponse Any(GetServerConfigRequest getServerConfig)
        {
            try
            {
                DbManager.DbManager.Instance<IDbServerConfig>(out var db);
                return new GetServerConfigResponse(db.GetServerConfig());
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetServerConfigResponse(ex);
            }
        }
        /// <summary>
        /// Saving comes first and the message follows. If AddOrUpdateServerConfig throws, nothing
        /// is sent. If Send throws, the catch returns an error response even though the save call
        /// has already returned.
        /// </summary>
        public AddOrUpdateServerConfigResponse Any(AddOrUpdateServerConfigRequest addOrUpdateServerConfig)
        {
            try
            {
                DbManager.DbManager.Instance<IDbServerConfig>(out var db);
                var response = new AddOrUpdateServerConfigResponse(db.AddOrUpdateServerConfig(
                    addOrUpdateServerConfig.ServerConfig));

                // The message carries response.ServerConfigModel, the configuration returned by
                // the save call, not the one in the incoming request.
                FunctionHelper.Pipe.Instance().Send(new MsgModels(null, MsgType.ServerWorker, MsgSubType.ServiceMessage, response.ServerConfigModel));

                return response;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AddOrUpdateServerConfigResponse(ex);
            }
        }
        /// <summary>
        /// Reads the default price group from the server configuration store, ignoring the
        /// request's content.
        /// </summary>
        public GetDefaultPriceGroupResponse Any(GetDefaultPriceGroupRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbServerConfig>(out var db);
                return new GetDefaultPriceGroupResponse(db.GetDefaultPriceGroup());
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetDefaultPriceGroupResponse(ex);
            }
        }
        /// <summary>
        /// Reads the default warehouse the same way, with no argument taken from the request.
        /// </summary>
        public GetDefaultWarehouseResponse Any(GetDefaultWarehouseRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbServerConfig>(out var db);
                return new GetDefaultWarehouseResponse(db.GetDefaultWarehouse());
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetDefaultWarehouseResponse(ex);
            }
        }
    }
}

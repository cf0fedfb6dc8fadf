/*
 * Maps the cap request DTOs to IDbCap. The listing and count handlers pass the request's Filter,
 * add-or-update passes a single CapModel, and delete passes the whole CapModels collection in one
 * call. Each handler resolves IDbCap through DbManager.Instance, and on any exception it logs the
 * exception and returns a response built from it.
 */
using System;
using Common.Service.ServiceModel.Cap;
using DbManager;
using ServiceStack;
using Logger = Common.Helper.Logger;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetCapsResponse Any(GetCapsRequest filter)
        {
            try
            {
                // The interface name is written in full because this file imports the DbManager
                // namespace but not DbManager.Interfaces.
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbCap dbCap);

                return new GetCapsResponse(dbCap.GetCaps(filter.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new GetCapsResponse(e);
            }
        }

        public GetCapsCountResponse Any(GetCapsCountRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbCap dbCap);

                return new GetCapsCountResponse(dbCap.GetCount(filter.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new GetCapsCountResponse(e);
            }
        }

        public AddOrUpdateCapResponse Any(AddOrUpdateCapRequest addOrUpdateCapTable)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbCap dbCap);

                return new AddOrUpdateCapResponse(dbCap.AddOrUpdateCap(addOrUpdateCapTable.CapModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new AddOrUpdateCapResponse(e);
            }
        }

        public DeleteCapsResponse Any(DeleteCapsRequest deleteCapTables)
        {
            try
            {
                DbManager.DbManager.Instance(out DbManager.Interfaces.IDbCap dbCap);

                // The whole list is deleted in one call, so DeleteCaps decides what happens when
                // only part of the batch fails. An exception here produces one error response for
                // the entire batch.
                return new DeleteCapsResponse(dbCap.DeleteCaps(deleteCapTables.CapModels));
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new DeleteCapsResponse(e);
            }
        }
    }
}

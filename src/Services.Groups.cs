/*
 * Connects the group request DTOs to IDbGroups. A single group is fetched by ID, lists and counts
 * use a Filter, saving takes a GroupsModel and deleting takes a list of group IDs. Each handler
 * resolves IDbGroups through DbManager.Instance, and on failure it logs the exception and returns
 * a response built from it.
 */
using System;
using Common.Service.ServiceModel.Groups;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetGroupResponse Any(GetGroupRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbGroups database);
                // The ID is passed straight to GetGroup, and that method decides what is returned
                // when no group matches the ID.
                return new GetGroupResponse(database.GetGroup(request.ID));
            }
            catch (Exception e)
            {
                // Logger is written with its full name because this file declares no alias for
                // Common.Helper.Logger.
                Common.Helper.Logger.Error(e);
                return new GetGroupResponse(e);
            }
        }
        public GetGroupsResponse Any(GetGroupsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbGroups databaseManager);
                return new GetGroupsResponse(databaseManager.GetGroups(request.Filter));
            }
            catch (Exception e)
            {
                Common.Helper.Logger.Error(e);
                return new GetGroupsResponse(e);
            }
        }
        public GetGroupsCountResponse Any(GetGroupsCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbGroups databaseManager);
                return new GetGroupsCountResponse(databaseManager.GetCount(request.Filter));
            }
            catch (Exception e)
            {
                Common.Helper.Logger.Error(e);
                return new GetGroupsCountResponse(e);
            }
        }
        public AddOrUpdateGroupsResponse Any(AddOrUpdateGroupsRequest addOrUpdate)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbGroups databaseManager);
                return new AddOrUpdateGroupsResponse(databaseManager.AddOrUpdateGroups(addOrUpdate.GroupsModel));
            }
            catch (Exception e)
            {
                Common.Helper.Logger.Error(e);
                return new AddOrUpdateGroupsResponse(e);
            }
        }
        public DeleteGroupsResponse Any(DeleteGroupsRequest delete)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbGroups databaseManager);
                // Deletion works on IDs rather than full models, so the client only needs the keys
                // of the groups it wants to remove.
                return new DeleteGroupsResponse(databaseManager.DeleteGroups(delete.GroupIDs));
            }
            catch (Exception e)
            {
                Common.Helper.Logger.Error(e);
                return new DeleteGroupsResponse(e);
            }
        }
    }
}

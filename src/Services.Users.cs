/*
 * Handles user requests. Each handler gets an IDbUser object from DbManager.DbManager.Instance
 * through an out parameter, forwards one request field and wraps the result in the matching
 * response. Lists and counts take a Filter, while saving and deleting take models. No state is
 * kept between calls. Exceptions are logged with Logger.Error and returned in a response built
 * from the exception.
 */
using Common.Helper;
using Common.Service.ServiceModel.User.Response;
using Common.Service.ServiceModel.User.Request;
using DbManager;
using DbManager.Interfaces;
using System;

namespace Server.FenvoRia
{
    public partial class Services
    {
        /// <summary>
        /// request.Filter goes to GetUsers unchanged, so which users come back is decided there.
        /// </summary>
        public GetUsersResponse Any(GetUsersRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbUser>(out var dbInstance);
                return new GetUsersResponse(dbInstance.GetUsers(request.Filter));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new GetUsersResponse(exception);
            }
        }
        /// <summary>
        /// Returns only the GetCount total for the same kind of Filter the list handler uses.
        /// </summary>
        public GetUsersCountResponse Any(GetUsersCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbUser>(out var dbInstance);
                return new GetUsersCountResponse(dbInstance.GetCount(request.Filter));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new GetUsersCountResponse(exception);
            }
        }
        /// <summary>
        /// Saves UserModel through AddOrUpdateUser, which chooses between insert and update.
        /// </summary>
        public AddOrUpdateUserResponse Any(AddOrUpdateUserRequest addOrUpdateUser)
        {
            try
            {
                DbManager.DbManager.Instance<IDbUser>(out var dbInstance);
                return new AddOrUpdateUserResponse(dbInstance.AddOrUpdateUser(addOrUpdateUser.UserModel));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new AddOrUpdateUserResponse(exception);
            }
        }
        /// <summary>
        /// Removes every entry in UserModels with one DeleteUsers call and returns its result.
        /// </summary>
        public DeleteUsersResponse Any(DeleteUsersRequest deleteUsers)
        {
            try
            {
                DbManager.DbManager.Instance<IDbUser>(out var dbInstance);
                return new DeleteUsersResponse(dbInstance.DeleteUsers(deleteUsers.UserModels));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new DeleteUsersResponse(exception);
            }
        }
    }
}

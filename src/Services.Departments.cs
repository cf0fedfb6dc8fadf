/*
 * Exposes department operations as request handlers, one Any overload per request type. Each
 * handler gets an IDbDepartment object from DbManager.DbManager.Instance through an out parameter,
 * makes one call on it and wraps the result in the matching response. The handlers share no state.
 * Any exception is logged with Logger.Error and returned inside a response built from it, so the
 * caller receives a failure response instead of a thrown error.
 */
using Common.Helper;
using Common.Service.ServiceModel.Departments;
using DbManager;
using DbManager.Interfaces;
using System;

namespace Server.FenvoRia
{
    public partial class Services
    {
        /// <summary>
        /// The request's Filter goes unchanged to GetDepartments, so all filtering rules belong to
        /// the data layer.
        /// </summary>
        public GetDepartmentsResponse Any(GetDepartmentsRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDepartment>(out var dbInstance);
                return new GetDepartmentsResponse(dbInstance.GetDepartments(filter.Filter));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new GetDepartmentsResponse(exception);
            }
        }

        /// <summary>
        /// Gives back only the number that GetCount reports for the Filter, not the departments
        /// themselves.
        /// </summary>
        public GetDepartmentsCountResponse Any(GetDepartmentsCountRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDepartment>(out var dbInstance);
                return new GetDepartmentsCountResponse(dbInstance.GetCount(filter.Filter));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new GetDepartmentsCountResponse(exception);
            }
        }
        /// <summary>
        /// One AddOrUpdateDepartment call on DepartmentModel; the data layer decides whether this
        /// is an insert or an update.
        /// </summary>
        public AddOrUpdateDepartmentResponse Any(AddOrUpdateDepartmentRequest addOrUpdate)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDepartment>(out var dbInstance);
                return new AddOrUpdateDepartmentResponse(dbInstance.AddOrUpdateDepartment(addOrUpdate.DepartmentModel));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new AddOrUpdateDepartmentResponse(exception);
            }
        }
        /// <summary>
        /// The whole DepartmentModels collection goes to a single DeleteDepartments call, and the
        /// response carries whatever that call returns.
        /// </summary>
        public DeleteDepartmentsResponse Any(DeleteDepartmentsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDepartment>(out var dbInstance);
                return new DeleteDepartmentsResponse(dbInstance.DeleteDepartments(request.DepartmentModels));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new DeleteDepartmentsResponse(exception);
            }
        }
    }
}

/*
 * Handles supplier requests. Each handler gets an IDbSuppliers object from
 * DbManager.DbManager.Instance through an out parameter, makes a single call with one request
 * field and wraps the result. Lists and counts take a Filter, while saving and deleting take
 * models. No state is shared between the handlers. Exceptions are logged and returned in a
 * response built from them, with the delete handler logging through a different Logger.Error call.
 */
using Common.Helper;
using Common.Service.ServiceModel.Supplier;
using DbManager;
using DbManager.Interfaces;
using System;
using Common.Service.ServiceModel.Supplier.Response;

namespace Server.FenvoRia
{
    public partial class Services
    {
        /// <summary>
        /// The Filter goes unchanged to GetSuppliers, and the returned list becomes the response.
        /// </summary>
        public GetSuppliersResponse Any(GetSuppliersRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance<IDbSuppliers>(out var dbInstance);
                return new GetSuppliersResponse(dbInstance.GetSuppliers(filter.Filter));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new GetSuppliersResponse(exception);
            }
        }

        /// <summary>
        /// The request type carries its full namespace because
        /// Common.Service.ServiceModel.Supplier.Request is not among this file's using directives.
        /// </summary>
        public GetSuppliersCountResponse Any(Common.Service.ServiceModel.Supplier.Request.GetSuppliersCountRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance<IDbSuppliers>(out var dbInstance);
                return new GetSuppliersCountResponse(dbInstance.GetCount(filter.Filter));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new GetSuppliersCountResponse(exception);
            }
        }
        /// <summary>
        /// AddOrUpdateSupplier receives SupplierModel and decides whether to insert or update.
        /// </summary>
        public AddOrUpdateSupplierResponse Any(AddOrUpdateSupplierRequest addOrUpdateSupplier)
        {
            try
            {
                DbManager.DbManager.Instance<IDbSuppliers>(out var dbInstance);
                return new AddOrUpdateSupplierResponse(dbInstance.AddOrUpdateSupplier(addOrUpdateSupplier.SupplierModel));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new AddOrUpdateSupplierResponse(exception);
            }
        }
        /// <summary>
        /// All SupplierModels are deleted in one DeleteSuppliers call.
        /// </summary>
        public DeleteSuppliersResponse Any(DeleteSuppliersRequest deleteSuppliers)
        {
            try
            {
                DbManager.DbManager.Instance<IDbSuppliers>(out var dbInstance);
                return new DeleteSuppliersResponse(dbInstance.DeleteSuppliers(deleteSuppliers.SupplierModels));
            }
            catch (Exception exception)
            {
                // Like the scheduled-execution delete handler, this one passes 1000 as a second
                // argument to Logger.Error.
                Logger.Error(exception, 1000);
                return new DeleteSuppliersResponse(exception);
            }
        }
    }
}

/*
 * Exposes customer listing, single lookup, count, add-or-update and delete as service handlers.
 * Each handler gets an IDbCustomers accessor from DbManager.DbManager.Instance and forwards one
 * request field to the matching accessor method. The result is wrapped in the response type.
 * Failures are logged and returned inside that same response type instead of escaping to the
 * caller.
 */
using System;
using Common.Helper;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.Customers;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetCustomersResponse Any(GetCustomersRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbCustomers>(out var db);
                return new GetCustomersResponse(db.GetCustomers(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetCustomersResponse(e);
            }
        }

        /// <summary>
        /// The customer is looked up only by the request ID. What comes back for an unknown ID
        /// depends on GetCustomer.
        /// </summary>
        public GetCustomerResponse Any(GetCustomerRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbCustomers>(out var db);
                return new GetCustomerResponse(db.GetCustomer(request.ID));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetCustomerResponse(e);
            }
        }

        public GetCustomerCountResponse Any(GetCustomerCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbCustomers>(out var db);
                return new GetCustomerCountResponse(db.GetCount(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetCustomerCountResponse(e);
            }
        }

        /// <summary>
        /// The customer model is forwarded without any check in this handler. Insert versus update
        /// is decided by AddOrUpdateCustomer.
        /// </summary>
        public AddOrUpdateCustomerResponse Any(AddOrUpdateCustomerRequest addOrUpdate)
        {
            try
            {
                DbManager.DbManager.Instance<IDbCustomers>(out var db);
                return new AddOrUpdateCustomerResponse(db.AddOrUpdateCustomer(addOrUpdate.CustomerModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new AddOrUpdateCustomerResponse(e);
            }
        }

        /// <summary>
        /// The models are read from the request's CustomersModel property and deleted in a single
        /// call, and the response wraps the result of DeleteCustomers.
        /// </summary>
        public DeleteCustomersResponse Any(DeleteCustomersRequest delete)
        {
            try
            {
                DbManager.DbManager.Instance<IDbCustomers>(out var db);
                return new DeleteCustomersResponse(db.DeleteCustomers(delete.CustomersModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new DeleteCustomersResponse(e);
            }
        }

    }
}

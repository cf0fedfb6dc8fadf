/*
 * Serves payment methods through request handlers that each obtain an IDbPaymentMethods object
 * from DbManager.DbManager.Instance and pass one request field to it. A single record is looked up
 * by ID, lists and counts take a Filter, and saving takes a model. No state is shared between the
 * handlers. Exceptions are logged and returned inside the handler's own response type rather than
 * thrown.
 */
using Common.Helper;
using Common.Service.ServiceModel.PaymentMethod;

using DbManager;
using DbManager.Interfaces;
using System;

namespace Server.FenvoRia
{
    public partial class Services
    {
        /// <summary>
        /// Looks up one payment method by req.ID, unlike the list handler below, which takes a
        /// Filter.
        /// </summary>
        public GetPaymentMethodResponse Any(GetPaymentMethodRequest req)
        {
            try
            {
                DbManager.DbManager.Instance<IDbPaymentMethods>(out var dbInstance);
                return new GetPaymentMethodResponse(dbInstance.GetPaymentMethod(req.ID));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new GetPaymentMethodResponse(exception);
            }
        }
        /// <summary>
        /// The Filter passes unchanged to GetPaymentMethods, and the response wraps the list it
        /// returns.
        /// </summary>
        public GetPaymentMethodsResponse Any(GetPaymentMethodsRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance<IDbPaymentMethods>(out var dbInstance);
                return new GetPaymentMethodsResponse(dbInstance.GetPaymentMethods(filter.Filter));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new GetPaymentMethodsResponse(exception);
            }
        }
        /// <summary>
        /// Returns only the count from GetCount for the same kind of Filter the list handler uses.
        /// </summary>
        public GetPaymentMethodsCountResponse Any(GetPaymentMethodsCountRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance<IDbPaymentMethods>(out var dbInstance);
                return new GetPaymentMethodsCountResponse(dbInstance.GetCount(filter.Filter));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new GetPaymentMethodsCountResponse(exception);
            }
        }
        /// <summary>
        /// AddOrUpdatePaymentMethod receives PaymentMethodModel as sent; whether it inserts or
        /// updates is decided in the data layer.
        /// </summary>
        public AddOrUpdatePaymentMethodResponse Any(AddOrUpdatePaymentMethodRequest addOrUpdatePaymentMethod)
        {
            try
            {
                DbManager.DbManager.Instance<IDbPaymentMethods>(out var dbInstance);
                return new AddOrUpdatePaymentMethodResponse(dbInstance.AddOrUpdatePaymentMethod(addOrUpdatePaymentMethod.PaymentMethodModel));
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                return new AddOrUpdatePaymentMethodResponse(exception);
            }
        }
    }
}

/*
 * Maps payment requests onto the IDbPayment layer from DbManager.Instance: fetch by ID, list,
 * count, save, confirm, delete and summarize. Most handlers wrap the layer's result in their
 * response type, but the summary handler returns the response object that GetSummaryPayments
 * builds. On any exception, each handler logs it and returns it inside its own response type.
 */
using Common.Helper;
using Common.Service.ServiceModel.PaymentMethod;
using DbManager;
using ServiceStack;
using System;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetPaymentResponse Any(GetPaymentRequest req)
        {

            try
            {
                DbManager.Interfaces.IDbPayment dbPayment;
                DbManager.DbManager.Instance(out dbPayment);

                // req.ID is the only input read, and the result is wrapped with no check for a
                // missing record.
                return new GetPaymentResponse(dbPayment.GetPayment(req.ID));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetPaymentResponse(ex);
            }

        }


        public GetPaymentsResponse Any(GetPaymentsRequest filter)
        {

            try
            {
                DbManager.Interfaces.IDbPayment dbPayment;
                DbManager.DbManager.Instance(out dbPayment);

                // List and count both forward Filter as received, so the same criteria can produce
                // a page and its total.
                return new GetPaymentsResponse(dbPayment.GetPayments(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetPaymentsResponse(ex);
            }

        }

        public GetPaymentsCountResponse Any(GetPaymentsCountRequest filter)
        {

            try
            {
                DbManager.Interfaces.IDbPayment dbPayment;
                DbManager.DbManager.Instance(out dbPayment);

                return new GetPaymentsCountResponse(dbPayment.GetCount(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetPaymentsCountResponse(ex);
            }
        }

        public AddOrUpdatePaymentResponse Any(AddOrUpdatePaymentRequest request)
        {

            try
            {
                DbManager.Interfaces.IDbPayment dbPayment;
                DbManager.DbManager.Instance(out dbPayment);

                // PaymentsModel is forwarded whole; this handler does no validation before the
                // save.
                return new AddOrUpdatePaymentResponse(dbPayment.AddOrUpdatePayment(request.PaymentsModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AddOrUpdatePaymentResponse(ex);
            }
        }

        public ConfirmedPaymentResponse Any(ConfirmedPaymentRequest request)
        {

            try
            {
                DbManager.Interfaces.IDbPayment dbPayment;
                DbManager.DbManager.Instance(out dbPayment);

                // Confirmation is a separate call from saving. The same PaymentsModel property is
                // read, but ConfirmPayment is invoked instead of AddOrUpdatePayment.
                return new ConfirmedPaymentResponse(dbPayment.ConfirmPayment(request.PaymentsModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new ConfirmedPaymentResponse(ex);
            }
        }
        public DeletePaymentsResponse Any(DeletePaymentsRequest request)
        {

            try
            {
                DbManager.Interfaces.IDbPayment dbPayment;
                DbManager.DbManager.Instance(out dbPayment);

                // The whole PaymentsModels collection is passed in one call.
                return new DeletePaymentsResponse(dbPayment.DeletePayments(request.PaymentsModels));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new DeletePaymentsResponse(ex);
            }
        }

        public GetSummaryPaymentsResponse Any(GetSummaryPaymentsRequest req)
        {

            try
            {

                DbManager.Interfaces.IDbPayment dbPayment;
                DbManager.DbManager.Instance(out dbPayment);

                // GetSummaryPayments already returns a GetSummaryPaymentsResponse, so it is
                // returned directly; only the error path constructs one here.
                return dbPayment.GetSummaryPayments(req.Filter);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetSummaryPaymentsResponse(ex);
            }

        }

    }
}

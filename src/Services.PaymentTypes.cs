/*
 * Maps payment type requests onto the IDbPaymentTypes layer returned by DbManager.Instance: fetch
 * by ID, list and count by filter, save and delete. Each handler forwards one request property and
 * wraps the result in its response type. On any exception, it logs the exception and returns it in
 * that same response type.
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
        public GetPaymentTypeResponse Any(GetPaymentTypeRequest req)
        {

            try
            {
                DbManager.Interfaces.IDbPaymentTypes dbPaymentTypes;
                DbManager.DbManager.Instance(out dbPaymentTypes);

                // Only req.ID is read. Whatever GetPaymentType returns is wrapped unchanged, with
                // no check here for a missing record.
                return new GetPaymentTypeResponse(dbPaymentTypes.GetPaymentType(req.ID));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetPaymentTypeResponse(ex);
            }

        }


        public GetPaymentTypesResponse Any(GetPaymentTypesRequest filter)
        {

            try
            {
                DbManager.Interfaces.IDbPaymentTypes dbPaymentTypes;
                DbManager.DbManager.Instance(out dbPaymentTypes);

                // The list and count handlers forward the same Filter property, so a page of
                // results and its total can share criteria.
                return new GetPaymentTypesResponse(dbPaymentTypes.GetPaymentTypes(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetPaymentTypesResponse(ex);
            }

        }

        public GetPaymentTypesCountResponse Any(GetPaymentTypesCountRequest filter)
        {

            try
            {
                DbManager.Interfaces.IDbPaymentTypes dbPaymentTypes;
                DbManager.DbManager.Instance(out dbPaymentTypes);

                return new GetPaymentTypesCountResponse(dbPaymentTypes.GetCount(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetPaymentTypesCountResponse(ex);
            }
        }

        public AddOrUpdatePaymentTypeResponse Any(AddOrUpdatePaymentTypeRequest request)
        {

            try
            {
                DbManager.Interfaces.IDbPaymentTypes dbPaymentTypes;
                DbManager.DbManager.Instance(out dbPaymentTypes);

                // PaymentTypesModel is handed over whole; this handler performs no validation
                // before the save.
                return new AddOrUpdatePaymentTypeResponse(dbPaymentTypes.AddOrUpdatePaymentType(request.PaymentTypesModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AddOrUpdatePaymentTypeResponse(ex);
            }
        }

        public DeletePaymentTypesResponse Any(DeletePaymentTypesRequest request)
        {

            try
            {
                DbManager.Interfaces.IDbPaymentTypes dbPaymentTypes;
                DbManager.DbManager.Instance(out dbPaymentTypes);

                // The PaymentTypesModels collection goes to the database layer in a single call.
                return new DeletePaymentTypesResponse(dbPaymentTypes.DeletePaymentTypes(request.PaymentTypesModels));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new DeletePaymentTypesResponse(ex);
            }
        }

    }
}

/*
 * Exposes numeration records over the service: listing, counting, saving, deleting and drawing the
 * next value. Each handler obtains an IDbNumerations from DbManager.Instance, forwards the
 * request's payload and wraps the result in its response type. An exception is logged and passed
 * into that same response type instead of propagating, so the caller receives the expected
 * response shape in both cases.
 */
using Common.Enum;
using Common.Helper;
using Common.Helper.Extention;
using Common.Service.ServiceModel.Documents;
using Common.Service.ServiceModel.Numerations.Request;
using Common.Service.ServiceModel.Numerations.Response;
using DbManager;
using System;

namespace Server.FenvoRia
{
    public partial class Services
    {
        public GetNumerationsResponse Any(GetNumerationsRequest getNumerationsRequest)
        {
            try
            {
                DbManager.Interfaces.IDbNumerations dbNumerations;
                DbManager.DbManager.Instance(out dbNumerations);

                // The count handler below forwards its Filter the same way, so a list and its
                // total can be requested with identical criteria.
                return new GetNumerationsResponse(dbNumerations.GetNumerations(getNumerationsRequest.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetNumerationsResponse(ex);
            }
        }

        public GetNumerationsCountResponse Any(GetNumerationsCountRequest getNumerationsRequest)
        {
            try
            {
                DbManager.Interfaces.IDbNumerations dbNumerations;
                DbManager.DbManager.Instance(out dbNumerations);

                return new GetNumerationsCountResponse(dbNumerations.GetCount(getNumerationsRequest.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetNumerationsCountResponse(ex);
            }
        }

        /// <summary>
        /// The NumerationsModel is handed over whole; this handler does no validation of its own.
        /// </summary>
        public AddOrUpdateNumerationResponse Any(AddOrUpdateNumerationRequest addOrUpdateNumerationRequest)
        {
            try
            {
                DbManager.Interfaces.IDbNumerations dbNumerations;
                DbManager.DbManager.Instance(out dbNumerations);

                return new AddOrUpdateNumerationResponse(dbNumerations.AddOrUpdateNumeration(addOrUpdateNumerationRequest.NumerationsModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new AddOrUpdateNumerationResponse(ex);
            }
        }

        public DeleteNumerationResponse Any(DeleteNumerationsRequest deleteNumerationsRequest)
        {
            try
            {
                DbManager.Interfaces.IDbNumerations dbNumerations;
                DbManager.DbManager.Instance(out dbNumerations);

                // The whole NumerationsModels collection is passed in one call rather than item by
                // item.
                return new DeleteNumerationResponse(dbNumerations.DeleteNumerations(deleteNumerationsRequest.NumerationsModels));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new DeleteNumerationResponse(ex);
            }
        }

        public TakeNumerationResponse Any(TakeNumerationRequest takeNumerationRequest)
        {
            try
            {
                DbManager.Interfaces.IDbNumerations dbNumerations;
                DbManager.DbManager.Instance(out dbNumerations);

                // Chooses the TakeValue overload. When IsNullOrEmpties holds for both Prefix and
                // Suffix, only the numeration type is passed. If either check fails, for example
                // Prefix "A" with an empty Suffix, the overload taking prefix and suffix is used.
                if (takeNumerationRequest.NumerationsModel.Prefix.IsNullOrEmpties() && takeNumerationRequest.NumerationsModel.Suffix.IsNullOrEmpties())
                {
                    // CheckIfBusy is forwarded unchanged in both branches.
                    return new TakeNumerationResponse(dbNumerations.TakeValue(takeNumerationRequest.NumerationsModel.NumerationType, takeNumerationRequest.CheckIfBusy));
                }

                return new TakeNumerationResponse(dbNumerations.TakeValue(takeNumerationRequest.NumerationsModel.NumerationType, takeNumerationRequest.NumerationsModel.Prefix, takeNumerationRequest.NumerationsModel.Suffix, takeNumerationRequest.CheckIfBusy));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new TakeNumerationResponse(ex);
            }

        }
        public GetDefaultNumerationDefaultResponse Any(GetDefaultNumerationDefaultRequest request)
        {
            try
            {
                DbManager.Interfaces.IDbNumerations dbNumerations;
                DbManager.DbManager.Instance(out dbNumerations);

                // Unlike the handler above, this one ignores any prefix or suffix and calls
                // TakeValueDefault with only the type and the CheckIfBusy flag.
                return new GetDefaultNumerationDefaultResponse(dbNumerations.TakeValueDefault(request.NumerationType, request.CheckIfBusy));

            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetDefaultNumerationDefaultResponse(ex);
            }
        }

    }
}

/*
 * Exposes the imports buffer through ServiceStack Any handlers on the partial Services class.
 * Every handler gets an IDbImportsBuffer through DbManager.DbManager.Instance, makes one call on
 * it with a single request field and wraps the result in the matching response. The operations
 * come in list and count pairs for plain and distinct queries, plus update, delete by ids and
 * delete by filter. Any exception is logged with Logger.Error and returned as an error response
 * built from it.
 */
using System;
using Common.Enums;
using Common.Helper;
using Common.Model;
using Common.Service.ServiceModel.Balances;
using DbManager;
using DbManager.DbOperatons;
using DbManager.DbOperatons.Model;
using DbManager.Interfaces;
using ServiceStack;
using StandardHelper;
using Server.SF_InvoiceManager;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetImportedBufferResponse Any(GetImportedBufferRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbImportsBuffer>(out var dbImportsBuffer);

                // The filter is passed unchanged, and the same filter given to
                // GetImportedBufferCount should describe the same rows, so callers can page the
                // list and show a matching total.
                return new GetImportedBufferResponse(dbImportsBuffer.GetImportedBuffer(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetImportedBufferResponse(ex);
            }
        }

        public GetImportedBufferCountResponse Any(GetImportedBufferCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbImportsBuffer>(out var dbImportsBuffer);

                return new GetImportedBufferCountResponse(dbImportsBuffer.GetImportedBufferCount(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetImportedBufferCountResponse(ex);
            }
        }

        public UpdateImportedBufferResponse Any(UpdateImportedBufferRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbImportsBuffer>(out var dbImportsBuffer);

                // All request ImportModels go to the data layer in one call, and its result is
                // wrapped unchanged.
                return new UpdateImportedBufferResponse(dbImportsBuffer.UpdateImportedBuffer(request.ImportModels));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new UpdateImportedBufferResponse(ex);
            }
        }

        public DeleteImportedBufferResponse Any(DeleteImportedBufferRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbImportsBuffer>(out var dbImportsBuffer);

                // Removes the rows whose ids are listed in IdsToDel; selecting by filter instead
                // is what DeleteImportedBufferFromFilter does.
                return new DeleteImportedBufferResponse(dbImportsBuffer.DeleteImportedBuffer(request.IdsToDel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DeleteImportedBufferResponse(ex);
            }
        }

        public DeleteImportedBufferFromFilterResponse Any(DeleteImportedBufferFromFilterRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbImportsBuffer>(out var dbImportsBuffer);

                // Deletes whatever rows the filter matches, so the same filter shown with
                // GetImportedBuffer previews what will be removed.
                return new DeleteImportedBufferFromFilterResponse(dbImportsBuffer.DeleteImportedBufferFromFilter(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DeleteImportedBufferFromFilterResponse(ex);
            }
        }

        public GetImportedBufferDistinctResponse Any(GetImportedBufferDistinctRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbImportsBuffer>(out var dbImportsBuffer);

                // The distinct query and its count below take the same filter type, so they can be
                // paired like the plain list and count.
                return new GetImportedBufferDistinctResponse(dbImportsBuffer.GetImportedBufferDistinct(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetImportedBufferDistinctResponse(ex);
            }
        }

        public GetImportedBufferDistinctCountResponse Any(GetImportedBufferDistinctCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbImportsBuffer>(out var dbImportsBuffer);

                return new GetImportedBufferDistinctCountResponse(dbImportsBuffer.GetImportedBufferDistinctCount(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetImportedBufferDistinctCountResponse(ex);
            }
        }
    }
}

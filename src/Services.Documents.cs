/*
 * Handles documents, document lines, import buffers and item lists created from documents. Most
 * handlers go through an IDbDocuments accessor from DbManager.DbManager.Instance. Item-list
 * creation uses IDbItemList instead, and the import-number lookup queries DatabaseEntities
 * directly. Save and confirm first run ValidationDocument and write only if it passes; otherwise
 * the validator itself goes back to the caller. Exceptions are logged and returned inside each
 * response type.
 */
using System;
using System.Linq;
using Common.Helper;
using Common.Model;
using Common.Model.Filter;
using DbManager;
using Microsoft.EntityFrameworkCore;
using DbManager.Interfaces;
using ServiceStack;
using Common.Service.ServiceModel.Documents;
using Common.Service.ServiceModel.Documents.Request;
using Common.Service.ServiceModel.Documents.Response;
using DbManager.DbOperatons;
using Z.EntityFramework.Extensions;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetDocumentsResponse Any(GetDocumentsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var db);
                return new GetDocumentsResponse(db.GetDocuments(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetDocumentsResponse(e);
            }
        }

        public GetDocumentResponse Any(GetDocumentRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var db);
                // The WithLines flag is passed to GetDocument, which decides whether the
                // document's lines are loaded with it.
                return new GetDocumentResponse(db.GetDocument(request.DocumentId, request.WithLines));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetDocumentResponse(e);
            }
        }

        public GetDocumentsCountResponse Any(GetDocumentsCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var db);
                return new GetDocumentsCountResponse(db.GetCount(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetDocumentsCountResponse(e);
            }
        }

        public AddOrUpdateDocumentsResponse Any(AddOrUpdateDocumentsRequest addOrUpdate)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var db);
                // Validation runs before any write. If validator.Result is false,
                // AddOrUpdateDocument is never called, so an invalid document cannot be saved
                // through this handler.
                var validator = db.ValidationDocument(addOrUpdate.DocumentsModel);
                if (validator.Result)
                {
                    // The FromCashier flag from the request goes to the write so that
                    // AddOrUpdateDocument can tell apart documents coming from a cashier.
                    return new AddOrUpdateDocumentsResponse(db.AddOrUpdateDocument(addOrUpdate.DocumentsModel, addOrUpdate.FromCashier));
                }
                // The failing validator is wrapped in the response so the caller gets the
                // validation outcome instead of a write result.
                return new AddOrUpdateDocumentsResponse(validator);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new AddOrUpdateDocumentsResponse(e);
            }
        }

        public DeleteDocumentsResponse Any(DeleteDocumentsRequest delete)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var db);
                // Documents are deleted by their ids only, so the caller does not need to send the
                // full models.
                return new DeleteDocumentsResponse(db.DeleteDocuments(delete.DocumentIds));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new DeleteDocumentsResponse(e);
            }
        }

        public RevertDocumentsResponse Any(RevertDocumentsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var db);
                // The user from the request goes to RevertDocuments together with the ids of the
                // documents to revert.
                return new RevertDocumentsResponse(db.RevertDocuments(request.DocIds,request.User));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new RevertDocumentsResponse(e);
            }
        }

        public ConfirmedDocumentResponse Any(ConfirmedDocumentRequest confirmedRequest)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var db);
                // Confirmation uses the same validation gate as saving. ConfirmedDocument is
                // called only when validator.Result is true, and always with a true second
                // argument.
                var validator = db.ValidationDocument(confirmedRequest.DocumentsModel);
                if (validator.Result)
                {
                    return new ConfirmedDocumentResponse(db.ConfirmedDocument(confirmedRequest.DocumentsModel, true));
                }
                return new ConfirmedDocumentResponse(validator);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new ConfirmedDocumentResponse(e);
            }
        }

        public GetDocumentLinesCountResponse Any(GetDocumentLinesCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var db);
                return new GetDocumentLinesCountResponse(db.GetLinesCount(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetDocumentLinesCountResponse(e);
            }
        }

        public GetDocumentLinesResponse Any(GetDocumentLinesRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var db);
                return new GetDocumentLinesResponse(db.GetDocumentLines(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetDocumentLinesResponse(e);
            }
        }

        public LoadDocToImportResponse Any(LoadDocToImportRequest request)
        {
            try
            {
                // Unlike the other handlers, this one opens its own DatabaseEntities context with
                // arguments true and 180. The using block disposes that context once the response
                // is built.
                using (var dbRef = new DatabaseEntities(true, 180))
                {
                    // ToArray runs the query inside the using block, so the results are fully
                    // loaded before the context is disposed. Rows with ImportType 4 are read
                    // without tracking and reduced to their document numbers. Duplicates are
                    // removed and the numbers sorted ascending, so numbers 7, 3, 7 become the
                    // array 3, 7.
                    return new LoadDocToImportResponse(dbRef.ImportsBuffer
                                                            .AsNoTracking()
                                                            .Where(w => w.ImportType == 4)
                                                            .Select(s => s.DocumentNumber)
                                                            .Distinct()
                                                            .OrderBy(o => o)
                                                            .ToArray());
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new LoadDocToImportResponse(e);
            }
        }

        public LoadDocLineResponse Any(LoadDocLineRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var db);
                // A document line is identified by the combination of document id, supplier id,
                // document number and date, all passed to LoadDocLine.
                return new LoadDocLineResponse(db.LoadDocLine(request.DocId, request.SuppId, request.DocumentNo, request.Date));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new LoadDocLineResponse(e);
            }
        }

        public CreateItemListFromDocResponse Any(CreateItemListFromDocRequest request)
        {
            try
            {
                // This handler uses the item-list accessor rather than the documents accessor. The
                // items, user and document number go to GenerateItemList, which builds the list.
                DbManager.DbManager.Instance<IDbItemList>(out var db);
                return new CreateItemListFromDocResponse(db.GenerateItemList(request.ItemToList, request.User, request.DocumentNo));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new CreateItemListFromDocResponse(e);
            }
        }

    }
}

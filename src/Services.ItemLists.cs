/*
 * Manages item lists over HTTP: lookup of one list by ListId, filtered listing and counting,
 * add-or-update, bulk delete, issuing the next list code, price-change detection, and list
 * generation from a filter. Every handler except the code generator works through an IDbItemList
 * obtained from DbManager; the code generator uses IDbNumerations instead. Results are wrapped in
 * the matching response type. On exception, the error is logged and returned in that same response
 * type.
 */
using Common.Enum;
using Common.Service.ServiceModel.ItemLists.Request;
using Common.Service.ServiceModel.ItemLists.Response;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetItemListResponse Any(GetItemListRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemList db);
                // ListId identifies a single list; what comes back for an unknown id is decided by
                // GetItemList, not here.
                return new GetItemListResponse(db.GetItemList(request.ListId));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetItemListResponse(ex);
            }
        }

        public GetItemListsResponse Any(GetItemListsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemList db);
                return new GetItemListsResponse(db.GetItemLists(request.Filter));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetItemListsResponse(ex);
            }
        }

        public GetItemListsCountResponse Any(GetItemListsCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemList db);
                return new GetItemListsCountResponse(db.GetCount(request.Filter));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetItemListsCountResponse(ex);
            }
        }

        public AddOrUpdateItemListResponse Any(AddOrUpdateItemListRequest addOrUpdate)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemList db);
                // The whole ItemListModel is passed unchanged to AddOrUpdateItemList, and this
                // handler adds no validation of its own.
                return new AddOrUpdateItemListResponse(db.AddOrUpdateItemList(addOrUpdate.ItemListModel));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new AddOrUpdateItemListResponse(ex);

            }
        }

        public DeleteItemListsResponse Any(DeleteItemListsRequest delete)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemList db);
                // All models in ItemListModels go to one DeleteItemLists call, and its result is
                // what the response carries.
                return new DeleteItemListsResponse(db.DeleteItemLists(delete.ItemListModels));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new DeleteItemListsResponse(ex);
            }
        }

        public GetItemListCodeResponse Any(GetItemListCodeRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbNumerations db);
                // TakeValue is called with NumerationType.ItemList and false, and
                // GetNumerationCode turns the returned value into the code sent back. A failure in
                // either step is caught below.
                return new GetItemListCodeResponse(db.TakeValue(NumerationType.ItemList, false).GetNumerationCode());
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetItemListCodeResponse(ex);
            }
        }

        public GetItemListPriceChangedResponse Any(GetItemListPriceChangedRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemList db);
                // Unlike most handlers here, this one passes the whole request object to
                // GetChangedPrice, not just a filter, so any field that method reads must be set
                // by the caller.
                return new GetItemListPriceChangedResponse(db.GetChangedPrice(request));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetItemListPriceChangedResponse(ex);
            }
        }
        
        public Common.Service.ServiceModel.ItemLists.GenerateListFromFilterResponse Any(Common.Service.ServiceModel.ItemLists.GenerateListFromFilterRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemList db);
                // GenerateListFromFilter also receives the entire request, and its result becomes
                // the payload of the fully qualified response type.
                return new Common.Service.ServiceModel.ItemLists.GenerateListFromFilterResponse(db.GenerateListFromFilter(request));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new Common.Service.ServiceModel.ItemLists.GenerateListFromFilterResponse(ex);
            }
        }
    }
}

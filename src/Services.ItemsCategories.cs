using Common.Service.ServiceModel.ItemsCategories;
using Common.Service.ServiceModel.ItemsCategories.Request;
using Common.Service.ServiceModel.ItemsCategories.Response;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;

namespace Server.FenvoRia
{
    /// <summary>
    /// I servizi del WEB API devono restituire solo Response come tipo di ritorno.
    /// 
    /// Eventuali chiamate alla business logic della applicazione devono essere inserite
    /// nella directory di progetto "ServerBusinessLogic"
    /// 
    /// Per rigenerare le classi/modelli client, fare tasto destro sul nome del progetto in Visual Studio
    /// poi cliccare su "Update Service References".
    /// 
    /// La connessione con il DB viene aperta automaticamente prima dell'esecuzione del servizio.
    /// La connessione viene chiusa automaticamente a fine esecuzione.
    /// </summary>
    public partial class Services : ServiceStack.Service
    {
        public GetItemsCategoriesResponse Any(GetItemsCategoriesRequest getItemsCategories)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemsCategories db);
                // Categories matching the filter. Errors are logged and come back inside the
                // response.
                return new GetItemsCategoriesResponse(db.GetItemsCategories(getItemsCategories.Filter));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetItemsCategoriesResponse(ex);
            }
        }

        public GetItemsCategoriesCountResponse Any(GetItemsCategoriesCountRequest getItemsCategories)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemsCategories db);
                // Total for the same filter as the category list, for paging.
                return new GetItemsCategoriesCountResponse(db.GetCount(getItemsCategories.Filter));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetItemsCategoriesCountResponse(ex);
            }
        }

        public AddOrUpdateItemsCategoryResponse Any(AddOrUpdateItemsCategoryRequest addOrUpdateItemsCategory)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemsCategories db);
                // UpdateImage is forwarded with the model unchanged, so the db layer, not this
                // service, decides how the stored image is treated.
                return new AddOrUpdateItemsCategoryResponse(db.AddOrUpdateItemsCategory(addOrUpdateItemsCategory.ItemsCategoryModel, addOrUpdateItemsCategory.UpdateImage));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new AddOrUpdateItemsCategoryResponse(ex);
            }
        }

        public DeleteItemsCategoriesResponse Any(DeleteItemsCategoriesRequest deleteItemsCategories)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbItemsCategories db);
                // Deletes all the given category models in one db call. An exception is logged and
                // returned in the response.
                return new DeleteItemsCategoriesResponse(db.DeleteItemsCategories(deleteItemsCategories.ItemsCategoryModels));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new DeleteItemsCategoriesResponse(ex);
            }
        }
    }
}

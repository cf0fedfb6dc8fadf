/*
 * Exposes list, count, add-or-update and delete operations for cash categories. Each handler gets
 * an IDbCashCategories accessor from DbManager.DbManager.Instance, forwards the request payload
 * and wraps the result in its response type. There is no shared state, so the handlers can be
 * called in any order. Exceptions are logged and returned inside the response.
 */
using System;
using Common.Helper;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.CashCategories;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        /// <summary>
        /// The same filter type is used by the count handler below, which lets a caller page
        /// through the list and get the matching total.
        /// </summary>
        public GetCashCategoriesResponse Any(GetCashCategoriesRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbCashCategories>(out var db);
                return new GetCashCategoriesResponse(db.GetCashCategories(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetCashCategoriesResponse(e);
            }
        }

        public GetCashCategoriesCountResponse Any(GetCashCategoriesCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbCashCategories>(out var db);
                return new GetCashCategoriesCountResponse(db.GetCount(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetCashCategoriesCountResponse(e);
            }
        }

        /// <summary>
        /// Whether the category is inserted or updated is decided by AddOrUpdateCashCategory, not
        /// by this handler.
        /// </summary>
        public AddOrUpdateCashCategoryResponse Any(AddOrUpdateCashCategoryRequest addOrUpdate)
        {
            try
            {
                DbManager.DbManager.Instance<IDbCashCategories>(out var db);
                return new AddOrUpdateCashCategoryResponse(db.AddOrUpdateCashCategory(addOrUpdate.CashCategoryModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new AddOrUpdateCashCategoryResponse(e);
            }
        }

        /// <summary>
        /// The whole collection of category models is passed in one call. How an empty or partly
        /// invalid collection is handled depends on DeleteCashCategories.
        /// </summary>
        public DeleteCashCategoriesResponse Any(DeleteCashCategoriesRequest delete)
        {
            try
            {
                DbManager.DbManager.Instance<IDbCashCategories>(out var db);
                return new DeleteCashCategoriesResponse(db.DeleteCashCategories(delete.CashCategoryModels));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new DeleteCashCategoriesResponse(e);
            }
        }
    }
}

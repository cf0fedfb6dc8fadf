/*
 * Provides CRUD endpoints for restaurant ingredients: filtered list, lookup of a single ingredient
 * by ID, count, add-or-update and bulk delete. Each handler obtains IDbRestaurantIngredients from
 * DbManager, hands it one field of the request and wraps the result in the matching response.
 * Exceptions are logged and returned in that response type rather than thrown, so the client gets
 * a typed reply even on failure.
 */
using Common.Service.ServiceModel.Restaurant.Request;
using Common.Service.ServiceModel.Restaurant.Response;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetRestaurantIngredientsResponse Any(GetRestaurantIngredientsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurantIngredients db);
                return new GetRestaurantIngredientsResponse(db.GetRestaurantIngredients(request.Filter));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetRestaurantIngredientsResponse(ex);
            }
        }

        public GetRestaurantIngredientResponse Any(GetRestaurantIngredientRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurantIngredients db);
                // A single ingredient is selected by request.ID; what happens for a missing ID
                // depends on GetRestaurantIngredient.
                return new GetRestaurantIngredientResponse(db.GetRestaurantIngredient(request.ID));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetRestaurantIngredientResponse(ex);
            }
        }

        public GetRestaurantIngredientsCountResponse Any(GetRestaurantIngredientsCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurantIngredients db);
                // GetCount takes the same Filter as the list endpoint, so a client can fetch a
                // page and its total with matching criteria.
                return new GetRestaurantIngredientsCountResponse(db.GetCount(request.Filter));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetRestaurantIngredientsCountResponse(ex);
            }
        }

        public AddOrUpdateRestaurantIngredientResponse Any(AddOrUpdateRestaurantIngredientRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurantIngredients db);
                // The model is passed unchanged, and this handler performs no validation before
                // the data layer.
                return new AddOrUpdateRestaurantIngredientResponse(db.AddOrUpdateRestaurantIngredient(request.RestaurantIngredientModel));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new AddOrUpdateRestaurantIngredientResponse(ex);
            }
        }

        public DeleteRestaurantIngredientsResponse Any(DeleteRestaurantIngredientsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurantIngredients db);
                // The full RestaurantIngredientModels collection goes to one
                // DeleteRestaurantIngredients call, and its result is what the response carries.
                return new DeleteRestaurantIngredientsResponse(db.DeleteRestaurantIngredients(request.RestaurantIngredientModels));
            }
            catch (System.Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new DeleteRestaurantIngredientsResponse(ex);
            }
        }
    }
}

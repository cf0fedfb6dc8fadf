/*
 * Declares ingredient reads by filter and by ID, a count for the same filter type, add-or-update,
 * and delete by model array.
 */
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbRestaurantIngredients
    {
        RestaurantIngredientModel[] GetRestaurantIngredients(RestaurantIngredientsFilter filter);
        RestaurantIngredientModel GetRestaurantIngredient(long id);
        int GetCount(RestaurantIngredientsFilter filter);
        RestaurantIngredientModel AddOrUpdateRestaurantIngredient(RestaurantIngredientModel model);
        bool DeleteRestaurantIngredients(RestaurantIngredientModel[] models);
    }
}

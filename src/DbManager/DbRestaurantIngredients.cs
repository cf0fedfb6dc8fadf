/*
 * Lists, fetches, counts, saves and deletes restaurant ingredients through EntityStore. List and
 * count share one where, so both see the same rows.
 */
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    public class DbRestaurantIngredients : IDbRestaurantIngredients
    {
        public RestaurantIngredientModel[] GetRestaurantIngredients(RestaurantIngredientsFilter filter) => EntityStore.List<RestaurantIngredientModel>(q => where(q, filter), filter);
        public RestaurantIngredientModel GetRestaurantIngredient(long id) => EntityStore.Get<RestaurantIngredientModel>(id);
        public int GetCount(RestaurantIngredientsFilter filter) => EntityStore.Count<RestaurantIngredientModel>(q => where(q, filter));
        public RestaurantIngredientModel AddOrUpdateRestaurantIngredient(RestaurantIngredientModel model) => EntityStore.AddOrUpdate(model);
        public bool DeleteRestaurantIngredients(RestaurantIngredientModel[] models) => EntityStore.Delete(models);

        private static IQueryable<RestaurantIngredientModel> where(IQueryable<RestaurantIngredientModel> query, RestaurantIngredientsFilter filter)
        {
            // A null filter is swapped for a fresh one, so the predicate can read f.Search and
            // f.Enabled without null checks. Search is not trimmed and is compared against the
            // description only.
            var f = filter ?? new RestaurantIngredientsFilter();
            return query.Where(w => (f.Search == null || w.Description.Contains(f.Search)) && (f.Enabled == null || w.Enabled == f.Enabled));
        }
    }
}

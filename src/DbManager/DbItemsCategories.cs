/*
 * Reads, saves and deletes item categories through EntityStore. The listing and the count both
 * filter with the same where predicate, so one category type and one search text give the same set
 * of categories in both.
 */
using System;
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    public class DbItemsCategories : IDbItemsCategories
    {
        // The tree of the matching categories: those whose parent is not among them, each with its SubCategories.
        public ItemsCategoryModel[] GetItemsCategories(ItemsCategoriesFilter filter)
        {
            var rows = EntityStore.List<ItemsCategoryModel>(q => where(q, filter), filter);
            foreach (var row in rows)
                row.SubCategories = rows.Where(w => w.MainCategory == row.ID).ToArray();
            return rows.Where(w => !rows.Any(p => p.ID == w.MainCategory)).ToArray();
        }

        public int GetCount(ItemsCategoriesFilter filter) => EntityStore.Count<ItemsCategoryModel>(q => where(q, filter));

        // Without updateImage a stored category keeps its image.
        public ItemsCategoryModel AddOrUpdateItemsCategory(ItemsCategoryModel model, bool updateImage)
        {
            // A null MainCategory is not greater than 0, so it marks a top-level category and
            // skips the parent check.
            if (model.MainCategory > 0 && EntityStore.Get<ItemsCategoryModel>(model.MainCategory.Value) == null)
                throw new ArgumentException("Categoria principale non trovata: " + model.MainCategory);
            model.IsSubCategory = model.MainCategory > 0;
            // If the stored row is not found, Image becomes null.
            if (!updateImage && model.ID != 0)
                model.Image = EntityStore.Get<ItemsCategoryModel>(model.ID)?.Image;
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteItemsCategories(ItemsCategoryModel[] models) => EntityStore.Delete(models);

        private static IQueryable<ItemsCategoryModel> where(IQueryable<ItemsCategoryModel> query, ItemsCategoriesFilter filter)
        {
            // With a null filter the default CategoryType is still applied, so the query always
            // narrows to one type.
            var type = filter?.CategoryType ?? default;
            query = query.Where(w => w.CategoryType == type);
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.Description.Contains(filter.Search));
            return query;
        }
    }
}

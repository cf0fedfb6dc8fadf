/*
 * Lists, counts, saves and deletes item variants, filtered through where by item and by a search
 * on code or description.
 */
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    public class DbItemVariant : IDbItemVariant
    {
        public ItemVariantModel GetItemVariant(long id) => EntityStore.Get<ItemVariantModel>(id);

        public ItemVariantModel[] GetItemVariants(ItemVariantsFilter filter) => EntityStore.List<ItemVariantModel>(q => where(q, filter), filter);

        public int GetCount(ItemVariantsFilter filter) => EntityStore.Count<ItemVariantModel>(q => where(q, filter));

        public ItemVariantModel AddOrUpdateItemVariant(ItemVariantModel model) => EntityStore.AddOrUpdate(model);

        public bool DeleteItemVariants(ItemVariantModel[] models) => EntityStore.Delete(models);

        private static IQueryable<ItemVariantModel> where(IQueryable<ItemVariantModel> query, ItemVariantsFilter filter)
        {
            // A null filter adds no condition. Search matches a substring of either the variant
            // code or the description.
            if (filter?.ItemId != null)
                query = query.Where(w => w.ItemId == filter.ItemId);
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.Code.Contains(filter.Search) || w.Description.Contains(filter.Search));
            return query;
        }
    }
}

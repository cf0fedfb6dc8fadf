/*
 * Manages stored item lists and builds new ones, either from an items filter or from a set of item
 * IDs. Both builders end in create, which takes a code from the ItemList numeration and saves the
 * list through AddOrUpdateItemList. The rows helper turns items into list rows priced for a price
 * group. GetChangedPrice uses the same helper to report flagged items without storing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Enum;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.ItemLists;
using Common.Service.ServiceModel.ItemLists.Request;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    public class DbItemList : IDbItemList
    {
        /// <summary>
        /// A missing ID throws instead of returning null.
        /// </summary>
        public ItemListModel GetItemList(long id) => EntityStore.Get<ItemListModel>(id) ?? throw new ArgumentException("Lista articoli non trovata: " + id);

        public ItemListModel[] GetItemLists(ItemListsFilter filter) => EntityStore.List<ItemListModel>(q => where(q, filter), filter);

        public int GetCount(ItemListsFilter filter) => EntityStore.Count<ItemListModel>(q => where(q, filter));

        public ItemListModel AddOrUpdateItemList(ItemListModel model)
        {
            // Every save stamps the current time, including saves made from create.
            model.UpdateDate = DateTime.Now;
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteItemLists(ItemListModel[] models) => EntityStore.Delete(models);

        /// <summary>
        /// The items marked with a price variation and updated since FromDate.
        /// </summary>
        public ItemListItemModel[] GetChangedPrice(GetItemListPriceChangedRequest request)
        {
            using var db = new DatabaseEntities(true);
            // Items are flagged with PriceVariation when their price is edited, so this returns
            // items whose price changed and that are not deleted.
            var query = db.Items.Where(w => !w.Deleted && w.PriceVariation);
            if (request.FromDate != null)
                query = query.Where(w => w.UpdateDate >= request.FromDate);
            return rows(query.OrderBy(o => o.ItemCode).ToArray(), request.PriceGroupId);
        }

        public ItemListModel GenerateListFromFilter(GenerateListFromFilterRequest request)
        {
            DbManager.Instance(out IDbItems items);
            var filter = request.Filter ?? new ItemsFilter();
            // Forced on because shape clears Prices when a filter lacks pricing info, and rows
            // needs Prices to pick the price of the group. This also changes the caller's
            // request.Filter object.
            filter.WithPricingInfo = true;
            return create(items.GetItems(filter), request.Description, request.PriceGroupId, request.User);
        }

        public ItemListModel GenerateItemList(long[] itemToList, string user, string documentNo)
        {
            // A null array becomes empty, and create then rejects it with an exception.
            var ids = itemToList ?? Array.Empty<long>();
            using var db = new DatabaseEntities(true);
            // Deleted items and unknown IDs are skipped silently. The document number becomes the
            // description, and no price group is used.
            return create(db.Items.Where(w => ids.Contains(w.ID) && !w.Deleted).OrderBy(o => o.ItemCode).ToArray(), documentNo, null, user);
        }

        /// <summary>
        /// A new stored list, coded from the ItemList numeration.
        /// </summary>
        private ItemListModel create(ItemModel[] items, string description, long? priceGroupId, string user)
        {
            // This check runs before a number is taken, so an empty list does not use up a value
            // of the numeration.
            if (items.Length == 0)
                throw new ArgumentException("Nessun articolo per la lista.");
            DbManager.Instance(out IDbNumerations numerations);
            var code = numerations.TakeValue(NumerationType.ItemList, false).GetNumerationCode();
            // When no description is given, the generated code is used as the description too.
            return AddOrUpdateItemList(new ItemListModel { Code = code, Description = description ?? code, PriceGroupId = priceGroupId, UpdateBy = user, Items = rows(items, priceGroupId).ToList() });
        }

        private static ItemListItemModel[] rows(IEnumerable<ItemModel> items, long? priceGroupId) => items.Select(i => new ItemListItemModel
        {
            ItemId = i.ID,
            ItemCode = i.ItemCode,
            Description = i.Description,
            Price = i.Prices?.FirstOrDefault(p => p.PriceGroupId == priceGroupId)?.Price ?? i.Price
        }).ToArray();

        private static IQueryable<ItemListModel> where(IQueryable<ItemListModel> query, ItemListsFilter filter)
        {
            if (filter?.PriceGroupId != null)
                query = query.Where(w => w.PriceGroupId == filter.PriceGroupId);
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.Code.Contains(filter.Search) || w.Description.ToLower().Contains(filter.Search.ToLower()));
            return query;
        }
    }
}

/*
 * Holds the item catalogue with its barcodes, per-group prices, stock, supplier references, lots
 * and import routines. Reads go through where, which leaves out deleted items unless they are
 * asked for, and then through shape, which loads the barcodes from their own table. Writes either
 * replace a whole item through AddOrUpdateItem, which calls CheckItem first and then syncs the
 * barcode rows, or change fields through edit. Both paths clear Trasmitted and stamp UpdateDate,
 * so the changed items are sent to the registers again. A price change also sets the
 * PriceVariation flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.Items;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    public class DbItems : IDbItems
    {
        public ItemModel[] GetItems(ItemsFilter filter) => shape(EntityStore.List<ItemModel>(q => where(q, filter), filter), filter);

        /// <summary>
        /// With a null filter, where still leaves out deleted items, so a deleted ID gives null
        /// here. The callers that use null turn that null into notFound.
        /// </summary>
        public ItemModel GetItem(long id, ItemsFilter filter) => find(filter, q => q.Where(w => w.ID == id)).FirstOrDefault();

        /// <summary>
        /// Returns the first item the filter matches, in whatever order the store gives.
        /// </summary>
        public ItemModel GetItem(ItemsFilter filter) => find(filter, q => q.Take(1)).FirstOrDefault();

        public int GetCount(ItemsFilter filter) => EntityStore.Count<ItemModel>(q => where(q, filter));

        public string[] GetBrands(FilterBase filter)
        {
            using var db = new DatabaseEntities(true);
            // Deleted items and null or empty brands are left out. The search ignores case, and
            // the result is distinct and sorted.
            var q = db.Items.Where(w => !w.Deleted && w.Brand != null && w.Brand != "");
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                q = q.Where(w => w.Brand.ToLower().Contains(filter.Search.ToLower()));
            return q.Select(s => s.Brand).Distinct().OrderBy(o => o).ToArray();
        }

        // Gzipped JSON of the active items.
        public byte[] GetItemCatalogFile(out int itemsCount)
        {
            var items = GetItems(new ItemsFilter(false, true, true) { WithPricingInfo = true });
            itemsCount = items.Length;
            using var stream = new MemoryStream();
            // The inner block disposes the GZipStream before ToArray, which writes out the rest of
            // the compressed data. Reading the buffer while the gzip stream is still open could
            // give incomplete output.
            using (var zip = new GZipStream(stream, CompressionLevel.Optimal))
                JsonSerializer.Serialize(zip, items);
            return stream.ToArray();
        }

        // Page 0 is the first.
        public ItemModel[] GetItemCatalog(int page, int perPage, out int pageCount)
        {
            var filter = new ItemsFilter(false, true, false) { WithPricingInfo = true, Skip = page * perPage, Take = perPage };
            // The page count rounds up, and GetCount ignores Skip and Take. For example, 25 items
            // with 10 per page give (25+9)/10 = 3 pages, and page 2 skips 20 items.
            pageCount = (GetCount(filter) + perPage - 1) / perPage;
            return GetItems(filter);
        }

        public decimal GetItemPrice(long id, long? priceGroupId) => priceOf(GetItem(id, null) ?? throw notFound(id), priceGroupId);

        public decimal GetItemPrice(string codeOrBarcode, long? priceGroupId) => priceOf(GetItemCodeOrBarcode(codeOrBarcode, null) ?? throw notFound(codeOrBarcode), priceGroupId);

        // The item of that PLU, with Price set to its price for the price group.
        public ItemModel GetItemPlu(ParseCodePluModel parseCode, long? priceGroupId)
        {
            var item = find(null, q => q.Where(w => w.Plu == parseCode.Plu)).FirstOrDefault();
            // Price is replaced with the group price on the returned object only; nothing is saved
            // here.
            if (item != null)
                item.Price = priceOf(item, priceGroupId);
            return item;
        }

        // The item of that code, else the item that has that barcode.
        public ItemModel GetItemCodeOrBarcode(string codeOrBarcode, ItemsFilter filter)
        {
            // The barcode lookup runs first as its own query, and its IDs are then used inside the
            // item query.
            var ids = barcodeItemIds(codeOrBarcode);
            // If a code matches one item and a barcode matches another, the ordering puts the
            // exact code match first. For example, when "123" is the code of A and a barcode of B,
            // A is returned.
            return find(filter, q => q.Where(w => w.ItemCode == codeOrBarcode || ids.Contains(w.ID)).OrderBy(o => o.ItemCode == codeOrBarcode ? 0 : 1)).FirstOrDefault();
        }

        public ItemInfoModel GetItemInfo(long itemId) => new ItemInfoModel
        {
            Item = GetItem(itemId, null) ?? throw notFound(itemId),
            Stocks = GetItemsStock(new GetItemsStockRequest { ItemId = itemId }),
            References = GetItemsReferences(new ItemsReferencesFilter { ItemId = itemId })
        };

        // The quantity of each item in each warehouse, its variants included.
        public ItemStockModel[] GetItemsStock(GetItemsStockRequest request)
        {
            using var db = new DatabaseEntities(true);
            var q = db.ItemsStock.AsQueryable();
            if (request.ItemId != null)
                q = q.Where(w => w.ItemId == request.ItemId);
            if (request.WarehouseId != null)
                q = q.Where(w => w.WarehouseId == request.WarehouseId);
            // Grouping happens in memory after loading, and it merges the rows of all variants.
            // For example, item 5 in warehouse 1 with variant rows of 3 and 4 gives one row of 7.
            return q.ToArray().GroupBy(g => new { g.ItemId, g.WarehouseId })
                .Select(g => new ItemStockModel { ItemId = g.Key.ItemId, WarehouseId = g.Key.WarehouseId, Quantity = g.Sum(s => s.Quantity) }).ToArray();
        }

        // One row per variant of the item; without a warehouse the quantity is summed over all of them (WarehouseId 0).
        public ItemStockModel[] GetItemVariantStocks(long itemId, bool withStock, long? warehouseId)
        {
            using var db = new DatabaseEntities(true);
            var rows = db.ItemsStock.Where(w => w.ItemId == itemId && (warehouseId == null || w.WarehouseId == warehouseId)).ToArray();
            // Every variant gets a row, with 0 when it has no stock rows. Stock rows with no
            // variant ID are not counted. withStock keeps only quantities above zero.
            return db.ItemVariants.Where(w => w.ItemId == itemId).OrderBy(o => o.ID).ToArray()
                .Select(v => new ItemStockModel { ItemId = itemId, ItemVariantId = v.ID, WarehouseId = warehouseId ?? 0, Quantity = rows.Where(r => r.ItemVariantId == v.ID).Sum(r => r.Quantity) })
                .Where(w => !withStock || w.Quantity > 0).ToArray();
        }

        // Prices or Barcodes left null keep the stored ones. A saved item is to be sent again to the registers.
        public ItemModel AddOrUpdateItem(ItemModel model)
        {
            // Runs the code and barcode checks before anything is written.
            CheckItem(model);
            using var db = new DatabaseEntities(false);
            if (model.ID != 0)
            {
                // Read without tracking, so Update(model) below does not clash with a second
                // tracked entity that has the same key.
                var stored = db.Items.AsNoTracking().FirstOrDefault(w => w.ID == model.ID) ?? throw notFound(model.ID);
                model.Prices ??= stored.Prices;
                // The flag is only ever set here, never cleared. An item that was already flagged
                // stays flagged even when its price comes back unchanged.
                model.PriceVariation |= stored.Price != model.Price;
            }
            model.Trasmitted = false;
            model.UpdateDate = DateTime.Now;
            if (model.ID == 0)
                db.Items.Add(model);
            else
                db.Items.Update(model);
            // This first save gives a new item its ID, which the barcode rows below need.
            db.SaveChanges();
            if (model.Barcodes != null)
            {
                var stored = db.Barcodes.Where(w => w.ItemId == model.ID).ToList();
                // Stored barcodes missing from the list are removed and new ones are added once
                // each. An empty array removes them all, while a null one leaves them untouched.
                db.Barcodes.RemoveRange(stored.Where(w => !model.Barcodes.Contains(w.Barcode)));
                db.Barcodes.AddRange(model.Barcodes.Distinct().Where(b => !stored.Any(s => s.Barcode == b)).Select(b => new BarcodeModel { ItemId = model.ID, Barcode = b }));
                db.SaveChanges();
            }
            // Reshaped with a null filter, so Barcodes reflect the stored rows and Prices are
            // kept.
            return shape(new[] { model }, null)[0];
        }

        public ItemModel AddOrUpdatePriceTable(long itemId, decimal newPrice, string user)
            => edit(w => w.ID == itemId, i => i.Price = newPrice, user, true).FirstOrDefault() ?? throw notFound(itemId);

        public int BulkUpdateItems(long[] itemIds, ItemsBulkUpdateModel model, string user) => edit(w => itemIds.Contains(w.ID), i =>
        {
            // A null field in the model keeps the item's current value. Only a given Price marks a
            // price variation, and the result is the number of items edited.
            i.CategoryId = model.CategoryId ?? i.CategoryId;
            i.MenuCategoryId = model.MenuCategoryId ?? i.MenuCategoryId;
            i.Brand = model.Brand ?? i.Brand;
            i.Active = model.Active ?? i.Active;
            i.Price = model.Price ?? i.Price;
        }, user, model.Price != null).Length;

        // The items are marked deleted and lose their barcodes.
        public bool DeleteItems(long[] itemIds)
        {
            // A soft delete through edit also clears Trasmitted, so the registers receive the
            // deletion.
            edit(w => itemIds.Contains(w.ID), i => i.Deleted = true, null, false);
            using var db = new DatabaseEntities(false);
            // Removing the barcode rows frees them: CheckItem compares barcodes across every
            // barcode row, deleted items included.
            db.Barcodes.RemoveRange(db.Barcodes.Where(w => itemIds.Contains(w.ItemId)));
            db.SaveChanges();
            return true;
        }

        // An item needs a code that no other item has, and barcodes that no other item has.
        public bool CheckItem(ItemModel model)
        {
            if (string.IsNullOrWhiteSpace(model?.ItemCode))
                throw new ArgumentException("Codice articolo mancante.");
            using var db = new DatabaseEntities(true);
            // Deleted items do not block reusing their code.
            if (db.Items.Any(w => w.ItemCode == model.ItemCode && w.ID != model.ID && !w.Deleted))
                throw new ArgumentException("Codice articolo già usato: " + model.ItemCode);
            var barcodes = model.Barcodes ?? Array.Empty<string>();
            // A new item has ID 0, so its barcodes are checked against every item. Only the first
            // clashing barcode is reported.
            var used = db.Barcodes.Where(w => barcodes.Contains(w.Barcode) && w.ItemId != model.ID).Select(s => s.Barcode).FirstOrDefault();
            if (used != null)
                throw new ArgumentException("Barcode già usato da un altro articolo: " + used);
            return true;
        }

        // Adds the item, or replaces the one of the same code.
        public ItemModel ImportItem(ItemModel model)
        {
            // byCode skips deleted items, so a code that only belongs to a deleted item is added
            // as a new item. Because a replaced item's null Prices or Barcodes keep the stored
            // ones, AddOrUpdateItem decides what is kept.
            model.ID = byCode(model.ItemCode)?.ID ?? 0;
            return AddOrUpdateItem(model);
        }

        public BarcodeModel ImportBarcode(BarcodeImportModel model)
        {
            var item = byCode(model.ItemCode) ?? throw notFound(model.ItemCode);
            // shape always fills Barcodes, so appending is possible. A barcode already on the item
            // is collapsed by Distinct in AddOrUpdateItem, and one owned by another item makes
            // CheckItem throw.
            item.Barcodes = item.Barcodes.Append(model.Barcode).ToArray();
            AddOrUpdateItem(item);
            using var db = new DatabaseEntities(true);
            return db.Barcodes.First(w => w.ItemId == item.ID && w.Barcode == model.Barcode);
        }

        // Adds the reference, or moves the supplier's reference of the same text to the item.
        public SupplierReferenceModel ImportSuppRef(SupplierReferenceModel model)
        {
            // Reusing the ID of the same supplier and reference turns the save into an update,
            // which points that reference at model.ItemId.
            model.ID = GetItemReference(model.SupplierId, model.Reference)?.ID ?? 0;
            return AddItemReference(model);
        }

        public ItemModel ImportPrice(PriceImportModel model) => edit(w => w.ItemCode == model.ItemCode && !w.Deleted, i =>
        {
            // Without a group, the base price is set. With a group, that group's entry is
            // replaced: Prices [g1:5, g2:8] with group 2 at 9 become [g1:5, g2:9].
            if (model.PriceGroupId == null)
                i.Price = model.Price;
            else
                i.Prices = (i.Prices ?? Array.Empty<ItemPriceModel>()).Where(w => w.PriceGroupId != model.PriceGroupId)
                    .Append(new ItemPriceModel { PriceGroupId = model.PriceGroupId.Value, Price = model.Price }).ToArray();
        }, null, true).FirstOrDefault() ?? throw notFound(model.ItemCode);

        public ItemModel ImportPlu(PluImportModel model)
            => edit(w => w.ItemCode == model.ItemCode && !w.Deleted, i => i.Plu = model.Plu, null, false).FirstOrDefault() ?? throw notFound(model.ItemCode);

        public ItemModel[] GetItemForExportDevice() => GetItems(new ItemsFilter(false, true, true) { WithPricingInfo = true });

        public SupplierReferenceModel[] GetItemsReferences(ItemsReferencesFilter filter) => EntityStore.List<SupplierReferenceModel>(q => where(q, filter), filter);

        public int GetItemRefCount(ItemsReferencesFilter filter) => EntityStore.Count<SupplierReferenceModel>(q => where(q, filter));

        public SupplierReferenceModel GetItemReference(long id) => EntityStore.Get<SupplierReferenceModel>(id);

        public SupplierReferenceModel GetItemReference(long supplierId, string reference)
            => EntityStore.List<SupplierReferenceModel>(q => q.Where(w => w.SupplierId == supplierId && w.Reference == reference)).FirstOrDefault();

        public SupplierReferenceModel[] GetSupplierRefernceModels(long supplierId) => GetItemsReferences(new ItemsReferencesFilter { SupplierId = supplierId });

        public SupplierReferenceModel AddItemReference(SupplierReferenceModel model)
        {
            // This goes through GetItem, so a deleted item also counts as not found.
            if (GetItem(model.ItemId, null) == null)
                throw notFound(model.ItemId);
            return EntityStore.AddOrUpdate(model);
        }

        public ItemLotModel[] GetItemsLotsAndExp(ItemsLotsFilter filter) => EntityStore.List<ItemLotModel>(q => where(q, filter), filter);

        public int GetItemsLotsAndExpCount(ItemsLotsFilter filter) => EntityStore.Count<ItemLotModel>(q => where(q, filter));

        public bool UpdateLotAndExp(IEnumerable<ItemLotModel> lots)
        {
            using var db = new DatabaseEntities(false);
            // ID 0 means a new lot. All lots are written in one SaveChanges.
            foreach (var lot in lots)
                if (lot.ID == 0)
                    db.Add(lot);
                else
                    db.Update(lot);
            db.SaveChanges();
            return true;
        }

        private static Exception notFound(object key) => new ArgumentException("Articolo non trovato: " + key);

        /// <summary>
        /// Uses the group's price entry when one exists, otherwise the base Price.
        /// </summary>
        private static decimal priceOf(ItemModel item, long? priceGroupId) => item.Prices?.FirstOrDefault(p => p.PriceGroupId == priceGroupId)?.Price ?? item.Price;

        private ItemModel byCode(string code) => find(null, q => q.Where(w => w.ItemCode == code)).FirstOrDefault();

        private static long[] barcodeItemIds(string barcode)
        {
            using var db = new DatabaseEntities(true);
            return db.Barcodes.Where(w => w.Barcode == barcode).Select(s => s.ItemId).ToArray();
        }

        private static ItemModel[] find(ItemsFilter filter, Func<IQueryable<ItemModel>, IQueryable<ItemModel>> query)
            => shape(EntityStore.List<ItemModel>(q => query(where(q, filter))), filter);

        // Sets the changes on the items and marks them to be sent again to the registers.
        private static ItemModel[] edit(Expression<Func<ItemModel, bool>> which, Action<ItemModel> set, string user, bool priceVariation)
        {
            using var db = new DatabaseEntities(false);
            // The items are loaded tracked, so the changes made by set are saved by the single
            // SaveChanges below.
            var items = db.Items.Where(which).ToArray();
            foreach (var item in items)
            {
                set(item);
                item.PriceVariation |= priceVariation;
                item.Trasmitted = false;
                // A null user keeps the previous UpdateBy.
                item.UpdateBy = user ?? item.UpdateBy;
                item.UpdateDate = DateTime.Now;
            }
            db.SaveChanges();
            return shape(items, null);
        }

        // Fills the barcodes; the prices per price group only when the filter asks for them.
        private static ItemModel[] shape(ItemModel[] items, ItemsFilter filter)
        {
            var ids = items.Select(s => s.ID).ToArray();
            using var db = new DatabaseEntities(true);
            // One query loads the barcodes of every item, in row ID order. An item with no rows
            // gets an empty array from the lookup, never null.
            var barcodes = db.Barcodes.Where(w => ids.Contains(w.ItemId)).OrderBy(o => o.ID).ToArray().ToLookup(l => l.ItemId, l => l.Barcode);
            foreach (var item in items)
            {
                item.Barcodes = barcodes[item.ID].ToArray();
                // Prices are cleared only when a filter is given without WithPricingInfo; a null
                // filter keeps them.
                if (filter != null && !filter.WithPricingInfo)
                    item.Prices = null;
            }
            return items;
        }

        private static IQueryable<ItemModel> where(IQueryable<ItemModel> query, ItemsFilter filter)
        {
            // Deleted items are excluded even when the filter is null, unless IncludeDeleted is
            // true.
            if (filter?.IncludeDeleted != true)
                query = query.Where(w => !w.Deleted);
            if (filter == null)
                return query;
            if (filter.OnlyActive)
                query = query.Where(w => w.Active);
            if (filter.ID != null)
                query = query.Where(w => w.ID == filter.ID);
            if (filter.MenuCategoryId != null)
                query = query.Where(w => w.MenuCategoryId == filter.MenuCategoryId);
            if (filter.CategoryId != null)
                query = query.Where(w => w.CategoryId == filter.CategoryId);
            if (!string.IsNullOrWhiteSpace(filter.Search))
            {
                var search = filter.Search.Trim();
                var ids = barcodeItemIds(search);
                // The search is trimmed. It matches a substring of the code, the description
                // ignoring case, or an exact barcode.
                query = query.Where(w => w.ItemCode.Contains(search) || w.Description.ToLower().Contains(search.ToLower()) || ids.Contains(w.ID));
            }
            return query;
        }

        private static IQueryable<SupplierReferenceModel> where(IQueryable<SupplierReferenceModel> query, ItemsReferencesFilter filter)
        {
            if (filter?.ItemId != null)
                query = query.Where(w => w.ItemId == filter.ItemId);
            if (filter?.SupplierId != null)
                query = query.Where(w => w.SupplierId == filter.SupplierId);
            // A null filter adds no condition, and Search matches a substring of the reference.
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.Reference.Contains(filter.Search));
            return query;
        }

        private static IQueryable<ItemLotModel> where(IQueryable<ItemLotModel> query, ItemsLotsFilter filter)
        {
            if (filter?.ItemId != null)
                query = query.Where(w => w.ItemId == filter.ItemId);
            if (filter?.WarehouseId != null)
                query = query.Where(w => w.WarehouseId == filter.WarehouseId);
            // The bound is strict: a lot expiring exactly on ExpiringBefore is left out.
            if (filter?.ExpiringBefore != null)
                query = query.Where(w => w.ExpirationDate < filter.ExpiringBefore);
            return query;
        }
    }
}

/*
 * Data access for restaurant halls, tables, hall decorations, formats, printers and sold-out
 * items. Plain reads, saves and deletes go to EntityStore with one private where per type, and
 * each where accepts a null filter. Layout reset and table merging change several tables in one
 * tracked context and save once. A sold-out entry records the open-order lines of its item when it
 * is set. GetRestaurantSoldOutItems later compares the current open-order lines with that record
 * and the allowed quantity.
 */
using System;
using System.Linq;
using Common.Enum;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    public partial class DbRestaurant : IDbRestaurant
    {
        /// <summary>
        /// The count methods use the same where as the lists but no paging.
        /// </summary>
        public RestaurantHallModel[] GetRestaurantHalls(RestaurantHallsFilter filter) => EntityStore.List<RestaurantHallModel>(q => where(q, filter), filter);
        public RestaurantHallModel GetRestaurantHall(long id) => EntityStore.Get<RestaurantHallModel>(id);
        public int GetRestaurantHallsCount(RestaurantHallsFilter filter) => EntityStore.Count<RestaurantHallModel>(q => where(q, filter));
        public RestaurantHallModel AddOrUpdateRestaurantHall(RestaurantHallModel model) => EntityStore.AddOrUpdate(model);
        public bool DeleteRestaurantHalls(RestaurantHallModel[] models) => EntityStore.Delete(models);

        public RestaurantTableModel[] GetRestaurantTables(RestaurantTablesFilter filter) => EntityStore.List<RestaurantTableModel>(q => where(q, filter), filter);
        public RestaurantTableModel GetRestaurantTable(long id) => EntityStore.Get<RestaurantTableModel>(id);
        public int GetRestaurantTablesCount(RestaurantTablesFilter filter) => EntityStore.Count<RestaurantTableModel>(q => where(q, filter));
        public RestaurantTableModel AddOrUpdateRestaurantTable(RestaurantTableModel model) => EntityStore.AddOrUpdate(model);
        public bool DeleteRestaurantTables(RestaurantTableModel[] models) => EntityStore.Delete(models);

        /// <summary>
        /// The hall's tables go back to their Default* layout and are unmerged; its temporary tables are removed.
        /// </summary>
        public RestaurantTableModel[] ResetRestaurantHallLayout(long hallId)
        {
            // The context tracks, so the removals and the restored values are committed by the
            // single SaveChanges.
            using var db = new DatabaseEntities(false);
            var tables = db.RestaurantTables.Where(w => w.HallId == hallId).ToList();
            // Temporary tables are deleted; only the remaining tables are reset and returned.
            db.RestaurantTables.RemoveRange(tables.Where(w => w.IsTemporary));
            var kept = tables.Where(w => !w.IsTemporary).ToArray();
            foreach (var t in kept)
            {
                // MergeRestaurantTables writes only the current layout members, so the Default*
                // values survive a merge and can be restored here.
                t.PosX = t.DefaultPosX;
                t.PosY = t.DefaultPosY;
                t.Width = t.DefaultWidth;
                t.Height = t.DefaultHeight;
                t.Rotation = t.DefaultRotation;
                t.Seats = t.DefaultSeats;
                t.Shape = t.DefaultShape;
                // This also unmerges a kept table that pointed at a temporary table removed above.
                t.MergedIntoTableId = null;
            }
            db.SaveChanges();
            return kept;
        }

        /// <summary>
        /// The other tables point at the first through MergedIntoTableId; the first takes the layout of the group when given.
        /// </summary>
        public RestaurantTableModel MergeRestaurantTables(long[] tableIds, RestaurantTableModel groupModel)
        {
            // Duplicates are dropped first, so [4, 4, 6] merges 6 into 4, while [4, 4] is rejected
            // as a single table.
            var ids = (tableIds ?? Array.Empty<long>()).Distinct().ToArray();
            using var db = new DatabaseEntities(false);
            var tables = db.RestaurantTables.Where(w => ids.Contains(w.ID)).ToList();
            // tables.Count differs from ids.Length when some id has no row, so any unknown table
            // rejects the whole merge before anything changes.
            if (ids.Length < 2 || tables.Count != ids.Length)
                throw new ArgumentException("Indicare almeno due tavoli esistenti da unire.");
            // The group is the table named first in the request, not the first row returned.
            var group = tables.First(w => w.ID == ids[0]);
            foreach (var t in tables.Where(w => w != group))
                t.MergedIntoTableId = group.ID;
            // Only the current layout members are copied and the group's Default* values stay, so
            // a later reset restores the group's own layout.
            if (groupModel != null)
            {
                group.PosX = groupModel.PosX;
                group.PosY = groupModel.PosY;
                group.Width = groupModel.Width;
                group.Height = groupModel.Height;
                group.Rotation = groupModel.Rotation;
                group.Seats = groupModel.Seats;
                group.Shape = groupModel.Shape;
            }
            db.SaveChanges();
            return group;
        }

        public RestaurantHallDecorationModel[] GetRestaurantHallDecorations(RestaurantHallDecorationsFilter filter) => EntityStore.List<RestaurantHallDecorationModel>(q => where(q, filter), filter);
        public RestaurantHallDecorationModel AddOrUpdateRestaurantHallDecoration(RestaurantHallDecorationModel model) => EntityStore.AddOrUpdate(model);
        public bool DeleteRestaurantHallDecorations(RestaurantHallDecorationModel[] models) => EntityStore.Delete(models);

        public RestaurantFormatModel[] GetRestaurantFormats(RestaurantFormatsFilter filter) => EntityStore.List<RestaurantFormatModel>(q => where(q, filter), filter);
        public int GetRestaurantFormatsCount(RestaurantFormatsFilter filter) => EntityStore.Count<RestaurantFormatModel>(q => where(q, filter));
        public RestaurantFormatModel AddOrUpdateRestaurantFormat(RestaurantFormatModel model) => EntityStore.AddOrUpdate(model);
        public bool DeleteRestaurantFormats(RestaurantFormatModel[] models) => EntityStore.Delete(models);

        public RestaurantPrinterModel[] GetRestaurantPrinters(RestaurantPrintersFilter filter) => EntityStore.List<RestaurantPrinterModel>(q => where(q, filter), filter);
        public RestaurantPrinterModel GetRestaurantPrinter(long id) => EntityStore.Get<RestaurantPrinterModel>(id);
        public int GetRestaurantPrintersCount(RestaurantPrintersFilter filter) => EntityStore.Count<RestaurantPrinterModel>(q => where(q, filter));
        public RestaurantPrinterModel AddOrUpdateRestaurantPrinter(RestaurantPrinterModel model) => EntityStore.AddOrUpdate(model);
        public bool DeleteRestaurantPrinters(RestaurantPrinterModel[] models) => EntityStore.Delete(models);

        /// <summary>
        /// OverLineIds: the lines of open orders added since the item was set sold out, in order,
        /// from the one that takes the quantity ordered past what was left (all of them when none was left).
        /// </summary>
        public RestaurantSoldOutItemModel[] GetRestaurantSoldOutItems()
        {
            // All sold-out entries are read with no filter. The open-order lines are loaded once,
            // and only when at least one entry exists.
            var items = EntityStore.List<RestaurantSoldOutItemModel>(q => q);
            var lines = items.Length == 0 ? Array.Empty<DocumentLinesModel>() : openOrderLines();
            foreach (var item in items)
            {
                // The running total restarts for each item because it is declared inside the loop.
                double ordered = 0;
                // The Where after OrderBy adds each line's quantity to ordered and keeps the line
                // once the total passes item.Quantity, with null counting as 0. Example: Quantity
                // 5 and new lines of 2, 2 and 3 give totals 2, 4 and 7, so only the third line is
                // listed. With Quantity null, every new line is listed from the first one with a
                // positive quantity.
                item.OverLineIds = lines.Where(l => l.ItemId == item.ItemId && !(item.LinesBefore ?? Array.Empty<long>()).Contains(l.ID))
                    .OrderBy(l => l.ID).Where(l => (ordered += l.Quantity) > (item.Quantity ?? 0)).Select(l => l.ID).ToArray();
            }
            return items;
        }

        /// <summary>
        /// False when no item has that id. Setting an item again starts it anew.
        /// </summary>
        public bool SetRestaurantSoldOutItem(long itemId, double? quantity, string createdBy)
        {
            // An unknown item returns false before any sold-out entry is cleared.
            if (EntityStore.Get<ItemModel>(itemId) == null)
                return false;
            // This removes any earlier entry for the item, so a repeated call leaves one entry
            // with a new quantity and a new record of lines.
            ClearRestaurantSoldOutItems(itemId);
            // LinesBefore records the item's lines already in open orders, so only lines added
            // afterwards count against Quantity.
            EntityStore.AddOrUpdate(new RestaurantSoldOutItemModel
            {
                ItemId = itemId,
                Quantity = quantity,
                CreatedBy = createdBy,
                CreatedAt = DateTime.Now,
                LinesBefore = openOrderLines().Where(l => l.ItemId == itemId).Select(l => l.ID).ToArray()
            });
            return true;
        }

        /// <summary>
        /// A null itemId clears every entry. The entries are listed first and then deleted by ID in
        /// a second context.
        /// </summary>
        public void ClearRestaurantSoldOutItems(long? itemId)
            => EntityStore.Delete(EntityStore.List<RestaurantSoldOutItemModel>(q => itemId == null ? q : q.Where(w => w.ItemId == itemId.Value)));

        private static DocumentLinesModel[] openOrderLines()
        {
            DbManager.Instance(out IDbDocuments documents);
            // Reads receipts with Closed false through the documents access from
            // DbManager.Instance. A null result, or a document with no lines, adds no lines.
            return (documents.GetDocuments(new DocumentsFilter(true, DocumentType.RECEIPT, false, true) { Closed = false }) ?? Array.Empty<DocumentsModel>())
                .SelectMany(d => d.DocLinesModel ?? new System.Collections.Generic.List<DocumentLinesModel>()).ToArray();
        }

        private static IQueryable<RestaurantHallModel> where(IQueryable<RestaurantHallModel> query, RestaurantHallsFilter filter)
        {
            var f = filter ?? new RestaurantHallsFilter();
            // Search matches part of Hall, and each null member skips its condition.
            return query.Where(w => (f.Search == null || w.Hall.Contains(f.Search)) && (f.Enabled == null || w.Enabled == f.Enabled));
        }

        private static IQueryable<RestaurantTableModel> where(IQueryable<RestaurantTableModel> query, RestaurantTablesFilter filter)
        {
            var f = filter ?? new RestaurantTablesFilter();
            // Same pattern as the halls, with HallId narrowing the tables to one hall.
            return query.Where(w => (f.Search == null || w.Table.Contains(f.Search)) && (f.HallId == null || w.HallId == f.HallId) && (f.Enabled == null || w.Enabled == f.Enabled));
        }

        private static IQueryable<RestaurantHallDecorationModel> where(IQueryable<RestaurantHallDecorationModel> query, RestaurantHallDecorationsFilter filter)
        {
            var f = filter ?? new RestaurantHallDecorationsFilter();
            // Decorations are matched on part of Description and narrowed by HallId when it is
            // set.
            return query.Where(w => (f.Search == null || w.Description.Contains(f.Search)) && (f.HallId == null || w.HallId == f.HallId));
        }

        private static IQueryable<RestaurantFormatModel> where(IQueryable<RestaurantFormatModel> query, RestaurantFormatsFilter filter)
        {
            var search = filter?.Search;
            // A null filter leaves search null, which keeps every format.
            return query.Where(w => search == null || w.Description.Contains(search));
        }

        private static IQueryable<RestaurantPrinterModel> where(IQueryable<RestaurantPrinterModel> query, RestaurantPrintersFilter filter)
        {
            var f = filter ?? new RestaurantPrintersFilter();
            // Printers are matched on part of Printer, and Enabled narrows them when it is set.
            return query.Where(w => (f.Search == null || w.Printer.Contains(f.Search)) && (f.Enabled == null || w.Enabled == f.Enabled));
        }
    }
}

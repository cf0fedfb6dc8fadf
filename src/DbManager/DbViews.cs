/*
 * Builds three read-only views, each with a paged list and a count: supplier references, items and
 * item lots; the first two also have a single-row fetch. Each call opens its own context through
 * read and materializes its result before that context closes. A where builds the filtered base
 * query, a projection ordered by ID adds item, barcode and supplier data, and page cuts it. Counts
 * run on the base query alone, so they match the unpaged rows.
 */
using System;
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.Views.ViewMeatControl;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    /// <summary>
    /// The views are read from the stored items, supplier references, barcodes, lots and suppliers.
    /// </summary>
    public class DbViews : IDbViews
    {
        /// <summary>
        /// Null when no reference has request.ID.
        /// </summary>
        public ViewItemReferenceModel GetViewItemReferenceModel(GetViewItemReferenceRequest request)
            => read(db => references(db, db.SupplierReferences.Where(w => w.ID == request.ID)).FirstOrDefault());

        public ViewItemReferenceModel[] GetViewItemReferenceModels(ViewItemReferencesFilter filter)
            => read(db => page(references(db, where(db, filter)), filter));

        public int GetCount(ViewItemReferencesFilter filter) => read(db => where(db, filter).Count());

        public ViewItemModel GetViewItemModel(GetViewItemRequest request)
            => read(db => items(db, db.Items.Where(w => w.ID == request.ID)).FirstOrDefault());

        public ViewItemModel[] GetViewItemModels(ViewItemsFilter filter) => read(db => page(items(db, where(db, filter)), filter));

        public int GetCount(ViewItemsFilter filter) => read(db => where(db, filter).Count());

        public ViewMeatControlModel[] GetViewMeatControls(ViewMeatControlsFilter filter) => read(db => page(meatControls(db, where(db, filter)), filter));

        public int GetCount(ViewMeatControlsFilter filter) => read(db => where(db, filter).Count());

        /// <summary>
        /// The context lives only for this call, so query must return materialized data (an array,
        /// a count or one object); an IQueryable handed back would outlive its context.
        /// </summary>
        private static T read<T>(Func<DatabaseEntities, T> query)
        {
            using var db = new DatabaseEntities(true);
            return query(db);
        }

        private static T[] page<T>(IQueryable<T> query, FilterBase filter)
        {
            // A null filter, or one with All set, returns every row. Otherwise Skip always applies
            // and Take applies only when it is positive. Skip 20 with Take 10 gives rows 21 to 30;
            // Take 0 gives every row from 21 on. The orderby ID in each projection keeps the pages
            // stable.
            if (filter != null && !filter.All)
            {
                query = query.Skip(filter.Skip);
                if (filter.Take > 0)
                    query = query.Take(filter.Take);
            }
            return query.ToArray();
        }

        private static IQueryable<ViewItemReferenceModel> references(DatabaseEntities db, IQueryable<SupplierReferenceModel> query)
            => from r in query
               orderby r.ID
               let i = db.Items.FirstOrDefault(w => w.ID == r.ItemId)
               select new ViewItemReferenceModel
               {
                   // The supplier shown is the reference's own SupplierId, not the item's first
                   // reference as in the other two views.
                   ID = r.ID, ItemId = r.ItemId, ItemCode = i.ItemCode, ItemDescription = i.Description, SupplierId = r.SupplierId, Reference = r.Reference,
                   SupplierDescription = db.Suppliers.Where(w => w.ID == r.SupplierId).Select(w => w.CompanyName).FirstOrDefault()
               };

        /// <summary>
        /// An item shows its first barcode and its first supplier.
        /// </summary>
        private static IQueryable<ViewItemModel> items(DatabaseEntities db, IQueryable<ItemModel> query)
            => from i in query
               orderby i.ID
               let r = db.SupplierReferences.Where(w => w.ItemId == i.ID).OrderBy(w => w.ID).FirstOrDefault()
               select new ViewItemModel
               {
                   // Here "first" means lowest ID, for both the barcode and the supplier
                   // reference. The cast of SupplierId to long? lets it come out null for an item
                   // without any reference.
                   ID = i.ID, Code = i.ItemCode, Description = i.Description, Price = i.Price, Enabled = i.Active,
                   Barcode = db.Barcodes.Where(w => w.ItemId == i.ID).OrderBy(w => w.ID).Select(w => w.Barcode).FirstOrDefault(),
                   SupplierId = (long?)r.SupplierId,
                   SupplierDescription = db.Suppliers.Where(w => w.ID == r.SupplierId).Select(w => w.CompanyName).FirstOrDefault()
               };

        private static IQueryable<ViewMeatControlModel> meatControls(DatabaseEntities db, IQueryable<ItemLotModel> query)
            => from l in query
               orderby l.ID
               let i = db.Items.FirstOrDefault(w => w.ID == l.ItemId)
               let r = db.SupplierReferences.Where(w => w.ItemId == l.ItemId).OrderBy(w => w.ID).FirstOrDefault()
               select new ViewMeatControlModel
               {
                   // As for items, the supplier shown belongs to the reference with the lowest ID
                   // for the lot's item.
                   ID = l.ID, ItemId = l.ItemId, ItemCode = i.ItemCode, ItemDescription = i.Description, Lot = l.Lot, ExpiryDate = l.ExpirationDate,
                   SupplierId = (long?)r.SupplierId,
                   SupplierDescription = db.Suppliers.Where(w => w.ID == r.SupplierId).Select(w => w.CompanyName).FirstOrDefault()
               };

        private static IQueryable<ItemLotModel> where(DatabaseEntities db, ViewMeatControlsFilter filter)
        {
            IQueryable<ItemLotModel> query = db.ItemsLots;
            if (filter?.ItemId != null)
                query = query.Where(w => w.ItemId == filter.ItemId);
            // This keeps lots whose item has any reference to this supplier, not only its first
            // one, so a row can show a different supplier from the one filtered on.
            if (filter?.SupplierId != null)
                query = query.Where(w => db.SupplierReferences.Any(r => r.ItemId == w.ItemId && r.SupplierId == filter.SupplierId));
            // DateFrom and DateTo are inclusive bounds on the expiry date, and either one can be
            // left out.
            if (filter?.DateFrom != null)
                query = query.Where(w => w.ExpirationDate >= filter.DateFrom);
            if (filter?.DateTo != null)
                query = query.Where(w => w.ExpirationDate <= filter.DateTo);
            var s = MasterData.Pattern(filter);
            // The pattern matches the lot itself, or the code or description of its item.
            return s == null ? query : query.Where(w => EF.Functions.Like(w.Lot, s)
                || db.Items.Any(i => i.ID == w.ItemId && (EF.Functions.Like(i.ItemCode, s) || EF.Functions.Like(i.Description, s))));
        }

        private static IQueryable<SupplierReferenceModel> where(DatabaseEntities db, ViewItemReferencesFilter filter)
        {
            IQueryable<SupplierReferenceModel> query = db.SupplierReferences;
            if (filter?.ItemId != null)
                query = query.Where(w => w.ItemId == filter.ItemId);
            if (filter?.SupplierId != null)
                query = query.Where(w => w.SupplierId == filter.SupplierId);
            var s = MasterData.Pattern(filter);
            // The pattern matches the reference text, or the code or description of the referenced
            // item.
            return s == null ? query : query.Where(w => EF.Functions.Like(w.Reference, s)
                || db.Items.Any(i => i.ID == w.ItemId && (EF.Functions.Like(i.ItemCode, s) || EF.Functions.Like(i.Description, s))));
        }

        private static IQueryable<ItemModel> where(DatabaseEntities db, ViewItemsFilter filter)
        {
            // Deleted items are left out unless IncludeDeleted is exactly true, so a null filter
            // shows only items not deleted.
            var deleted = filter?.IncludeDeleted == true;
            var query = db.Items.Where(w => deleted || !w.Deleted);
            if (filter?.Enabled != null)
                query = query.Where(w => w.Active == filter.Enabled);
            // The same any-reference rule as for lots applies, so the supplier shown can differ
            // from the one filtered on.
            if (filter?.SupplierId != null)
                query = query.Where(w => db.SupplierReferences.Any(r => r.ItemId == w.ID && r.SupplierId == filter.SupplierId));
            var s = MasterData.Pattern(filter);
            // The pattern also matches any of the item's barcodes, not only the first one shown.
            return s == null ? query : query.Where(w => EF.Functions.Like(w.ItemCode, s) || EF.Functions.Like(w.Description, s)
                || db.Barcodes.Any(b => b.ItemId == w.ID && EF.Functions.Like(b.Barcode, s)));
        }
    }
}

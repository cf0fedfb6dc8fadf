/*
 * Reads and writes orders through EntityStore, narrowing lists and counts with the private where.
 * Saving requires a supplier. Merging moves the lines of several orders of one supplier into the
 * first order and deletes the rest, in one tracked context. GetPreOrder builds an unsaved order
 * for a supplier from item, stock, cost and promotion rows read in one untracked context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    public class DbOrder : IDbOrder
    {
        /// <summary>
        /// EntityStore applies the filter's paging after where. GetCount uses the same where
        /// without paging.
        /// </summary>
        public OrderModel[] GetOrders(OrdersFilter filter) => EntityStore.List<OrderModel>(q => where(q, filter), filter);

        public OrderModel GetOrder(long id) => EntityStore.Get<OrderModel>(id);

        public int GetCount(OrdersFilter filter) => EntityStore.Count<OrderModel>(q => where(q, filter));

        public OrderModel AddOrUpdateOrder(OrderModel model)
        {
            // This check runs before any database access; zero or a negative value means no
            // supplier.
            if (model.SupplierId <= 0)
                throw new ArgumentException("Fornitore dell'ordine mancante.");
            // A null Lines is saved as an empty list, not as null.
            model.Lines ??= new List<OrderLineModel>();
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteOrders(OrderModel[] models) => EntityStore.Delete(models);

        /// <summary>
        /// The lines of the other orders move into the first one given; the others are removed.
        /// </summary>
        public OrderModel MargeOrders(long[] ids)
        {
            // Duplicates are removed first, so [5, 5] counts as one order and is rejected instead
            // of merging an order into itself.
            ids = (ids ?? new long[0]).Distinct().ToArray();
            if (ids.Length < 2)
                throw new ArgumentException("Servono almeno due ordini da unire.");
            using var db = new DatabaseEntities(false);
            // The context tracks, so the removals and the new Lines of the first order are
            // committed by the single SaveChanges below.
            var orders = db.Orders.Where(w => ids.Contains(w.ID)).ToList();
            var missing = ids.Where(id => orders.All(o => o.ID != id)).ToArray();
            if (missing.Length > 0)
                throw new ArgumentException("Ordini non trovati: " + string.Join(", ", missing));
            // The target is ids[0], whatever order the query returned the rows in. The supplier
            // check includes the target too.
            var first = orders.First(o => o.ID == ids[0]);
            if (orders.Any(o => o.SupplierId != first.SupplierId))
                throw new ArgumentException("Si possono unire solo ordini dello stesso fornitore.");
            var lines = new List<OrderLineModel>(first.Lines ?? new List<OrderLineModel>());
            // Example: ids [7, 3, 9] put the lines of 7, then 3, then 9 on order 7, and orders 3
            // and 9 are deleted.
            foreach (var other in ids.Skip(1).Select(id => orders.First(o => o.ID == id)))
            {
                lines.AddRange(other.Lines ?? new List<OrderLineModel>());
                db.Orders.Remove(other);
            }
            first.Lines = lines;
            db.SaveChanges();
            return first;
        }

        /// <summary>
        /// A line for each active item that the supplier references (of the department, when given), at its cost
        /// in the warehouse. With loadMrp the quantity is what brings the warehouse stock back to zero; else 0.
        /// </summary>
        public OrderModel GetPreOrder(long supplierId, long warehouseId, bool loadPromo, bool loadMrp, long? departmentId)
        {
            using var db = new DatabaseEntities(true);
            // Items must be active, not deleted, in the department when one is given, and
            // referenced by the supplier. They are ordered by ItemCode, which also sets the order
            // of the lines.
            var items = db.Items.Where(i => i.Active && !i.Deleted && (departmentId == null || i.DepartmentId == departmentId)
                && db.SupplierReferences.Any(r => r.ItemId == i.ID && r.SupplierId == supplierId)).OrderBy(i => i.ItemCode).ToArray();
            var ids = items.Select(i => i.ID).ToArray();
            // Stock rows of the warehouse are summed per item. An item without rows reads as 0
            // below.
            var stock = db.ItemsStock.Where(s => s.WarehouseId == warehouseId && ids.Contains(s.ItemId)).ToArray()
                .GroupBy(s => s.ItemId).ToDictionary(g => g.Key, g => (double)g.Sum(s => s.Quantity));
            // The price is LastCost when positive, otherwise AvgCost, taken from the first cost
            // row of the item. An item with no cost row gets price 0.
            var cost = db.ItemsCost.Where(c => c.WarehouseId == warehouseId && ids.Contains(c.ItemId)).ToArray()
                .GroupBy(c => c.ItemId).ToDictionary(g => g.Key, g => (double)(g.First().LastCost > 0 ? g.First().LastCost : g.First().AvgCost));
            // With LoadPromo the items of a promotion running today are ordered too: at least one each.
            var today = DateTime.Today;
            // A null StartDate or EndDate leaves that side of the promotion window open.
            var promo = loadPromo ? db.SellPromo.Where(p => p.Active && (p.StartDate == null || p.StartDate <= today) && (p.EndDate == null || p.EndDate >= today)).ToArray()
                .SelectMany(p => p.Items ?? new List<SellPromoItemModel>()).Select(i => i.ItemId).ToHashSet() : new HashSet<long>();
            // Quantity example: with loadMrp, stock -4 gives 4 and stock 3 gives 0. An item in a
            // running promotion gets at least 1, so stock -4 still gives 4 and stock 0 gives 1.
            return new OrderModel
            {
                Date = DateTime.Today,
                SupplierId = supplierId,
                WarehouseId = warehouseId,
                DepartmentId = departmentId,
                Lines = items.Select(i => new OrderLineModel
                {
                    ItemId = i.ID,
                    ItemCode = i.ItemCode,
                    Description = i.Description,
                    Price = cost.GetValueOrDefault(i.ID),
                    Quantity = Math.Max(promo.Contains(i.ID) ? 1 : 0, loadMrp ? Math.Max(0, -stock.GetValueOrDefault(i.ID)) : 0)
                }).ToList()
            };
        }

        /// <summary>
        /// A null filter returns the query unchanged. Each member that is set adds a condition, the
        /// date bounds are inclusive, and Search matches part of Code.
        /// </summary>
        private static IQueryable<OrderModel> where(IQueryable<OrderModel> query, OrdersFilter filter)
        {
            if (filter == null)
                return query;
            if (filter.SupplierId != null)
                query = query.Where(w => w.SupplierId == filter.SupplierId);
            if (filter.WarehouseId != null)
                query = query.Where(w => w.WarehouseId == filter.WarehouseId);
            if (filter.DateFrom != null)
                query = query.Where(w => w.Date >= filter.DateFrom);
            if (filter.DateTo != null)
                query = query.Where(w => w.Date <= filter.DateTo);
            if (!string.IsNullOrWhiteSpace(filter.Search))
                query = query.Where(w => w.Code.Contains(filter.Search));
            return query;
        }
    }
}

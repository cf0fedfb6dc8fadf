/*
 * Reads, counts, saves and deletes sell promotions through EntityStore, and flags the affected
 * rows in the Items table on every save or delete. Saving checks the date range and reads the
 * stored copy before writing. Deleting reads the promotions before removing them, while their item
 * lists can still be found.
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
    /// <summary>
    /// Saving or deleting a promotion marks its items (before and after) to be sent again to the registers.
    /// </summary>
    public class DbSellPromo : IDbSellPromo
    {
        public SellPromoModel[] GetSellPromos(SellPromoFilter filter) => EntityStore.List<SellPromoModel>(q => where(q, filter), filter);

        public int GetCount(SellPromoFilter filter) => EntityStore.Count<SellPromoModel>(q => where(q, filter));

        public SellPromoModel AddOrUpdateSellPromo(SellPromoModel model)
        {
            // Equal start and end dates pass; only an end strictly before the start is refused,
            // and this happens before anything is written.
            if (model.StartDate > model.EndDate)
                throw new ArgumentException("La fine della promozione precede il suo inizio.");
            // The stored copy is loaded before the save, so it still holds the old item list and
            // items dropped from the promotion get flagged too. A new promotion (ID 0) has no
            // stored copy, so this stays null.
            var stored = model.ID == 0 ? null : EntityStore.Get<SellPromoModel>(model.ID);
            EntityStore.AddOrUpdate(model);
            // markItems skips the null entry, so a new promotion flags only its own items.
            markItems(new[] { stored, model });
            return model;
        }

        public bool DeleteSellPromos(long[] ids)
        {
            // A null id list becomes empty, so nothing is flagged and Delete gets an empty array.
            ids ??= Array.Empty<long>();
            markItems(EntityStore.List<SellPromoModel>(q => q.Where(w => ids.Contains(w.ID))));
            return EntityStore.Delete<SellPromoModel>(ids);
        }

        private static void markItems(IEnumerable<SellPromoModel> promos)
        {
            // An item named by several promotions, or twice in one, is flagged once because of
            // Distinct.
            var ids = promos.Where(p => p?.Items != null).SelectMany(p => p.Items).Select(s => s.ItemId).Distinct().ToArray();
            using var db = new DatabaseEntities(false);
            foreach (var item in db.Items.Where(w => ids.Contains(w.ID)))
            {
                // Both flags are set in this one context and written by the single SaveChanges
                // below.
                item.PromoVariation = true;
                item.Trasmitted = false;
            }
            db.SaveChanges();
        }

        private static IQueryable<SellPromoModel> where(IQueryable<SellPromoModel> query, SellPromoFilter filter)
        {
            if (filter?.OnlyActive == true)
                query = query.Where(w => w.Active);
            if (filter?.SellPromoType != null)
                query = query.Where(w => w.SellPromoType == filter.SellPromoType);
            // A blank search is ignored. Otherwise both sides are lowered, so "estate" matches
            // "Promo ESTATE"; the search is not trimmed.
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.Description.ToLower().Contains(filter.Search.ToLower()));
            return query;
        }
    }
}

/*
 * Stores scales and their PLU lists. Single rows go through EntityStore; changes that touch
 * several rows use a DatabaseEntities context and one SaveChanges. Listing and counting share
 * where, so a list and its count apply the same conditions.
 */
using System;
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    public class DbBalances : IDbBalances
    {
        /// <summary>
        /// The filter also goes to List itself, in addition to the conditions that where builds.
        /// </summary>
        public BalanceModel[] GetBalanceModels(BalanceFilter filter) => EntityStore.List<BalanceModel>(q => where(q, filter), filter);

        public int GetCount(BalanceFilter filter) => EntityStore.Count<BalanceModel>(q => where(q, filter));

        public BalanceModel AddOrUpdateBalance(BalanceModel model) => EntityStore.AddOrUpdate(model);

        /// <summary>
        /// A deleted scale takes its PLU lists with it.
        /// </summary>
        public bool DeleteBalances(BalanceModel[] models)
        {
            // A null array and null entries are skipped; an empty ID list deletes nothing.
            var ids = (models ?? Array.Empty<BalanceModel>()).Where(m => m != null).Select(s => s.ID).ToArray();
            using var db = new DatabaseEntities(false);
            // The PLU rows are removed in the same save as their scales.
            db.PLUTable.RemoveRange(db.PLUTable.Where(w => ids.Contains(w.BalanceID)));
            db.Balances.RemoveRange(db.Balances.Where(w => ids.Contains(w.ID)));
            db.SaveChanges();
            return true;
        }

        /// <summary>
        /// Sorted by PLU number, in the same order that AddOrUpdatePluList returns.
        /// </summary>
        public PluModel[] GetPluList(long balanceId, long priceGroupId)
            => EntityStore.List<PluModel>(q => q.Where(w => w.BalanceID == balanceId && w.PriceGroupID == priceGroupId).OrderBy(o => o.PLU));

        /// <summary>
        /// Replaces the scale's list for the price group. A PLU number is the scale's key for an
        /// item: it may appear once in the scale, whatever the price group.
        /// </summary>
        public PluModel[] AddOrUpdatePluList(long balanceId, long priceGroupId, PluModel[] pluModels)
        {
            using var db = new DatabaseEntities(false);
            // Checked before anything is removed, so an unknown scale leaves the PLU table
            // untouched.
            if (!db.Balances.Any(w => w.ID == balanceId))
                throw new ArgumentException("Bilancia non trovata.");
            var list = pluModels ?? Array.Empty<PluModel>();
            // PLU numbers the scale already uses in its other price groups; the group being
            // replaced is excluded because its rows are about to go.
            var others = db.PLUTable.Where(w => w.BalanceID == balanceId && w.PriceGroupID != priceGroupId).Select(s => s.PLU).ToArray();
            // For example, PLU 5 listed twice, or PLU 5 already used in another group of the
            // scale, throws an error that names 5, before any row is deleted.
            var twice = list.GroupBy(g => g.PLU).FirstOrDefault(g => g.Count() > 1 || others.Contains(g.Key));
            if (twice != null)
                throw new ArgumentException($"Il PLU {twice.Key} è già usato sulla bilancia.");
            db.PLUTable.RemoveRange(db.PLUTable.Where(w => w.BalanceID == balanceId && w.PriceGroupID == priceGroupId));
            foreach (var plu in list)
            {
                // ID is reset to 0 and the keys are forced, so every entry is inserted as a new
                // row of this scale and group, whatever it carried before.
                plu.ID = 0;
                plu.BalanceID = balanceId;
                plu.PriceGroupID = priceGroupId;
            }
            db.PLUTable.AddRange(list);
            db.SaveChanges();
            return list.OrderBy(o => o.PLU).ToArray();
        }

        private static IQueryable<BalanceModel> where(IQueryable<BalanceModel> query, BalanceFilter filter)
        {
            // With a null filter or a blank search, no condition is added.
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.Description.Contains(filter.Search));
            if (filter?.Active != null)
                query = query.Where(w => w.Active == filter.Active);
            return query;
        }
    }
}

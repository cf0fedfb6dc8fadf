/*
 * Stores gift cards and serves the till's coupon lookups, since a coupon is a gift card looked up
 * by its code. Reads and counts go through the shared where filter, and saves first check that the
 * card code is set and unique. The stored balance is kept unless the caller asks to overwrite
 * everything. GetCouponForCash builds on the plain code lookup and adds the checks needed before
 * redeeming.
 */
using System;
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    /// <summary>
    /// Gift cards, and the coupons that the till redeems: these are gift cards too.
    /// </summary>
    public class DbGiftCards : IDbGiftCards, IDbCoupons
    {
        public GiftCardsModel[] GetGiftCards(GiftCardsFilter filter) => EntityStore.List<GiftCardsModel>(q => where(q, filter), filter);

        public GiftCardsModel GetGiftCard(long id) => EntityStore.Get<GiftCardsModel>(id);

        public int GetCount(GiftCardsFilter filter) => EntityStore.Count<GiftCardsModel>(q => where(q, filter));

        /// <summary>
        /// The card code is unique.
        /// </summary>
        public GiftCardsModel AddOrUpdateGiftCard(GiftCardsModel model, bool updateAll)
        {
            if (string.IsNullOrWhiteSpace(model.CardCode))
                throw new ArgumentException("Codice della carta mancante.");
            // The ID condition leaves the card itself out of the check, so saving a card again
            // under its own code passes; a new card has ID 0 and is compared with every row.
            if (EntityStore.Count<GiftCardsModel>(q => q.Where(w => w.CardCode == model.CardCode && w.ID != model.ID)) > 0)
                throw new ArgumentException("Codice della carta già usato: " + model.CardCode);
            // Unless updateAll is set, an existing card keeps the stored balance: a stored 50 with
            // an incoming 80 saves 50. A new card (ID 0) keeps the balance it comes with.
            var stored = model.ID == 0 || updateAll ? null : GetGiftCard(model.ID);
            if (stored != null)
                model.Balance = stored.Balance;
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteGiftCards(GiftCardsModel[] models) => EntityStore.Delete(models);

        public GiftCardsModel GetGiftCardForCash(string cardCode)
            => EntityStore.List<GiftCardsModel>(q => q.Where(w => w.CardCode == cardCode)).FirstOrDefault();

        public GiftCardsModel GetCouponForCash(string code)
        {
            // Checks run in this order, so a disabled card is reported as not active even when it
            // is also expired or spent.
            var coupon = GetGiftCardForCash(code) ?? throw new ArgumentException("Buono non trovato: " + code);
            if (!coupon.Enabled)
                throw new InvalidOperationException("Buono non attivo: " + code);
            // Only the date is compared, so a coupon is still valid on its expiry day: with
            // ExpiryDate set to today it passes, and it fails from tomorrow.
            if (coupon.ExpiryDate < DateTime.Today)
                throw new InvalidOperationException("Buono scaduto: " + code);
            // A balance of zero or less counts as already used.
            if (coupon.Balance <= 0)
                throw new InvalidOperationException("Buono già usato: " + code);
            return coupon;
        }

        private static IQueryable<GiftCardsModel> where(IQueryable<GiftCardsModel> query, GiftCardsFilter filter)
        {
            // A null filter adds no condition. Search matches a substring of either the card code
            // or the description.
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.CardCode.Contains(filter.Search) || w.Description.Contains(filter.Search));
            if (filter?.Enabled != null)
                query = query.Where(w => w.Enabled == filter.Enabled);
            return query;
        }
    }
}

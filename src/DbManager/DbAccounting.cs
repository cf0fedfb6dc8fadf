/*
 * Query and save logic for accounting accounts and five kinds of ledger entries, built over
 * EntityStore. A generic base class gives each store one predicate hook, so counting and listing
 * use the same conditions. Coded stores add a unique-code check on save and a search over code and
 * description. Ledger stores add an inclusive date range and a description search, then pass the
 * narrowed query to a per-type hook for id conditions. The summary methods load every matching row
 * without paging and add them up in memory.
 */
using System;
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.AccountingLeadgerEntry;
using Common.Service.ServiceModel.ItemLeadgerEntry;
using Common.Service.ServiceModel.ItemValueLeadgerEntry;
using Common.Service.ServiceModel.PointFidelityLeadgerEntry;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    // list and count share where; list(filter, false) ignores the page
    public abstract class DbAccountingStore<T, F> where T : class where F : FilterBase
    {
        /// <summary>
        /// With one filter, the count equals the number of rows list(filter, false) would return. A
        /// null filter is passed on unchanged, and both where overrides in this file return the
        /// query unfiltered for it.
        /// </summary>
        public int GetCount(F filter) => EntityStore.Count<T>(q => where(q, filter));

        /// <summary>
        /// The filter is used twice: it is captured in the where lambda for the conditions and
        /// passed again to EntityStore.List as the paging argument. The summary methods replace
        /// only the second use with null.
        /// </summary>
        protected T[] list(F filter, bool paged = true) => EntityStore.List<T>(q => where(q, filter), paged ? filter : null);

        /// <summary>
        /// Each subclass adds its own conditions to q. It must accept a null filter, because
        /// GetCount and list pass the caller's filter through untouched.
        /// </summary>
        protected abstract IQueryable<T> where(IQueryable<T> q, F f);
    }

    public abstract class DbCoded<T, F> : DbAccountingStore<T, F> where T : CodedModel where F : FilterBase
    {
        /// <summary>
        /// Static and shared by every coded store: it checks the code, then hands the model to
        /// EntityStore.AddOrUpdate and returns what that call returns.
        /// </summary>
        protected static T save(T model)
        {
            // model?.Code turns a null model into a missing code. So a null model, an empty code
            // and a code of only spaces all raise the same ArgumentException before any query
            // runs.
            if (string.IsNullOrWhiteSpace(model?.Code))
                throw new ArgumentException("Codice mancante.");
            // A clash is another row with the same code and a different ID. Example: a row with ID
            // 5 and code A exists. Saving ID 5 with code A counts 0 and goes on to the update.
            // Saving ID 7 with code A counts 1 and throws, with the code in the message.
            if (EntityStore.Count<T>(q => q.Where(w => w.Code == model.Code && w.ID != model.ID)) > 0)
                throw new ArgumentException("Codice già usato: " + model.Code);
            return EntityStore.AddOrUpdate(model);
        }

        /// <summary>
        /// With no filter or an empty Search the query is returned as is. Otherwise a row matches
        /// when Search appears in its Code or in its Description. IsNullOrEmpty lets a Search of
        /// only spaces through as a real condition.
        /// </summary>
        protected override IQueryable<T> where(IQueryable<T> q, F f)
            => string.IsNullOrEmpty(f?.Search) ? q : q.Where(w => w.Code.Contains(f.Search) || w.Description.Contains(f.Search));
    }

    public class DbAccountingAccounts : DbCoded<AccountingAccountsModel, AccountingAccountsFilter>, IDbAccountingAccounts
    {
        public AccountingAccountsModel[] GetAccountingAccounts(AccountingAccountsFilter filter) => list(filter);

        public AccountingAccountsModel AddOrUpdateAccountingAccount(AccountingAccountsModel model) => save(model);

        /// <summary>
        /// The single model is wrapped in a one-element array for EntityStore.Delete, and that
        /// call's result is returned as is.
        /// </summary>
        public bool DeleteAccountingAccount(AccountingAccountsModel model) => EntityStore.Delete(new[] { model });
    }

    public abstract class DbLeadger<T, F> : DbAccountingStore<T, F> where T : LeadgerEntryModel where F : LeadgerEntryFilter
    {
        /// <summary>
        /// A null filter returns the query before own is called, which is why the own overrides
        /// below read f's properties without a null check. Otherwise the date range is inclusive at
        /// both ends and each unset bound is skipped. For example, with only DateTo set, every
        /// entry dated on or before it is kept.
        /// </summary>
        protected override IQueryable<T> where(IQueryable<T> q, F f) => f == null ? q : own(q.Where(w => (f.DateFrom == null || w.Date >= f.DateFrom)
            && (f.DateTo == null || w.Date <= f.DateTo) && (string.IsNullOrEmpty(f.Search) || w.Description.Contains(f.Search))), f);

        /// <summary>
        /// Receives the query already narrowed by dates and search, and a filter known not to be
        /// null.
        /// </summary>
        protected abstract IQueryable<T> own(IQueryable<T> q, F f);
    }

    public class DbAccountingLeadgerEntry : DbLeadger<AccountingLeadgerEntryModel, AccountingLeadgerEntryFilter>, IDbAccountingLeadgerEntry
    {
        public AccountingLeadgerEntryModel[] GetAccountingLeadgerEntryModels(AccountingLeadgerEntryFilter filter) => list(filter);

        public GetSummaryAccountingLegerEntryResponse GetSummaryAccountingLegerEntry(AccountingLeadgerEntryFilter filter)
        {
            // Because paging is dropped, the totals cover every matching row, not only the page a
            // list shows. The rows are loaded and summed in memory.
            var rows = list(filter, false);
            // Balance is Debit minus Credit over the same rows. For example, rows with (Debit 100,
            // Credit 0) and (Debit 0, Credit 30) give Debit 100, Credit 30 and Balance 70. With no
            // matching rows every total is zero.
            return new GetSummaryAccountingLegerEntryResponse { Debit = rows.Sum(r => r.Debit), Credit = rows.Sum(r => r.Credit), Balance = rows.Sum(r => r.Debit - r.Credit) };
        }

        /// <summary>
        /// A null AccountingAccountId keeps every account; a value keeps only the entries of that
        /// account.
        /// </summary>
        protected override IQueryable<AccountingLeadgerEntryModel> own(IQueryable<AccountingLeadgerEntryModel> q, AccountingLeadgerEntryFilter f)
            => q.Where(w => f.AccountingAccountId == null || w.AccountingAccountId == f.AccountingAccountId);
    }

    public class DbPaymentLeadgerEntry : DbLeadger<PaymentLeadgerEntryModel, PaymentLeadgerEntryFilter>, IDbPaymentLeadgerEntry
    {
        public PaymentLeadgerEntryModel[] GetPaymentLeadgerEntryModels(PaymentLeadgerEntryFilter filter) => list(filter);

        public GetSummaryPaymentsLegerEntryResponse GetSummaryPaymentsLegerEntry(PaymentLeadgerEntryFilter filter)
            => new GetSummaryPaymentsLegerEntryResponse { Total = list(filter, false).Sum(r => r.Amount) };

        protected override IQueryable<PaymentLeadgerEntryModel> own(IQueryable<PaymentLeadgerEntryModel> q, PaymentLeadgerEntryFilter f)
            => q.Where(w => (f.CustomerId == null || w.CustomerId == f.CustomerId) && (f.SupplierId == null || w.SupplierId == f.SupplierId));
    }

    public class DbItemLeadgerEntry : DbLeadger<ItemLeadgerEntryModel, ItemLeadgerEntryFilter>, IDbItemLeadgerEntry
    {
        public ItemLeadgerEntryModel[] GetItemLeadgerEntryModels(ItemLeadgerEntryFilter filter) => list(filter);

        public GetSummaryItemLegerEntryResponse GetSummaryItemLegerEntry(ItemLeadgerEntryFilter filter)
        {
            var rows = list(filter, false);
            // Loaded adds the positive quantities, Unloaded adds the negative ones with the sign
            // flipped, and Balance adds them all. For example, quantities 10, -3 and 5 give Loaded
            // 15, Unloaded 3 and Balance 12, so Balance equals Loaded minus Unloaded. A zero
            // quantity falls in neither Loaded nor Unloaded.
            return new GetSummaryItemLegerEntryResponse { Loaded = rows.Where(r => r.Quantity > 0).Sum(r => r.Quantity), Unloaded = rows.Where(r => r.Quantity < 0).Sum(r => -r.Quantity), Balance = rows.Sum(r => r.Quantity) };
        }

        protected override IQueryable<ItemLeadgerEntryModel> own(IQueryable<ItemLeadgerEntryModel> q, ItemLeadgerEntryFilter f)
            => q.Where(w => (f.ItemId == null || w.ItemId == f.ItemId) && (f.WarehouseId == null || w.WarehouseId == f.WarehouseId));
    }

    public class DbItemValueLeadgerEntry : DbLeadger<ItemValueLeadgerEntryModel, ItemValueLeadgerEntryFilter>, IDbItemValueLeadgerEntry
    {
        public ItemValueLeadgerEntryModel[] GetItemValueLeadgerEntryModels(ItemValueLeadgerEntryFilter filter) => list(filter);

        public GetSummaryItemValueLegerEntryResponse GetSummaryItemValueLegerEntry(ItemValueLeadgerEntryFilter filter)
        {
            var rows = list(filter, false);
            // Quantity and Value are plain sums over all matching rows, signs kept, so positive
            // and negative rows offset each other.
            return new GetSummaryItemValueLegerEntryResponse { Quantity = rows.Sum(r => r.Quantity), Value = rows.Sum(r => r.Value) };
        }

        protected override IQueryable<ItemValueLeadgerEntryModel> own(IQueryable<ItemValueLeadgerEntryModel> q, ItemValueLeadgerEntryFilter f)
            => q.Where(w => (f.ItemId == null || w.ItemId == f.ItemId) && (f.WarehouseId == null || w.WarehouseId == f.WarehouseId));
    }

    public class DbPointFidelityLeadgerEntry : DbLeadger<PointFidelityLeadgerEntryModel, PointFidelityLeadgerEntryFilter>, IDbPointFidelityLeadgerEntry
    {
        public PointFidelityLeadgerEntryModel[] GetPointFidelityLeadgerEntryModels(PointFidelityLeadgerEntryFilter filter) => list(filter);

        public GetSummaryPointFidelityLegerEntryResponse GetSummaryPointFidelityLeadgerEntryEntry(PointFidelityLeadgerEntryFilter filter)
        {
            var rows = list(filter, false);
            // Same split as the item summary: points 50 and -20 give Loaded 50, Used 20 and
            // Balance 30. With no matching rows all three totals are zero.
            return new GetSummaryPointFidelityLegerEntryResponse { Loaded = rows.Where(r => r.Points > 0).Sum(r => r.Points), Used = rows.Where(r => r.Points < 0).Sum(r => -r.Points), Balance = rows.Sum(r => r.Points) };
        }

        protected override IQueryable<PointFidelityLeadgerEntryModel> own(IQueryable<PointFidelityLeadgerEntryModel> q, PointFidelityLeadgerEntryFilter f)
            => q.Where(w => f.CustomerId == null || w.CustomerId == f.CustomerId);
    }
}

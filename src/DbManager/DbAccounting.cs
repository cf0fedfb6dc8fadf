using System;
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using Common.Model.Filters;
using Common.Service.ServiceModel.AccountingLeadgerEntry;
using Common.Service.ServiceModel.ItemLeadgerEntry;
using Common.Service.ServiceModel.ItemValueLeadgerEntry;
using Common.Service.ServiceModel.PointFidelityLeadgerEntry;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    internal static class Codes
    {
        /// <summary>
        /// Saves a model whose code is required and must be used by no other row (<paramref name="same"/>).
        /// </summary>
        public static T Save<T>(T model, string code, Func<IQueryable<T>, IQueryable<T>> same) where T : class
        {
            if (string.IsNullOrWhiteSpace(code))
                throw new ArgumentException("Codice mancante.");
            if (EntityStore.Count(same) > 0)
                throw new ArgumentException("Codice già usato: " + code);
            return EntityStore.AddOrUpdate(model);
        }
    }

    public class DbAccountingAccounts : IDbAccountingAccounts
    {
        public AccountingAccountsModel[] GetAccountingAccounts(AccountingAccountsFilter filter) => EntityStore.List<AccountingAccountsModel>(q => where(q, filter), filter);

        public int GetCount(AccountingAccountsFilter filter) => EntityStore.Count<AccountingAccountsModel>(q => where(q, filter));

        public AccountingAccountsModel AddOrUpdateAccountingAccount(AccountingAccountsModel model)
            => Codes.Save(model, model?.Code, q => q.Where(w => w.Code == model.Code && w.ID != model.ID));

        public bool DeleteAccountingAccount(AccountingAccountsModel model) => EntityStore.Delete(new[] { model });

        private static IQueryable<AccountingAccountsModel> where(IQueryable<AccountingAccountsModel> query, AccountingAccountsFilter filter)
        {
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.Code.Contains(filter.Search) || w.Description.Contains(filter.Search));
            return query;
        }
    }

    internal static class Leadger
    {
        /// <summary>
        /// The members every ledger filter shares; the summaries total what this selects, unpaged.
        /// </summary>
        public static IQueryable<T> Where<T>(IQueryable<T> query, LeadgerEntryFilter filter) where T : LeadgerEntryModel
        {
            if (filter == null)
                return query;
            if (filter.DateFrom.HasValue)
                query = query.Where(w => w.Date >= filter.DateFrom);
            if (filter.DateTo.HasValue)
                query = query.Where(w => w.Date <= filter.DateTo);
            if (filter.DocumentId.HasValue)
                query = query.Where(w => w.DocumentId == filter.DocumentId);
            if (!string.IsNullOrWhiteSpace(filter.Search))
                query = query.Where(w => w.Description.Contains(filter.Search));
            return query;
        }
    }

    public class DbAccountingLeadgerEntry : IDbAccountingLeadgerEntry
    {
        public AccountingLeadgerEntryModel[] GetAccountingLeadgerEntryModels(AccountingLeadgerEntryFilter filter) => EntityStore.List<AccountingLeadgerEntryModel>(q => where(q, filter), filter);

        public int GetCount(AccountingLeadgerEntryFilter filter) => EntityStore.Count<AccountingLeadgerEntryModel>(q => where(q, filter));

        public GetSummaryAccountingLegerEntryResponse GetSummaryAccountingLegerEntry(AccountingLeadgerEntryFilter filter)
        {
            var rows = EntityStore.List<AccountingLeadgerEntryModel>(q => where(q, filter));
            return new GetSummaryAccountingLegerEntryResponse { Debit = rows.Sum(r => r.Debit), Credit = rows.Sum(r => r.Credit), Balance = rows.Sum(r => r.Debit - r.Credit) };
        }

        private static IQueryable<AccountingLeadgerEntryModel> where(IQueryable<AccountingLeadgerEntryModel> query, AccountingLeadgerEntryFilter filter)
        {
            query = Leadger.Where(query, filter);
            if (filter?.AccountingAccountId != null)
                query = query.Where(w => w.AccountingAccountId == filter.AccountingAccountId);
            return query;
        }
    }

    public class DbPaymentLeadgerEntry : IDbPaymentLeadgerEntry
    {
        public PaymentLeadgerEntryModel[] GetPaymentLeadgerEntryModels(PaymentLeadgerEntryFilter filter) => EntityStore.List<PaymentLeadgerEntryModel>(q => where(q, filter), filter);

        public int GetCount(PaymentLeadgerEntryFilter filter) => EntityStore.Count<PaymentLeadgerEntryModel>(q => where(q, filter));

        public GetSummaryPaymentsLegerEntryResponse GetSummaryPaymentsLegerEntry(PaymentLeadgerEntryFilter filter)
            => new GetSummaryPaymentsLegerEntryResponse { Total = EntityStore.List<PaymentLeadgerEntryModel>(q => where(q, filter)).Sum(r => r.Amount) };

        private static IQueryable<PaymentLeadgerEntryModel> where(IQueryable<PaymentLeadgerEntryModel> query, PaymentLeadgerEntryFilter filter)
        {
            query = Leadger.Where(query, filter);
            if (filter?.PaymentId != null)
                query = query.Where(w => w.PaymentId == filter.PaymentId);
            if (filter?.CustomerId != null)
                query = query.Where(w => w.CustomerId == filter.CustomerId);
            if (filter?.SupplierId != null)
                query = query.Where(w => w.SupplierId == filter.SupplierId);
            return query;
        }
    }

    public class DbItemLeadgerEntry : IDbItemLeadgerEntry
    {
        public ItemLeadgerEntryModel[] GetItemLeadgerEntryModels(ItemLeadgerEntryFilter filter) => EntityStore.List<ItemLeadgerEntryModel>(q => where(q, filter), filter);

        public int GetCount(ItemLeadgerEntryFilter filter) => EntityStore.Count<ItemLeadgerEntryModel>(q => where(q, filter));

        public GetSummaryItemLegerEntryResponse GetSummaryItemLegerEntry(ItemLeadgerEntryFilter filter)
        {
            var rows = EntityStore.List<ItemLeadgerEntryModel>(q => where(q, filter));
            return new GetSummaryItemLegerEntryResponse { Loaded = rows.Where(r => r.Quantity > 0).Sum(r => r.Quantity), Unloaded = -rows.Where(r => r.Quantity < 0).Sum(r => r.Quantity), Balance = rows.Sum(r => r.Quantity) };
        }

        private static IQueryable<ItemLeadgerEntryModel> where(IQueryable<ItemLeadgerEntryModel> query, ItemLeadgerEntryFilter filter)
        {
            query = Leadger.Where(query, filter);
            if (filter?.ItemId != null)
                query = query.Where(w => w.ItemId == filter.ItemId);
            if (filter?.WarehouseId != null)
                query = query.Where(w => w.WarehouseId == filter.WarehouseId);
            return query;
        }
    }

    public class DbItemValueLeadgerEntry : IDbItemValueLeadgerEntry
    {
        public ItemValueLeadgerEntryModel[] GetItemValueLeadgerEntryModels(ItemValueLeadgerEntryFilter filter) => EntityStore.List<ItemValueLeadgerEntryModel>(q => where(q, filter), filter);

        public int GetCount(ItemValueLeadgerEntryFilter filter) => EntityStore.Count<ItemValueLeadgerEntryModel>(q => where(q, filter));

        public GetSummaryItemValueLegerEntryResponse GetSummaryItemValueLegerEntry(ItemValueLeadgerEntryFilter filter)
        {
            var rows = EntityStore.List<ItemValueLeadgerEntryModel>(q => where(q, filter));
            return new GetSummaryItemValueLegerEntryResponse { Quantity = rows.Sum(r => r.Quantity), Value = rows.Sum(r => r.Value) };
        }

        private static IQueryable<ItemValueLeadgerEntryModel> where(IQueryable<ItemValueLeadgerEntryModel> query, ItemValueLeadgerEntryFilter filter)
        {
            query = Leadger.Where(query, filter);
            if (filter?.ItemId != null)
                query = query.Where(w => w.ItemId == filter.ItemId);
            if (filter?.WarehouseId != null)
                query = query.Where(w => w.WarehouseId == filter.WarehouseId);
            return query;
        }
    }

    public class DbPointFidelityLeadgerEntry : IDbPointFidelityLeadgerEntry
    {
        public PointFidelityLeadgerEntryModel[] GetPointFidelityLeadgerEntryModels(PointFidelityLeadgerEntryFilter filter) => EntityStore.List<PointFidelityLeadgerEntryModel>(q => where(q, filter), filter);

        public int GetCount(PointFidelityLeadgerEntryFilter filter) => EntityStore.Count<PointFidelityLeadgerEntryModel>(q => where(q, filter));

        public GetSummaryPointFidelityLegerEntryResponse GetSummaryPointFidelityLeadgerEntryEntry(PointFidelityLeadgerEntryFilter filter)
        {
            var rows = EntityStore.List<PointFidelityLeadgerEntryModel>(q => where(q, filter));
            return new GetSummaryPointFidelityLegerEntryResponse { Loaded = rows.Where(r => r.Points > 0).Sum(r => r.Points), Used = -rows.Where(r => r.Points < 0).Sum(r => r.Points), Balance = rows.Sum(r => r.Points) };
        }

        private static IQueryable<PointFidelityLeadgerEntryModel> where(IQueryable<PointFidelityLeadgerEntryModel> query, PointFidelityLeadgerEntryFilter filter)
        {
            query = Leadger.Where(query, filter);
            if (filter?.CustomerId != null)
                query = query.Where(w => w.CustomerId == filter.CustomerId);
            return query;
        }
    }
}

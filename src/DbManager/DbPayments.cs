/*
 * Data access for payments, their instalments (Rates), payment methods and payment types. The
 * inherited list and save, and the base where, come from DbAccountingStore and DbCoded. Each class
 * narrows queries by overriding where, while single reads, saves and deletes go through
 * EntityStore. Confirming a payment and paying an instalment each load the row in a tracked
 * context, refuse a second call on the same row, set the row and save with one SaveChanges.
 */
using System;
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.PaymentMethod;
using Common.Service.ServiceModel.Rates;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    public class DbPayment : DbAccountingStore<PaymentsModel, PaymentsFilter>, IDbPayment
    {
        public PaymentsModel GetPayment(long id)
        {
            using var db = new DatabaseEntities(true);
            // Rates are included so the payment comes back with its instalments. This context does
            // not track, so changing the result saves nothing here.
            return db.Payments.Include(i => i.Rates).FirstOrDefault(f => f.ID == id);
        }

        public PaymentsModel[] GetPayments(PaymentsFilter filter) => list(filter);

        // saved with the instalments (Rates) it carries
        public PaymentsModel AddOrUpdatePayment(PaymentsModel model) => EntityStore.AddOrUpdate(model);

        // the stored payment is paid now, and written in the payment ledger and on the main accounting account
        // (debit from a customer, credit to a supplier)
        public PaymentsModel ConfirmPayment(PaymentsModel model)
        {
            using var db = new DatabaseEntities(false);
            // A null model looks up ID 0. When no row is found, this throws ArgumentException.
            var payment = db.Payments.Find(model?.ID ?? 0) ?? throw new ArgumentException("Pagamento non trovato.");
            // Refusing a second confirmation stops the ledger entries from being written twice.
            if (payment.Confirmed)
                throw new InvalidOperationException("Pagamento già confermato.");
            payment.Confirmed = true;
            payment.ConfirmedDate = DateTime.Now;
            db.PaymentLeadgerEntries.Add(new PaymentLeadgerEntryModel { Date = payment.ConfirmedDate.Value, Description = payment.Description, PaymentId = payment.ID,
                PaymentMethodId = payment.PaymentMethodId, CustomerId = payment.CustomerId, SupplierId = payment.SupplierId, Amount = payment.Amount });
            // The account is read through its own DbServerConfig call. With no main account set,
            // only the payment ledger entry is written.
            var account = new DbServerConfig().GetServerConfig().MainAccountingAccountId;
            // Example: a customer payment of 100 (no SupplierId) is written as Debit 100, Credit
            // 0. With a SupplierId it is Credit 100, Debit 0.
            if (account != null)
                db.AccountingLeadgerEntries.Add(new AccountingLeadgerEntryModel { Date = payment.ConfirmedDate.Value, Description = payment.Description, AccountingAccountId = account.Value,
                    Debit = payment.SupplierId == null ? payment.Amount : 0, Credit = payment.SupplierId == null ? 0 : payment.Amount });
            // One SaveChanges commits the confirmed flag and both ledger entries together.
            db.SaveChanges();
            return payment;
        }

        public bool DeletePayments(PaymentsModel[] models) => EntityStore.Delete(models);

        public GetSummaryPaymentsResponse GetSummaryPayments(PaymentsFilter filter)
        {
            var rows = list(filter, false);
            // Total is split by the Confirmed flag of the filtered rows into the confirmed and
            // not-yet-confirmed amounts.
            return new GetSummaryPaymentsResponse { Total = rows.Sum(r => r.Amount), Confirmed = rows.Where(r => r.Confirmed).Sum(r => r.Amount), ToConfirm = rows.Where(r => !r.Confirmed).Sum(r => r.Amount) };
        }

        /// <summary>
        /// A null filter keeps all rows, and each null member is skipped. DateFrom and DateTo bound
        /// DueDate inclusively, not the confirmation date.
        /// </summary>
        protected override IQueryable<PaymentsModel> where(IQueryable<PaymentsModel> q, PaymentsFilter f)
            => f == null ? q : q.Where(w => (string.IsNullOrEmpty(f.Search) || w.Description.Contains(f.Search))
                && (f.CustomerId == null || w.CustomerId == f.CustomerId) && (f.SupplierId == null || w.SupplierId == f.SupplierId) && (f.Confirmed == null || w.Confirmed == f.Confirmed)
                && (f.DateFrom == null || w.DueDate >= f.DateFrom) && (f.DateTo == null || w.DueDate <= f.DateTo));
    }

    public class DbRates : DbAccountingStore<RatesModel, RatesFilter>, IDbRates
    {
        public RatesModel GetRate(long id) => EntityStore.Get<RatesModel>(id);

        public RatesModel[] GetRates(RatesFilter filter) => list(filter);

        public RatesModel PaymentRate(RatesModel rate, string paymentInfo, DateTime datePayment)
        {
            using var db = new DatabaseEntities(false);
            // A null rate looks up ID 0. An instalment that is already paid throws, so its
            // PaymentInfo and DatePayment are never overwritten here.
            var stored = db.Rates.Find(rate?.ID ?? 0) ?? throw new ArgumentException("Rata non trovata.");
            if (stored.Paid)
                throw new InvalidOperationException("Rata già pagata.");
            stored.Paid = true;
            stored.PaymentInfo = paymentInfo;
            stored.DatePayment = datePayment;
            db.SaveChanges();
            return stored;
        }

        public GetSummaryRatesResponse GetSummaryRates(RatesFilter filter)
        {
            var rows = list(filter, false);
            // Paid and ToPay split Total by the Paid flag of the filtered rows.
            return new GetSummaryRatesResponse { Total = rows.Sum(r => r.Amount), Paid = rows.Where(r => r.Paid).Sum(r => r.Amount), ToPay = rows.Where(r => !r.Paid).Sum(r => r.Amount) };
        }

        /// <summary>
        /// This follows the payments filter: null members are skipped and the DueDate bounds are
        /// inclusive.
        /// </summary>
        protected override IQueryable<RatesModel> where(IQueryable<RatesModel> q, RatesFilter f)
            => f == null ? q : q.Where(w => (f.PaymentId == null || w.PaymentId == f.PaymentId) && (f.Paid == null || w.Paid == f.Paid)
                && (f.DateFrom == null || w.DueDate >= f.DateFrom) && (f.DateTo == null || w.DueDate <= f.DateTo));
    }

    public class DbPaymentMethods : DbCoded<PaymentMethodModel, PaymentMethodsFilter>, IDbPaymentMethods
    {
        public PaymentMethodModel GetPaymentMethod(long id) => EntityStore.Get<PaymentMethodModel>(id);

        public PaymentMethodModel[] GetPaymentMethods(PaymentMethodsFilter filter) => list(filter);

        public PaymentMethodModel AddOrUpdatePaymentMethod(PaymentMethodModel model) => save(model);

        public bool DeletePaymentMethods(PaymentMethodModel[] models) => EntityStore.Delete(models);

        /// <summary>
        /// When Enabled is set, it is added on top of the base filter. A null filter or a null
        /// Enabled uses the base filter alone.
        /// </summary>
        protected override IQueryable<PaymentMethodModel> where(IQueryable<PaymentMethodModel> q, PaymentMethodsFilter f)
            => f?.Enabled == null ? base.where(q, f) : base.where(q, f).Where(w => w.Enabled == f.Enabled);
    }

    /// <summary>
    /// Adds only the named wrappers to DbCoded, so its list uses the base where unchanged.
    /// </summary>
    public class DbPaymentTypes : DbCoded<PaymentTypesModel, PaymentTypesFilter>, IDbPaymentTypes
    {
        public PaymentTypesModel GetPaymentType(long id) => EntityStore.Get<PaymentTypesModel>(id);

        public PaymentTypesModel[] GetPaymentTypes(PaymentTypesFilter filter) => list(filter);

        public PaymentTypesModel AddOrUpdatePaymentType(PaymentTypesModel model) => save(model);

        public bool DeletePaymentTypes(PaymentTypesModel[] models) => EntityStore.Delete(models);
    }
}

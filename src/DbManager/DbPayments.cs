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
    public class DbPayment : IDbPayment
    {
        public PaymentsModel GetPayment(long id)
        {
            using var db = new DatabaseEntities(true);
            return db.Payments.Include(i => i.Rates).FirstOrDefault(f => f.ID == id);
        }

        public PaymentsModel[] GetPayments(PaymentsFilter filter) => EntityStore.List<PaymentsModel>(q => where(q, filter), filter);

        public int GetCount(PaymentsFilter filter) => EntityStore.Count<PaymentsModel>(q => where(q, filter));

        /// <summary>
        /// The payment is saved with the instalments (Rates) it carries.
        /// </summary>
        public PaymentsModel AddOrUpdatePayment(PaymentsModel model) => EntityStore.AddOrUpdate(model);

        /// <summary>
        /// Confirms the stored payment of that ID as paid now and writes it in the payment ledger.
        /// </summary>
        public PaymentsModel ConfirmPayment(PaymentsModel model)
        {
            using var db = new DatabaseEntities(false);
            var payment = db.Payments.Find(model?.ID ?? 0) ?? throw new ArgumentException("Pagamento non trovato.");
            if (payment.Confirmed)
                throw new InvalidOperationException("Pagamento già confermato.");
            payment.Confirmed = true;
            payment.ConfirmedDate = DateTime.Now;
            db.PaymentLeadgerEntries.Add(new PaymentLeadgerEntryModel
            {
                Date = payment.ConfirmedDate.Value,
                Description = payment.Description,
                DocumentId = payment.DocumentId,
                PaymentId = payment.ID,
                PaymentMethodId = payment.PaymentMethodId,
                CustomerId = payment.CustomerId,
                SupplierId = payment.SupplierId,
                Amount = payment.Amount
            });
            db.SaveChanges();
            return payment;
        }

        public bool DeletePayments(PaymentsModel[] models) => EntityStore.Delete(models);

        public GetSummaryPaymentsResponse GetSummaryPayments(PaymentsFilter filter)
        {
            var rows = EntityStore.List<PaymentsModel>(q => where(q, filter));
            var confirmed = rows.Where(r => r.Confirmed).Sum(r => r.Amount);
            return new GetSummaryPaymentsResponse { Total = rows.Sum(r => r.Amount), Confirmed = confirmed, ToConfirm = rows.Sum(r => r.Amount) - confirmed };
        }

        private static IQueryable<PaymentsModel> where(IQueryable<PaymentsModel> query, PaymentsFilter filter)
        {
            if (filter == null)
                return query;
            if (!string.IsNullOrWhiteSpace(filter.Search))
                query = query.Where(w => w.Description.Contains(filter.Search));
            if (filter.CustomerId.HasValue)
                query = query.Where(w => w.CustomerId == filter.CustomerId);
            if (filter.SupplierId.HasValue)
                query = query.Where(w => w.SupplierId == filter.SupplierId);
            if (filter.Confirmed.HasValue)
                query = query.Where(w => w.Confirmed == filter.Confirmed);
            if (filter.DateFrom.HasValue)
                query = query.Where(w => w.DueDate >= filter.DateFrom);
            if (filter.DateTo.HasValue)
                query = query.Where(w => w.DueDate <= filter.DateTo);
            return query;
        }
    }

    public class DbRates : IDbRates
    {
        public RatesModel GetRate(long id) => EntityStore.Get<RatesModel>(id);

        public RatesModel[] GetRates(RatesFilter filter) => EntityStore.List<RatesModel>(q => where(q, filter), filter);

        public int GetCount(RatesFilter filter) => EntityStore.Count<RatesModel>(q => where(q, filter));

        public RatesModel PaymentRate(RatesModel rate, string paymentInfo, DateTime datePayment)
        {
            using var db = new DatabaseEntities(false);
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
            var rows = EntityStore.List<RatesModel>(q => where(q, filter));
            var paid = rows.Where(r => r.Paid).Sum(r => r.Amount);
            return new GetSummaryRatesResponse { Total = rows.Sum(r => r.Amount), Paid = paid, ToPay = rows.Sum(r => r.Amount) - paid };
        }

        private static IQueryable<RatesModel> where(IQueryable<RatesModel> query, RatesFilter filter)
        {
            if (filter == null)
                return query;
            if (filter.PaymentId.HasValue)
                query = query.Where(w => w.PaymentId == filter.PaymentId);
            if (filter.Paid.HasValue)
                query = query.Where(w => w.Paid == filter.Paid);
            if (filter.DateFrom.HasValue)
                query = query.Where(w => w.DueDate >= filter.DateFrom);
            if (filter.DateTo.HasValue)
                query = query.Where(w => w.DueDate <= filter.DateTo);
            return query;
        }
    }

    public class DbPaymentMethods : IDbPaymentMethods
    {
        public PaymentMethodModel GetPaymentMethod(long id) => EntityStore.Get<PaymentMethodModel>(id);

        public PaymentMethodModel[] GetPaymentMethods(PaymentMethodsFilter filter) => EntityStore.List<PaymentMethodModel>(q => where(q, filter), filter);

        public int GetCount(PaymentMethodsFilter filter) => EntityStore.Count<PaymentMethodModel>(q => where(q, filter));

        public PaymentMethodModel AddOrUpdatePaymentMethod(PaymentMethodModel model)
            => Codes.Save(model, model?.Code, q => q.Where(w => w.Code == model.Code && w.ID != model.ID));

        public bool DeletePaymentMethods(PaymentMethodModel[] models) => EntityStore.Delete(models);

        private static IQueryable<PaymentMethodModel> where(IQueryable<PaymentMethodModel> query, PaymentMethodsFilter filter)
        {
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.Code.Contains(filter.Search) || w.Description.Contains(filter.Search));
            if (filter?.Enabled != null)
                query = query.Where(w => w.Enabled == filter.Enabled);
            return query;
        }
    }

    public class DbPaymentTypes : IDbPaymentTypes
    {
        public PaymentTypesModel GetPaymentType(long id) => EntityStore.Get<PaymentTypesModel>(id);

        public PaymentTypesModel[] GetPaymentTypes(PaymentTypesFilter filter) => EntityStore.List<PaymentTypesModel>(q => where(q, filter), filter);

        public int GetCount(PaymentTypesFilter filter) => EntityStore.Count<PaymentTypesModel>(q => where(q, filter));

        public PaymentTypesModel AddOrUpdatePaymentType(PaymentTypesModel model)
            => Codes.Save(model, model?.Code, q => q.Where(w => w.Code == model.Code && w.ID != model.ID));

        public bool DeletePaymentTypes(PaymentTypesModel[] models) => EntityStore.Delete(models);

        private static IQueryable<PaymentTypesModel> where(IQueryable<PaymentTypesModel> query, PaymentTypesFilter filter)
        {
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.Code.Contains(filter.Search) || w.Description.Contains(filter.Search));
            return query;
        }
    }
}

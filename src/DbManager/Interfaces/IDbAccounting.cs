/*
 * Declares the data-access contracts for accounting: accounts, five kinds of ledger entry
 * (accounting, payment, item, item value, fidelity points), payments, rates and payment types.
 * Each contract pairs a filtered list with a count that takes the same filter type. The ledgers
 * add a summary response built from that filter. Only accounts, payments and payment types have
 * save and delete calls; the ledgers are read-only here, and a rate changes only through
 * PaymentRate.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.AccountingLeadgerEntry;
using Common.Service.ServiceModel.ItemLeadgerEntry;
using Common.Service.ServiceModel.ItemValueLeadgerEntry;
using Common.Service.ServiceModel.PaymentMethod;
using Common.Service.ServiceModel.PointFidelityLeadgerEntry;
using Common.Service.ServiceModel.Rates;

namespace DbManager.Interfaces
{
    public interface IDbAccountingAccounts
    {
        AccountingAccountsModel[] GetAccountingAccounts(AccountingAccountsFilter filter);
        int GetCount(AccountingAccountsFilter filter);
        AccountingAccountsModel AddOrUpdateAccountingAccount(AccountingAccountsModel model);
        /// <summary>
        /// Unlike the deletes of payments and payment types, this one takes a single model rather
        /// than an array.
        /// </summary>
        bool DeleteAccountingAccount(AccountingAccountsModel model);
    }

    public interface IDbAccountingLeadgerEntry
    {
        AccountingLeadgerEntryModel[] GetAccountingLeadgerEntryModels(AccountingLeadgerEntryFilter filter);
        int GetCount(AccountingLeadgerEntryFilter filter);
        /// <summary>
        /// Each ledger's summary is computed from the same filter type as its list and count.
        /// </summary>
        GetSummaryAccountingLegerEntryResponse GetSummaryAccountingLegerEntry(AccountingLeadgerEntryFilter filter);
    }

    public interface IDbPaymentLeadgerEntry
    {
        PaymentLeadgerEntryModel[] GetPaymentLeadgerEntryModels(PaymentLeadgerEntryFilter filter);
        int GetCount(PaymentLeadgerEntryFilter filter);
        GetSummaryPaymentsLegerEntryResponse GetSummaryPaymentsLegerEntry(PaymentLeadgerEntryFilter filter);
    }

    public interface IDbItemLeadgerEntry
    {
        ItemLeadgerEntryModel[] GetItemLeadgerEntryModels(ItemLeadgerEntryFilter filter);
        int GetCount(ItemLeadgerEntryFilter filter);
        GetSummaryItemLegerEntryResponse GetSummaryItemLegerEntry(ItemLeadgerEntryFilter filter);
    }

    public interface IDbItemValueLeadgerEntry
    {
        ItemValueLeadgerEntryModel[] GetItemValueLeadgerEntryModels(ItemValueLeadgerEntryFilter filter);
        int GetCount(ItemValueLeadgerEntryFilter filter);
        GetSummaryItemValueLegerEntryResponse GetSummaryItemValueLegerEntry(ItemValueLeadgerEntryFilter filter);
    }

    public interface IDbPointFidelityLeadgerEntry
    {
        PointFidelityLeadgerEntryModel[] GetPointFidelityLeadgerEntryModels(PointFidelityLeadgerEntryFilter filter);
        int GetCount(PointFidelityLeadgerEntryFilter filter);
        GetSummaryPointFidelityLegerEntryResponse GetSummaryPointFidelityLeadgerEntryEntry(PointFidelityLeadgerEntryFilter filter);
    }

    public interface IDbPayment
    {
        PaymentsModel GetPayment(long id);
        PaymentsModel[] GetPayments(PaymentsFilter filter);
        int GetCount(PaymentsFilter filter);
        PaymentsModel AddOrUpdatePayment(PaymentsModel model);
        /// <summary>
        /// Confirming is a call of its own beside AddOrUpdatePayment; both take and return a
        /// PaymentsModel.
        /// </summary>
        PaymentsModel ConfirmPayment(PaymentsModel model);
        bool DeletePayments(PaymentsModel[] models);
        GetSummaryPaymentsResponse GetSummaryPayments(PaymentsFilter filter);
    }

    public interface IDbRates
    {
        RatesModel GetRate(long id);
        RatesModel[] GetRates(RatesFilter filter);
        int GetCount(RatesFilter filter);
        /// <summary>
        /// Records a payment on a rate, with the payment info and the payment date both supplied by
        /// the caller.
        /// </summary>
        RatesModel PaymentRate(RatesModel rate, string paymentInfo, DateTime datePayment);
        GetSummaryRatesResponse GetSummaryRates(RatesFilter filter);
    }

    public interface IDbPaymentTypes
    {
        PaymentTypesModel GetPaymentType(long id);
        PaymentTypesModel[] GetPaymentTypes(PaymentTypesFilter filter);
        int GetCount(PaymentTypesFilter filter);
        PaymentTypesModel AddOrUpdatePaymentType(PaymentTypesModel model);
        bool DeletePaymentTypes(PaymentTypesModel[] models);
    }
}

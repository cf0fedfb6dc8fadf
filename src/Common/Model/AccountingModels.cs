/*
 * Plain data models for accounting: coded lookup records built on CodedModel, ledger entries that
 * share LeadgerEntryModel's id, date, description and source document, and scheduled payments with
 * their instalments. The Rates list of PaymentsModel is bound to RatesModel.PaymentId by a
 * ForeignKey attribute, which mappers such as Entity Framework read to join the two tables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Common.Model
{
    /// <summary>
    /// The base for records that are only an id, a code and a description; AccountingAccountsModel
    /// and PaymentTypesModel add nothing to it.
    /// </summary>
    public abstract class CodedModel
    {
        public long ID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }

    public class AccountingAccountsModel : CodedModel { }

    public abstract class LeadgerEntryModel
    {
        public long ID { get; set; }
        public DateTime Date { get; set; }
        public string Description { get; set; }
        // the document whose confirmation wrote it
        public long? DocumentId { get; set; }
    }

    /// <summary>
    /// One movement on the account AccountingAccountId, with its Debit and Credit amounts kept as
    /// separate fields on the same row.
    /// </summary>
    public class AccountingLeadgerEntryModel : LeadgerEntryModel
    {
        public long AccountingAccountId { get; set; }
        public double Debit { get; set; }
        public double Credit { get; set; }
    }

    /// <summary>
    /// A movement of money in which the payment, the method, the customer and the supplier are all
    /// optional, so an entry can name any of them or none.
    /// </summary>
    public class PaymentLeadgerEntryModel : LeadgerEntryModel
    {
        public long? PaymentId { get; set; }
        public long? PaymentMethodId { get; set; }
        public long? CustomerId { get; set; }
        public long? SupplierId { get; set; }
        public double Amount { get; set; }
    }

    public class ItemLeadgerEntryModel : LeadgerEntryModel
    {
        public long ItemId { get; set; }
        public long? WarehouseId { get; set; }
        // positive for a load, negative for an unload
        public double Quantity { get; set; }
    }

    /// <summary>
    /// Adds to the item, warehouse and quantity of a stock movement the Value of that quantity.
    /// </summary>
    public class ItemValueLeadgerEntryModel : LeadgerEntryModel
    {
        public long ItemId { get; set; }
        public long? WarehouseId { get; set; }
        public double Quantity { get; set; }
        public double Value { get; set; }
    }

    public class PointFidelityLeadgerEntryModel : LeadgerEntryModel
    {
        public long CustomerId { get; set; }
        // positive when loaded, negative when used
        public double Points { get; set; }
    }

    // a scheduled payment, with the instalments it is split into
    public class PaymentsModel
    {
        public long ID { get; set; }
        public long? CustomerId { get; set; }
        public long? SupplierId { get; set; }
        /// <summary>
        /// The method and the counterparty are nullable, so a payment may be scheduled before any
        /// of them is known.
        /// </summary>
        public long? PaymentMethodId { get; set; }
        public string Description { get; set; }
        public double Amount { get; set; }
        public DateTime DueDate { get; set; }
        /// <summary>
        /// Confirmed and the nullable ConfirmedDate are separate fields and are not kept in step by
        /// this class.
        /// </summary>
        public bool Confirmed { get; set; }
        public DateTime? ConfirmedDate { get; set; }
        /// <summary>
        /// Maps the Rates collection onto RatesModel.PaymentId, so each instalment points back to
        /// this payment by its ID.
        /// </summary>
        [ForeignKey(nameof(RatesModel.PaymentId))]
        public List<RatesModel> Rates { get; set; }
    }

    public class RatesModel
    {
        public long ID { get; set; }
        public long PaymentId { get; set; }
        public int Number { get; set; }
        public double Amount { get; set; }
        public DateTime DueDate { get; set; }
        /// <summary>
        /// Paid, DatePayment and PaymentInfo record the settling of this one instalment, apart from
        /// the payment's own Confirmed flag.
        /// </summary>
        public bool Paid { get; set; }
        public DateTime? DatePayment { get; set; }
        public string PaymentInfo { get; set; }
    }

    public class PaymentTypesModel : CodedModel { }
}

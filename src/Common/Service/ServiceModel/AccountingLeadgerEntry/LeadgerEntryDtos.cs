/*
 * Declares the ServiceStack request and response DTOs for reading ledger entries of several kinds:
 * accounting, payment, item, item value and fidelity points. Each kind comes as a set: a list
 * request returning a model array, a count request taking the same filter type, and a summary
 * request returning totals as doubles. The sets are split across namespaces in different ways:
 * accounting, payment and point-fidelity types share one block each, while the item and item-value
 * list and count types sit in Request and Response sub-namespaces. The file-level usings for the
 * two Response namespaces are what let the Request blocks name their response types.
 */
using System;
using Common.Model;
using ServiceStack;
using Common.Model.Filter;
using Common.Service.ServiceModel.ItemLeadgerEntry.Response;
using Common.Service.ServiceModel.ItemValueLeadgerEntry.Response;

namespace Common.Service.ServiceModel.AccountingLeadgerEntry
{
    /// <summary>
    /// Takes the same filter type as GetAccountingLeadgerEntryCountRequest, so one filter can be
    /// sent both to fetch entries and to count them.
    /// </summary>
    public class GetAccountingLeadgerEntryRequest : IReturn<GetAccountingLeadgerEntryResponse>
    {
        public AccountingLeadgerEntryFilter Filter { get; set; }
    }

    public class GetAccountingLeadgerEntryResponse : ResponseBase
    {
        /// <summary>
        /// Null when the response comes from the exception constructor or the parameterless one.
        /// </summary>
        public AccountingLeadgerEntryModel[] AccountingLeadgerEntryModels { get; set; }
        public GetAccountingLeadgerEntryResponse() { }
        public GetAccountingLeadgerEntryResponse(Exception ex) : base(ex) { }
        public GetAccountingLeadgerEntryResponse(AccountingLeadgerEntryModel[] accountingLeadgerEntryModels) { AccountingLeadgerEntryModels = accountingLeadgerEntryModels; }
    }

    public class GetAccountingLeadgerEntryCountRequest : IReturn<GetAccountingLeadgerEntryCountResponse>
    {
        public AccountingLeadgerEntryFilter Filter { get; set; }
    }

    public class GetAccountingLeadgerEntryCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetAccountingLeadgerEntryCountResponse() { }
        public GetAccountingLeadgerEntryCountResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// Count stays 0 on the exception path, so a zero Count alone does not show whether the
        /// query found nothing or failed.
        /// </summary>
        public GetAccountingLeadgerEntryCountResponse(int count) { Count = count; }
    }

    /// <summary>
    /// Spelled Leger, not Leadger, like the other summary requests here; the type name is what
    /// identifies the request, so it has to be used exactly as written.
    /// </summary>
    public class GetSummaryAccountingLegerEntryRequest : IReturn<GetSummaryAccountingLegerEntryResponse>
    {
        public AccountingLeadgerEntryFilter Filter { get; set; }
    }

    /// <summary>
    /// Has no constructor taking the totals, so Debit, Credit and Balance are set by property; a
    /// response built from an exception keeps all three at 0.
    /// </summary>
    public class GetSummaryAccountingLegerEntryResponse : ResponseBase
    {
        public double Debit { get; set; }
        public double Credit { get; set; }
        public double Balance { get; set; }
        public GetSummaryAccountingLegerEntryResponse() { }
        public GetSummaryAccountingLegerEntryResponse(Exception ex) : base(ex) { }
    }

    /// <summary>
    /// Takes PaymentLeadgerEntryFilter, not the accounting filter, although it lives in the
    /// accounting namespace.
    /// </summary>
    public class GetPaymentLeadgerEntryRequest : IReturn<GetPaymentLeadgerEntryResponse>
    {
        public PaymentLeadgerEntryFilter Filter { get; set; }
    }

    public class GetPaymentLeadgerEntryResponse : ResponseBase
    {
        public PaymentLeadgerEntryModel[] PaymentLeadgerEntryModels { get; set; }
        public GetPaymentLeadgerEntryResponse() { }
        public GetPaymentLeadgerEntryResponse(Exception ex) : base(ex) { }
        public GetPaymentLeadgerEntryResponse(PaymentLeadgerEntryModel[] paymentLeadgerEntryModels) { PaymentLeadgerEntryModels = paymentLeadgerEntryModels; }
    }

    /// <summary>
    /// Named Payments, plural, unlike GetPaymentLeadgerEntryRequest; both take the same filter
    /// type.
    /// </summary>
    public class GetPaymentsLeadgerEntryCountRequest : IReturn<GetPaymentsLeadgerEntryCountResponse>
    {
        public PaymentLeadgerEntryFilter Filter { get; set; }
    }

    public class GetPaymentsLeadgerEntryCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetPaymentsLeadgerEntryCountResponse() { }
        public GetPaymentsLeadgerEntryCountResponse(Exception ex) : base(ex) { }
        public GetPaymentsLeadgerEntryCountResponse(int count) { Count = count; }
    }

    public class GetSummaryPaymentsLegerEntryRequest : IReturn<GetSummaryPaymentsLegerEntryResponse>
    {
        public PaymentLeadgerEntryFilter Filter { get; set; }
    }

    /// <summary>
    /// Reports a single Total, with no separate debit and credit figures as the accounting summary
    /// has.
    /// </summary>
    public class GetSummaryPaymentsLegerEntryResponse : ResponseBase
    {
        public double Total { get; set; }
        public GetSummaryPaymentsLegerEntryResponse() { }
        public GetSummaryPaymentsLegerEntryResponse(Exception ex) : base(ex) { }
    }
}

namespace Common.Service.ServiceModel.ItemLeadgerEntry
{
    /// <summary>
    /// The item summary pair sits in ItemLeadgerEntry itself, while the item list and count pairs
    /// sit in its Request and Response sub-namespaces.
    /// </summary>
    public class GetSummaryItemLegerEntryRequest : IReturn<GetSummaryItemLegerEntryResponse>
    {
        public ItemLeadgerEntryFilter Filter { get; set; }
    }

    /// <summary>
    /// Like the other summaries it only has the parameterless and exception constructors, so an
    /// exception-built response leaves Loaded, Unloaded and Balance at 0.
    /// </summary>
    public class GetSummaryItemLegerEntryResponse : ResponseBase
    {
        public double Loaded { get; set; }
        public double Unloaded { get; set; }
        public double Balance { get; set; }
        public GetSummaryItemLegerEntryResponse() { }
        public GetSummaryItemLegerEntryResponse(Exception ex) : base(ex) { }
    }
}

namespace Common.Service.ServiceModel.ItemLeadgerEntry.Request
{
    /// <summary>
    /// Resolves GetItemLeadgerEntryResponse through the file-level using for
    /// ItemLeadgerEntry.Response, since the Response block is a sibling namespace, not an enclosing
    /// one.
    /// </summary>
    public class GetItemLeadgerEntryRequest : IReturn<GetItemLeadgerEntryResponse>
    {
        public ItemLeadgerEntryFilter Filter { get; set; }
    }

    public class GetItemLeadgerEntryCountRequest : IReturn<GetItemLeadgerEntryCountResponse>
    {
        public ItemLeadgerEntryFilter Filter { get; set; }
    }
}

namespace Common.Service.ServiceModel.ItemLeadgerEntry.Response
{
    public class GetItemLeadgerEntryResponse : ResponseBase
    {
        public ItemLeadgerEntryModel[] ItemLeadgerEntryModels { get; set; }
        public GetItemLeadgerEntryResponse() { }
        public GetItemLeadgerEntryResponse(Exception ex) : base(ex) { }
        public GetItemLeadgerEntryResponse(ItemLeadgerEntryModel[] itemLeadgerEntryModels) { ItemLeadgerEntryModels = itemLeadgerEntryModels; }
    }

    public class GetItemLeadgerEntryCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetItemLeadgerEntryCountResponse() { }
        public GetItemLeadgerEntryCountResponse(Exception ex) : base(ex) { }
        public GetItemLeadgerEntryCountResponse(int count) { Count = count; }
    }
}

namespace Common.Service.ServiceModel.ItemValueLeadgerEntry
{
    /// <summary>
    /// Returns Quantity and Value rather than the loaded, unloaded and balance figures of the item
    /// summary.
    /// </summary>
    public class GetSummaryItemValueLegerEntryRequest : IReturn<GetSummaryItemValueLegerEntryResponse>
    {
        public ItemValueLeadgerEntryFilter Filter { get; set; }
    }

    public class GetSummaryItemValueLegerEntryResponse : ResponseBase
    {
        public double Quantity { get; set; }
        public double Value { get; set; }
        public GetSummaryItemValueLegerEntryResponse() { }
        public GetSummaryItemValueLegerEntryResponse(Exception ex) : base(ex) { }
    }
}

namespace Common.Service.ServiceModel.ItemValueLeadgerEntry.Request
{
    /// <summary>
    /// Like the item Request block, this relies on the file-level using for
    /// ItemValueLeadgerEntry.Response to name its response types.
    /// </summary>
    public class GetItemValueLeadgerEntryRequest : IReturn<GetItemValueLeadgerEntryResponse>
    {
        public ItemValueLeadgerEntryFilter Filter { get; set; }
    }

    public class GetItemValueLeadgerEntryCountRequest : IReturn<GetItemValueLeadgerEntryCountResponse>
    {
        public ItemValueLeadgerEntryFilter Filter { get; set; }
    }
}

namespace Common.Service.ServiceModel.ItemValueLeadgerEntry.Response
{
    public class GetItemValueLeadgerEntryResponse : ResponseBase
    {
        public ItemValueLeadgerEntryModel[] ItemValueLeadgerEntryModels { get; set; }
        public GetItemValueLeadgerEntryResponse() { }
        public GetItemValueLeadgerEntryResponse(Exception ex) : base(ex) { }
        public GetItemValueLeadgerEntryResponse(ItemValueLeadgerEntryModel[] itemValueLeadgerEntryModels) { ItemValueLeadgerEntryModels = itemValueLeadgerEntryModels; }
    }

    public class GetItemValueLeadgerEntryCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetItemValueLeadgerEntryCountResponse() { }
        public GetItemValueLeadgerEntryCountResponse(Exception ex) : base(ex) { }
        public GetItemValueLeadgerEntryCountResponse(int count) { Count = count; }
    }
}

namespace Common.Service.ServiceModel.PointFidelityLeadgerEntry
{
    /// <summary>
    /// All point-fidelity requests and responses share this one namespace, with no Request or
    /// Response split.
    /// </summary>
    public class GetPointFidelityLeadgerEntryRequest : IReturn<GetPointFidelityLeadgerEntryResponse>
    {
        public PointFidelityLeadgerEntryFilter Filter { get; set; }
    }

    public class GetPointFidelityLeadgerEntryResponse : ResponseBase
    {
        public PointFidelityLeadgerEntryModel[] PointFidelityLeadgerEntryModels { get; set; }
        public GetPointFidelityLeadgerEntryResponse() { }
        public GetPointFidelityLeadgerEntryResponse(Exception ex) : base(ex) { }
        public GetPointFidelityLeadgerEntryResponse(PointFidelityLeadgerEntryModel[] pointFidelityLeadgerEntryModels) { PointFidelityLeadgerEntryModels = pointFidelityLeadgerEntryModels; }
    }

    public class GetPointFidelityLeadgerEntryCountRequest : IReturn<GetPointFidelityLeadgerEntryCountResponse>
    {
        public PointFidelityLeadgerEntryFilter Filter { get; set; }
    }

    public class GetPointFidelityLeadgerEntryCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetPointFidelityLeadgerEntryCountResponse() { }
        public GetPointFidelityLeadgerEntryCountResponse(Exception ex) : base(ex) { }
        public GetPointFidelityLeadgerEntryCountResponse(int count) { Count = count; }
    }

    public class GetSummaryPointFidelityLegerEntryRequest : IReturn<GetSummaryPointFidelityLegerEntryResponse>
    {
        public PointFidelityLeadgerEntryFilter Filter { get; set; }
    }

    /// <summary>
    /// Loaded, Used and Balance are set by property; an exception-built response leaves them at 0.
    /// </summary>
    public class GetSummaryPointFidelityLegerEntryResponse : ResponseBase
    {
        public double Loaded { get; set; }
        public double Used { get; set; }
        public double Balance { get; set; }
        public GetSummaryPointFidelityLegerEntryResponse() { }
        public GetSummaryPointFidelityLegerEntryResponse(Exception ex) : base(ex) { }
    }
}

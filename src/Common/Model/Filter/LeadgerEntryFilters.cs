/*
 * The ledger entry filters mirror their models: a shared date range sits in LeadgerEntryFilter,
 * and each entry type then has its own filter with its ids. ItemValueLeadgerEntryFilter reuses the
 * item filter's ItemId and WarehouseId, just as its model carries those same fields.
 */
using System;

namespace Common.Model.Filter
{
    public class LeadgerEntryFilter : FilterBase
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
    }

    public class AccountingLeadgerEntryFilter : LeadgerEntryFilter
    {
        public long? AccountingAccountId { get; set; }
    }

    public class PaymentLeadgerEntryFilter : LeadgerEntryFilter
    {
        public long? CustomerId { get; set; }
        public long? SupplierId { get; set; }
    }

    public class ItemLeadgerEntryFilter : LeadgerEntryFilter
    {
        public long? ItemId { get; set; }
        public long? WarehouseId { get; set; }
    }

    public class ItemValueLeadgerEntryFilter : ItemLeadgerEntryFilter { }

    public class PointFidelityLeadgerEntryFilter : LeadgerEntryFilter
    {
        public long? CustomerId { get; set; }
    }
}

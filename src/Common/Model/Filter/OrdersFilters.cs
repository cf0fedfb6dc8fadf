/*
 * Filters for orders, by supplier, warehouse and date range, and for numerations, by an optional
 * NumerationType.
 */
using System;
using Common.Enum;

namespace Common.Model.Filter
{
    public class OrdersFilter : FilterBase
    {
        public long? SupplierId { get; set; }
        public long? WarehouseId { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
    }

    public class NumerationsFilter : FilterBase
    {
        public NumerationType? NumerationType { get; set; }
    }
}

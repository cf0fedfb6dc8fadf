/*
 * Filters for the accounting lists, each adding its own criteria to FilterBase's search, order,
 * deleted flag and paging; the account and payment type filters add nothing.
 */
using System;

namespace Common.Model.Filter
{
    public class AccountingAccountsFilter : FilterBase { }

    // DateFrom / DateTo bound the due date
    public class PaymentsFilter : FilterBase
    {
        public long? CustomerId { get; set; }
        public long? SupplierId { get; set; }
        /// <summary>
        /// Nullable, so a filter can ask for confirmed payments, unconfirmed ones, or leave this
        /// criterion unset.
        /// </summary>
        public bool? Confirmed { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
    }

    public class RatesFilter : FilterBase
    {
        public long? PaymentId { get; set; }
        /// <summary>
        /// The same three-way choice as Confirmed, applied here to the instalment's Paid flag.
        /// </summary>
        public bool? Paid { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
    }

    public class PaymentTypesFilter : FilterBase { }
}

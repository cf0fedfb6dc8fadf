/*
 * Filters for registers, scales and cash departments, built on FilterBase.
 */
using Common.Enum;

namespace Common.Model.Filter
{
    public class CashBarrierFilter : FilterBase
    {
        public bool? Enabled { get; set; }
        /// <summary>
        /// Both criteria are nullable, so either one can be left unset.
        /// </summary>
        public CashType? CashType { get; set; }
        public CashBarrierFilter() { }
        /// <summary>
        /// Passes no search or order to FilterBase and sets only its deleted and All flags.
        /// </summary>
        public CashBarrierFilter(bool includeDeleted, bool all) : base(null, null, includeDeleted, all) { }
    }

    public class BalanceFilter : FilterBase
    {
        public bool? Active { get; set; }
        public BalanceFilter() { }
    }

    public class CashCategoriesFilter : FilterBase
    {
        public CashCategoriesFilter() { }
    }
}

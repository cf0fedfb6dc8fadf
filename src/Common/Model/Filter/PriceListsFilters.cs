/*
 * Filters for item lists by price group, for price groups with nothing added, and for sell
 * promotions by active state and promotion type.
 */
namespace Common.Model.Filter
{
    public class ItemListsFilter : FilterBase
    {
        public long? PriceGroupId { get; set; }
    }

    public class PriceGroupsFilter : FilterBase
    {
    }

    public class SellPromoFilter : FilterBase
    {
        public bool OnlyActive { get; set; }
        /// <summary>
        /// The promotion type is given as a nullable int rather than as an enum.
        /// </summary>
        public int? SellPromoType { get; set; }
    }
}

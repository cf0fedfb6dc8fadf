/*
 * Filters for items, item and menu categories, variants, supplier references and lots. ItemsFilter
 * carries the most switches: OnlyActive, an item ID, the category ids, and flags for the extra
 * data to load with each item.
 */
using System;
using Common.Enum;

namespace Common.Model.Filter
{
    public class ItemsFilter : FilterBase
    {
        public bool OnlyActive { get; set; }
        public long? ID { get; set; }
        public long? MenuCategoryId { get; set; }
        public long? CategoryId { get; set; }
        // Without it the items come back without their Prices per price group.
        public bool WithPricingInfo { get; set; }
        /// <summary>
        /// A second switch for extra data, alongside WithPricingInfo: whether to load the
        /// restaurant ingredients.
        /// </summary>
        public bool WithRestaurantIngredients { get; set; }

        public ItemsFilter() { }

        /// <summary>
        /// Sets the inherited flags directly, leaving Search and OrderBy null.
        /// </summary>
        public ItemsFilter(bool includeDeleted, bool onlyActive, bool all)
        {
            IncludeDeleted = includeDeleted;
            OnlyActive = onlyActive;
            All = all;
        }
    }

    public class ItemsCategoriesFilter : FilterBase
    {
        /// <summary>
        /// Not nullable: a categories filter always names one CategoryType, and that is
        /// ItemCategory (0) when the property is not set.
        /// </summary>
        public CategoryType CategoryType { get; set; }

        public ItemsCategoriesFilter() { }

        public ItemsCategoriesFilter(CategoryType categoryType)
        {
            CategoryType = categoryType;
        }
    }

    public class ItemVariantsFilter : FilterBase
    {
        public long? ItemId { get; set; }
    }

    public class ItemsReferencesFilter : FilterBase
    {
        public long? ItemId { get; set; }
        /// <summary>
        /// Both ids are nullable, so references can be narrowed by item, by supplier, by both or by
        /// neither.
        /// </summary>
        public long? SupplierId { get; set; }
    }

    public class ItemsLotsFilter : FilterBase
    {
        public long? ItemId { get; set; }
        public long? WarehouseId { get; set; }
        public DateTime? ExpiringBefore { get; set; }
    }
}

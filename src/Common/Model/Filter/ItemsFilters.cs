using Common.Enum;

namespace Common.Model.Filter
{
    public partial class ItemsFilter : FilterBase
    {
        public bool OnlyActive { get; set; }
        public long? ID { get; set; }
        public long? MenuCategoryId { get; set; }
        public bool WithPricingInfo { get; set; }
        public bool WithRestaurantIngredients { get; set; }

        public ItemsFilter() { }

        public ItemsFilter(bool includeDeleted, bool onlyActive, bool all)
        {
            IncludeDeleted = includeDeleted;
            OnlyActive = onlyActive;
            All = all;
        }
    }

    public partial class ItemsCategoriesFilter : FilterBase
    {
        public CategoryType CategoryType { get; set; }

        public ItemsCategoriesFilter() { }

        public ItemsCategoriesFilter(CategoryType categoryType)
        {
            CategoryType = categoryType;
        }
    }
}

using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public partial interface IDbItems
    {
        ItemModel[] GetItems(ItemsFilter filter);
        ItemModel GetItem(long id, ItemsFilter filter);
    }

    public partial interface IDbItemsCategories
    {
        ItemsCategoryModel[] GetItemsCategories(ItemsCategoriesFilter filter);
    }
}

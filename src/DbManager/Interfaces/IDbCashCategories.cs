/*
 * Declares listing, counting, saving and deleting cash categories, with list and count taking the
 * same filter type.
 */
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbCashCategories
    {
        CashCategoryModel[] GetCashCategories(CashCategoriesFilter filter);
        int GetCount(CashCategoriesFilter filter);
        CashCategoryModel AddOrUpdateCashCategory(CashCategoryModel model);
        bool DeleteCashCategories(CashCategoryModel[] models);
    }
}

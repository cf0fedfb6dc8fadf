/*
 * Lists, counts, saves and deletes register departments; a save needs a code that is not blank and
 * not used by any other department.
 */
using System;
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    public class DbCashCategories : IDbCashCategories
    {
        public CashCategoryModel[] GetCashCategories(CashCategoriesFilter filter) => EntityStore.List<CashCategoryModel>(q => where(q, filter), filter);

        public int GetCount(CashCategoriesFilter filter) => EntityStore.Count<CashCategoryModel>(q => where(q, filter));

        /// <summary>
        /// The registers know a department by its code: one code, one department.
        /// </summary>
        public CashCategoryModel AddOrUpdateCashCategory(CashCategoryModel model)
        {
            if (string.IsNullOrWhiteSpace(model.Code))
                throw new ArgumentException("Codice del reparto mancante.");
            // The department itself is excluded by ID, so saving it again with its own code
            // passes.
            if (EntityStore.Count<CashCategoryModel>(q => q.Where(w => w.Code == model.Code && w.ID != model.ID)) > 0)
                throw new ArgumentException("Codice del reparto già usato: " + model.Code);
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteCashCategories(CashCategoryModel[] models) => EntityStore.Delete(models);

        private static IQueryable<CashCategoryModel> where(IQueryable<CashCategoryModel> query, CashCategoriesFilter filter)
        {
            // The search text matches either the code or the description.
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.Code.Contains(filter.Search) || w.Description.Contains(filter.Search));
            return query;
        }
    }
}

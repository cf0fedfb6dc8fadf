/*
 * Lists, counts, saves and deletes price groups through EntityStore. Saving needs a description,
 * and the search matches descriptions regardless of case.
 */
using System;
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    public class DbPriceGroups : IDbPriceGroups
    {
        public PriceGroupsModel[] GetPriceGroupsModels(PriceGroupsFilter filter) => EntityStore.List<PriceGroupsModel>(q => where(q, filter), filter);

        public int GetCount(PriceGroupsFilter filter) => EntityStore.Count<PriceGroupsModel>(q => where(q, filter));

        public PriceGroupsModel AddOrUpdatePriceGroup(PriceGroupsModel model)
        {
            // A null model and a blank description both throw before anything is saved.
            if (string.IsNullOrWhiteSpace(model?.Description))
                throw new ArgumentException("Descrizione del listino mancante.");
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeletePriceGroups(PriceGroupsModel[] models) => EntityStore.Delete(models);

        private static IQueryable<PriceGroupsModel> where(IQueryable<PriceGroupsModel> query, PriceGroupsFilter filter)
        {
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.Description.ToLower().Contains(filter.Search.ToLower()));
            return query;
        }
    }
}

/*
 * Lists, counts, saves and deletes ticket types through EntityStore, with list and count sharing
 * one where.
 */
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    public class DbTicketsType : IDbTicketsType
    {
        public TicketsTypeModel[] GetTicketsTypes(TicketsTypesFilter filter) => EntityStore.List<TicketsTypeModel>(q => where(q, filter), filter);

        public int GetCount(TicketsTypesFilter filter) => EntityStore.Count<TicketsTypeModel>(q => where(q, filter));

        public TicketsTypeModel AddOrUpdateTicketsType(TicketsTypeModel model) => EntityStore.AddOrUpdate(model);

        public bool DeleteTicketsTypes(TicketsTypeModel[] models) => EntityStore.Delete(models);

        private static IQueryable<TicketsTypeModel> where(IQueryable<TicketsTypeModel> query, TicketsTypesFilter filter)
        {
            // A blank search is ignored. A non-blank one is not trimmed and matches inside the
            // code or the description. A null Enabled keeps both states.
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.Code.Contains(filter.Search) || w.Description.Contains(filter.Search));
            if (filter?.Enabled != null)
                query = query.Where(w => w.Enabled == filter.Enabled);
            return query;
        }
    }
}

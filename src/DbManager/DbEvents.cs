using System;
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    public class DbEvents : IDbEvents
    {
        public EventModel[] GetEvents(EventsFilter filter) => EntityStore.List<EventModel>(q => where(q, filter), filter);

        /// <summary>
        /// An event without a date happened now.
        /// </summary>
        public EventModel AddOrUpdateEvent(EventModel model)
        {
            MasterData.Required(model?.Description, "Descrizione dell'evento mancante.");
            if (model.Date == default)
                model.Date = DateTime.Now;
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteEvents(long[] ids) => EntityStore.Delete<EventModel>(ids);

        private static IQueryable<EventModel> where(IQueryable<EventModel> query, EventsFilter filter)
        {
            if (filter?.FromDate != null)
                query = query.Where(w => w.Date >= filter.FromDate);
            if (filter?.ToDate != null)
                query = query.Where(w => w.Date <= filter.ToDate);
            var s = MasterData.Pattern(filter);
            return s == null ? query : query.Where(w => EF.Functions.Like(w.Description, s) || EF.Functions.Like(w.Source, s));
        }
    }
}

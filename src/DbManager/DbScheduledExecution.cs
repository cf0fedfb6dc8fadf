using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    public class DbScheduledExecution : IDbScheduledExecution
    {
        public ScheduledExecutionModel GetScheduledExecution(long id) => EntityStore.Get<ScheduledExecutionModel>(id);

        public ScheduledExecutionModel[] GetScheduledExecutions(ScheduledExecutionsFilter filter)
            => EntityStore.List<ScheduledExecutionModel>(q => where(q, filter), filter);

        public int GetCount(ScheduledExecutionsFilter filter) => EntityStore.Count<ScheduledExecutionModel>(q => where(q, filter));

        public ScheduledExecutionModel AddOrUpdateScheduledExecution(ScheduledExecutionModel model)
        {
            MasterData.Required(model?.Description, "Descrizione dell'esecuzione pianificata mancante.");
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteScheduledExecutions(ScheduledExecutionModel[] models) => EntityStore.Delete(models);

        private static IQueryable<ScheduledExecutionModel> where(IQueryable<ScheduledExecutionModel> query, ScheduledExecutionsFilter filter)
        {
            if (filter?.Enabled != null)
                query = query.Where(w => w.Enabled == filter.Enabled);
            var s = MasterData.Pattern(filter);
            return s == null ? query : query.Where(w => EF.Functions.Like(w.Description, s));
        }
    }
}

using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbScheduledExecution
    {
        ScheduledExecutionModel GetScheduledExecution(long id);
        ScheduledExecutionModel[] GetScheduledExecutions(ScheduledExecutionsFilter filter);
        int GetCount(ScheduledExecutionsFilter filter);
        ScheduledExecutionModel AddOrUpdateScheduledExecution(ScheduledExecutionModel model);
        bool DeleteScheduledExecutions(ScheduledExecutionModel[] models);
    }
}

using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbEvents
    {
        EventModel[] GetEvents(EventsFilter filter);
        EventModel AddOrUpdateEvent(EventModel model);
        bool DeleteEvents(long[] ids);
    }
}

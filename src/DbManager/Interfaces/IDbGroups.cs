using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbGroups
    {
        GroupsModel GetGroup(long id);
        GroupsModel[] GetGroups(GroupsFilter filter);
        int GetCount(GroupsFilter filter);
        GroupsModel AddOrUpdateGroups(GroupsModel model);
        bool DeleteGroups(long[] ids);
    }
}

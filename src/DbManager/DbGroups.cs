using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    public class DbGroups : IDbGroups
    {
        public GroupsModel GetGroup(long id) => EntityStore.Get<GroupsModel>(id);

        public GroupsModel[] GetGroups(GroupsFilter filter) => EntityStore.List<GroupsModel>(q => where(q, filter), filter);

        public int GetCount(GroupsFilter filter) => EntityStore.Count<GroupsModel>(q => where(q, filter));

        public GroupsModel AddOrUpdateGroups(GroupsModel model)
        {
            MasterData.Required(model?.Description, "Descrizione del gruppo mancante.");
            MasterData.Unique<GroupsModel>(model.ID, model.Code, w => w.Code == model.Code, "Codice gruppo");
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteGroups(long[] ids) => EntityStore.Delete<GroupsModel>(ids);

        private static IQueryable<GroupsModel> where(IQueryable<GroupsModel> query, GroupsFilter filter)
        {
            var s = MasterData.Pattern(filter);
            return s == null ? query : query.Where(w => EF.Functions.Like(w.Description, s) || EF.Functions.Like(w.Code, s));
        }
    }
}

using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    public class DbCap : IDbCap
    {
        public CapModel[] GetCaps(CapsFilter filter) => EntityStore.List<CapModel>(q => where(q, filter), filter);

        public int GetCount(CapsFilter filter) => EntityStore.Count<CapModel>(q => where(q, filter));

        public CapModel AddOrUpdateCap(CapModel model)
        {
            MasterData.Required(model?.Cap, "CAP mancante.");
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteCaps(CapModel[] models) => EntityStore.Delete(models);

        private static IQueryable<CapModel> where(IQueryable<CapModel> query, CapsFilter filter)
        {
            var s = MasterData.Pattern(filter);
            return s == null ? query : query.Where(w => EF.Functions.Like(w.Cap, s) || EF.Functions.Like(w.City, s) || EF.Functions.Like(w.Province, s));
        }
    }
}

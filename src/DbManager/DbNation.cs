using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    public class DbNation : IDbNation
    {
        public NationModel[] GetNations(NationsFilter filter) => EntityStore.List<NationModel>(q => where(q, filter), filter);

        public int GetCount(NationsFilter filter) => EntityStore.Count<NationModel>(q => where(q, filter));

        public NationModel AddOrUpdateNation(NationModel model)
        {
            MasterData.Required(model?.Description, "Descrizione della nazione mancante.");
            MasterData.Unique<NationModel>(model.ID, model.IsoCode, w => w.IsoCode == model.IsoCode, "Codice ISO");
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteNations(NationModel[] models) => EntityStore.Delete(models);

        private static IQueryable<NationModel> where(IQueryable<NationModel> query, NationsFilter filter)
        {
            var s = MasterData.Pattern(filter);
            return s == null ? query : query.Where(w => EF.Functions.Like(w.IsoCode, s) || EF.Functions.Like(w.Description, s));
        }
    }
}

using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    public class DbVat : IDbVat
    {
        public VatModel[] GetVats(VatsFilter filter) => EntityStore.List<VatModel>(q => where(q, filter), filter);

        public int GetCount(VatsFilter filter) => EntityStore.Count<VatModel>(q => where(q, filter));

        public VatModel AddOrUpdateVat(VatModel model)
        {
            MasterData.Required(model?.Code, "Codice IVA mancante.");
            MasterData.Unique<VatModel>(model.ID, model.Code, w => w.Code == model.Code, "Codice IVA");
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteVats(VatModel[] models) => EntityStore.Delete(models);

        private static IQueryable<VatModel> where(IQueryable<VatModel> query, VatsFilter filter)
        {
            if (filter?.Enabled != null)
                query = query.Where(w => w.Enabled == filter.Enabled);
            var s = MasterData.Pattern(filter);
            return s == null ? query : query.Where(w => EF.Functions.Like(w.Code, s) || EF.Functions.Like(w.Description, s));
        }
    }
}

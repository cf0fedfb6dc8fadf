using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    public class DbSuppliers : IDbSuppliers
    {
        public SupplierModel[] GetSuppliers(SuppliersFilter filter) => EntityStore.List<SupplierModel>(q => where(q, filter), filter);

        public int GetCount(SuppliersFilter filter) => EntityStore.Count<SupplierModel>(q => where(q, filter));

        public SupplierModel AddOrUpdateSupplier(SupplierModel model)
        {
            MasterData.Required(model?.CompanyName, "Ragione sociale del fornitore mancante.");
            MasterData.Unique<SupplierModel>(model.ID, model.Code, w => w.Code == model.Code, "Codice fornitore");
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteSuppliers(SupplierModel[] models) => EntityStore.Delete(models);

        private static IQueryable<SupplierModel> where(IQueryable<SupplierModel> query, SuppliersFilter filter)
        {
            var s = MasterData.Pattern(filter);
            return s == null ? query : query.Where(w => EF.Functions.Like(w.CompanyName, s) || EF.Functions.Like(w.Code, s) || EF.Functions.Like(w.VatNumber, s));
        }
    }
}

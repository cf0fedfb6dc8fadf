using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    public class DbCustomers : IDbCustomers
    {
        public CustomerModel[] GetCustomers(CustomersFilter filter) => EntityStore.List<CustomerModel>(q => where(q, filter), filter);

        public CustomerModel GetCustomer(long id) => EntityStore.Get<CustomerModel>(id);

        public int GetCount(CustomersFilter filter) => EntityStore.Count<CustomerModel>(q => where(q, filter));

        public CustomerModel AddOrUpdateCustomer(CustomerModel model)
        {
            MasterData.Required(model?.CompanyName, "Ragione sociale del cliente mancante.");
            MasterData.Unique<CustomerModel>(model.ID, model.Code, w => w.Code == model.Code, "Codice cliente");
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteCustomers(CustomerModel[] models) => EntityStore.Delete(models);

        private static IQueryable<CustomerModel> where(IQueryable<CustomerModel> query, CustomersFilter filter)
        {
            var s = MasterData.Pattern(filter);
            return s == null ? query : query.Where(w => EF.Functions.Like(w.CompanyName, s) || EF.Functions.Like(w.Code, s)
                || EF.Functions.Like(w.VatNumber, s) || EF.Functions.Like(w.FiscalCode, s));
        }
    }
}

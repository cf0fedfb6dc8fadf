using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    public class DbDepartment : IDbDepartment
    {
        public DepartmentModel[] GetDepartments(DepartmentsFilter filter) => EntityStore.List<DepartmentModel>(q => where(q, filter), filter);

        public int GetCount(DepartmentsFilter filter) => EntityStore.Count<DepartmentModel>(q => where(q, filter));

        public DepartmentModel AddOrUpdateDepartment(DepartmentModel model)
        {
            MasterData.Required(model?.Description, "Descrizione del reparto mancante.");
            MasterData.Unique<DepartmentModel>(model.ID, model.Code, w => w.Code == model.Code, "Codice reparto");
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteDepartments(DepartmentModel[] models) => EntityStore.Delete(models);

        private static IQueryable<DepartmentModel> where(IQueryable<DepartmentModel> query, DepartmentsFilter filter)
        {
            var s = MasterData.Pattern(filter);
            return s == null ? query : query.Where(w => EF.Functions.Like(w.Description, s) || EF.Functions.Like(w.Code, s));
        }
    }
}

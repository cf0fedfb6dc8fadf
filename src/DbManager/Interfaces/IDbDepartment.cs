using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbDepartment
    {
        DepartmentModel[] GetDepartments(DepartmentsFilter filter);
        int GetCount(DepartmentsFilter filter);
        DepartmentModel AddOrUpdateDepartment(DepartmentModel model);
        bool DeleteDepartments(DepartmentModel[] models);
    }
}

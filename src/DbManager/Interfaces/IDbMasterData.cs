/*
 * Declares the contracts for suppliers, groups, departments, caps, scheduled executions and
 * events. Each has a filtered read and add-or-update. All except events also have a count that
 * takes the same filter type.
 */
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbSuppliers
    {
        SupplierModel[] GetSuppliers(SuppliersFilter filter);
        int GetCount(SuppliersFilter filter);
        SupplierModel AddOrUpdateSupplier(SupplierModel model);
        bool DeleteSuppliers(SupplierModel[] models);
    }

    /// <summary>
    /// Groups and scheduled executions also have a read by single ID; groups are deleted by ID
    /// array, not by models.
    /// </summary>
    public interface IDbGroups
    {
        GroupsModel GetGroup(long id);
        GroupsModel[] GetGroups(GroupsFilter filter);
        int GetCount(GroupsFilter filter);
        GroupsModel AddOrUpdateGroups(GroupsModel model);
        bool DeleteGroups(long[] ids);
    }

    public interface IDbDepartment
    {
        DepartmentModel[] GetDepartments(DepartmentsFilter filter);
        int GetCount(DepartmentsFilter filter);
        DepartmentModel AddOrUpdateDepartment(DepartmentModel model);
        bool DeleteDepartments(DepartmentModel[] models);
    }

    public interface IDbCap
    {
        CapModel[] GetCaps(CapsFilter filter);
        int GetCount(CapsFilter filter);
        CapModel AddOrUpdateCap(CapModel model);
        bool DeleteCaps(CapModel[] models);
    }

    public interface IDbScheduledExecution
    {
        ScheduledExecutionModel GetScheduledExecution(long id);
        ScheduledExecutionModel[] GetScheduledExecutions(ScheduledExecutionsFilter filter);
        int GetCount(ScheduledExecutionsFilter filter);
        ScheduledExecutionModel AddOrUpdateScheduledExecution(ScheduledExecutionModel model);
        bool DeleteScheduledExecutions(ScheduledExecutionModel[] models);
    }

    /// <summary>
    /// Events have no count method and, like groups, are deleted by an array of IDs.
    /// </summary>
    public interface IDbEvents
    {
        EventModel[] GetEvents(EventsFilter filter);
        EventModel AddOrUpdateEvent(EventModel model);
        bool DeleteEvents(long[] ids);
    }
}

/*
 * Data access for the master-data tables: each Db* class lists, counts, saves and deletes the rows
 * of one model through EntityStore, and the static MasterData helper supplies their shared checks.
 * A save runs Required first and, for most models, Unique on the code second, and only then calls
 * AddOrUpdate. Any failure throws ArgumentException with the Italian message shown and stores
 * nothing. Each class's private where adds the filter's optional Enabled or date conditions and
 * then the LIKE search from Pattern. GetX and GetCount share that where, so the list and its count
 * agree. Deleting suppliers first checks that no document refers to them.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.DbOperatons.Model;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    /// <summary>
    /// The checks and the search shared by the master data (customers, suppliers, VAT, …).
    /// </summary>
    internal static class MasterData
    {
        /// <summary>
        /// A null, empty or whitespace-only text throws with the caller's message. Callers pass
        /// model?.Field, so a null model fails here before any model.ID is read.
        /// </summary>
        public static void Required(string text, string error)
        {
            if (string.IsNullOrWhiteSpace(text))
                throw new ArgumentException(error);
        }

        /// <summary>
        /// A code, when given, may belong to one row only.
        /// </summary>
        public static void Unique<T>(long id, string code, Expression<Func<T, bool>> same, string what) where T : class
        {
            // A blank code skips the check, so any number of rows may have no code. Example:
            // saving ID 5 with code "A1" while row 7 already has "A1" makes Taken count one row,
            // and the save throws "… già usato: A1".
            if (!string.IsNullOrWhiteSpace(code) && Taken(id, same))
                throw new ArgumentException($"{what} già usato: {code}");
        }

        /// <summary>
        /// Counts rows that match same and whose "ID" column differs from id. EF.Property reads the
        /// column by name, so T must map a long property called ID. A new row whose id matches no
        /// stored row is compared against every row.
        /// </summary>
        public static bool Taken<T>(long id, Expression<Func<T, bool>> same) where T : class
            => EntityStore.Count<T>(q => q.Where(same).Where(e => EF.Property<long>(e, "ID") != id)) > 0;

        /// <summary>
        /// The LIKE pattern of the filter's search (case-insensitive), or null without one.
        /// </summary>
        public static string Pattern(FilterBase filter)
            => string.IsNullOrWhiteSpace(filter?.Search) ? null : $"%{filter.Search.Trim()}%";
    }

    /// <summary>
    /// Customers need a company name, and their code, when given, must be unique.
    /// </summary>
    public class DbCustomers : IDbCustomers
    {
        public CustomerModel[] GetCustomers(CustomersFilter filter) => EntityStore.List<CustomerModel>(q => where(q, filter), filter);

        public CustomerModel GetCustomer(long id) => EntityStore.Get<CustomerModel>(id);

        public int GetCount(CustomersFilter filter) => EntityStore.Count<CustomerModel>(q => where(q, filter));

        public CustomerModel AddOrUpdateCustomer(CustomerModel model)
        {
            MasterData.Required(model?.CompanyName, "Ragione sociale del cliente mancante.");
            // The code is compared exactly as given, with no trimming, unlike user names in
            // DbLogin.
            MasterData.Unique<CustomerModel>(model.ID, model.Code, w => w.Code == model.Code, "Codice cliente");
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteCustomers(CustomerModel[] models) => EntityStore.Delete(models);

        private static IQueryable<CustomerModel> where(IQueryable<CustomerModel> query, CustomersFilter filter)
        {
            var s = MasterData.Pattern(filter);
            // The search matches if any of the four columns contains it. Example: a search of "
            // ros " becomes "%ros%" and finds a CompanyName "Rossi Srl" or a Code "ROS1" wherever
            // the database's LIKE treats case that way.
            return s == null ? query : query.Where(w => EF.Functions.Like(w.CompanyName, s) || EF.Functions.Like(w.Code, s)
                || EF.Functions.Like(w.VatNumber, s) || EF.Functions.Like(w.FiscalCode, s));
        }
    }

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

        /// <summary>
        /// A supplier of stored documents stays.
        /// </summary>
        public bool DeleteSuppliers(SupplierModel[] models)
        {
            // IDs are made nullable to compare with Document.SupplierId. Null entries and a null
            // array simply add no IDs.
            var ids = (models ?? new SupplierModel[0]).Where(m => m != null).Select(m => (long?)m.ID).ToArray();
            // If even one document refers to any supplier in the batch, the whole batch is refused
            // and nothing is deleted.
            if (EntityStore.Count<Document>(q => q.Where(d => ids.Contains(d.SupplierId))) > 0)
                throw new ArgumentException("Il fornitore ha dei documenti: non può essere eliminato.");
            return EntityStore.Delete(models);
        }

        private static IQueryable<SupplierModel> where(IQueryable<SupplierModel> query, SuppliersFilter filter)
        {
            var s = MasterData.Pattern(filter);
            // Unlike the customer search, the fiscal code is not searched here.
            return s == null ? query : query.Where(w => EF.Functions.Like(w.CompanyName, s) || EF.Functions.Like(w.Code, s) || EF.Functions.Like(w.VatNumber, s));
        }
    }

    public class DbGroups : IDbGroups
    {
        public GroupsModel GetGroup(long id) => EntityStore.Get<GroupsModel>(id);

        public GroupsModel[] GetGroups(GroupsFilter filter) => EntityStore.List<GroupsModel>(q => where(q, filter), filter);

        public int GetCount(GroupsFilter filter) => EntityStore.Count<GroupsModel>(q => where(q, filter));

        public GroupsModel AddOrUpdateGroups(GroupsModel model)
        {
            // Groups require a description rather than a company name; their code stays optional
            // but unique.
            MasterData.Required(model?.Description, "Descrizione del gruppo mancante.");
            MasterData.Unique<GroupsModel>(model.ID, model.Code, w => w.Code == model.Code, "Codice gruppo");
            return EntityStore.AddOrUpdate(model);
        }

        /// <summary>
        /// Groups and events are deleted by ID, while the other classes here delete the model
        /// objects they are given.
        /// </summary>
        public bool DeleteGroups(long[] ids) => EntityStore.Delete<GroupsModel>(ids);

        private static IQueryable<GroupsModel> where(IQueryable<GroupsModel> query, GroupsFilter filter)
        {
            var s = MasterData.Pattern(filter);
            return s == null ? query : query.Where(w => EF.Functions.Like(w.Description, s) || EF.Functions.Like(w.Code, s));
        }
    }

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

    public class DbCap : IDbCap
    {
        public CapModel[] GetCaps(CapsFilter filter) => EntityStore.List<CapModel>(q => where(q, filter), filter);

        public int GetCount(CapsFilter filter) => EntityStore.Count<CapModel>(q => where(q, filter));

        public CapModel AddOrUpdateCap(CapModel model)
        {
            // Only the CAP itself is required, and there is no uniqueness check, so the same CAP
            // may appear on several rows, for example one per city.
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

    public class DbVat : IDbVat
    {
        public VatModel[] GetVats(VatsFilter filter) => EntityStore.List<VatModel>(q => where(q, filter), filter);

        public int GetCount(VatsFilter filter) => EntityStore.Count<VatModel>(q => where(q, filter));

        public VatModel AddOrUpdateVat(VatModel model)
        {
            // For VAT the code is both required and unique, so the Unique check always runs.
            MasterData.Required(model?.Code, "Codice IVA mancante.");
            MasterData.Unique<VatModel>(model.ID, model.Code, w => w.Code == model.Code, "Codice IVA");
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteVats(VatModel[] models) => EntityStore.Delete(models);

        private static IQueryable<VatModel> where(IQueryable<VatModel> query, VatsFilter filter)
        {
            // A null Enabled leaves both enabled and disabled rows. When set, it is combined with
            // the search by AND.
            if (filter?.Enabled != null)
                query = query.Where(w => w.Enabled == filter.Enabled);
            var s = MasterData.Pattern(filter);
            return s == null ? query : query.Where(w => EF.Functions.Like(w.Code, s) || EF.Functions.Like(w.Description, s));
        }
    }

    public class DbNation : IDbNation
    {
        public NationModel[] GetNations(NationsFilter filter) => EntityStore.List<NationModel>(q => where(q, filter), filter);

        public int GetCount(NationsFilter filter) => EntityStore.Count<NationModel>(q => where(q, filter));

        public NationModel AddOrUpdateNation(NationModel model)
        {
            MasterData.Required(model?.Description, "Descrizione della nazione mancante.");
            // Uniqueness is on IsoCode, which stays optional, while the description is the
            // required field.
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

    public class DbWarehouse : IDbWarehouse
    {
        public WarehouseModel[] GetWarehouses(WarehousesFilter filter) => EntityStore.List<WarehouseModel>(q => where(q, filter), filter);

        public int GetCount(WarehousesFilter filter) => EntityStore.Count<WarehouseModel>(q => where(q, filter));

        public WarehouseModel AddOrUpdateWarehouse(WarehouseModel model)
        {
            // A single message covers both failures that CheckWarehouse folds into false: a
            // missing code or one already in use.
            if (!CheckWarehouse(model))
                throw new ArgumentException("Codice magazzino mancante o già usato: " + model?.Code);
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteWarehouses(WarehouseModel[] models) => EntityStore.Delete(models);

        /// <summary>
        /// Unlike the other codes, a warehouse code is required. A null model gives false, so
        /// callers can test a warehouse before saving it.
        /// </summary>
        public bool CheckWarehouse(WarehouseModel model)
            => !string.IsNullOrWhiteSpace(model?.Code) && !MasterData.Taken<WarehouseModel>(model.ID, w => w.Code == model.Code);

        private static IQueryable<WarehouseModel> where(IQueryable<WarehouseModel> query, WarehousesFilter filter)
        {
            if (filter?.Enabled != null)
                query = query.Where(w => w.Enabled == filter.Enabled);
            var s = MasterData.Pattern(filter);
            return s == null ? query : query.Where(w => EF.Functions.Like(w.Code, s) || EF.Functions.Like(w.Description, s));
        }
    }

    public class DbScheduledExecution : IDbScheduledExecution
    {
        public ScheduledExecutionModel GetScheduledExecution(long id) => EntityStore.Get<ScheduledExecutionModel>(id);

        public ScheduledExecutionModel[] GetScheduledExecutions(ScheduledExecutionsFilter filter)
            => EntityStore.List<ScheduledExecutionModel>(q => where(q, filter), filter);

        public int GetCount(ScheduledExecutionsFilter filter) => EntityStore.Count<ScheduledExecutionModel>(q => where(q, filter));

        public ScheduledExecutionModel AddOrUpdateScheduledExecution(ScheduledExecutionModel model)
        {
            // Only a description is required, and nothing needs to be unique.
            MasterData.Required(model?.Description, "Descrizione dell'esecuzione pianificata mancante.");
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteScheduledExecutions(ScheduledExecutionModel[] models) => EntityStore.Delete(models);

        private static IQueryable<ScheduledExecutionModel> where(IQueryable<ScheduledExecutionModel> query, ScheduledExecutionsFilter filter)
        {
            if (filter?.Enabled != null)
                query = query.Where(w => w.Enabled == filter.Enabled);
            var s = MasterData.Pattern(filter);
            return s == null ? query : query.Where(w => EF.Functions.Like(w.Description, s));
        }
    }

    public class DbEvents : IDbEvents
    {
        public EventModel[] GetEvents(EventsFilter filter) => EntityStore.List<EventModel>(q => where(q, filter), filter);

        /// <summary>
        /// An event without a date happened now.
        /// </summary>
        public EventModel AddOrUpdateEvent(EventModel model)
        {
            MasterData.Required(model?.Description, "Descrizione dell'evento mancante.");
            // An unset DateTime equals default, which is DateTime.MinValue. Such events get the
            // local time of the save, while any explicit date is kept.
            if (model.Date == default)
                model.Date = DateTime.Now;
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteEvents(long[] ids) => EntityStore.Delete<EventModel>(ids);

        private static IQueryable<EventModel> where(IQueryable<EventModel> query, EventsFilter filter)
        {
            // Both bounds are inclusive and compare the full time. If ToDate holds midnight of a
            // day, events later that same day fall outside the range.
            if (filter?.FromDate != null)
                query = query.Where(w => w.Date >= filter.FromDate);
            if (filter?.ToDate != null)
                query = query.Where(w => w.Date <= filter.ToDate);
            var s = MasterData.Pattern(filter);
            // The search matches the description or the source of the event.
            return s == null ? query : query.Where(w => EF.Functions.Like(w.Description, s) || EF.Functions.Like(w.Source, s));
        }
    }
}

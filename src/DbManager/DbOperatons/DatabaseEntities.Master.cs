/*
 * Adds the master-data entity sets to the DatabaseEntities context. These cover customers, groups,
 * departments, CAPs, VAT codes, nations, warehouses, scheduled executions, events, server slave
 * entities and mobile data. MobileData holds MobileDataModel, the type that DbMobile.SendDataToBo
 * saves.
 */
using Common.Model;
using Microsoft.EntityFrameworkCore;

namespace DbManager.DbOperatons
{
    public partial class DatabaseEntities
    {
        public DbSet<CustomerModel> Customers { get; set; }
        public DbSet<GroupsModel> Groups { get; set; }
        public DbSet<DepartmentModel> Departments { get; set; }
        public DbSet<CapModel> Caps { get; set; }
        public DbSet<VatModel> Vats { get; set; }
        public DbSet<NationModel> Nations { get; set; }
        public DbSet<WarehouseModel> Warehouses { get; set; }
        public DbSet<ScheduledExecutionModel> ScheduledExecutions { get; set; }
        public DbSet<EventModel> Events { get; set; }
        public DbSet<ServerSlaveEntityModel> ServerSlaveEntities { get; set; }
        public DbSet<MobileDataModel> MobileData { get; set; }
    }
}

/*
 * Adds the accounting and payment entity sets to the DatabaseEntities context. These cover
 * accounts, ledger entries for accounts, payments, items, item values and fidelity points, plus
 * payments, rates, and payment methods and types. Each DbSet is queried and saved through the same
 * context.
 */
using Common.Model;
using Microsoft.EntityFrameworkCore;

namespace DbManager.DbOperatons
{
    public partial class DatabaseEntities
    {
        public DbSet<AccountingAccountsModel> AccountingAccounts { get; set; }
        public DbSet<AccountingLeadgerEntryModel> AccountingLeadgerEntries { get; set; }
        public DbSet<PaymentLeadgerEntryModel> PaymentLeadgerEntries { get; set; }
        public DbSet<ItemLeadgerEntryModel> ItemLeadgerEntries { get; set; }
        public DbSet<ItemValueLeadgerEntryModel> ItemValueLeadgerEntries { get; set; }
        public DbSet<PointFidelityLeadgerEntryModel> PointFidelityLeadgerEntries { get; set; }
        public DbSet<PaymentsModel> Payments { get; set; }
        public DbSet<RatesModel> Rates { get; set; }
        public DbSet<PaymentMethodModel> PaymentMethods { get; set; }
        public DbSet<PaymentTypesModel> PaymentTypes { get; set; }
    }
}

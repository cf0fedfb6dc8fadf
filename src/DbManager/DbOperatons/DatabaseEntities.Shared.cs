/*
 * Adds the sets for items, barcodes, SellPromo, CashBarrier, balances, the PLU table, ServerSlave
 * and suppliers. OnModelCreating maps them along with every other set, because it finds DbSet
 * properties by reflection on the whole class.
 */
using Common.Model;
using Microsoft.EntityFrameworkCore;

namespace DbManager.DbOperatons
{
    /// <summary>
    /// The sets that more than one area reads directly.
    /// </summary>
    public partial class DatabaseEntities
    {
        public DbSet<ItemModel> Items { get; set; }
        public DbSet<BarcodeModel> Barcodes { get; set; }
        public DbSet<SellPromoModel> SellPromo { get; set; }
        public DbSet<CashBarrierModel> CashBarrier { get; set; }
        public DbSet<BalanceModel> Balances { get; set; }
        public DbSet<PluModel> PLUTable { get; set; }
        public DbSet<ServerSlaveModel> ServerSlave { get; set; }
        public DbSet<SupplierModel> Suppliers { get; set; }
    }
}

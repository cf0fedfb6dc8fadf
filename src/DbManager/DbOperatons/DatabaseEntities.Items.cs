/*
 * Adds item data to the DatabaseEntities context: categories, variants, stock, lots, costs and
 * supplier references. Each is a DbSet that is queried and saved through that same context.
 */
using Common.Model;
using Microsoft.EntityFrameworkCore;

namespace DbManager.DbOperatons
{
    public partial class DatabaseEntities
    {
        public DbSet<ItemsCategoryModel> ItemsCategories { get; set; }
        public DbSet<ItemVariantModel> ItemVariants { get; set; }
        public DbSet<ItemStockModel> ItemsStock { get; set; }
        public DbSet<ItemLotModel> ItemsLots { get; set; }
        public DbSet<ItemCostModel> ItemsCost { get; set; }
        public DbSet<SupplierReferenceModel> SupplierReferences { get; set; }
    }
}

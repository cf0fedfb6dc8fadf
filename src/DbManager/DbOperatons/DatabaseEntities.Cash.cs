/*
 * Adds cash categories, gift cards and ticket types as entity sets of the DatabaseEntities
 * context.
 */
using Common.Model;
using Microsoft.EntityFrameworkCore;

namespace DbManager.DbOperatons
{
    public partial class DatabaseEntities
    {
        public DbSet<CashCategoryModel> CashCategories { get; set; }
        public DbSet<GiftCardsModel> GiftCards { get; set; }
        public DbSet<TicketsTypeModel> TicketsTypes { get; set; }
    }
}

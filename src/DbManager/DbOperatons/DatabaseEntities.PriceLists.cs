/*
 * Adds the PriceGroups and ItemLists sets to the database context.
 */
using Common.Model;
using Microsoft.EntityFrameworkCore;

namespace DbManager.DbOperatons
{
    public partial class DatabaseEntities
    {
        public DbSet<PriceGroupsModel> PriceGroups { get; set; }
        public DbSet<ItemListModel> ItemLists { get; set; }
    }
}

/*
 * Adds the Orders and Numerations sets to the database context.
 */
using Common.Model;
using Microsoft.EntityFrameworkCore;

namespace DbManager.DbOperatons
{
    public partial class DatabaseEntities
    {
        public DbSet<OrderModel> Orders { get; set; }
        public DbSet<NumerationsModel> Numerations { get; set; }
    }
}

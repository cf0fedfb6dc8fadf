/*
 * Adds the RestaurantOrderPayments set to the database context.
 */
using Common.Model;
using Microsoft.EntityFrameworkCore;

namespace DbManager.DbOperatons
{
    public partial class DatabaseEntities
    {
        public DbSet<RestaurantOrderPaymentModel> RestaurantOrderPayments { get; set; }
    }
}

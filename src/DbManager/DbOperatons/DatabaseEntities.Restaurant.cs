/*
 * Adds the restaurant sets to the database context: waiter, kitchen, table and totem devices, plus
 * ingredients, halls, tables, hall decorations, formats, sold-out items and printers.
 */
using Common.Model;
using Microsoft.EntityFrameworkCore;

namespace DbManager.DbOperatons
{
    public partial class DatabaseEntities
    {
        public DbSet<RestaurantWaiterDeviceModel> RestaurantWaiterDevices { get; set; }
        public DbSet<RestaurantKitchenDeviceModel> RestaurantKitchenDevices { get; set; }
        public DbSet<RestaurantTableDeviceModel> RestaurantTableDevices { get; set; }
        public DbSet<RestaurantTotemDeviceModel> RestaurantTotemDevices { get; set; }
        public DbSet<RestaurantIngredientModel> RestaurantIngredients { get; set; }
        public DbSet<RestaurantHallModel> RestaurantHalls { get; set; }
        public DbSet<RestaurantTableModel> RestaurantTables { get; set; }
        public DbSet<RestaurantHallDecorationModel> RestaurantHallDecorations { get; set; }
        public DbSet<RestaurantFormatModel> RestaurantFormats { get; set; }
        /// <summary>
        /// LinesBefore, a long array written by DbRestaurant, is not scalar and long has no set, so
        /// OnModelCreating gives it a JSON column unless it is marked NotMapped.
        /// </summary>
        public DbSet<RestaurantSoldOutItemModel> RestaurantSoldOutItems { get; set; }
        public DbSet<RestaurantPrinterModel> RestaurantPrinters { get; set; }
    }
}

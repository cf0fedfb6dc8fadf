/*
 * Adds the Users and ServerConfig sets to the database context.
 */
using Common.Model;
using Microsoft.EntityFrameworkCore;

namespace DbManager.DbOperatons
{
    public partial class DatabaseEntities
    {
        public DbSet<UserModel> Users { get; set; }
        public DbSet<ServerConfigModel> ServerConfig { get; set; }
    }
}

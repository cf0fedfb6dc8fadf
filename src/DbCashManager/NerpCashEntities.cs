using Microsoft.EntityFrameworkCore;

namespace DbCashManager
{
    /// <summary>
    /// The own database of a cash register, reached at the register's address: here a SQLite
    /// file at that path.
    /// </summary>
    public class NerpCashEntities : DbContext
    {
        private readonly string _address;
        private readonly int _timeout;

        public DbSet<Settings> Settings { get; set; }

        public NerpCashEntities(bool noTracking, int timeout, string address)
        {
            _address = address;
            _timeout = timeout;
            if (noTracking)
                ChangeTracker.QueryTrackingBehavior = QueryTrackingBehavior.NoTracking;
            // A register's database file that is new gets its schema here.
            Database.EnsureCreated();
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite("Data Source=" + _address, o => o.CommandTimeout(_timeout));
        }
    }

    /// <summary>
    /// One setting of a cash register: key 100 = "1" asks it for the daily closing.
    /// </summary>
    public class Settings
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int SettingKey { get; set; }
        public string SettingValue { get; set; }
    }
}

using Common.Model;
using Microsoft.EntityFrameworkCore;

namespace DbManager.DbOperatons
{
    // Temporary: the master-data area declares this set; delete this file when both are merged.
    public partial class DatabaseEntities
    {
        public DbSet<CustomerModel> Customers { get; set; }
    }
}

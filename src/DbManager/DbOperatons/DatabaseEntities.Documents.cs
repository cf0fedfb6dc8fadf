/*
 * Adds documents, their lines and the imports buffer to the context. Documents holds the Document
 * type that DbSuppliers counts before deleting suppliers.
 */
using Common.Model;
using DbManager.DbOperatons.Model;
using Microsoft.EntityFrameworkCore;

namespace DbManager.DbOperatons
{
    public partial class DatabaseEntities
    {
        public DbSet<Document> Documents { get; set; }
        public DbSet<DocumentLinesModel> DocumentLines { get; set; }
        public DbSet<ImportsBufferModel> ImportsBuffer { get; set; }
    }
}

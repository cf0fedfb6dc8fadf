/*
 * Adds the ImpostazioniAvvisi and StatiAvvisi alert entity sets to the DatabaseEntities context.
 */
using Common.Service.ServiceModel.Avvisi;
using Microsoft.EntityFrameworkCore;

namespace DbManager.DbOperatons
{
    public partial class DatabaseEntities
    {
        public DbSet<ImpostazioniAvvisiModel> ImpostazioniAvvisi { get; set; }
        public DbSet<StatoAvvisoUtente> StatiAvvisi { get; set; }
    }
}

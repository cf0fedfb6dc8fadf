/*
 * Adds the AI document readings and the AI assistant questions to the DatabaseEntities context.
 */
using Common.Service.ServiceModel.LettureIa;
using Microsoft.EntityFrameworkCore;

namespace DbManager.DbOperatons
{
    public partial class DatabaseEntities
    {
        public DbSet<LetturaIaModel> AiDocumentReadings { get; set; }
        public DbSet<DomandaAssistenteIaModel> AiAssistantQuestions { get; set; }
    }
}

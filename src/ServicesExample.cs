using Common.Helper;
using Common.Model;
using DbManager.Interfaces;
using ServiceStack;
using Common.Service.ServiceModel.ItemLeadgerEntry;
using Common.Service.ServiceModel.ItemLeadgerEntry.Request;
using Common.Service.ServiceModel.ItemLeadgerEntry.Response;
using Common.Service.ServiceModel.ItemValueLeadgerEntry;
using Common.Service.ServiceModel.ItemValueLeadgerEntry.Request;
using Common.Service.ServiceModel.ItemValueLeadgerEntry.Response;
using DbManager;
using Common.Service.ServiceModel.AccountingLeadgerEntry;
using Common.Service.ServiceModel.Restaurant.Request;
using Common.Service.ServiceModel.Restaurant.Response;
using Common.Service.ServiceModel.Restaurant;
using Common.Service.ServiceModel.ItemsCategories;
using Common.Service.ServiceModel.Items;
using Common.Enum;
using Common.Service.ServiceModel.ItemLists.Request;
using Common.Service.ServiceModel.ItemLists.Response;
using Common.Service.ServiceModel.ItemsCategories.Request;
using Common.Service.ServiceModel.ItemsCategories.Response;
using Server.SF_InvoiceManager;
using Common.Service.ServiceModel.ItemsLotsAndExpirations;

namespace Server.FenvoRia
{
    /// <summary>
    /// I servizi del WEB API devono restituire solo Response come tipo di ritorno.
    /// 
    /// Eventuali chiamate alla business logic della applicazione devono essere inserite
    /// nella directory di progetto "ServerBusinessLogic"
    /// 
    /// Per rigenerare le classi/modelli client, fare tasto destro sul nome del progetto in Visual Studio
    /// poi cliccare su "Update Service References".
    /// 
    /// La connessione con il DB viene aperta automaticamente prima dell'esecuzione del servizio.
    /// La connessione viene chiusa automaticamente a fine esecuzione.
    /// </summary>
    public partial class Services : ServiceStack.Service
    {
        /// <summary>
        /// Private, yet visible in every partial file of Services, because all the parts compile
        /// into one class. Its value, 60, can be changed here only.
        /// </summary>
        private const int MaxPuntiGraficoIa = 60;
        /// <summary>
        /// Same scope as the constant above: any partial file of Services can use it, and nothing
        /// outside the class can. Its value is 50.
        /// </summary>
        private const int MaxDettagliIa = 50;
    }
}

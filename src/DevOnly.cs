// Temporary, while areas are joined one by one: what lets the files of one area build before the
// others are in. Removed when the last area is joined.
namespace Server.FenvoRia
{
    public partial class Services
    {
        private const int MaxPuntiGraficoIa = 60;
        private const int MaxDettagliIa = 50;
    }
}

namespace Common.Service.ServiceModel.Documents { }
namespace Common.Service.ServiceModel.Balances { }
namespace Server.SF_InvoiceManager { }
namespace Z.EntityFramework.Extensions { }

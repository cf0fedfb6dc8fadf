// Temporary while ServicesExample.cs is out of the build: its two constants. Removed when it is joined.
namespace Server.FenvoRia
{
    public partial class Services
    {
        private const int MaxPuntiGraficoIa = 60;
        private const int MaxDettagliIa = 50;
    }
}

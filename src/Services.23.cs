using ServiceStack;

namespace Server.FenvoRia
{
  public partial class Services : Service
  {
  }
}

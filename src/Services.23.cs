using ServiceStack;

namespace Server.FenvoRia
{
  public partial class Services : ServiceStack.Service
  {
  }
}

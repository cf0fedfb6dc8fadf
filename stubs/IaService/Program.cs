// Stand-in for the remote AI service (reading, credit, assistant, agent, manual): console entry point.
using System;
using System.Threading;

namespace IaService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5090/api/";
            var servizio = new IaStandIn();
            servizio.Start(prefix);
            Console.WriteLine(servizio.Prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

/*
 * Starts the server. It creates the database if needed, initialises and starts the app host at the
 * ServerUrl setting, prints that URL, then blocks the main thread.
 */
using System;
using System.Configuration;
using System.Threading;
using DbManager.DbOperatons;

namespace Server.FenvoRia
{
    public static class Program
    {
        public static void Main()
        {
            // The schema is ensured before the host starts, so no request can reach a missing
            // database.
            using (var db = new DatabaseEntities(false))
                db.Database.EnsureCreated();
            var url = ConfigurationManager.AppSettings["ServerUrl"];
            var host = new AppHost();
            host.Init();
            host.Start(url);
            Console.WriteLine(url);
            // Sleeping with an infinite timeout means Main never returns on its own.
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

// Stands in for a network kitchen printer: listens on raw TCP (port on the command line, 9100 by default) and prints each ticket it receives.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace KitchenPrinter
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 9100);
            listener.Start();
            Console.WriteLine("Stampante di cucina in ascolto su " + listener.LocalEndpoint);
            while (true)
            {
                using var client = listener.AcceptTcpClient();
                using var reader = new StreamReader(client.GetStream());
                Console.WriteLine($"===== {DateTime.Now:yyyy-MM-dd HH:mm:ss} =====\n{reader.ReadToEnd()}");
            }
        }
    }
}

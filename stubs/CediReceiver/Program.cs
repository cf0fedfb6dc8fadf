// Stands in for the CeDi (central server): receives the confirmed sales the server posts and prints them.
using System;
using System.IO;
using System.Net;

namespace CediReceiver
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(args.Length > 0 ? args[0] : "http://127.0.0.1:5095/");
            listener.Start();
            Console.WriteLine("CeDi in ascolto su " + string.Join(" ", listener.Prefixes));
            while (true)
            {
                var context = listener.GetContext();
                using (var reader = new StreamReader(context.Request.InputStream))
                    Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {context.Request.HttpMethod} {context.Request.Url}\n{reader.ReadToEnd()}");
                context.Response.Close();
            }
        }
    }
}

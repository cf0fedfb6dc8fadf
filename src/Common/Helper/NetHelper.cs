using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Common.Helper
{
    public static class NetHelper
    {
        /// <summary>
        /// The first IPv4 address of this machine, or the loopback address when it has none.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            var address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return (address ?? IPAddress.Loopback).ToString();
        }
    }
}

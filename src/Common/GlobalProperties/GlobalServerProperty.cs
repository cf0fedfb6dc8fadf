using System;
using System.Reflection;
using Common.Model;

namespace Common.GlobalProperties
{
    /// <summary>
    /// The server's process-wide properties. The activation key and the licence are set by no
    /// start, setting or file: without them the licensed features stay refused.
    /// </summary>
    public class GlobalServerProperty
    {
        private static readonly GlobalServerProperty _instance = new GlobalServerProperty();

        public static GlobalServerProperty Instance() => _instance;

        public string ActivationKey { get; set; }
        public LicenseModel LicenseModel { get; set; }
        public string ServerBasePath { get; set; } = AppDomain.CurrentDomain.BaseDirectory;
        public Version ServerVersion { get; } = Assembly.GetExecutingAssembly().GetName().Version;
        public string SymmetricKey { get; } = Convert.ToBase64String(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32));
        public string CryptCallback { get; set; }
        /// <summary>
        /// Seconds after the last heartbeat when a client counts as disconnected.
        /// </summary>
        public int ConnectionClientTimeout { get; set; } = 180;

        /// <summary>
        /// Throws when the licence does not cover mobile clients.
        /// </summary>
        public void CheckMobile()
        {
            if (LicenseModel == null || LicenseModel.MaxMobileClients <= 0)
                throw new UnauthorizedAccessException("La licenza non prevede i client mobile.");
        }
    }
}

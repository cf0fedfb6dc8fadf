/*
 * Starts the server in this process once per test collection, over its own temporary SQLite file.
 * The LicenseApiUrl setting is pointed at a local AI service before the host starts. Client sends
 * JSON POSTs with its own cookies and returns a Reply. The order of the constructor matters. The
 * connection string and base path come first, because the database is created from them. The
 * config setting is saved and refreshed before AppHost is initialised.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Common.GlobalProperties;
using DbManager.DbOperatons;
using Server.FenvoRia;
using Xunit;

namespace Server.Tests
{
    /// <summary>
    /// The server started in this process on a free 127.0.0.1 port, over a temporary SQLite file.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public string Url { get; }
        public string Folder { get; }
        /// <summary>
        /// The AI service stand-in, at the address of the LicenseApiUrl setting; it finds the key IaKey.
        /// </summary>
        public IaService.IaStandIn Ia { get; } = new IaService.IaStandIn { Key = IaKey };
        public const string IaKey = "chiave-di-prova";
        private readonly AppHost _host;

        public ServerFixture()
        {
            // A new folder for each fixture keeps runs from sharing a database file.
            Folder = Path.Combine(Path.GetTempPath(), "server-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // The connection string is static, so every DatabaseEntities in the process uses this
            // file, including the direct DbManager calls in tests.
            DatabaseEntities.ConnectionString = "Data Source=" + Path.Combine(Folder, "test.db");
            GlobalServerProperty.Instance().ServerBasePath = Folder;
            using (var db = new DatabaseEntities(false))
                db.Database.EnsureCreated();
            var iaUrl = $"http://127.0.0.1:{FreePort()}/api/";
            Ia.Start(iaUrl);
            // Rewrites the test executable's own config file. The setting is removed before it is
            // added so repeated runs don't stack values.
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove("LicenseApiUrl");
            config.AppSettings.Settings.Add("LicenseApiUrl", iaUrl);
            config.Save();
            // Without the refresh, ConfigurationManager would keep serving the appSettings it had
            // already cached.
            ConfigurationManager.RefreshSection("appSettings");
            Url = $"http://127.0.0.1:{FreePort()}/";
            _host = new AppHost();
            _host.Init();
            _host.Start(Url);
        }

        public static int FreePort()
        {
            // Port 0 makes the OS pick a free port. The listener is stopped so the caller can bind
            // the port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Stops the host and the AI service, then deletes the folder. An IOException during the
        /// delete is ignored.
        /// </summary>
        public void Dispose()
        {
            _host.Stop();
            Ia.Stop();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Binds the "Server" collection name to one shared ServerFixture for all classes that name it.
    /// </summary>
    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    public record Reply(HttpStatusCode Status, string Text, byte[] Bytes)
    {
        /// <summary>
        /// Parses Text on each access.
        /// </summary>
        public JsonElement Json => JsonDocument.Parse(Text).RootElement;
    }

    /// <summary>
    /// A client of the server with its own session cookie.
    /// </summary>
    public class Client
    {
        private readonly HttpClient _http;
        private readonly string _url;

        public Client(ServerFixture server)
        {
            _url = server.Url;
            // Each Client has its own cookie container, so a session from SignIn stays with that
            // client only.
            _http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        }

        /// <summary>
        /// POST /json/reply/{requestType} with the body as JSON.
        /// </summary>
        public Reply Post(string requestType, object body = null, Dictionary<string, string> headers = null)
            => Send("json/reply/" + requestType, body, headers);

        public Reply Send(string path, object body, Dictionary<string, string> headers = null)
        {
            var message = new HttpRequestMessage(HttpMethod.Post, _url + path)
            {
                Content = new StringContent(JsonSerializer.Serialize(body ?? new { }), Encoding.UTF8, "application/json")
            };
            foreach (var header in headers ?? new Dictionary<string, string>())
                message.Headers.Add(header.Key, header.Value);
            // Sends synchronously and reads all bytes, keeping the raw bytes for binary replies
            // such as the gzip catalogue.
            using var response = _http.Send(message);
            var bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            return new Reply(response.StatusCode, Encoding.UTF8.GetString(bytes), bytes);
        }

        /// <summary>
        /// Signs in through /auth/credentials with the user name and password in Base64.
        /// </summary>
        public Reply SignIn(string user, string password)
            => Send("auth/credentials", new { UserName = Base64(user), Password = Base64(password) });

        /// <summary>
        /// Encodes the UTF-8 bytes of the text, as SignIn sends user and password.
        /// </summary>
        public static string Base64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }
}

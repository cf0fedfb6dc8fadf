/*
 * Exercises the running server end to end over its request endpoint: user storage, sign-in rules,
 * the session read by the assistant request, the device gate, login error codes and saving the
 * server configuration. Each test posts named request types through a Client bound to the shared
 * ServerFixture and reads the JSON reply. Because every test in the "Server" collection shares one
 * server and database, user names get a Guid suffix so that runs and tests never reuse a name. The
 * configuration test also plays the part of the worker process by listening on a named pipe.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Threading.Tasks;
using Common.GlobalProperties;
using Common.Model;
using Xunit;

namespace Server.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection share one ServerFixture instance and do not run in
    /// parallel with each other.
    /// </summary>
    [Collection("Server")]
    public class HostTests
    {
        private readonly ServerFixture _server;
        private readonly Client _client;

        /// <summary>
        /// The fixture is injected by xUnit; each test gets its own Client, while the server behind
        /// it is shared.
        /// </summary>
        public HostTests(ServerFixture server)
        {
            _server = server;
            _client = new Client(server);
        }

        /// <summary>
        /// Creates a user and fails the test with the raw reply text unless Result is true. It
        /// returns the ID assigned by the server, which callers use to find or delete the user.
        /// </summary>
        private long addUser(string name, string password, int level)
        {
            var reply = _client.Post("AddOrUpdateUserRequest", new { UserModel = new { Username = name, Password = password, UserLevel = level } });
            Assert.True(reply.Json.GetProperty("Result").GetBoolean(), reply.Text);
            return reply.Json.GetProperty("UserModel").GetProperty("ID").GetInt64();
        }

        /// <summary>
        /// Username and password are sent Base64-encoded through Client.Base64, the form
        /// LoginRequest expects. The default clientType 0 is the case that can succeed; other
        /// callers pass 1 to hit the mobile branch.
        /// </summary>
        private Reply login(string name, string password, int clientType = 0)
            => _client.Post("LoginRequest", new { Username = Client.Base64(name), Password = Client.Base64(password), SubscriptionId = "s1", ClientType = clientType });

        [Fact]
        public void StartedHostAnswersKnownRequests()
        {
            // A request sent with no body and no device headers is answered with 200, so the
            // device gate lets this request through.
            Assert.Equal(HttpStatusCode.OK, _client.Post("GetServerConfigRequest").Status);
        }

        [Fact]
        public void UsersAreStoredListedCountedAndDeleted()
        {
            // The Guid suffix keeps the name unique, yet the shared prefix still matches the
            // "anna-" search below.
            var id = addUser("anna-" + Guid.NewGuid().ToString("N"), "pw", 1);
            var filter = new { Filter = new { Search = "anna-" } };
            Assert.Contains(id, ids(_client.Post("GetUsersRequest", filter).Json.GetProperty("UserModels")));
            // The test uses at least one rather than an exact count, because earlier runs may have
            // left users matching the prefix.
            Assert.True(_client.Post("GetUsersCountRequest", filter).Json.GetProperty("Count").GetInt32() >= 1);
            Assert.True(_client.Post("DeleteUsersRequest", new { UserModels = new[] { new { ID = id } } }).Json.GetProperty("Deleted").GetBoolean());
            Assert.DoesNotContain(id, ids(_client.Post("GetUsersRequest", filter).Json.GetProperty("UserModels")));
            // A username of only whitespace must be refused with Result false rather than stored.
            var empty = _client.Post("AddOrUpdateUserRequest", new { UserModel = new { Username = " " } });
            Assert.False(empty.Json.GetProperty("Result").GetBoolean());
        }

        /// <summary>
        /// Collects the ID of each element of a JSON array of user models.
        /// </summary>
        private static List<long> ids(System.Text.Json.JsonElement array)
        {
            var list = new List<long>();
            foreach (var item in array.EnumerateArray())
                list.Add(item.GetProperty("ID").GetInt64());
            return list;
        }

        [Fact]
        public void SignInAcceptsServiceAccountMobileTokenAndStoredUsersOnly()
        {
            // Each sign-in uses a fresh Client so that no session from an earlier sign-in carries
            // over.
            Assert.Equal(HttpStatusCode.OK, new Client(_server).SignIn("serverbo", "<SERVICE_PASSWORD>").Status);
            // A mobile token embeds the current UTC tick count between "Mob_" and "_ile" and uses
            // the same ticks as the password. One minute in the past or one minute in the future
            // must both be refused, so the accepted window is narrower than a minute on each side.
            var ticks = DateTime.UtcNow.Ticks.ToString();
            Assert.Equal(HttpStatusCode.OK, new Client(_server).SignIn("Mob_" + ticks + "_ile", ticks).Status);
            var old = DateTime.UtcNow.AddMinutes(-1).Ticks.ToString();
            Assert.Equal(HttpStatusCode.Unauthorized, new Client(_server).SignIn("Mob_" + old + "_ile", old).Status);
            var future = DateTime.UtcNow.AddMinutes(1).Ticks.ToString();
            Assert.Equal(HttpStatusCode.Unauthorized, new Client(_server).SignIn("Mob_" + future + "_ile", future).Status);
            var name = "bruno-" + Guid.NewGuid().ToString("N");
            addUser(name, "secret", 1);
            // A stored user is accepted only with the matching password.
            Assert.Equal(HttpStatusCode.Unauthorized, new Client(_server).SignIn(name, "wrong").Status);
            Assert.Equal(HttpStatusCode.OK, new Client(_server).SignIn(name, "secret").Status);
        }

        [Fact]
        public void SessionOfTheSignInIsTheOneTheAssistantReads()
        {
            // The user at level 1 and the user at level 100 differ only in level. The assistant
            // must refuse the first and answer the second.
            var plain = "carla-" + Guid.NewGuid().ToString("N");
            var admin = "dario-" + Guid.NewGuid().ToString("N");
            addUser(plain, "pw", 1);
            addUser(admin, "pw", 100);
            // This is the exact text the assistant returns in Problema when it refuses.
            var refused = "L'assistente e' riservato agli amministratori: rientrare nel programma con un utente amministratore.";
            Assert.Equal(refused, _client.Post("GetDomandeAssistenteIaRequest").Json.GetProperty("Problema").GetString());
            // The plain user's client gets the same refusal as the shared client. Only the admin
            // client differs, which shows the request reads the session created by that client's
            // own SignIn.
            var plainClient = new Client(_server);
            plainClient.SignIn(plain, "pw");
            Assert.Equal(refused, plainClient.Post("GetDomandeAssistenteIaRequest").Json.GetProperty("Problema").GetString());
            var adminClient = new Client(_server);
            adminClient.SignIn(admin, "pw");
            Assert.NotEqual(refused, adminClient.Post("GetDomandeAssistenteIaRequest").Json.GetProperty("Problema").GetString());
        }

        [Fact]
        public void DeviceGateRefusesUnidentifiedDevicesOnDeviceOnlyRequests()
        {
            // A request reserved for devices, sent without device headers, is answered with 403.
            Assert.Equal(HttpStatusCode.Forbidden, _client.Post("GetKitchenBoardRequest").Status);
            // Device headers with type "99" make even GetServerConfigRequest fail with 403,
            // although the same request without headers succeeds in the first test.
            var badType = _client.Post("GetServerConfigRequest", null, new Dictionary<string, string> { ["X-Nerp-Device-Type"] = "99", ["X-Nerp-Device-Id"] = "hw" });
            Assert.Equal(HttpStatusCode.Forbidden, badType.Status);
        }

        [Fact]
        public void LoginAnswersTheCodesOfTheRegistry()
        {
            var name = "elena-" + Guid.NewGuid().ToString("N");
            addUser(name, "pw", 1);
            // A wrong password on an existing user gives 1001, the same code an unknown user gets
            // below.
            Assert.Equal(1001, login(name, "wrong").Json.GetProperty("ErrorCode").GetInt32());
            var first = login(name, "pw").Json;
            Assert.True(first.GetProperty("Result").GetBoolean());
            Assert.Equal(name, first.GetProperty("TokenModel").GetProperty("User").GetProperty("Username").GetString());
            // A second login of the same user with the right password gives 1008 instead of a
            // second success.
            Assert.Equal(1008, login(name, "pw").Json.GetProperty("ErrorCode").GetInt32());
            // A heartbeat for the user who is still logged in, sent with a different subscription
            // id, returns Result true.
            Assert.True(_client.Post("HeartbeatRequest", new { Username = Client.Base64(name), SubscriptionId = "s2" }).Json.GetProperty("Result").GetBoolean());
            Assert.Equal(1001, login("ghost-" + Guid.NewGuid().ToString("N"), "pw").Json.GetProperty("ErrorCode").GetInt32());
            var mobile = "fabio-" + Guid.NewGuid().ToString("N");
            addUser(mobile, "pw", 1);
            // The same correct credentials, sent with clientType 1, give 401.
            Assert.Equal(401, login(mobile, "pw", 1).Json.GetProperty("ErrorCode").GetInt32());
        }

        [Fact]
        public void SavedConfigurationIsReadBackAndHandedToTheWorker()
        {
            // Opens the "ServerWorker" pipe as an inbound server with a single instance, so the
            // test stands in for the worker. It must exist before the configuration is saved so
            // that the server has something to connect to.
            using var worker = new NamedPipeServerStream("ServerWorker", PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            // Waits in the background for the server to connect and reads the first line it
            // writes.
            var received = Task.Run(async () =>
            {
                await worker.WaitForConnectionAsync();
                return await new StreamReader(worker).ReadLineAsync();
            });
            var group = _client.Post("AddOrUpdatePriceGroupsRequest", new { PriceGroupsModel = new { Description = "Listino base" } }).Json.GetProperty("PriceGroupsModel").GetProperty("ID").GetInt64();
            var warehouse = _client.Post("AddOrUpdateWarehouseRequest", new { Warehouse = new { Code = "W" + Guid.NewGuid().ToString("N"), Description = "Centrale" } }).Json.GetProperty("Warehouse").GetProperty("ID").GetInt64();
            // The configuration refers to a price group and a warehouse that were just created, so
            // the default lookups below resolve to those IDs.
            var saved = _client.Post("AddOrUpdateServerConfigRequest", new { ServerConfig = new { DailyClosingPath = "/tmp/closing.sh", DefaultPriceGroupId = group, DefaultWarehouseId = warehouse } });
            Assert.True(saved.Json.GetProperty("Result").GetBoolean(), saved.Text);
            Assert.Equal("/tmp/closing.sh", _client.Post("GetServerConfigRequest").Json.GetProperty("ServerConfigModel").GetProperty("DailyClosingPath").GetString());
            Assert.Equal(group, _client.Post("GetDefaultPriceGroupRequest").Json.GetProperty("PriceGroupsModel").GetProperty("ID").GetInt64());
            Assert.Equal(warehouse, _client.Post("GetDefaultWarehouseRequest").Json.GetProperty("WarehouseModel").GetProperty("ID").GetInt64());
            // Allows up to five seconds for the server to hand the configuration to the worker.
            // The line it sent must contain the saved closing path.
            Assert.True(received.Wait(5000));
            Assert.Contains("/tmp/closing.sh", received.Result);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text.Json;
using Common.GlobalProperties;
using Common.Model;
using Xunit;

namespace Server.Tests
{
    [Collection("Server")]
    public class RestaurantTests
    {
        private readonly Client _client;

        public RestaurantTests(ServerFixture server)
        {
            _client = new Client(server);
        }

        private JsonElement post(string request, object body) => _client.Post(request, body).Json;

        private static string unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 10);

        private static long id(JsonElement reply, string model) => reply.GetProperty(model).GetProperty("ID").GetInt64();

        private static void license(int max) => GlobalServerProperty.Instance().LicenseModel = max < 0 ? null
            : new LicenseModel { MaxWaiterDevices = max, MaxKitchenDevices = max, MaxTableDevices = max, MaxTotemDevices = max };

        /// <summary>
        /// Two records under one new name, the second disabled: added, counted, listed, read, deleted.
        /// </summary>
        private void storeListAndDelete(string entity, Func<string, bool, object> record)
        {
            string model = entity + "Model", name = unique("N");
            var ids = new[] { true, false }.Select(on => id(post($"AddOrUpdate{entity}Request", new Dictionary<string, object> { [model] = record(name, on) }), model)).ToArray();
            int count() => post($"Get{entity}sCountRequest", new { Filter = new { Search = name } }).GetProperty("Count").GetInt32();
            Assert.Equal(2, count());
            var enabled = post($"Get{entity}sRequest", new { Filter = new { Search = name, Enabled = true } }).GetProperty(model + "s");
            Assert.Equal(ids[0], Assert.Single(enabled.EnumerateArray()).GetProperty("ID").GetInt64());
            Assert.Equal(ids[1], id(post($"Get{entity}Request", new { ID = ids[1] }), model));
            Assert.True(post($"Delete{entity}sRequest", new Dictionary<string, object> { [model + "s"] = ids.Select(i => new { ID = i }) }).GetProperty("Deleted").GetBoolean());
            Assert.Equal(0, count());
        }

        [Fact]
        public void IngredientsHallsPrintersAndFormatsAreStoredListedAndDeleted()
        {
            storeListAndDelete("RestaurantIngredient", (n, on) => new { Description = n, Price = 0.5, Enabled = on });
            storeListAndDelete("RestaurantHall", (n, on) => new { Hall = n, Enabled = on });
            storeListAndDelete("RestaurantPrinter", (n, on) => new { Printer = n, Address = "127.0.0.1:9100", Enabled = on });

            var format = unique("Maxi");
            long saved = post("AddOrUpdateRestaurantFormatRequest", new { Format = new { Description = format, PriceVariation = 2.5 } }).GetProperty("RestaurantFormatModels")[0].GetProperty("ID").GetInt64();
            int count() => post("GetRestaurantFormatsCountRequest", new { Filter = new { Search = format } }).GetProperty("Count").GetInt32();
            Assert.Equal(1, count());
            Assert.Equal(2.5, post("GetRestaurantFormatsRequest", new { Filter = new { Search = format } }).GetProperty("RestaurantFormatModels")[0].GetProperty("PriceVariation").GetDouble());
            Assert.True(post("DeleteRestaurantFormatsRequest", new { Formats = new[] { new { ID = saved } } }).GetProperty("Result").GetBoolean());
            Assert.Equal(0, count());
        }

        [Fact]
        public void DevicesAreStoredOnlyWithinTheLicenceAndWithAFreeHardwareId()
        {
            try
            {
                foreach (var kind in new[] { "Waiter", "Kitchen", "Table", "Totem" })
                {
                    string entity = $"Restaurant{kind}Device", model = entity + "Model", hw = unique("hw");
                    JsonElement save(object device) => post($"AddOrUpdate{entity}Request", new Dictionary<string, object> { [model] = device });
                    string error(object device) => save(device).GetProperty("Error").GetString();
                    license(-1);
                    Assert.StartsWith("La licenza non prevede", error(new { HardwareId = hw }));
                    int before = post($"Get{entity}sCountRequest", new { Filter = new { All = true } }).GetProperty("Count").GetInt32();
                    license(before + 1);
                    long saved = id(save(new { HardwareId = hw, Enabled = true }), model);
                    Assert.StartsWith("Raggiunto il limite di licenza", error(new { HardwareId = unique("hw") }));
                    license(before + 2);
                    Assert.StartsWith("Identificativo hardware gia' censito", error(new { HardwareId = " " + hw + " " }));
                    license(-1);
                    save(new { ID = saved, Description = "Modificato", HardwareId = hw, Enabled = true });
                    var found = post($"Get{entity}sRequest", new { Filter = new { HardwareId = hw } }).GetProperty(model + "s");
                    Assert.Equal("Modificato", Assert.Single(found.EnumerateArray()).GetProperty("Description").GetString());
                    post($"Delete{entity}sRequest", new Dictionary<string, object> { [model + "s"] = new[] { new { ID = saved } } });
                    license(100000);
                    storeListAndDelete(entity, (n, on) => new { Description = n, HardwareId = unique("hw"), Enabled = on });
                }
            }
            finally
            {
                license(-1);
            }
        }

        [Fact]
        public void TheGateKnowsRegisteredEnabledDevicesAndATabletReadsItsOwnRecord()
        {
            string hw = unique("tab"), off = unique("off");
            long saved;
            try
            {
                license(100000);
                saved = id(post("AddOrUpdateRestaurantTableDeviceRequest", new { RestaurantTableDeviceModel = new { HardwareId = hw, Enabled = true, TableId = 7 } }), "RestaurantTableDeviceModel");
                post("AddOrUpdateRestaurantTableDeviceRequest", new { RestaurantTableDeviceModel = new { HardwareId = off } });
            }
            finally
            {
                license(-1);
            }
            Reply mine(string type, string hardwareId) => _client.Post("GetMyRestaurantTableDeviceRequest", null,
                new Dictionary<string, string> { ["X-Nerp-Device-Type"] = type, ["X-Nerp-Device-Id"] = hardwareId });
            var device = mine("3", hw).Json.GetProperty("Device");
            Assert.Equal((saved, 7L), (device.GetProperty("ID").GetInt64(), device.GetProperty("TableId").GetInt64()));
            Assert.Equal(HttpStatusCode.Forbidden, mine("3", off).Status);
            Assert.Equal(HttpStatusCode.Forbidden, mine("3", unique("none")).Status);
            Assert.Equal(HttpStatusCode.Forbidden, mine("1", hw).Status);
        }

        [Fact]
        public void HallLayoutTakesTablesOnTheFlyMergesAndResets()
        {
            var hallName = unique("Sala");
            long hall = id(post("AddOrUpdateRestaurantHallRequest", new { RestaurantHallModel = new { Hall = hallName, Enabled = true } }), "RestaurantHallModel");
            long table(string name, double x) => id(post("AddOrUpdateRestaurantTableRequest", new { RestaurantTableModel = new
            {
                HallId = hall, Table = name, Enabled = true, Seats = 4, PosX = x + 300, PosY = 20, Width = 80, Height = 80, DefaultPosX = x, DefaultPosY = 20, DefaultWidth = 80, DefaultHeight = 80, DefaultSeats = 4
            } }), "RestaurantTableModel");
            long t1 = table("T1", 20), t2 = table("T2", 120);
            post("AddOrUpdateRestaurantHallDecorationRequest", new { RestaurantHallDecorationModel = new { HallId = hall, Description = "Colonna", PosX = 20, PosY = 20, Width = 80, Height = 80 } });
            Assert.Equal(1, post("GetRestaurantHallDecorationsRequest", new { Filter = new { HallId = hall } }).GetProperty("RestaurantHallDecorationModels").GetArrayLength());

            JsonElement onTheFly(string name) => post("AddRestaurantTableOnTheFlyRequest", new { HallId = hall, Table = name, OnlyForThisService = true });
            var added = onTheFly("Extra").GetProperty("RestaurantTableModel");
            Assert.Equal((120.0, true), (added.GetProperty("PosX").GetDouble(), added.GetProperty("IsTemporary").GetBoolean()));
            Assert.Equal("Il tavolo \"t1\" esiste già nella sala \"" + hallName + "\".", onTheFly(" t1 ").GetProperty("Error").GetString());
            Assert.Equal("Indicare il nome del tavolo.", onTheFly(" ").GetProperty("Error").GetString());
            Assert.Equal(3, post("GetRestaurantTablesCountRequest", new { Filter = new { HallId = hall } }).GetProperty("Count").GetInt32());

            var group = post("MergeRestaurantTablesRequest", new { TableIds = new[] { t1, t2 }, GroupModel = new { Seats = 8, PosX = 20, PosY = 200, Width = 180, Height = 80 } });
            Assert.Equal(8, group.GetProperty("RestaurantTableModel").GetProperty("Seats").GetInt32());
            Assert.Equal(t1, post("GetRestaurantTableRequest", new { ID = t2 }).GetProperty("RestaurantTableModel").GetProperty("MergedIntoTableId").GetInt64());
            Assert.False(post("MergeRestaurantTablesRequest", new { TableIds = new[] { t1 } }).GetProperty("Result").GetBoolean());

            var reset = post("ResetRestaurantHallLayoutRequest", new { HallId = hall }).GetProperty("RestaurantTableModels").EnumerateArray().ToArray();
            Assert.Equal(new[] { t1, t2 }, reset.Select(t => t.GetProperty("ID").GetInt64()).OrderBy(i => i));
            Assert.All(reset, t => Assert.Equal(JsonValueKind.Null, t.GetProperty("MergedIntoTableId").ValueKind));
            var back = reset.Single(t => t.GetProperty("ID").GetInt64() == t1);
            Assert.Equal((20.0, 4), (back.GetProperty("PosX").GetDouble(), back.GetProperty("Seats").GetInt32()));
            Assert.True(post("DeleteRestaurantTablesRequest", new { RestaurantTableModels = new[] { new { ID = t2 } } }).GetProperty("Deleted").GetBoolean());
            Assert.Equal(1, post("GetRestaurantTablesRequest", new { Filter = new { HallId = hall } }).GetProperty("RestaurantTableModels").GetArrayLength());
        }

        [Fact]
        public void ARegisteredWaiterDeviceGetsTheMenuHallsAndTablesAsAGzipCatalogue()
        {
            string hw = unique("cam"), name = unique("Menu");
            try
            {
                license(100000);
                post("AddOrUpdateRestaurantWaiterDeviceRequest", new { RestaurantWaiterDeviceModel = new { HardwareId = hw, Enabled = true } });
            }
            finally
            {
                license(-1);
            }
            long category(long? main) => id(post("AddOrUpdateItemsCategoryRequest", new { ItemsCategoryModel = new { Description = name, CategoryType = "Menu", MainCategory = main } }), "ItemsCategoryModel");
            long sub = category(category(null));
            long item = id(post("AddOrUpdateItemRequest", new { ItemModel = new { ItemCode = name, Description = name, Active = true, MenuCategoryId = sub, Price = 7.5 } }), "ItemModel");
            long hall = id(post("AddOrUpdateRestaurantHallRequest", new { RestaurantHallModel = new { Hall = name, Enabled = true } }), "RestaurantHallModel");
            post("AddOrUpdateRestaurantTableRequest", new { RestaurantTableModel = new { HallId = hall, Table = name, Enabled = true } });

            var reply = _client.Post("GetWaiterCatalogFileRequest", null, new Dictionary<string, string> { ["X-Nerp-Device-Type"] = "1", ["X-Nerp-Device-Id"] = hw });
            using var json = new GZipStream(new MemoryStream(reply.Bytes), CompressionMode.Decompress);
            var catalogue = JsonDocument.Parse(json).RootElement;
            JsonElement[] all(string list) => catalogue.GetProperty(list).EnumerateArray().ToArray();
            Assert.Contains(all("Categories"), c => c.GetProperty("SubCategories").EnumerateArray().Any(s => s.GetProperty("ID").GetInt64() == sub));
            Assert.Equal(7.5m, all("Items").Single(i => i.GetProperty("ID").GetInt64() == item).GetProperty("Price").GetDecimal());
            Assert.Equal(name, all("Tables").Single(t => t.GetProperty("HallId").GetInt64() == hall).GetProperty("Table").GetString());
        }
    }
}

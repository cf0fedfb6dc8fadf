using System;
using System.Collections.Generic;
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

        private static void license(int max) => GlobalServerProperty.Instance().LicenseModel = max < 0 ? null
            : new LicenseModel { MaxWaiterDevices = max, MaxKitchenDevices = max, MaxTableDevices = max, MaxTotemDevices = max };

        [Fact]
        public void DevicesAreStoredOnlyWithinTheLicenceAndWithAFreeHardwareId()
        {
            try
            {
                foreach (var kind in new[] { "Waiter", "Kitchen", "Table", "Totem" })
                {
                    string model = $"Restaurant{kind}DeviceModel", hw = unique("hw");
                    JsonElement save(object device) => post($"AddOrUpdateRestaurant{kind}DeviceRequest", new Dictionary<string, object> { [model] = device });
                    int count() => post($"GetRestaurant{kind}DevicesCountRequest", new { Filter = new { All = true } }).GetProperty("Count").GetInt32();
                    license(-1);
                    Assert.StartsWith("La licenza non prevede", save(new { HardwareId = hw }).GetProperty("Error").GetString());
                    int before = count();
                    license(before + 1);
                    long id = save(new { Description = kind, HardwareId = hw, Enabled = true }).GetProperty(model).GetProperty("ID").GetInt64();
                    Assert.StartsWith("Raggiunto il limite di licenza", save(new { HardwareId = unique("hw") }).GetProperty("Error").GetString());
                    license(before + 2);
                    Assert.StartsWith("Identificativo hardware gia' censito", save(new { HardwareId = " " + hw + " " }).GetProperty("Error").GetString());
                    license(-1);
                    Assert.True(save(new { ID = id, Description = "Modificato", HardwareId = hw, Enabled = true }).GetProperty("Result").GetBoolean());
                    var found = post($"GetRestaurant{kind}DevicesRequest", new { Filter = new { HardwareId = hw } }).GetProperty(model + "s");
                    Assert.Equal("Modificato", Assert.Single(found.EnumerateArray()).GetProperty("Description").GetString());
                    Assert.Equal(hw, post($"GetRestaurant{kind}DeviceRequest", new { ID = id }).GetProperty(model).GetProperty("HardwareId").GetString());
                    Assert.True(post($"DeleteRestaurant{kind}DevicesRequest", new Dictionary<string, object> { [model + "s"] = new[] { new { ID = id } } }).GetProperty("Deleted").GetBoolean());
                    Assert.Equal(before, count());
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
            long id;
            try
            {
                license(100000);
                id = post("AddOrUpdateRestaurantTableDeviceRequest", new { RestaurantTableDeviceModel = new { HardwareId = hw, Enabled = true, TableId = 7 } })
                    .GetProperty("RestaurantTableDeviceModel").GetProperty("ID").GetInt64();
                post("AddOrUpdateRestaurantTableDeviceRequest", new { RestaurantTableDeviceModel = new { HardwareId = off, Enabled = false } });
            }
            finally
            {
                license(-1);
            }
            Reply mine(string type, string hardwareId) => _client.Post("GetMyRestaurantTableDeviceRequest", null,
                new Dictionary<string, string> { ["X-Nerp-Device-Type"] = type, ["X-Nerp-Device-Id"] = hardwareId });
            var device = mine("3", hw).Json.GetProperty("Device");
            Assert.Equal(id, device.GetProperty("ID").GetInt64());
            Assert.Equal(7, device.GetProperty("TableId").GetInt64());
            Assert.Equal(HttpStatusCode.Forbidden, mine("3", off).Status);
            Assert.Equal(HttpStatusCode.Forbidden, mine("3", unique("none")).Status);
            Assert.Equal(HttpStatusCode.Forbidden, mine("1", hw).Status);
        }

        [Fact]
        public void IngredientsAndFormatsAreListedCountedAndDeleted()
        {
            var name = unique("Ingr");
            var ids = new[] { 0.5, 1 }.Select(price => post("AddOrUpdateRestaurantIngredientRequest", new { RestaurantIngredientModel = new { Description = name, Price = price, Enabled = price > 1 } })
                .GetProperty("RestaurantIngredientModel").GetProperty("ID").GetInt64()).ToArray();
            Assert.Equal(2, post("GetRestaurantIngredientsCountRequest", new { Filter = new { Search = name } }).GetProperty("Count").GetInt32());
            Assert.Equal(0, post("GetRestaurantIngredientsRequest", new { Filter = new { Search = name, Enabled = true } }).GetProperty("RestaurantIngredientModels").GetArrayLength());
            Assert.Equal(0.5, post("GetRestaurantIngredientRequest", new { ID = ids[0] }).GetProperty("RestaurantIngredientModel").GetProperty("Price").GetDouble());
            post("DeleteRestaurantIngredientsRequest", new { RestaurantIngredientModels = ids.Select(id => new { ID = id }) });
            Assert.Equal(0, post("GetRestaurantIngredientsCountRequest", new { Filter = new { Search = name } }).GetProperty("Count").GetInt32());

            var format = unique("Maxi");
            var saved = post("AddOrUpdateRestaurantFormatRequest", new { Format = new { Description = format, PriceVariation = 2.5 } }).GetProperty("RestaurantFormatModels")[0];
            Assert.Equal(1, post("GetRestaurantFormatsCountRequest", new { Filter = new { Search = format } }).GetProperty("Count").GetInt32());
            Assert.Equal(2.5, post("GetRestaurantFormatsRequest", new { Filter = new { Search = format } }).GetProperty("RestaurantFormatModels")[0].GetProperty("PriceVariation").GetDouble());
            Assert.True(post("DeleteRestaurantFormatsRequest", new { Formats = new[] { new { ID = saved.GetProperty("ID").GetInt64() } } }).GetProperty("Result").GetBoolean());
            Assert.Equal(0, post("GetRestaurantFormatsCountRequest", new { Filter = new { Search = format } }).GetProperty("Count").GetInt32());
        }

        [Fact]
        public void HallLayoutTakesTablesOnTheFlyMergesAndResets()
        {
            var hallName = unique("Sala");
            long hall = post("AddOrUpdateRestaurantHallRequest", new { RestaurantHallModel = new { Hall = hallName, Enabled = true } }).GetProperty("RestaurantHallModel").GetProperty("ID").GetInt64();
            Assert.Equal(hallName, post("GetRestaurantHallsRequest", new { Filter = new { Search = hallName } }).GetProperty("RestaurantHallModels")[0].GetProperty("Hall").GetString());
            JsonElement table(string name, double x) => post("AddOrUpdateRestaurantTableRequest", new { RestaurantTableModel = new
            {
                HallId = hall, Table = name, Enabled = true, Seats = 4, PosX = x + 300, PosY = 20, Width = 80, Height = 80, DefaultPosX = x, DefaultPosY = 20, DefaultWidth = 80, DefaultHeight = 80, DefaultSeats = 4
            } }).GetProperty("RestaurantTableModel");
            long t1 = table("T1", 20).GetProperty("ID").GetInt64(), t2 = table("T2", 120).GetProperty("ID").GetInt64();
            post("AddOrUpdateRestaurantHallDecorationRequest", new { RestaurantHallDecorationModel = new { HallId = hall, Description = "Colonna", PosX = 20, PosY = 20, Width = 80, Height = 80 } });
            Assert.Equal(1, post("GetRestaurantHallDecorationsRequest", new { Filter = new { HallId = hall } }).GetProperty("RestaurantHallDecorationModels").GetArrayLength());

            JsonElement onTheFly(string name) => post("AddRestaurantTableOnTheFlyRequest", new { HallId = hall, Table = name, OnlyForThisService = true });
            var added = onTheFly("Extra").GetProperty("RestaurantTableModel");
            Assert.Equal(120, added.GetProperty("PosX").GetDouble());
            Assert.True(added.GetProperty("IsTemporary").GetBoolean());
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
            var back = post("GetRestaurantTableRequest", new { ID = t1 }).GetProperty("RestaurantTableModel");
            Assert.Equal((20.0, 4), (back.GetProperty("PosX").GetDouble(), back.GetProperty("Seats").GetInt32()));

            post("DeleteRestaurantTablesRequest", new { RestaurantTableModels = new[] { new { ID = t2 } } });
            post("DeleteRestaurantHallsRequest", new { RestaurantHallModels = new[] { new { ID = hall } } });
            Assert.Equal(1, post("GetRestaurantTablesCountRequest", new { Filter = new { HallId = hall } }).GetProperty("Count").GetInt32());
            Assert.Equal(JsonValueKind.Null, post("GetRestaurantHallRequest", new { ID = hall }).GetProperty("RestaurantHallModel").ValueKind);
        }
    }
}

/*
 * Tests the restaurant master data, device registration and catalogue endpoints of the shared
 * in-process server. Records are made through AddOrUpdate{entity}Request and checked through the
 * matching count, list, get and delete requests, with storeListAndDelete driving that cycle for
 * any entity. Device limits come from the global license, which the helpers set only while needed
 * and clear in finally. Device-only endpoints are called with the device type and hardware id
 * headers, and the raw Reply is kept so status codes and gzip bytes can be read. The sold-out test
 * writes receipts straight to the database to create ordered lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text.Json;
using Common.Enum;
using Common.GlobalProperties;
using Common.Model;
using DbManager.Interfaces;
using Xunit;

namespace Server.Tests
{
    /// <summary>
    /// Shares the one ServerFixture with the other "Server" classes and runs one after them, not in
    /// parallel.
    /// </summary>
    [Collection("Server")]
    public class RestaurantTests
    {
        private readonly Client _client;

        public RestaurantTests(ServerFixture server)
        {
            _client = new Client(server);
        }

        private JsonElement post(string request, object body) => _client.Post(request, body).Json;

        /// <summary>
        /// Names stay unique across runs over the shared database, so Search filters match only
        /// this test's records.
        /// </summary>
        private static string unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 10);

        private static long id(JsonElement reply, string model) => reply.GetProperty(model).GetProperty("ID").GetInt64();

        private static long[] ids(JsonElement list) => list.EnumerateArray().Select(e => e.GetProperty("ID").GetInt64()).ToArray();

        /// <summary>
        /// Any negative max clears the license. Otherwise the same limit is set for all four device
        /// kinds, waiter, kitchen, table and totem.
        /// </summary>
        private static void license(int max) => GlobalServerProperty.Instance().LicenseModel = max < 0 ? null
            : new LicenseModel { MaxWaiterDevices = max, MaxKitchenDevices = max, MaxTableDevices = max, MaxTotemDevices = max };

        /// <summary>
        /// Returns the whole reply so callers can read either the saved model or an Error field.
        /// </summary>
        private JsonElement save(string entity, object record) => post($"AddOrUpdate{entity}Request", new Dictionary<string, object> { [entity + "Model"] = record });

        private long add(string entity, object record) => id(save(entity, record), entity + "Model");

        /// <summary>
        /// Registers a device with a limit high enough to pass, then clears the license in finally
        /// so it isn't left set when the add fails.
        /// </summary>
        private long registered(string kind, object device)
        {
            try
            {
                license(100000);
                return add($"Restaurant{kind}Device", device);
            }
            finally
            {
                license(-1);
            }
        }

        /// <summary>
        /// Sends an empty JSON body with only the device headers, and returns the raw Reply so
        /// tests can check the status or the bytes.
        /// </summary>
        private Reply asDevice(string request, string type, string hardwareId)
            => _client.Post(request, null, new Dictionary<string, string> { ["X-Nerp-Device-Type"] = type, ["X-Nerp-Device-Id"] = hardwareId });

        /// <summary>
        /// Two records under one new name, the second disabled: added, counted, listed, read, deleted.
        /// </summary>
        private void storeListAndDelete(string entity, Func<string, bool, object> record)
        {
            string model = entity + "Model", name = unique("N");
            // Saves the enabled record first and the disabled one second, so saved[0] is the
            // enabled one.
            var saved = new[] { true, false }.Select(on => add(entity, record(name, on))).ToArray();
            // Counts by the shared unique name only, so it sees exactly these two records.
            int count() => post($"Get{entity}sCountRequest", new { Filter = new { Search = name } }).GetProperty("Count").GetInt32();
            Assert.Equal(2, count());
            // The Enabled filter must leave out the disabled record.
            Assert.Equal(saved.Take(1), ids(post($"Get{entity}sRequest", new { Filter = new { Search = name, Enabled = true } }).GetProperty(model + "s")));
            Assert.Equal(saved[1], id(post($"Get{entity}Request", new { ID = saved[1] }), model));
            // Both records are deleted in one request, and afterwards the count must be 0.
            Assert.True(post($"Delete{entity}sRequest", new Dictionary<string, object> { [model + "s"] = saved.Select(i => new { ID = i }) }).GetProperty("Deleted").GetBoolean());
            Assert.Equal(0, count());
        }

        [Fact]
        public void IngredientsHallsPrintersAndFormatsAreStoredListedAndDeleted()
        {
            storeListAndDelete("RestaurantIngredient", (n, on) => new { Description = n, Price = 0.5, Enabled = on });
            storeListAndDelete("RestaurantHall", (n, on) => new { Hall = n, Enabled = on });
            storeListAndDelete("RestaurantPrinter", (n, on) => new { Printer = n, Address = "127.0.0.1:9100", Enabled = on });

            var format = new { Filter = new { Search = unique("Maxi") } };
            // Formats take the record under Format, and the reply lists the saved formats, so the
            // ID is read from the first entry.
            long saved = post("AddOrUpdateRestaurantFormatRequest", new { Format = new { Description = format.Filter.Search, PriceVariation = 2.5 } }).GetProperty("RestaurantFormatModels")[0].GetProperty("ID").GetInt64();
            Assert.Equal(1, post("GetRestaurantFormatsCountRequest", format).GetProperty("Count").GetInt32());
            Assert.Equal(2.5, post("GetRestaurantFormatsRequest", format).GetProperty("RestaurantFormatModels")[0].GetProperty("PriceVariation").GetDouble());
            // Deleting formats reports Result, not the Deleted field used by the other entities.
            Assert.True(post("DeleteRestaurantFormatsRequest", new { Formats = new[] { new { ID = saved } } }).GetProperty("Result").GetBoolean());
            Assert.Equal(0, post("GetRestaurantFormatsCountRequest", format).GetProperty("Count").GetInt32());
        }

        [Fact]
        public void DevicesAreStoredOnlyWithinTheLicenceAndWithAFreeHardwareId()
        {
            try
            {
                // The same license checks run for each of the four device kinds.
                foreach (var kind in new[] { "Waiter", "Kitchen", "Table", "Totem" })
                {
                    string entity = $"Restaurant{kind}Device", model = entity + "Model", hw = unique("hw");
                    string error(object device) => save(entity, device).GetProperty("Error").GetString();
                    // With no license, saving any device is refused.
                    license(-1);
                    Assert.StartsWith("La licenza non prevede", error(new { HardwareId = hw }));
                    // Other tests may already have registered devices of this kind, so the limit
                    // is set from the current count of all of them. A limit of before + 1 leaves
                    // room for exactly one more.
                    int before = post($"Get{entity}sCountRequest", new { Filter = new { All = true } }).GetProperty("Count").GetInt32();
                    license(before + 1);
                    long saved = add(entity, new { HardwareId = hw, Enabled = true });
                    // A second new device would exceed that limit.
                    Assert.StartsWith("Raggiunto il limite di licenza", error(new { HardwareId = unique("hw") }));
                    license(before + 2);
                    // Room is freed, but the hardware id padded with spaces must still clash with
                    // the stored one. For example, " hwabc " matches "hwabc".
                    Assert.StartsWith("Identificativo hardware gia' censito", error(new { HardwareId = " " + hw + " " }));
                    license(-1);
                    // Editing an already registered device by ID works even with no license.
                    Assert.Equal("Modificato", save(entity, new { ID = saved, Description = "Modificato", HardwareId = hw }).GetProperty(model).GetProperty("Description").GetString());
                    license(100000);
                    storeListAndDelete(entity, (n, on) => new { Description = n, HardwareId = unique("hw"), Enabled = on });
                }
            }
            finally
            {
                // Clears the license even when an assertion inside the loop fails.
                license(-1);
            }
        }

        [Fact]
        public void TheGateKnowsRegisteredEnabledDevicesAndATabletReadsItsOwnRecord()
        {
            string hw = unique("tab"), off = unique("off");
            // The device points at TableId 7, and no table record is needed for the check.
            long saved = registered("Table", new { HardwareId = hw, Enabled = true, TableId = 7 });
            // Registered without Enabled. The assertions below expect this device to be refused.
            registered("Table", new { HardwareId = off });
            Reply mine(string type, string hardwareId) => asDevice("GetMyRestaurantTableDeviceRequest", type, hardwareId);
            var device = mine("3", hw).Json.GetProperty("Device");
            Assert.Equal((saved, 7L), (device.GetProperty("ID").GetInt64(), device.GetProperty("TableId").GetInt64()));
            // A device that isn't enabled, a hardware id that isn't registered, and the right id
            // sent with type "1" must each get 403 Forbidden.
            Assert.All(new[] { mine("3", off), mine("3", unique("none")), mine("1", hw) }, r => Assert.Equal(HttpStatusCode.Forbidden, r.Status));
        }

        [Fact]
        public void HallLayoutTakesTablesOnTheFlyMergesAndResets()
        {
            var hallName = unique("Sala");
            long hall = add("RestaurantHall", new { Hall = hallName, Enabled = true });
            // Each table is placed 300 to the right of its default position, so a layout reset has
            // to move it back.
            long table(double x) => add("RestaurantTable", new { HallId = hall, Table = "T" + x, Seats = 4, PosX = x + 300, PosY = 20, DefaultPosX = x, DefaultPosY = 20, DefaultSeats = 4 });
            long t1 = table(20), t2 = table(120);
            // A decoration is placed at (20, 20), the default spot of the first table.
            save("RestaurantHallDecoration", new { HallId = hall, PosX = 20, PosY = 20 });

            JsonElement onTheFly(string name) => post("AddRestaurantTableOnTheFlyRequest", new { HallId = hall, Table = name, OnlyForThisService = true });
            var added = onTheFly("Extra").GetProperty("RestaurantTableModel");
            // The table added on the fly must land at PosX 120 and be marked temporary.
            Assert.Equal((120.0, true), (added.GetProperty("PosX").GetDouble(), added.GetProperty("IsTemporary").GetBoolean()));
            // The name is trimmed and matched without regard to case, so " t20 " clashes with the
            // existing "T20".
            Assert.Equal("Il tavolo \"t20\" esiste già nella sala \"" + hallName + "\".", onTheFly(" t20 ").GetProperty("Error").GetString());
            Assert.Equal("Indicare il nome del tavolo.", onTheFly(" ").GetProperty("Error").GetString());

            // The group model's seats, 8, replace the seats of the merged table.
            var group = post("MergeRestaurantTablesRequest", new { TableIds = new[] { t1, t2 }, GroupModel = new { Seats = 8, Width = 180, Height = 80 } });
            Assert.Equal(8, group.GetProperty("RestaurantTableModel").GetProperty("Seats").GetInt32());
            Assert.Equal(t1, post("GetRestaurantTableRequest", new { ID = t2 }).GetProperty("RestaurantTableModel").GetProperty("MergedIntoTableId").GetInt64());
            // Merging needs more than one table, so a single ID fails.
            Assert.False(post("MergeRestaurantTablesRequest", new { TableIds = new[] { t1 } }).GetProperty("Result").GetBoolean());

            // After the reset only t1 and t2 are returned, not the temporary table. Each is back
            // at its default position and seats, and no longer merged.
            var reset = post("ResetRestaurantHallLayoutRequest", new { HallId = hall }).GetProperty("RestaurantTableModels");
            Assert.Equal(new[] { t1, t2 }, ids(reset).OrderBy(i => i));
            var back = reset.EnumerateArray().Single(t => t.GetProperty("ID").GetInt64() == t1);
            Assert.Equal((20.0, 4, JsonValueKind.Null), (back.GetProperty("PosX").GetDouble(), back.GetProperty("Seats").GetInt32(), back.GetProperty("MergedIntoTableId").ValueKind));
            Assert.True(post("DeleteRestaurantTablesRequest", new { RestaurantTableModels = new[] { new { ID = t2 } } }).GetProperty("Deleted").GetBoolean());
            Assert.Equal(new[] { t1 }, ids(post("GetRestaurantTablesRequest", new { Filter = new { HallId = hall } }).GetProperty("RestaurantTableModels")));
        }

        [Fact]
        public void ARegisteredWaiterDeviceGetsTheMenuHallsAndTablesAsAGzipCatalogue()
        {
            string hw = unique("cam"), name = unique("Menu");
            registered("Waiter", new { HardwareId = hw, Enabled = true });
            // Creates a menu category with the shared name, nested under main when main is given.
            long category(long? main) => add("ItemsCategory", new { Description = name, CategoryType = "Menu", MainCategory = main });
            // Builds a main category with a subcategory under it.
            long sub = category(category(null));
            long item = add("Item", new { ItemCode = name, Description = name, Active = true, MenuCategoryId = sub, Price = 7.5 });
            long hall = add("RestaurantHall", new { Hall = name, Enabled = true });
            save("RestaurantTable", new { HallId = hall, Table = name, Enabled = true });

            // The catalogue comes back as gzip bytes, so it is decompressed before it is parsed as
            // JSON.
            using var json = new GZipStream(new MemoryStream(asDevice("GetWaiterCatalogFileRequest", "1", hw).Bytes), CompressionMode.Decompress);
            var catalogue = JsonDocument.Parse(json).RootElement;
            JsonElement[] all(string list) => catalogue.GetProperty(list).EnumerateArray().ToArray();
            // The subcategory must appear nested under its main category.
            Assert.Contains(all("Categories"), c => ids(c.GetProperty("SubCategories")).Contains(sub));
            Assert.Equal(7.5m, all("Items").Single(i => i.GetProperty("ID").GetInt64() == item).GetProperty("Price").GetDecimal());
            Assert.Equal(name, all("Tables").Single(t => t.GetProperty("HallId").GetInt64() == hall).GetProperty("Table").GetString());
        }

        [Fact]
        public void SoldOutItemsPointAtTheLinesOrderedBeyondWhatWasLeft()
        {
            var code = unique("Dolce");
            long item = add("Item", new { ItemCode = code, Description = code, Active = true });
            DbManager.DbManager.Instance(out IDbDocuments documents);
            // Stores a receipt directly, with one line per quantity, and returns the new line IDs
            // in the same order.
            long[] order(params double[] quantities) => documents.AddOrUpdateDocument(new DocumentsModel(DocumentType.RECEIPT)
            {
                DocLinesModel = quantities.Select(q => new DocumentLinesModel { ItemId = item, Quantity = q, Description = code }).ToList()
            }, false).DocLinesModel.Select(l => l.ID).ToArray();
            JsonElement set(object body) => post("SetRestaurantSoldOutItemRequest", body).GetProperty("RestaurantSoldOutItemModels");
            JsonElement soldOut() => post("GetRestaurantSoldOutItemsRequest", new { }).GetProperty("RestaurantSoldOutItemModels");
            long[] over(JsonElement list) => list.EnumerateArray().Single(s => s.GetProperty("ItemId").GetInt64() == item)
                .GetProperty("OverLineIds").EnumerateArray().Select(e => e.GetInt64()).ToArray();

            // This order of 5 comes before any sold-out record for the item.
            order(5);
            // Setting 2 left marks no line as over, since the earlier order doesn't count against
            // it.
            Assert.Empty(over(set(new { ItemId = item, Quantity = 2 })));
            var lines = order(1, 2);
            // With 2 left, the line for 1 fits and leaves 1, and the line for 2 goes beyond it.
            // Only the second line is listed.
            Assert.Equal(lines.Skip(1), over(soldOut()));
            // Setting again without a quantity clears the earlier over lines, and from then on any
            // line ordered is over.
            Assert.Empty(over(set(new { ItemId = item })));
            Assert.Equal(order(1), over(soldOut()));
            Assert.Equal("Item not found", post("SetRestaurantSoldOutItemRequest", new { ItemId = -1 }).GetProperty("Error").GetString());
            // Available true removes the item from the sold-out list.
            Assert.DoesNotContain(set(new { ItemId = item, Available = true }).EnumerateArray(), s => s.GetProperty("ItemId").GetInt64() == item);
        }
    }
}

/*
 * Integration tests that drive the running server through Client posts and check its replies,
 * sometimes against rows read or written directly with DatabaseEntities. One Theory runs the add,
 * update, search, get and delete requests of ten master-data entities, each described by one
 * parameter row. The Facts cover warehouse checks, event counters, server-slave assignments, file
 * and mobile-data storage, the item views and the receipt statistics. Most tests tag their data
 * with a fresh key so their searches only see what they created. Rows inserted directly go through
 * Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using Common.Enum;
using Common.Model;
using DbManager.DbOperatons;
using DbManager.DbOperatons.Model;
using Xunit;

namespace Server.Tests
{
    [Collection("Server")]
    public class MasterTests
    {
        /// <summary>
        /// Seeded from the current ticks reduced below one billion; Key increments it atomically,
        /// so concurrent callers in the process get distinct values.
        /// </summary>
        private static long _key = DateTime.Now.Ticks % 1000000000;
        private readonly Client _client;

        public MasterTests(ServerFixture server) => _client = new Client(server);

        /// <summary>
        /// Every request name gets the "Request" suffix here, so callers pass only the base name
        /// such as "GetCustomers"; the reply comes back as its JSON root.
        /// </summary>
        private JsonElement Post(string request, object body = null) => _client.Post(request + "Request", body).Json;

        /// <summary>
        /// Wraps the filter as {Filter: ...} and reads the integer Count property of the reply.
        /// </summary>
        private int Count(string request, object filter) => Post(request, new { Filter = filter }).GetProperty("Count").GetInt32();

        /// <summary>
        /// Produces text such as "M123456790"; each call's value is distinct, which the tests rely
        /// on to isolate their searches.
        /// </summary>
        private static string Key() => "M" + Interlocked.Increment(ref _key);

        /// <summary>
        /// Runs change on a new context and saves once. Entity Framework fills generated IDs into
        /// the added objects on SaveChanges, which is why callers that need an ID split their
        /// inserts across two Save calls.
        /// </summary>
        private static void Save(Action<DatabaseEntities> change)
        {
            using var db = new DatabaseEntities(false);
            change(db);
            db.SaveChanges();
        }

        /// <summary>
        /// Each row gives, in order: the suffix after AddOrUpdate, the request property wrapping
        /// the model, the reply property returning it, and the plural used by Get and Delete. Then
        /// come the list property of the Get reply, the count request, the property of the delete
        /// request and the searched text field. Last are the unique code field and the single-get
        /// request, each null when the entity has none or it is not tested.
        /// </summary>
        [Theory]
        [InlineData("Customer", "CustomerModel", "CustomerModel", "Customers", "CustomerModels", "GetCustomerCount", "CustomersModel", "CompanyName", "Code", "GetCustomer")]
        [InlineData("Supplier", "SupplierModel", "SupplierModel", "Suppliers", "SupplierModels", "GetSuppliersCount", "SupplierModels", "CompanyName", "Code", null)]
        [InlineData("Groups", "GroupsModel", "GroupsModel", "Groups", "GroupsModels", "GetGroupsCount", "GroupIDs", "Description", "Code", "GetGroup")]
        [InlineData("Department", "DepartmentModel", "DepartmentModel", "Departments", "DepartmentModels", "GetDepartmentsCount", "DepartmentModels", "Description", "Code", null)]
        [InlineData("Cap", "CapModel", "CapModel", "Caps", "CapModels", "GetCapsCount", "CapModels", "Cap", null, null)]
        [InlineData("Vat", "VatModel", "VatModel", "Vats", "VatModels", "GetVatsCount", "VatModels", "Description", "Code", null)]
        [InlineData("Nation", "NationModel", "NationModel", "Nations", "NationModels", "GetNationsCount", "NationModels", "Description", "IsoCode", null)]
        [InlineData("Warehouse", "Warehouse", "Warehouse", "Warehouses", "Warehouses", "GetWarehousesCount", "Warehouses", "Description", "Code", null)]
        [InlineData("ScheduledExecution", "Model", "ScheduledExecutionModel", "ScheduledExecutions", "ScheduledExecutionModels", "GetScheduledExecutionsCount", "Models", "Description", null, "GetScheduledExecution")]
        [InlineData("ServerSlave", "ServerSlaveModel", "ServerSlaveModel", "ServerSlaves", "ServerSlaveModels", "GetServerSlavesCount", "ServerSlaveModels", "Address", null, "GetServerSlave")]
        public void MasterDataIsAddedUpdatedFoundAndDeleted(string add, string addIn, string addOut, string list, string listOut, string count, string delIn, string name, string code, string get)
        {
            var key = Key();
            JsonElement save(long id, string text, string codeValue)
            {
                // Only ID and the searched text field are always set; the code field is added only
                // for entities that have one.
                var model = new Dictionary<string, object> { ["ID"] = id, [name] = text };
                if (code != null)
                    model[code] = codeValue;
                return Post("AddOrUpdate" + add, new Dictionary<string, object> { [addIn] = model });
            }
            int found(string search) => Count(count, new { Search = search });
            // Both rows are sent with ID 0 so the server inserts them; a gets code key+"1" and b
            // gets key+"2".
            var a = save(0, key + "a", key + "1").GetProperty(addOut).GetProperty("ID").GetInt64();
            var b = save(0, key + "b", key + "2").GetProperty(addOut).GetProperty("ID").GetInt64();
            // Searching with the lower-cased key must still find both rows, so the list search is
            // expected to ignore case.
            Assert.Equal(2, Post("Get" + list, new { Filter = new { Search = key.ToLower() } }).GetProperty(listOut).GetArrayLength());
            Assert.Equal(2, found(key));

            // Saving with a's ID and its own code must update in place and return the same ID;
            // afterwards only that row matches key+"c".
            Assert.Equal(a, save(a, key + "c", key + "1").GetProperty(addOut).GetProperty("ID").GetInt64());
            Assert.Equal(1, found(key + "c"));
            // An empty model must be refused with Result false.
            Assert.False(Post("AddOrUpdate" + add, new Dictionary<string, object> { [addIn] = new { } }).GetProperty("Result").GetBoolean());
            // Reusing b's code key+"2" for a new row must fail with an error containing "già
            // usato".
            if (code != null)
                Assert.Contains("già usato", save(0, key + "d", key + "2").GetProperty("Error").GetString());
            if (get != null)
                Assert.Equal(key + "b", Post(get, new { ID = b }).GetProperty(addOut).GetProperty(name).GetString());

            // Groups are deleted by a bare ID array, the other entities by objects carrying ID.
            object deleted = delIn == "GroupIDs" ? new[] { a } : new[] { new { ID = a } };
            Assert.True(Post("Delete" + list, new Dictionary<string, object> { [delIn] = deleted }).GetProperty("Deleted").GetBoolean());
            // Only b remains after a is deleted, so the count for key drops from 2 to 1.
            Assert.Equal(1, found(key));
        }

        [Fact]
        public void EnabledFiltersAndWarehouseCheck()
        {
            var key = Key();
            // The first warehouse is explicitly enabled; the second leaves Enabled unset.
            Post("AddOrUpdateWarehouse", new { Warehouse = new { Code = key + "on", Enabled = true } });
            var off = Post("AddOrUpdateWarehouse", new { Warehouse = new { Code = key + "off" } }).GetProperty("Warehouse");
            // Only the enabled warehouse passes the Enabled filter.
            Assert.Equal(1, Count("GetWarehousesCount", new { Search = key, Enabled = true }));
            bool valid(object model) => Post("CheckWarehouse", new { WarehouseModel = model }).GetProperty("Valid").GetBoolean();
            // A code already held by another warehouse and a blank code are both invalid. The off
            // warehouse's own code is valid when its ID is sent, and an unused code is valid.
            Assert.False(valid(new { Code = key + "on" }));
            Assert.False(valid(new { Code = " " }));
            Assert.True(valid(new { ID = off.GetProperty("ID").GetInt64(), Code = key + "off" }));
            Assert.True(valid(new { Code = key + "new" }));

            // The base-warehouse list must include the enabled warehouse and exclude the other
            // one.
            var bases = Post("GetBaseWarehouses").GetProperty("Warehouses").EnumerateArray().Select(w => w.GetProperty("Code").GetString()).ToArray();
            Assert.Contains(key + "on", bases);
            Assert.DoesNotContain(key + "off", bases);
        }

        [Fact]
        public void EventsAreFilteredAndCountersCountWhatIsStored()
        {
            var key = Key();
            // Reads the ten counters from one GetEvents reply, in a fixed order that matches the
            // expected array below.
            int[] counters()
            {
                var r = Post("GetEvents", new { Filter = new { Search = key } });
                return new[] { "ItemsToSend", "PromoToSend", "PriceToSend", "ActivePromo", "ActiveCash", "ErrorCash", "ActiveBalance", "ErrorBalance", "ActiveServer", "ErrorServer" }
                    .Select(p => r.GetProperty(p).GetInt32()).ToArray();
            }
            // Counters are compared as differences from this snapshot, so rows already in the
            // database do not affect the assertion.
            var before = counters();
            // Expected changes per counter, in order: two items to send, the two not transmitted.
            // Among them are one promo and one price variation. Then one active promo, since the
            // one with SellPromoType 1 is not counted, one active and one error cash barrier, no
            // active but one error balance, and one active and one error server slave.
            var rows = new object[] { new ItemModel { PromoVariation = true }, new ItemModel { PriceVariation = true }, new ItemModel { Trasmitted = true, PriceVariation = true },
                new SellPromoModel { Active = true }, new SellPromoModel { Active = true, SellPromoType = 1 },
                new CashBarrierModel { Enabled = true }, new CashBarrierModel { Enabled = true, State = 1 }, new CashBarrierModel { State = 1 },
                new BalanceModel { Active = true, State = 2 }, new ServerSlaveModel { Enabled = true }, new ServerSlaveModel { Enabled = true, State = 1 } };
            Save(db => db.AddRange(rows));
            var after = counters();
            // The rows are removed before the assertion, so they are deleted even when it fails.
            Save(db => db.RemoveRange(rows));
            Assert.Equal(new[] { 2, 1, 1, 1, 1, 1, 0, 1, 1, 1 }, after.Zip(before, (a, b) => a - b));

            // The first event has an explicit 2020 date and carries the key in its description.
            var old = Post("AddOrUpdateEvent", new { EventModel = new { Description = key + " vecchio", Date = new DateTime(2020, 1, 1) } }).GetProperty("EventModel").GetProperty("ID").GetInt64();
            // An event sent without Date must come back stamped with the current time, checked
            // within the last minute.
            Assert.True(Post("AddOrUpdateEvent", new { EventModel = new { Source = key, Description = "Bilancia in errore" } }).GetProperty("EventModel").GetProperty("Date").GetDateTime() > DateTime.Now.AddMinutes(-1));
            // An event with no Description is refused.
            Assert.False(Post("AddOrUpdateEvent", new { EventModel = new { Source = key } }).GetProperty("Result").GetBoolean());
            int events(object filter) => Post("GetEvents", new { Filter = filter }).GetProperty("EventModels").GetArrayLength();
            // The key matches the Description of one event and the Source of the other; FromDate
            // 2021 leaves only the one stamped now.
            Assert.Equal(2, events(new { Search = key }));
            Assert.Equal(1, events(new { Search = key, FromDate = new DateTime(2021, 1, 1) }));
            // After the 2020 event is deleted, a single event matches.
            Assert.True(Post("DeleteEvents", new { EventIDs = new[] { old } }).GetProperty("Deleted").GetBoolean());
            Assert.Equal(1, events(new { Search = key }));
        }

        [Fact]
        public void AssignServerSlavesReplacesTheAssignmentsOfTheGivenRecords()
        {
            // Each slave gets a unique address built from Key.
            long slave() => Post("AddOrUpdateServerSlave", new { ServerSlaveModel = new { Address = "127.0.0.1:" + Key() } }).GetProperty("ServerSlaveModel").GetProperty("ID").GetInt64();
            var (s1, s2) = (slave(), slave());
            void assign(long[] items, long[] slaves) => Assert.True(Post("AssignServerSlaves", new { EntityType = ServerSlaveEntityType.Items, EntityIds = items, ServerSlaveIds = slaves }).GetProperty("Assigned").GetBoolean());
            string stored()
            {
                // Reads the stored pairs of the two slaves only, ordered by entity then slave, and
                // prints them as "entity>1" or "entity>2". ToArray runs the query so the
                // formatting happens in memory.
                using var db = new DatabaseEntities(true);
                return string.Join(" ", db.ServerSlaveEntities.Where(w => w.ServerSlaveId == s1 || w.ServerSlaveId == s2).OrderBy(w => w.EntityId).ThenBy(w => w.ServerSlaveId).ToArray()
                    .Select(w => $"{w.EntityId}>{(w.ServerSlaveId == s1 ? 1 : 2)}"));
            }
            // Assigning [7] to s2 alone replaces only entity 7's rows: 7 loses s1 while 8 keeps
            // both, giving "7>2 8>1 8>2".
            assign(new long[] { 7, 8 }, new[] { s1, s2 });
            assign(new long[] { 7 }, new[] { s2 });
            Assert.Equal("7>2 8>1 8>2", stored());
            // An unknown slave ID must be reported by value in the error.
            Assert.Equal("Server slave inesistente: -1", Post("AssignServerSlaves", new { EntityIds = new[] { 8 }, ServerSlaveIds = new[] { s1, -1 } }).GetProperty("Error").GetString());
            // Deleting s1 must also drop its assignment rows, leaving "7>2 8>2".
            Post("DeleteServerSlaves", new { ServerSlaveModels = new[] { new { ID = s1 } } });
            Assert.Equal("7>2 8>2", stored());
        }

        [Fact]
        public void FilesAndMobileDataAreStored()
        {
            var key = Key();
            var content = new byte[] { 1, 2, 3 };
            // A directory starting with "$" is accepted, and the file reads back by the combined
            // "$key/a.bin" name with its bytes as base64.
            Assert.True(Post("SendFile", new { DirectoryPath = "$" + key, FileName = "a.bin", Content = content }).GetProperty("Result").GetBoolean());
            var file = Post("GetFile", new { FileName = $"${key}/a.bin" });
            Assert.Equal(content, file.GetProperty("Content").GetBytesFromBase64());
            // A missing file reports Result false.
            Assert.False(Post("GetFile", new { FileName = $"${key}/b.bin" }).GetProperty("Result").GetBoolean());
            // An absolute path under the temp folder must be refused for writing, without creating
            // the directory. It must also be refused for reading even when a file exists there;
            // the finally block removes that file.
            var outside = Path.Combine(Path.GetTempPath(), key);
            Assert.False(Post("SendFile", new { DirectoryPath = outside, FileName = "a.bin", Content = content }).GetProperty("Result").GetBoolean());
            Assert.False(Directory.Exists(outside));
            File.WriteAllBytes(outside, content);
            try { Assert.False(Post("GetFile", new { FileName = outside }).GetProperty("Result").GetBoolean()); }
            finally { File.Delete(outside); }

            // Mobile data needs both DataType and Data; the stored Data text is then checked
            // directly in the MobileData table.
            Assert.True(Post("SendDataToBo", new { DataType = key, Data = "{\"x\":1}" }).GetProperty("Result").GetBoolean());
            Assert.False(Post("SendDataToBo", new { DataType = key }).GetProperty("Result").GetBoolean());
            using var db = new DatabaseEntities(true);
            Assert.Equal("{\"x\":1}", db.MobileData.Single(w => w.DataType == key).Data);
        }

        [Fact]
        public void ViewsJoinItemsBarcodesReferencesAndSuppliers()
        {
            var key = Key();
            var supplier = new SupplierModel { CompanyName = key + " srl" };
            // Only A is marked active, and only A gets a barcode, a supplier reference and a lot
            // below.
            var (a, b) = (new ItemModel { ItemCode = key + "A", Active = true }, new ItemModel { ItemCode = key + "B" });
            Save(db => db.AddRange(supplier, a, b));
            // These rows use the IDs that the first Save filled in.
            Save(db => db.AddRange(new BarcodeModel { ItemId = a.ID, Barcode = key + "8001" }, new SupplierReferenceModel { ItemId = a.ID, SupplierId = supplier.ID, Reference = "R1" },
                new ItemLotModel { ItemId = a.ID, Lot = key, ExpirationDate = new DateTime(2030, 1, 1) }));
            // Calls Get{view}s and returns the first element of the {view}Models array.
            JsonElement list(string view, object filter) => Post($"Get{view}s", new { Filter = filter }).GetProperty(view + "Models")[0];
            Assert.Equal(2, Count("GetViewItemsCount", new { Search = key }));
            // Searching by A's barcode with the enabled and supplier filters returns A joined with
            // its barcode and supplier name.
            var item = list("ViewItem", new { Search = key + "8001", Enabled = true, SupplierId = supplier.ID });
            Assert.Equal(new[] { key + "A", key + "8001", key + " srl" }, new[] { "Code", "Barcode", "SupplierDescription" }.Select(p => item.GetProperty(p).GetString()));
            // No disabled item is tied to the supplier, so the count is 0.
            Assert.Equal(0, Count("GetViewItemsCount", new { Search = key, Enabled = false, SupplierId = supplier.ID }));
            Assert.Equal(key + "B", Post("GetViewItem", new { ID = b.ID }).GetProperty("ViewItemModel").GetProperty("Code").GetString());

            // The only lot expires in 2030, so it passes DateFrom 2029 and fails DateTo 2029.
            Assert.Equal(key + " srl", list("ViewMeatControl", new { Search = key, DateFrom = new DateTime(2029, 1, 1) }).GetProperty("SupplierDescription").GetString());
            Assert.Equal(0, Count("GetViewMeatControlsCount", new { Search = key, DateTo = new DateTime(2029, 1, 1) }));
            var reference = list("ViewItemReference", new { Search = key, SupplierId = supplier.ID });
            Assert.Equal(key + "A", reference.GetProperty("ItemCode").GetString());
            Assert.Equal(1, Count("GetViewItemReferencesCount", new { ItemId = a.ID }));
            Assert.Equal(key + " srl", Post("GetViewItemReference", new { ID = reference.GetProperty("ID").GetInt64() }).GetProperty("ViewItemReferenceModel").GetProperty("SupplierDescription").GetString());
        }

        [Fact]
        public void StatisticsSumTheStoredReceipts()
        {
            // The cash barrier sits on warehouse -7, so the statistics can be narrowed to its
            // receipts by warehouse.
            var shop = new CashBarrierModel { WarehouseId = -7 };
            // All dates fall in 1950, and every statistics query spans that whole year.
            DateTime day(int month, int d) => new DateTime(1950, month, d);
            // Builds a document with one line whose quantity is total / 5 and whose amount is
            // total. So totals 10, 5 and 20 give quantities 2, 1 and 4.
            Document receipt(DateTime date, double total, long? cash, long? item, DocumentType type = DocumentType.RECEIPT) => new Document { DocumentType = type, DocumentDate = date, Total = total, CashBarrierId = cash,
                DocumentLines = { new DocumentLinesModel { ItemId = item, Description = "Art" + item, Quantity = total / 5, TotalLineVat = total } } };
            var supplier = new SupplierModel();
            Save(db => db.AddRange(shop, supplier));
            // The supplier invoice of April 3 ties the supplier to a document.
            var invoice = receipt(day(4, 3), 9, null, 1, DocumentType.SUPPLIER_INVOICE);
            invoice.SupplierId = supplier.ID;
            Save(db => db.AddRange(receipt(day(3, 1), 10, shop.ID, 1), receipt(day(3, 20), 5, shop.ID, 1), receipt(day(4, 2), 20, null, null), invoice));
            // A supplier with documents cannot be deleted; the error mentions "documenti".
            Assert.Contains("documenti", Post("DeleteSuppliers", new { SupplierModels = new[] { new { supplier.ID } } }).GetProperty("Error").GetString());
            string stat(int type, int aggregation, long[] shops = null) => string.Join(" ", Post("GetMobileStatitics", new { MobileStatisticType = type, AggregationType = aggregation, FromDate = day(1, 1), ToDate = day(12, 31), WarehousesIds = shops })
                .GetProperty("Statistics").EnumerateArray().Select(p => $"{p.GetProperty("Period").GetDateTime():MM-dd}={p.GetProperty("Value").GetDouble()}"));
            // Receipt totals 10 (March 1) and 5 (March 20) add to 15 under 03-01, and the April
            // receipt gives 20 under 04-01. The supplier invoice adds nothing.
            Assert.Equal("03-01=15 04-01=20", stat(0, 1));
            // Only the two March receipts are tied to the barrier on warehouse -7, giving one
            // period with value 2.
            Assert.Equal("01-01=2", stat(1, 2, new long[] { -7 }));
            // The values are the line quantities per receipt date: 10/5 = 2, 5/5 = 1, 20/5 = 4.
            Assert.Equal("03-01=2 03-20=1 04-02=4", stat(2, 0));
            // The range March 1 to April 2 excludes the April 3 invoice. The null-item line gives
            // Art with 4 and 20; item 1 gives Art1 with 2+1 = 3 and 10+5 = 15.
            var items = Post("GetAdvancedStatistic", new { Filter = new { FromDate = day(3, 1), ToDate = day(4, 2) } }).GetProperty("AdvancedStatisticModels");
            Assert.Equal("Art=4x20 Art1=3x15", string.Join(" ", items.EnumerateArray().Select(p => $"{p.GetProperty("Description")}={p.GetProperty("Quantity")}x{p.GetProperty("Amount")}")));
        }
    }
}

/*
 * Integration tests for numerations, orders and pre-orders, posted through Client with full
 * request names. The ok helper fails the test with the server's Error text whenever Result is
 * false, so take and addOrder return only successful values. Suppliers, prefixes and item codes
 * are random per test, so counts and searches see only the test's own data. The pre-order test
 * writes items, stock, costs and a promo directly with DatabaseEntities before asking the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Common.Model;
using DbManager.DbOperatons;
using Xunit;

namespace Server.Tests
{
    [Collection("Server")]
    public class OrdersTests
    {
        private readonly Client _client;

        public OrdersTests(ServerFixture server)
        {
            _client = new Client(server);
        }

        /// <summary>
        /// Asserts that Result is true, passing Error as the failure message, and returns the whole
        /// reply.
        /// </summary>
        private JsonElement ok(string request, object body)
        {
            var json = _client.Post(request, body).Json;
            Assert.True(json.GetProperty("Result").GetBoolean(), json.GetProperty("Error").ToString());
            return json;
        }

        /// <summary>
        /// Takes the next value of numeration type 0 for prefix and suffix "/X"; checkIfBusy is
        /// forwarded as CheckIfBusy.
        /// </summary>
        private long take(string prefix, bool checkIfBusy = false) => ok("TakeNumerationRequest",
            new { NumerationsModel = new { NumerationType = 0, Prefix = prefix, Suffix = "/X" }, CheckIfBusy = checkIfBusy })
            .GetProperty("NumerationsModel").GetProperty("Value").GetInt64();

        /// <summary>
        /// Creates one order for warehouse 1, dated today, with a single line of quantity 2 for
        /// item; code may be null.
        /// </summary>
        private long addOrder(long supplierId, string item, string code = null) => ok("AddOrUpdateOrderRequest", new
        {
            OrderModel = new { Code = code, Date = DateTime.Today, SupplierId = supplierId, WarehouseId = 1, Lines = new[] { new { ItemCode = item, Quantity = 2.0 } } }
        }).GetProperty("OrderModel").GetProperty("ID").GetInt64();

        [Fact]
        public void NumerationsHandOutEachCodeOnceWithPrefixSuffixAndDefault()
        {
            var p = "N" + Guid.NewGuid().ToString("N")[..8] + "-";
            // The numeration starts at Value 4; a second one with the same type, prefix and suffix
            // is refused.
            ok("AddOrUpdateNumerationRequest", new { NumerationsModel = new { NumerationType = 0, Prefix = p, Suffix = "/X", Value = 4 } });
            var again = _client.Post("AddOrUpdateNumerationRequest", new { NumerationsModel = new { NumerationType = 0, Prefix = p, Suffix = "/X" } }).Json;
            Assert.False(again.GetProperty("Result").GetBoolean());
            // The first take returns 5. An order then uses code p+"6/X", so the checked take skips
            // 6 and returns 7, and the next take returns 8.
            Assert.Equal(5, take(p));
            addOrder(9, "A", p + "6/X");
            Assert.Equal(7, take(p, true));
            Assert.Equal(8, take(p));
            Assert.Equal(1, ok("GetNumerationsCountRequest", new { Filter = new { Search = p } }).GetProperty("Count").GetInt32());

            var q = p + "C";
            // A prefix never created is taken twenty times in parallel; the values must be exactly
            // 1 to 20, each once.
            var values = Enumerable.Range(0, 20).AsParallel().Select(_ => take(q)).ToArray();
            Assert.Equal(Enumerable.Range(1, 20).Select(i => (long)i), values.OrderBy(v => v));

            // A default numeration of type 1 stored at 40 is returned with Value 41.
            ok("AddOrUpdateNumerationRequest", new { NumerationsModel = new { NumerationType = 1, Prefix = p, Default = true, Value = 40 } });
            var def = ok("GetDefaultNumerationDefaultRequest", new { NumerationType = 1 }).GetProperty("NumerationsModel");
            Assert.Equal(p, def.GetProperty("Prefix").GetString());
            Assert.Equal(41, def.GetProperty("Value").GetInt64());
        }

        [Fact]
        public void OrdersAreStoredListedMergedAndDeleted()
        {
            // Two code requests must return different codes.
            var code1 = ok("GetOrderCodeRequest", new { }).GetProperty("Code").GetString();
            Assert.NotEqual(code1, ok("GetOrderCodeRequest", new { }).GetProperty("Code").GetString());

            // A random supplier ID keeps the filter to this test's orders; c belongs to the next
            // ID.
            long supplier = Random.Shared.NextInt64(1_000_000, long.MaxValue / 2), other = supplier + 1;
            long a = addOrder(supplier, "A"), b = addOrder(supplier, "B"), c = addOrder(other, "C");
            var filter = new { Filter = new { SupplierId = supplier } };
            Assert.Equal(2, ok("GetOrdersRequest", filter).GetProperty("OrderModels").GetArrayLength());

            // Merging a and b keeps a's ID with both lines in order A, B. Afterwards b is gone and
            // the supplier has one order.
            var merged = ok("MargeOrdersRequest", new { OrderModelsID = new[] { a, b } }).GetProperty("OrderModel");
            Assert.Equal(a, merged.GetProperty("ID").GetInt64());
            Assert.Equal(new[] { "A", "B" }, merged.GetProperty("Lines").EnumerateArray().Select(l => l.GetProperty("ItemCode").GetString()));
            Assert.Equal(JsonValueKind.Null, ok("GetOrderRequest", new { OrderId = b }).GetProperty("OrderModel").ValueKind);
            Assert.Equal(1, ok("GetOrdersCountRequest", filter).GetProperty("Count").GetInt32());

            // Orders of different suppliers cannot be merged, and an order with only a code is
            // refused.
            var wrong = _client.Post("MargeOrdersRequest", new { OrderModelsID = new[] { a, c } }).Json;
            Assert.Contains("stesso fornitore", wrong.GetProperty("Error").GetString());
            Assert.False(_client.Post("AddOrUpdateOrderRequest", new { OrderModel = new { Code = "x" } }).Json.GetProperty("Result").GetBoolean());

            // Deleting a and c leaves the supplier with no orders.
            ok("DeleteOrdersRequest", new { OrderModels = new[] { new { ID = a }, new { ID = c } } });
            Assert.Equal(0, ok("GetOrdersCountRequest", filter).GetProperty("Count").GetInt32());
        }

        [Fact]
        public void PreOrderProposesTheSuppliersItemsOfTheDepartmentWithTheirShortage()
        {
            // The department and warehouse reuse the supplier's random number.
            long supplier = Random.Shared.NextInt64(1_000_000, long.MaxValue / 2), dept = supplier, wh = supplier;
            var code = "P" + Guid.NewGuid().ToString("N")[..8];
            using (var db = new DatabaseEntities(false))
            {
                // Entity is the tracked object, whose ID SaveChanges fills in.
                ItemModel item(string c, long d, bool active = true) => db.Items.Add(new ItemModel { ItemCode = code + c, Active = active, DepartmentId = d }).Entity;
                // D is inactive and C sits in another department. E gets no supplier reference
                // since it is not in items.
                var items = new[] { item("A", dept), item("B", dept), item("C", dept + 1), item("D", dept, false) };
                item("E", dept);
                db.SaveChanges();
                db.SupplierReferences.AddRange(items.Select(i => new SupplierReferenceModel { ItemId = i.ID, SupplierId = supplier }));
                // A has -3 in the warehouse and -9 in another one; B has 5.
                db.ItemsStock.AddRange(new ItemStockModel { ItemId = items[0].ID, WarehouseId = wh, Quantity = -3 },
                    new ItemStockModel { ItemId = items[1].ID, WarehouseId = wh, Quantity = 5 }, new ItemStockModel { ItemId = items[0].ID, WarehouseId = wh + 1, Quantity = -9 });
                db.ItemsCost.Add(new ItemCostModel { ItemId = items[0].ID, WarehouseId = wh, LastCost = 2 });
                db.SaveChanges();
            }
            var lines = ok("GetPreOrderRequest", new { SupplierId = supplier, WarehouseId = wh, LoadMrp = true, DepartmentId = dept })
                .GetProperty("OrderModel").GetProperty("Lines").EnumerateArray()
                .Select(l => (l.GetProperty("ItemCode").GetString(), l.GetProperty("Quantity").GetDouble(), l.GetProperty("Price").GetDouble()));
            // With the department and LoadMrp, A's shortage of 3 is proposed at its last cost 2,
            // and the -9 elsewhere is ignored. B, with stock 5, gets quantity 0 and price 0.
            Assert.Equal(new[] { (code + "A", 3.0, 2.0), (code + "B", 0.0, 0.0) }, lines);
            // Without the department filter and flags, three lines come back.
            Assert.Equal(3, ok("GetPreOrderRequest", new { SupplierId = supplier, WarehouseId = wh }).GetProperty("OrderModel").GetProperty("Lines").GetArrayLength());
            using (var db = new DatabaseEntities(false))
            {
                var b = db.Items.Single(i => i.ItemCode == code + "B").ID;
                // A promo on B ending today makes LoadPromo propose 1 for B and 0 for A.
                db.SellPromo.Add(new SellPromoModel { Active = true, EndDate = DateTime.Today, Items = new List<SellPromoItemModel> { new SellPromoItemModel { ItemId = b } } });
                db.SaveChanges();
            }
            var promo = ok("GetPreOrderRequest", new { SupplierId = supplier, WarehouseId = wh, LoadPromo = true, DepartmentId = dept })
                .GetProperty("OrderModel").GetProperty("Lines").EnumerateArray().Select(l => l.GetProperty("Quantity").GetDouble());
            Assert.Equal(new[] { 0.0, 1.0 }, promo);
        }
    }
}

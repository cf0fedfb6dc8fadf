/*
 * Integration tests for price groups, sell promos and item lists, each request posted through P
 * with the "Request" suffix added. A tag generated per instance marks descriptions and item codes,
 * so searches and counts see only the test's own rows. Items inserts active, transmitted items
 * straight into the database. Each has a base price and a price one higher in price group 7, which
 * the list tests read back.
 */
using System;
using System.Linq;
using System.Text.Json;
using Common.Model;
using DbManager.DbOperatons;
using Xunit;

namespace Server.Tests
{
    [Collection("Server")]
    public class PriceListsTests
    {
        private readonly Client _client;
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own tag.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N")[..8];

        public PriceListsTests(ServerFixture server) => _client = new Client(server);

        private JsonElement P(string type, object body) => _client.Post(type + "Request", body).Json;

        /// <summary>
        /// For prices 3, 4, 5 this creates codes tag+"0" to tag+"2", priced 3, 4, 5 and 4, 5, 6 in
        /// group 7. The returned objects carry the IDs filled by SaveChanges.
        /// </summary>
        private ItemModel[] Items(params decimal[] prices)
        {
            using var db = new DatabaseEntities(false);
            var items = prices.Select((p, i) => new ItemModel { ItemCode = _tag + i, Description = "art " + _tag, Price = p, Active = true, Trasmitted = true,
                Prices = new[] { new ItemPriceModel { PriceGroupId = 7, Price = p + 1 } } }).ToArray();
            db.Items.AddRange(items);
            db.SaveChanges();
            return items;
        }

        [Fact]
        public void PriceGroupsAreListedCountedAndDeleted()
        {
            long Add(string d) => P("AddOrUpdatePriceGroups", new { PriceGroupsModel = new { Description = d } }).GetProperty("PriceGroupsModel").GetProperty("ID").GetInt64();
            var ids = new[] { Add("Listino " + _tag), Add("Ingrosso " + _tag) };
            // A group without Description is refused with an error naming "Descrizione".
            Assert.Contains("Descrizione", P("AddOrUpdatePriceGroups", new { PriceGroupsModel = new { } }).GetProperty("Error").GetString());
            Assert.Equal(2, P("GetPriceGroups", new { Filter = new { Search = _tag } }).GetProperty("PriceGroupsModels").GetArrayLength());
            Assert.True(P("DeletePriceGroups", new { PriceGroupsModels = new[] { new { ID = ids[0] } } }).GetProperty("Deleted").GetBoolean());
            Assert.Equal(1, P("GetPriceGroupsCount", new { Filter = new { Search = _tag } }).GetProperty("Count").GetInt32());
        }

        [Fact]
        public void SellPromosFilterByActiveMainAndMarkTheirItems()
        {
            var items = Items(1, 2);
            long Add(object m) => P("AddOrUpdateSellPromo", new { SellPromoModel = m }).GetProperty("SellPromoModel").GetProperty("ID").GetInt64();
            // Only the first promo holds an item; the second has SellPromoType 1 and the third is
            // not active.
            var ids = new[] { Add(new { Description = _tag, Active = true, Items = new[] { new { ItemId = items[0].ID, PromoPrice = 0.5 } } }),
                Add(new { Description = _tag, Active = true, SellPromoType = 1 }), Add(new { Description = _tag }) };
            // An end date before the start date is refused with an error mentioning "fine".
            Assert.Contains("fine", P("AddOrUpdateSellPromo", new { SellPromoModel = new { Description = _tag, StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(-1) } }).GetProperty("Error").GetString());
            var filter = new { Search = _tag, OnlyActive = true, SellPromoType = 0 };
            // Filtering active promos of type 0 leaves the first one, whose item keeps PromoPrice
            // 0.5.
            var found = P("GetSellPromo", new { Filter = filter }).GetProperty("SellPromoModels");
            Assert.Equal(0.5m, found[0].GetProperty("Items")[0].GetProperty("PromoPrice").GetDecimal());
            Assert.Equal(3, P("GetSellPromoCount", new { Filter = new { Search = _tag } }).GetProperty("Count").GetInt32());
            // The first item must be flagged as a promo variation and not transmitted; the second
            // must not.
            using (var db = new DatabaseEntities(true))
                Assert.Equal(new[] { true, false }, db.Items.Where(w => w.ItemCode.StartsWith(_tag)).OrderBy(o => o.ItemCode).Select(s => s.PromoVariation && !s.Trasmitted).ToArray());
            // Deletes the first two promos, leaving the inactive one.
            Assert.True(P("DeleteSellPromos", new { SellPromoIds = ids[..2] }).GetProperty("Deleted").GetBoolean());
            Assert.Equal(1, P("GetSellPromoCount", new { Filter = new { Search = _tag } }).GetProperty("Count").GetInt32());
        }

        [Fact]
        public void ItemListsAreStoredWithTheirItems()
        {
            // Each list holds item 1 at price 2.5 and the tag as its description.
            long Add(string d) => P("AddOrUpdateItemList", new { ItemListModel = new { Code = d, Description = _tag, Items = new[] { new { ItemId = 1, Price = 2.5 } } } }).GetProperty("ItemListModel").GetProperty("ID").GetInt64();
            var ids = new[] { Add("A"), Add("B") };
            Assert.Equal(2.5m, P("GetItemList", new { ListId = ids[1] }).GetProperty("ItemListModel").GetProperty("Items")[0].GetProperty("Price").GetDecimal());
            // An unknown list ID gives an error containing "non trovata".
            Assert.Contains("non trovata", P("GetItemList", new { ListId = -1 }).GetProperty("Error").GetString());
            Assert.Equal(2, P("GetItemLists", new { Filter = new { Search = _tag } }).GetProperty("ItemListModels").GetArrayLength());
            Assert.True(P("DeleteItemLists", new { ItemListModels = new[] { new { ID = ids[0] } } }).GetProperty("Deleted").GetBoolean());
            Assert.Equal(1, P("GetItemListsCount", new { Filter = new { Search = _tag } }).GetProperty("Count").GetInt32());
        }

        [Fact]
        public void ListsAreGeneratedFromFilterDocumentAndChangedPrices()
        {
            var items = Items(3, 4, 5);
            using (var db = new DatabaseEntities(false))
            {
                // Only the middle item is flagged as a price variation, with a current update
                // date.
                var changed = db.Items.Single(w => w.ID == items[1].ID);
                changed.PriceVariation = true;
                changed.UpdateDate = DateTime.Now;
                db.SaveChanges();
            }
            // Rows are narrowed to this test's codes. The single changed item is priced 5 from
            // group 7, its base 4 plus one.
            var rows = P("GetItemListPriceChanged", new { FromDate = DateTime.Now.AddMinutes(-1), PriceGroupId = 7 }).GetProperty("ItemListItemModels")
                .EnumerateArray().Where(r => r.GetProperty("ItemCode").GetString().StartsWith(_tag)).ToArray();
            Assert.Equal(5m, Assert.Single(rows).GetProperty("Price").GetDecimal());

            // A generated list must get a code different from one fetched just before.
            var code = P("GetItemListCode", new { }).GetProperty("Code").GetString();
            var list = P("GenerateListFromFilter", new { Filter = new { Search = _tag }, PriceGroupId = 7 }).GetProperty("ItemListModel");
            // Generated from the tag search with group 7, the items carry the group prices 4, 5,
            // 6.
            Assert.Equal(new[] { 4m, 5m, 6m }, list.GetProperty("Items").EnumerateArray().Select(r => r.GetProperty("Price").GetDecimal()).ToArray());
            Assert.NotEqual(code, list.GetProperty("Code").GetString());
            // A search matching nothing is refused with "Nessun articolo".
            Assert.Contains("Nessun articolo", P("GenerateListFromFilter", new { Filter = new { Search = "x" + _tag } }).GetProperty("Error").GetString());

            // A list made from a document takes DocumentNo as its description and the item's base
            // price 5, not its group price 6.
            var fromDoc = P("CreateItemListFromDoc", new { ItemToList = new[] { items[2].ID }, User = "u", DocumentNo = "DDT " + _tag }).GetProperty("ItemListModel");
            Assert.Equal("DDT " + _tag, fromDoc.GetProperty("Description").GetString());
            Assert.Equal(5m, fromDoc.GetProperty("Items")[0].GetProperty("Price").GetDecimal());
        }
    }
}

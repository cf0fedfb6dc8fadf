/*
 * Tests the item requests end to end against the shared server and database: item master, prices
 * per group, barcodes, deletion, the catalogue and its gzipped file, imports, supplier references,
 * PLUs, lots, variants with stock, device export and the category tree. Most checks go through
 * helpers that post a request, assert on Result and return either the whole reply or one named
 * property. Where the request API offers no simple way to set up a case, the test writes rows
 * straight into DatabaseEntities and then queries them through requests. Codes, PLUs and supplier
 * IDs are random or unique so that data left over from other tests or runs does not change the
 * counts asserted.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;
using Common.Model;
using DbManager.DbOperatons;
using Xunit;

namespace Server.Tests
{
    /// <summary>
    /// Shares the ServerFixture, and with it the database, with the other tests in the "Server"
    /// collection.
    /// </summary>
    [Collection("Server")]
    public class ItemsTests
    {
        private readonly Client _client;

        public ItemsTests(ServerFixture server)
        {
            _client = new Client(server);
        }

        /// <summary>
        /// Returns the first 10 hex characters of a new Guid, used as an item code, barcode or name
        /// that is unique in practice.
        /// </summary>
        private static string unique() => Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// Fails with the reply's Error text unless Result is true. With payload null it returns
        /// the whole reply; otherwise it returns that one property, for example ItemModel.
        /// </summary>
        private JsonElement ok(string type, object body, string payload = null)
        {
            var reply = _client.Post(type, body).Json;
            Assert.True(reply.GetProperty("Result").GetBoolean(), reply.GetProperty("Error").ToString());
            return payload == null ? reply : reply.GetProperty(payload);
        }

        private static long idOf(JsonElement model) => model.GetProperty("ID").GetInt64();

        /// <summary>
        /// Counterpart of ok for requests expected to fail: asserts that Result is false and
        /// returns the Error string for a Contains check.
        /// </summary>
        private string error(string type, object body)
        {
            var reply = _client.Post(type, body).Json;
            Assert.False(reply.GetProperty("Result").GetBoolean());
            return reply.GetProperty("Error").GetString();
        }

        /// <summary>
        /// Every item made here is active, has Description "Art " + code and Brand "B" + code. The
        /// later search, brand and export assertions are built on those two patterns.
        /// </summary>
        private JsonElement addItem(string code, decimal price = 0, string[] barcodes = null, object prices = null, int? plu = null)
            => ok("AddOrUpdateItemRequest", new { ItemModel = new { ItemCode = code, Description = "Art " + code, Active = true, Price = price, Barcodes = barcodes, Prices = prices, Plu = plu, Brand = "B" + code } }, "ItemModel");

        /// <summary>
        /// Writes entities directly through the data context. After SaveChanges the generated IDs
        /// are set on the passed objects, which NextPluIsTheLowestFree relies on when it reads
        /// open.ID and full.ID.
        /// </summary>
        private static void store(params object[] rows)
        {
            using var db = new DatabaseEntities(false);
            db.AddRange(rows);
            db.SaveChanges();
        }

        [Fact]
        public void ItemMasterKeepsPricesPerGroupAndFindsByBarcode()
        {
            var code = unique();
            // Base price 10, two barcodes, and a price of 8 for group 7 only.
            var id = idOf(addItem(code, 10, new[] { code + "1", code + "2" }, new[] { new { PriceGroupId = 7, Price = 8 } }));
            using (var db = new DatabaseEntities(true))
                Assert.Equal(2, db.Barcodes.Count(w => w.ItemId == id));

            // Group 7 has its own price, so the answer is 8.
            Assert.Equal(8, ok("GetItemPriceRequest", new { ItemID = id, PriceGroupId = 7 }, "Price").GetDecimal());
            // Group 9 has no price of its own, so the lookup by barcode falls back to the base
            // price 10.
            Assert.Equal(10, ok("GetItemPriceRequest", new { ItemRef = code + "2", PriceGroupId = 9 }, "Price").GetDecimal());
            Assert.Equal(id, idOf(ok("GetItemCodeOrBarcodeRequest", new { ItemCodeOrBarcode = code + "1" }, "ItemModel")));
            // A new item with a different code cannot reuse a barcode that already belongs to
            // another item.
            Assert.Contains("Barcode già usato", error("AddOrUpdateItemRequest", new { ItemModel = new { ItemCode = unique(), Barcodes = new[] { code + "1" } } }));
            Assert.Contains("Codice articolo già usato", error("CheckItemRequest", new { ItemModel = new { ItemCode = code } }));

            // Without WithPricingInfo the item comes back with Prices as JSON null. With it, the
            // single group price is included.
            var light = ok("GetItemsRequest", new { ItemsFilter = new { Search = code } }, "ItemModels")[0];
            Assert.Equal(JsonValueKind.Null, light.GetProperty("Prices").ValueKind);
            Assert.Single(ok("GetItemsRequest", new { ItemsFilter = new { Search = code + "2", WithPricingInfo = true } }, "ItemModels")[0].GetProperty("Prices").EnumerateArray());
            // The count is exactly 1 because the code is unique.
            Assert.Equal(1, ok("GetItemsCountRequest", new { Filter = new { Search = code } }, "Count").GetInt32());
            Assert.Contains("B" + code, ok("GetBrandsRequest", new { BrandFilter = new { Search = code } }, "Brands").EnumerateArray().Select(s => s.GetString()));

            // Changing the price through the price table returns the new price with PriceVariation
            // set.
            var changed = ok("AddOrUpdatePriceTableRequest", new { ItemId = id, NewPrice = 12, User = "mario" }, "ItemModel");
            Assert.Equal(12, changed.GetProperty("Price").GetDecimal());
            Assert.True(changed.GetProperty("PriceVariation").GetBoolean());
        }

        [Fact]
        public void DeletedItemsStayForIncludeDeletedWithoutBarcodes()
        {
            // The item gets one barcode so the test can show that deletion removes it.
            var id = idOf(addItem(unique(), 1, new[] { unique() }));
            Assert.True(ok("DeleteItemsRequest", new { ItemIds = new[] { id } }, "Deleted").GetBoolean());
            // After deletion GetItemRequest returns a null ItemModel unless the filter sets
            // IncludeDeleted, which still finds the item by ID.
            Assert.Equal(JsonValueKind.Null, ok("GetItemRequest", new { ItemId = id }, "ItemModel").ValueKind);
            Assert.Equal(id, idOf(ok("GetItemRequest", new { ItemId = id, Filter = new { IncludeDeleted = true } }, "ItemModel")));
            using var db = new DatabaseEntities(true);
            // Barcode rows of a deleted item do not remain in the database.
            Assert.False(db.Barcodes.Any(w => w.ItemId == id));
        }

        [Fact]
        public void CatalogueIsPagedAndFileIsGzippedJson()
        {
            var code = unique();
            addItem(code);
            addItem(unique());
            // With one item per page, page 0 holds exactly one item. Since at least the two items
            // just added exist, PageCount is at least 2.
            var page = ok("GetItemCatalogRequest", new { CurrentPage = 0, ItemsPerPage = 1 });
            Assert.Single(page.GetProperty("ItemModels").EnumerateArray());
            Assert.True(page.GetProperty("PageCount").GetInt32() >= 2);

            // The catalogue file reply is raw bytes. It is gunzipped and deserialized as a JSON
            // array of ItemModel, which must contain the first item.
            using var zip = new GZipStream(new MemoryStream(_client.Post("GetItemCatalogFileRequest").Bytes), CompressionMode.Decompress);
            Assert.Contains(JsonSerializer.Deserialize<ItemModel[]>(zip), i => i.ItemCode == code);
        }

        [Fact]
        public void ImportsChangeTheStoredItems()
        {
            var code = unique();
            // A random PLU between 100000 and 899999 keeps this item's PLU apart from items made
            // by other tests or runs.
            var plu = Random.Shared.Next(100000, 900000);
            var id = idOf(ok("ImportItemRequest", new { ItemModel = new { ItemCode = code, Description = "a" } }, "ItemModel"));
            // Importing the same code again updates the existing item, so the ID is unchanged, and
            // the description becomes "b".
            Assert.Equal(id, idOf(ok("ImportItemRequest", new { ItemModel = new { ItemCode = code, Description = "b" } }, "ItemModel")));
            Assert.Equal(id, ok("ImportBarcodesRequest", new { BarcodeImportModel = new { ItemCode = code, Barcode = code + "9" } }, "BarcodeModel").GetProperty("ItemId").GetInt64());
            ok("ImportItemPriceRequest", new { PriceImportModel = new { ItemCode = code, PriceGroupId = 3, Price = 5 } });
            ok("ImportItemPluRequest", new { PluImportModel = new { ItemCode = code, Plu = plu } });
            // The item is found by PLU, and with PriceGroup 3 it carries the imported group price
            // 5.
            var byPlu = ok("GetItemPluRequest", new { ParseCodePluModel = new { Plu = plu }, PriceGroup = 3 }, "ItemModel");
            Assert.Equal(id, idOf(byPlu));
            Assert.Equal(5, byPlu.GetProperty("Price").GetDecimal());
            // The bulk update of the one item reports Count 1 and sets the brand to "X" + code.
            Assert.Equal(1, ok("BulkUpdateItemsRequest", new { ItemIds = new[] { id }, ItemsModel = new { Brand = "X" + code }, User = "u" }, "Count").GetInt32());
            var item = ok("GetItemCodeOrBarcodeRequest", new { ItemCodeOrBarcode = code + "9" }, "ItemModel");
            // The ToString of a JsonElement holding a string yields the bare text, so the pair
            // reads "b X" + code. The lookup by the imported barcode therefore sees both the
            // second import and the bulk update.
            Assert.Equal("b X" + code, item.GetProperty("Description") + " " + item.GetProperty("Brand"));
            // Importing a PLU for an item code that does not exist fails with "Articolo non
            // trovato".
            Assert.Contains("Articolo non trovato", error("ImportItemPluRequest", new { PluImportModel = new { ItemCode = unique(), Plu = 1 } }));
        }

        [Fact]
        public void SupplierReferences()
        {
            var first = idOf(addItem(unique()));
            var second = idOf(addItem(unique()));
            var supplier = Random.Shared.Next(100000, int.MaxValue);
            // A random supplier ID keeps the per-supplier counts below at exactly one.
            var reference = idOf(ok("AddItemReferenceRequest", new { SuppRefModel = new { ItemId = first, SupplierId = supplier, Reference = "R1" } }, "SupplierReferenceModel"));
            // Importing the same supplier and reference with another ItemId moves the existing
            // reference to the second item: the ID stays the same and the lookup by supplier and
            // reference now returns the second item.
            var moved = ok("ImportSuppRefRequest", new { SupplierReferenceModel = new { ItemId = second, SupplierId = supplier, Reference = "R1" } }, "SupplierReferenceModel");
            Assert.Equal(reference, idOf(moved));
            Assert.Equal(second, ok("GetItemReferenceRequest", new { SuppId = supplier, Reference = "R1" }, "SupplierReferenceModel").GetProperty("ItemId").GetInt64());
            Assert.Equal(reference, idOf(ok("GetItemReferenceRequest", new { ReferenceId = reference }, "SupplierReferenceModel")));
            Assert.Single(ok("GetSuppRefRequest", new { SupplierId = supplier }, "SupplierReferenceModels").EnumerateArray());
            Assert.Single(ok("GetItemsReferencesRequest", new { ItemsRefFilter = new { ItemId = second } }, "SupplierReferenceModels").EnumerateArray());
            Assert.Equal(1, ok("GetItemsReferencesCountRequest", new { Filter = new { SupplierId = supplier } }, "Count").GetInt32());
            // ItemId -1 matches no item, so adding a reference to it is refused.
            Assert.Contains("Articolo non trovato", error("AddItemReferenceRequest", new { SuppRefModel = new { ItemId = -1, SupplierId = supplier, Reference = "R2" } }));
        }

        [Fact]
        public void NextPluIsTheLowestFree()
        {
            // Both scales allow PLUs up to 5. The first has 1, 2 and 4 taken; the second has 1 to
            // 4 taken.
            var open = new BalanceModel { PluMax = 5 };
            var full = new BalanceModel { PluMax = 5 };
            store(open, full);
            store(new[] { 1, 2, 4 }.Select(p => new PluModel { BalanceID = open.ID, PLU = p }).Concat(new[] { 1, 2, 3, 4 }.Select(p => new PluModel { BalanceID = full.ID, PLU = p })).ToArray());
            // For the first scale the gap at 3 is the lowest free PLU. For the second scale the
            // reply is 0.
            Assert.Equal(3, ok("GetNextBalancePluRequest", new { BalanceID = open.ID }, "Plu").GetInt32());
            Assert.Equal(0, ok("GetNextBalancePluRequest", new { BalanceID = full.ID }, "Plu").GetInt32());
        }

        [Fact]
        public void LotsAndExpirations()
        {
            var item = idOf(addItem(unique()));
            // Two lots of the same item in warehouse 1, with the expiration of L1 earlier than
            // that of L2.
            ok("UpdateLotAndExpRequest", new { ListToUpd = new[] { new { ItemId = item, WarehouseId = 1, Lot = "L1", ExpirationDate = new DateTime(2030, 1, 1), Quantity = 4 }, new { ItemId = item, WarehouseId = 1, Lot = "L2", ExpirationDate = new DateTime(2031, 1, 1), Quantity = 2 } } });
            // Only L1 expires before the ExpiringBefore date, so the filter returns just that lot.
            // Without the date filter, the count covers both lots.
            var near = ok("GetItemLotsAndExpirationsRequest", new { Filter = new { ItemId = item, ExpiringBefore = new DateTime(2030, 6, 1) } }, "ItemLotModels");
            Assert.Equal("L1", near.EnumerateArray().Single().GetProperty("Lot").GetString());
            Assert.Equal(2, ok("GetItemLotsAndExpirationsCountRequest", new { Filter = new { ItemId = item } }, "Count").GetInt32());
        }

        [Fact]
        public void VariantsAndTheirStocks()
        {
            var item = idOf(addItem(unique()));
            var redId = idOf(ok("AddOrUpdateItemVariantRequest", new { ItemVariantModel = new { ItemId = item, Description = "Rosso" } }, "ItemVariantModel"));
            var blue = ok("AddOrUpdateItemVariantRequest", new { ItemVariantModel = new { ItemId = item, Description = "Blu" } }, "ItemVariantModel");
            Assert.Equal("Rosso", ok("GetItemVariantRequest", new { ID = redId }, "ItemVariantModel").GetProperty("Description").GetString());
            Assert.Equal(2, ok("GetItemVariantsRequest", new { Filter = new { ItemId = item } }, "ItemVariantModels").GetArrayLength());
            // Only the red variant gets a stock row, with quantity 4 in warehouse 1.
            store(new ItemStockModel { ItemId = item, ItemVariantId = redId, WarehouseId = 1, Quantity = 4 });
            // With WithStock true, only variants that have stock come back, so the reply has a
            // single entry and it is the red variant.
            var stock = Assert.Single(ok("GetItemVariantStocksRequest", new { ItemId = item, WithStock = true }, "ItemStockModels").EnumerateArray());
            Assert.Equal(redId, stock.GetProperty("ItemVariantId").GetInt64());
            // With WithStock false and warehouse 1, both variants are listed, including blue,
            // which has no stock row.
            Assert.Equal(2, ok("GetItemVariantStocksRequest", new { ItemId = item, WithStock = false, WarehouseID = 1 }, "ItemStockModels").GetArrayLength());
            // The blue variant is deleted by posting the model exactly as the server returned it.
            ok("DeleteItemVariantsRequest", new { ItemVariantsModels = new[] { blue } });
            Assert.Equal(1, ok("GetItemVariantCountRequest", new { Filter = new { ItemId = item } }, "Count").GetInt32());
        }

        [Fact]
        public void ExportForDevices()
        {
            var code = unique();
            var plu = Random.Shared.Next(100000, 900000);
            addItem(code, 1.5m, new[] { code + "5" }, plu: plu);
            var noPlu = unique();
            addItem(noPlu);
            // Content is Base64 in the JSON reply. Type 0 decodes to CSV lines with a header and
            // one row per item: code, description, barcode and the price with two decimals and a
            // dot, so 1.5m becomes 1.50.
            var csv = Encoding.UTF8.GetString(ok("GetItemForExportDeviceRequest", new { DeviceImportType = 0 }, "Content").GetBytesFromBase64()).Split(Environment.NewLine);
            Assert.Equal("Codice;Descrizione;Barcode;Prezzo", csv[0]);
            Assert.Contains($"{code};Art {code};{code}5;1.50", csv);
            // Type 1 writes PLU, description and price per row. The item without a PLU is left
            // out.
            var scale = Encoding.UTF8.GetString(ok("GetItemForExportDeviceRequest", new { DeviceImportType = 1 }, "Content").GetBytesFromBase64());
            Assert.Contains($"{plu};Art {code};1.50", scale);
            Assert.DoesNotContain(noPlu, scale);
        }

        [Fact]
        public void CategoryTree()
        {
            var name = unique();
            // The root is saved with image bytes 1 and 2 and UpdateImage true.
            var root = ok("AddOrUpdateItemsCategoryRequest", new { ItemsCategoryModel = new { Description = name, CategoryType = 1, Image = new byte[] { 1, 2 } }, UpdateImage = true }, "ItemsCategoryModel");
            var rootId = idOf(root);
            // The root is saved again without an image and with UpdateImage false. The image
            // assertion below shows the stored image is kept.
            ok("AddOrUpdateItemsCategoryRequest", new { ItemsCategoryModel = new { ID = rootId, Description = name, CategoryType = 1 }, UpdateImage = false });
            // The subcategory points at the root through MainCategory and carries PrinterId 4.
            ok("AddOrUpdateItemsCategoryRequest", new { ItemsCategoryModel = new { Description = name + "-sub", CategoryType = 1, MainCategory = rootId, PrinterId = 4 } });
            // A MainCategory that matches no category is refused.
            Assert.Contains("Categoria principale non trovata", error("AddOrUpdateItemsCategoryRequest", new { ItemsCategoryModel = new { Description = "x", MainCategory = 999999999 } }));

            // The search also matches the subcategory's name, yet the result holds one top entry;
            // the subcategory appears nested under it in SubCategories.
            var tree = ok("GetItemsCategoriesRequest", new { Filter = new { CategoryType = 1, Search = name } }, "ItemsCategoryModels").EnumerateArray().ToArray();
            var top = Assert.Single(tree);
            // The image comes back as the Base64 form of the bytes 1 and 2.
            Assert.Equal("AQI=", top.GetProperty("Image").GetString());
            var sub = Assert.Single(top.GetProperty("SubCategories").EnumerateArray());
            Assert.True(sub.GetProperty("IsSubCategory").GetBoolean());
            Assert.Equal(4, sub.GetProperty("PrinterId").GetInt64());
            // Filtering on category type 0 finds none of these type-1 categories.
            Assert.Equal(0, ok("GetItemsCategoriesCountRequest", new { Filter = new { CategoryType = 0, Search = name } }, "Count").GetInt32());
            // After the subcategory is deleted, one category of type 1 matches the name.
            ok("DeleteItemsCategoriesRequest", new { ItemsCategoryModels = new[] { sub } });
            Assert.Equal(1, ok("GetItemsCategoriesCountRequest", new { Filter = new { CategoryType = 1, Search = name } }, "Count").GetInt32());
        }
    }
}

/*
 * Drives the cash-side endpoints of the server: registers and the daily closing, re-import of
 * daily sales from CSV files, price and promotion variations sent to registers and scales, scale
 * PLU lists and bags, register categories, ticket types and gift cards. Every test uses one HTTP
 * client. Endpoints that read or write files get a private folder under the fixture folder, named
 * from a random tag. The same tag goes into codes and descriptions, so searches match only records
 * made here. Server configuration is shared, so every change to it goes through WithConfig, which
 * writes the earlier configuration back after the test body.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Common.Enum;
using Common.Model;
using DbCashManager;
using DbManager;
using DbManager.DbOperatons;
using Xunit;

namespace Server.Tests
{
    [Collection("Server")]
    public class CashTests
    {
        private readonly Client _client;
        private readonly string _dir;
        /// <summary>
        /// Eight hex characters, used as description, code prefix and folder suffix.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N")[..8];

        public CashTests(ServerFixture server)
        {
            _client = new Client(server);
            _dir = Directory.CreateDirectory(Path.Combine(server.Folder, "cash-" + _tag)).FullName;
        }

        /// <summary>
        /// Posts the named request and returns the reply without checking Result, so tests can read
        /// Error on refusals.
        /// </summary>
        private JsonElement P(string type, object body) => _client.Post(type + "Request", body).Json;

        /// <summary>
        /// Sends `value` under the property `model` and reads ID from the reply property of the
        /// same name. When the endpoint answers under another name, as ticket types do, `reply`
        /// gives that name.
        /// </summary>
        private long Id(string type, string model, object value, string reply = null) => P(type, new System.Collections.Generic.Dictionary<string, object> { [model] = value }).GetProperty(reply ?? model).GetProperty("ID").GetInt64();

        /// <summary>
        /// The configuration is read twice: the first copy is serialized as a snapshot before `set`
        /// runs, and the second is changed and saved, so the snapshot keeps the earlier values. The
        /// finally block writes the snapshot back even when `test` throws.
        /// </summary>
        private static void WithConfig(Action<ServerConfigModel> set, Action test)
        {
            var db = new DbServerConfig();
            var saved = JsonSerializer.Serialize(db.GetServerConfig());
            var config = db.GetServerConfig();
            set(config);
            db.AddOrUpdateServerConfig(config);
            try { test(); }
            finally { db.AddOrUpdateServerConfig(JsonSerializer.Deserialize<ServerConfigModel>(saved)); }
        }

        [Fact]
        public void RegistersFilterAlikeAndDailyClosingAsksEnabledElectronicOnes()
        {
            string Db(string n) => Path.Combine(_dir, n + ".db");
            long Add(object m) => Id("AddOrUpdateCashBarrier", "CashBarrierModel", m);
            // Four registers. Registers a and b are electronic and enabled with a database path, c
            // has a path but is not enabled, and the last is a traditional register with no
            // address. The filter on Enabled and CashType 0 therefore matches only a and b, and
            // the count endpoint agrees with the list.
            var ids = new[] { Add(new { Description = _tag, Address = Db("a"), Enabled = true }), Add(new { Description = _tag, Address = Db("b"), Enabled = true }),
                Add(new { Description = _tag, Address = Db("c") }), Add(new { Description = _tag, CashType = CashType.Tradizionale, Enabled = true }) };
            // An electronic register saved without an address is refused with an error naming
            // Indirizzo.
            Assert.Contains("Indirizzo", P("AddOrUpdateCashBarrier", new { CashBarrierModel = new { Description = _tag } }).GetProperty("Error").GetString());
            var filter = new { Search = _tag, Enabled = true, CashType = 0 };
            Assert.Equal(2, P("GetCashBarrier", new { CashBarrierFilter = filter }).GetProperty("CashBarrierModels").GetArrayLength());
            Assert.Equal(2, P("GetCashBarrierCount", new { Filter = filter }).GetProperty("Count").GetInt32());

            // Seeds only register a's database, with setting 100 at 0; b's database file is not
            // created here.
            using (var pdv = new NerpCashEntities(false, 5, Db("a")))
            {
                pdv.Settings.Add(new Settings { SettingKey = 100, SettingValue = "0" });
                pdv.SaveChanges();
            }
            bool Close() => P("DailyClosing", new { }).GetProperty("Closed").GetBoolean();
            // With no closing script configured, closing succeeds. Afterwards both enabled
            // registers read setting 100 as 1, while the disabled register c still has no database
            // file.
            WithConfig(c => c.DailyClosingPath = null, () => Assert.True(Close()));
            foreach (var n in new[] { "a", "b" })
                using (var pdv = new NerpCashEntities(true, 5, Db(n)))
                    Assert.Equal("1", pdv.Settings.Single(s => s.SettingKey == 100).SettingValue);
            Assert.False(File.Exists(Db("c")));

            // With a script configured, the closing result follows the script's exit code: 0 gives
            // Closed true and 3 gives false.
            var script = Path.Combine(_dir, "close.sh");
            WithConfig(c => c.DailyClosingPath = script, () =>
            {
                File.WriteAllText(script, "exit 0");
                Assert.True(Close());
                File.WriteAllText(script, "exit 3");
                Assert.False(Close());
            });

            // Deleting by ID alone removes all four registers, so the tag search counts zero.
            Assert.True(P("DeleteCashBarriers", new { CashBarrierModels = ids.Select(i => new { ID = i }) }).GetProperty("Deleted").GetBoolean());
            Assert.Equal(0, P("GetCashBarrierCount", new { Filter = new { Search = _tag } }).GetProperty("Count").GetInt32());
        }

        [Fact]
        public void ReImportStoresEachRegistersSalesOfTheDayAsOneReceiptAndReplacesOnlyThose()
        {
            // Two random register numbers; the first field of each CSV row names the register a
            // sale belongs to.
            var (one, two) = (Random.Shared.NextInt64(1_000_000, long.MaxValue / 2), Random.Shared.NextInt64(1_000_000, long.MaxValue / 2));
            var item = Id("AddOrUpdateItem", "ItemModel", new { ItemCode = _tag, Description = "Pane" });
            // Rows are register;item code;quantity;amount, and the files for a day are picked by
            // their yyyyMMdd name prefix, one per source (a, b). On the first day, register one
            // sells the tagged item at quantity 2 for 5.00 and unknown code C3 at 1 for 9.
            // Register two sells B2 for 3.40 and 6.80. The blank line is skipped. The next day's
            // file has a quantity that is not a number.
            File.WriteAllText(Path.Combine(_dir, "20310304_a.csv"), $"{one};{_tag};2;5.00\n\n{two};B2;1;3.40\n");
            File.WriteAllText(Path.Combine(_dir, "20310304_b.csv"), $"{one};C3;1;9\n{two};B2;2;6.80\n");
            File.WriteAllText(Path.Combine(_dir, "20310305_a.csv"), $"{one};C3;1;9\n{one};X;uno;1\n");
            JsonElement Import(string day) => P("ReImportDailySell", new { Date = day });
            JsonElement[] Receipts(long cash) => P("GetTicketsFromCashDatetime", new { Date = "2031-03-04", CashId = cash }).GetProperty("DocumentsModels").EnumerateArray().ToArray();
            WithConfig(c => { c.SellImportType = SellImportType.File; c.SellImportPath = _dir; }, () =>
            {
                // Importing twice with a cashier receipt in between checks that a re-import
                // replaces only the earlier import. Register one ends with the cashier receipt
                // plus one confirmed receipt coded IMPORT- followed by the day.
                Assert.True(Import("2031-03-04").GetProperty("Imported").GetBoolean());
                P("AddOrUpdateDocuments", new { DocumentsModel = new { DocumentType = 0, DocumentCode = "7", DocumentDate = "2031-03-04T10:00:00", CashBarrierId = one, DocLinesModel = new[] { new { Description = "Caffè", Quantity = 1 } } }, FromCashier = true });
                Assert.True(Import("2031-03-04").GetProperty("Imported").GetBoolean());
                var imported = Receipts(one).Single(r => r.GetProperty("DocumentCode").GetString() == "IMPORT-20310304");
                Assert.True(imported.GetProperty("Confirmed").GetBoolean());
                // Imported lines in file order: the tagged code resolves to the item (quantity 2,
                // 5.0), and C3 matches no item, so its ItemId is null (quantity 1, 9.0).
                Assert.Equal(new[] { (item, 2.0, 5.0), ((long?)null, 1.0, 9.0) }.Select(l => l.ToString()), imported.GetProperty("DocLinesModel").EnumerateArray()
                    .Select(l => (l.GetProperty("ItemId").ValueKind == JsonValueKind.Null ? (long?)null : l.GetProperty("ItemId").GetInt64(), l.GetProperty("Quantity").GetDouble(), l.GetProperty("TotalLineVat").GetDouble()).ToString()));
                Assert.Equal(2, Receipts(one).Length);
                // Register two's rows from both files merge into one receipt of 3.40 + 6.80 =
                // 10.2.
                Assert.Equal(10.2, Receipts(two).Single().GetProperty("Total").GetDouble());
                // A day with no files imports nothing. The day with the bad row fails with an
                // error containing Riga non valida.
                Assert.False(Import("2031-03-06").GetProperty("Imported").GetBoolean());
                Assert.Contains("Riga non valida", Import("2031-03-05").GetProperty("Error").GetString());
            });
        }

        [Fact]
        public void VariationsAreWrittenMarkedArchivedAndCleared()
        {
            // P is flagged for a price variation and is linked to a scale by PLU 7; Q is flagged
            // for a promotion variation and has no PLU.
            var items = new[] { new ItemModel { ItemCode = _tag + "P", PriceVariation = true }, new ItemModel { ItemCode = _tag + "Q", PromoVariation = true } };
            foreach (var item in items)
                EntityStore.AddOrUpdate(item);
            var balance = EntityStore.AddOrUpdate(new BalanceModel { Description = _tag });
            EntityStore.AddOrUpdate(new PluModel { BalanceID = balance.ID, PriceGroupID = 1, PLU = 7, ItemID = items[0].ID });
            string cash = Path.Combine(_dir, "cash"), scale = Path.Combine(_dir, "scale");
            // The archive sits beside the test folder, under VariationsArchive and a yyyyMMdd
            // folder for the day sent.
            var archive = Path.Combine(Path.GetDirectoryName(_dir), "VariationsArchive", "20310506");
            WithConfig(c => { c.SendVariationCashPath = cash; c.SendVariationBalancePath = scale; }, () =>
            {
                // Sending writes one file per destination: the register file mentions Q, and the
                // scale file mentions P but not Q. Q is then marked transmitted, so a second send
                // reports false. The archive keeps both files until it is deleted by day.
                Assert.True(P("SendVariations", new { UpdateDatetime = "2031-05-06T10:00:00" }).GetProperty("Sent").GetBoolean());
                Assert.Contains(_tag + "Q", File.ReadAllText(Directory.GetFiles(cash).Single()));
                var plus = File.ReadAllText(Directory.GetFiles(scale).Single());
                Assert.True(plus.Contains(_tag + "P") && !plus.Contains(_tag + "Q"));
                Assert.True(EntityStore.Get<ItemModel>(items[1].ID).Trasmitted);
                Assert.False(P("SendVariations", new { }).GetProperty("Sent").GetBoolean());
                Assert.Equal(2, Directory.GetFiles(archive).Length);
                Assert.True(P("DeleteSendVariationsArchive", new { UpdateDateTime = "2031-05-06" }).GetProperty("Deleted").GetBoolean());
                Assert.False(Directory.Exists(archive));
            });
        }

        [Fact]
        public void ScalesKeepPluListsPerPriceGroupAndServeBags()
        {
            // GetBag below finds scales by this group number.
            var group = new Random().Next(1000, 1000000);
            // Each scale's address is a folder created under the test folder, and bag files are
            // read from that folder.
            long Add(string n) => Id("AddOrUpdateBalance", "BalanceModel", new { Description = _tag, Active = true, BalanceGroup = group, Address = Directory.CreateDirectory(Path.Combine(_dir, n)).FullName });
            long b1 = Add("s1"), b2 = Add("s2");
            var filter = new { BalanceFilter = new { Search = _tag, Active = true } };
            Assert.Equal(2, P("GetBalances", filter).GetProperty("BalanceModels").GetArrayLength());
            Assert.Equal(2, P("GetBalancesCount", filter).GetProperty("Count").GetInt32());
            // Saves b2's PLU list for a price group, mapping each PLU to item PLU × 10 (5 → 50, 6
            // → 60).
            JsonElement Save(long group, params int[] plus) => P("AddOrUpdatePluList", new { BalanceId = b2, PriceGroupId = group, PluModels = plus.Select(p => new { PLU = p, ItemID = p * 10 }) });
            JsonElement List() => P("GetPluList", new { BalanceId = b2, PriceGroupId = 1 }).GetProperty("PluModels");
            Save(1, 5, 6);
            // Reusing PLU 5 in another price group of the same scale is refused as già usato, and
            // the group-1 list keeps its two rows.
            Assert.Contains("già usato", Save(2, 5).GetProperty("Error").GetString());
            Assert.Equal(2, List().GetArrayLength());

            // Bag 3 is a JSON file in s2's folder. The server returns it for scale b2 and resolves
            // PLU 6 through the list to item 60. A bag number with no file gives a null BagModel.
            File.WriteAllText(Path.Combine(_dir, "s2", "3.json"), "{\"Lines\":[{\"PLU\":6,\"Quantity\":0.5,\"Amount\":2}]}");
            var bag = P("GetBag", new { BalanceGroup = group, BagNo = 3 }).GetProperty("BagModel");
            Assert.Equal(b2, bag.GetProperty("BalanceID").GetInt64());
            Assert.Equal(60, bag.GetProperty("Lines")[0].GetProperty("ItemID").GetInt64());
            Assert.Equal(JsonValueKind.Null, P("GetBag", new { BalanceGroup = group, BagNo = 4 }).GetProperty("BagModel").ValueKind);

            // Deleting the scales also empties their PLU lists.
            P("DeleteBalances", new { BalanceModels = new[] { new { ID = b1 }, new { ID = b2 } } });
            Assert.Equal(0, List().GetArrayLength());
        }

        [Fact]
        public void CashCategoriesAndTicketTypes()
        {
            long Cat(string code) => Id("AddOrUpdateCashCategory", "CashCategoryModel", new { Code = _tag + code, Description = "Reparto" });
            var cats = new[] { Cat("1"), Cat("2") };
            // A second category with an existing code is refused; deleting both by ID brings the
            // tag search to zero.
            Assert.Contains("già usato", P("AddOrUpdateCashCategory", new { CashCategoryModel = new { Code = _tag + "1" } }).GetProperty("Error").GetString());
            var filter = new { Filter = new { Search = _tag } };
            Assert.Equal(2, P("GetCashCategories", filter).GetProperty("CashCategoryModels").GetArrayLength());
            P("DeleteCashCategories", new { CashCategoryModels = cats.Select(i => new { ID = i }) });
            Assert.Equal(0, P("GetCashCategoriesCount", filter).GetProperty("Count").GetInt32());

            // Two ticket types share one code, one enabled and one not. The request field is Model
            // but the reply carries TicketsTypeModel, hence the reply name passed to Id. The
            // Enabled filter returns only the first.
            var types = new[] { true, false }.Select(e => Id("AddOrUpdateTicketsType", "Model", new { Code = _tag, Value = 5.29, Enabled = e }, "TicketsTypeModel")).ToArray();
            var enabled = new { Filter = new { Search = _tag, Enabled = true } };
            Assert.Equal(types[0], P("GetTicketsTypes", enabled).GetProperty("TicketsTypeModels")[0].GetProperty("ID").GetInt64());
            Assert.Equal(1, P("GetTicketsTypesCount", enabled).GetProperty("Count").GetInt32());
            P("DeleteTicketsTypes", new { Models = types.Select(i => new { ID = i }) });
            Assert.Equal(0, P("GetTicketsTypesCount", new { Filter = new { Search = _tag } }).GetProperty("Count").GetInt32());
        }

        [Fact]
        public void GiftCardsKeepBalanceUnlessUpdateAllAndServeTheTill()
        {
            // UpdateAll is false unless asked for, and it decides whether an update may change the
            // stored balance.
            JsonElement Save(object card, bool all = false) => P("AddOrUpdateGiftCard", new { GiftCardsModel = card, UpdateAll = all });
            var id = Save(new { CardCode = _tag + "1", Amount = 50, Balance = 50, Enabled = true }).GetProperty("GiftCardsModel").GetProperty("ID").GetInt64();
            // The second card expired long ago, while the first holds Amount and Balance of 50.
            Save(new { CardCode = _tag + "2", Balance = 10, Enabled = true, ExpiryDate = "2000-01-01" });
            Assert.Contains("già usato", Save(new { CardCode = _tag + "1" }).GetProperty("Error").GetString());
            // An update without Balance and without UpdateAll still returns 50, so the stored
            // balance is kept.
            Assert.Equal(50, Save(new { ID = id, CardCode = _tag + "1", Enabled = true }).GetProperty("GiftCardsModel").GetProperty("Balance").GetDecimal());
            Assert.Equal(id, P("GetGiftCardForCash", new { CardCode = _tag + "1" }).GetProperty("GiftCardsModel").GetProperty("ID").GetInt64());
            Assert.Equal(_tag + "1", P("GetGiftCard", new { ID = id }).GetProperty("GiftCardsModel").GetProperty("CardCode").GetString());
            var filter = new { Filter = new { Search = _tag } };
            Assert.Equal(2, P("GetGiftCards", filter).GetProperty("GiftCardsModels").GetArrayLength());
            Assert.Equal(2, P("GetGiftCardsCount", filter).GetProperty("Count").GetInt32());

            // Returns the Error of the coupon lookup, which is null when the code is usable.
            string Coupon(int n) => P("GetCouponForCash", new { Code = _tag + n }).GetProperty("Error").GetString();
            Assert.Null(Coupon(1));
            Assert.Contains("scaduto", Coupon(2));
            // After an UpdateAll save that carries no Balance, the coupon lookup for the same card
            // reports it as già usato.
            Save(new { ID = id, CardCode = _tag + "1", Enabled = true }, true);
            Assert.Contains("già usato", Coupon(1));
            Assert.True(P("DeleteGiftCards", new { GiftCardsModels = new[] { new { ID = id } } }).GetProperty("Deleted").GetBoolean());
        }
    }
}

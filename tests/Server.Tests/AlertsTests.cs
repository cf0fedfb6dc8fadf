/*
 * Exercises the server's alert endpoints end to end through signed-in clients: an administrator
 * saves thresholds with SalvaImpostazioniAvvisi, items with dated lots, payments and promotions
 * are created, and GetAvvisi is read back keyed by alert type. Each test creates its own users
 * under unique names with `user`. `ok` turns any reply whose Result is false into a failed
 * assertion. A save replaces the whole threshold set, since left-out thresholds read back as null,
 * so each test saves exactly the thresholds it needs. Per-user marks (shown, read, postponed) are
 * checked by comparing two users on the same data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Common.GlobalProperties;
using Common.Service.ServiceModel.Avvisi;
using Xunit;

namespace Server.Tests
{
    [Collection("Server")]
    public class AlertsTests
    {
        private readonly ServerFixture _server;

        public AlertsTests(ServerFixture server) { _server = server; }

        /// <summary>
        /// Registers a user at the given level under a fresh random name and signs the new client
        /// in; the tests use level 100 for administrators and 1 for plain users. Because names
        /// never repeat, per-user marks start empty in every test.
        /// </summary>
        private Client user(int level)
        {
            var name = "avvisi-" + Guid.NewGuid().ToString("N");
            var client = new Client(_server);
            ok(client, "AddOrUpdateUser", new { UserModel = new { Username = name, Password = "pw", UserLevel = level } });
            client.SignIn(name, "pw");
            return client;
        }

        /// <summary>
        /// Appends the Request suffix, posts, and asserts Result is true with the whole reply as
        /// the assertion message, so a failure shows what the server answered.
        /// </summary>
        private static JsonElement ok(Client client, string request, object body = null)
        {
            var reply = client.Post(request + "Request", body).Json;
            Assert.True(reply.GetProperty("Result").GetBoolean(), reply.ToString());
            return reply;
        }

        private static void soglie(Client admin, object impostazioni) => ok(admin, "SalvaImpostazioniAvvisi", new { Impostazioni = impostazioni });

        /// <summary>
        /// Keys the Avvisi array by Tipo cast to TipoAvviso, so reading an absent type throws
        /// KeyNotFoundException at the indexer, and a type returned twice makes ToDictionary throw.
        /// `accesso` is sent as Accesso; the marks test shows that it makes already shown alerts
        /// due again.
        /// </summary>
        private static Dictionary<TipoAvviso, JsonElement> avvisi(Client client, bool accesso = false)
            => ok(client, "GetAvvisi", new { Accesso = accesso }).GetProperty("Avvisi").EnumerateArray().ToDictionary(a => (TipoAvviso)a.GetProperty("Tipo").GetInt32());

        /// <summary>
        /// True when the named string array of the alert holds exactly `value`.
        /// </summary>
        private static bool has(JsonElement avviso, string list, string value) => avviso.GetProperty(list).EnumerateArray().Any(a => a.GetString() == value);

        private static bool flag(JsonElement avviso, string name) => avviso.GetProperty(name).GetBoolean();

        // a new item with one lot expiring that many days from today
        private static (long id, string name) item(Client client, int days, int quantity = 1)
        {
            // The random suffix keeps item codes unique on the shared server; the lot goes to
            // warehouse 1 with lot code L.
            var name = "Art " + Guid.NewGuid().ToString("N").Substring(0, 10);
            var id = ok(client, "AddOrUpdateItem", new { ItemModel = new { ItemCode = name, Description = name, Active = true } }).GetProperty("ItemModel").GetProperty("ID").GetInt64();
            ok(client, "UpdateLotAndExp", new { ListToUpd = new[] { new { ItemId = id, WarehouseId = 1, Lot = "L", ExpirationDate = DateTime.Today.AddDays(days), Quantity = quantity } } });
            return (id, name);
        }

        [Fact]
        public void ThresholdsAreChangedByAdministratorsAndReadBySignedInUsers()
        {
            // A client that never signed in is refused the thresholds.
            Assert.False(new Client(_server).Post("GetImpostazioniAvvisiRequest").Json.GetProperty("Result").GetBoolean());
            var plain = user(1);
            Assert.Equal("Le soglie degli avvisi le cambia solo un amministratore.",
                plain.Post("SalvaImpostazioniAvvisiRequest", new { Impostazioni = new { Promo = 3 } }).Json.GetProperty("Problema").GetString());
            // Level 100 may save. The level-1 user then reads LottiCritici as 2, and Pagamenti,
            // left out of the save, as null.
            soglie(user(100), new { LottiCritici = 2, Promo = 3 });
            var read = ok(plain, "GetImpostazioniAvvisi");
            Assert.True(flag(read, "Disponibili"));
            Assert.Equal(2, read.GetProperty("Impostazioni").GetProperty("LottiCritici").GetInt32());
            Assert.Equal(JsonValueKind.Null, read.GetProperty("Impostazioni").GetProperty("Pagamenti").ValueKind);
        }

        [Fact]
        public void AlertsAreComputedFromLotsPaymentsAndPromotions()
        {
            var admin = user(100);
            // Lots expire at -3, 1, 5, 1 (quantity 0) and 30 days. With Scaduti 10, LottiCritici 2
            // and LottiImportanti 7, the loop expects each of the first three items under its own
            // type only: the expired lot as LottiScaduti, the 1-day lot as critical, and the 5-day
            // lot as important but not also critical. The zero-quantity lot and the 30-day lot
            // appear under none.
            var items = new[] { item(admin, -3), item(admin, 1), item(admin, 5), item(admin, 1, 0), item(admin, 30) };
            ok(admin, "AddOrUpdatePayment", new { PaymentsModel = new { Description = "Avvisi", Amount = 12.5, DueDate = DateTime.Today.AddDays(3) } });
            var promo = "Promo " + Guid.NewGuid();
            ok(admin, "AddOrUpdateSellPromo", new { SellPromoModel = new { Description = promo, Active = true, EndDate = DateTime.Today.AddDays(2), Items = new[] { new { ItemId = items[1].id } } } });
            soglie(admin, new { Scaduti = 10, LottiCritici = 2, LottiImportanti = 7, Pagamenti = 5, Promo = 3 });
            var found = avvisi(admin);
            var lots = new[] { TipoAvviso.LottiScaduti, TipoAvviso.LottiCritici, TipoAvviso.LottiImportanti };
            for (var i = 0; i < 3; i++)
                Assert.Equal(new[] { items[i].name }, items.Select(s => s.name).Where(n => has(found[lots[i]], "Articoli", n)));
            Assert.Equal((int)LivelloAvviso.Importante, found[TipoAvviso.LottiImportanti].GetProperty("Livello").GetInt32());
            // At least 12.5 rather than equal, because payments made by other tests on the shared
            // server can fall inside the same 5-day window.
            Assert.True(found[TipoAvviso.PagamentiInScadenza].GetProperty("Importo").GetDouble() >= 12.5);
            // The promotion ends in 2 days, inside the 3-day Promo threshold, and the alert lists
            // both its description and its item.
            Assert.True(has(found[TipoAvviso.PromoInScadenza], "Promozioni", promo) && has(found[TipoAvviso.PromoInScadenza], "Articoli", items[1].name));
        }

        [Fact]
        public void ReadPostponedAndShownMarksAreKeptForEachUser()
        {
            var admin = user(100);
            var plain = user(1);
            item(admin, 1);
            item(admin, 5);
            soglie(admin, new { LottiCritici = 2, LottiImportanti = 7 });
            // Lots at 1 and 5 days give one critical and one important alert, and both start as
            // due to be shown.
            Assert.True(flag(avvisi(plain)[TipoAvviso.LottiImportanti], "DaMostrare"));
            var tipi = new { Tipi = new[] { "LottiCritici", "LottiImportanti" } };
            // Marking both types shown clears DaMostrare for this user only. An Accesso read
            // brings the critical alert back, and the administrator still sees it as due.
            ok(plain, "AvvisiMostrati", tipi);
            var shown = avvisi(plain);
            Assert.False(flag(shown[TipoAvviso.LottiImportanti], "DaMostrare") || flag(shown[TipoAvviso.LottiCritici], "DaMostrare"));
            Assert.True(flag(avvisi(plain, true)[TipoAvviso.LottiCritici], "DaMostrare"));
            Assert.True(flag(avvisi(admin)[TipoAvviso.LottiCritici], "DaMostrare"));

            // After both types are marked read, a new lot at 6 days changes the content of the
            // important alert, which becomes unread again. The unchanged critical alert stays
            // read.
            ok(plain, "SegnaAvvisiLetti", tipi);
            Assert.True(flag(avvisi(plain)[TipoAvviso.LottiImportanti], "Letto"));
            item(admin, 6);
            soglie(admin, new { LottiCritici = 2, LottiImportanti = 7 });
            var read = avvisi(plain);
            Assert.True(flag(read[TipoAvviso.LottiCritici], "Letto") && !flag(read[TipoAvviso.LottiImportanti], "Letto"));

            // Postponing sets RimandatoFino in the future, and the alert is not due even on an
            // Accesso read.
            ok(admin, "RimandaAvviso", new { Tipo = "LottiCritici" });
            var postponed = avvisi(admin, true)[TipoAvviso.LottiCritici];
            Assert.True(postponed.GetProperty("RimandatoFino").GetDateTime() > DateTime.Now);
            Assert.False(flag(postponed, "DaMostrare"));

            // Saving only Pagamenti drops the lot thresholds. The plain user is then left with no
            // active alerts, while the administrator still has some.
            soglie(admin, new { Pagamenti = 5 });
            Assert.False(flag(ok(plain, "GetAvvisi"), "Attivi"));
            Assert.True(flag(ok(admin, "GetAvvisi"), "Attivi"));
        }

        [Fact]
        public void LowAiCreditAlertsAdministratorsOnly()
        {
            // The AI credit and the activation key are process-wide fixture state, so the finally
            // block resets both even when an assertion fails.
            var credit = _server.Ia.Credit;
            try
            {
                // With an activation key set and a credit of 3 below the 10.0 threshold, the
                // administrator gets SaldoIaBasso with the credit as Importo, while a plain user
                // has no active alerts.
                GlobalServerProperty.Instance().ActivationKey = "chiave-di-prova";
                _server.Ia.Credit = 3;
                var admin = user(100);
                soglie(admin, new { CreditoIaSotto = 10.0 });
                Assert.Equal(3, avvisi(admin)[TipoAvviso.SaldoIaBasso].GetProperty("Importo").GetDouble());
                Assert.False(flag(ok(user(1), "GetAvvisi"), "Attivi"));
            }
            finally
            {
                GlobalServerProperty.Instance().ActivationKey = null;
                _server.Ia.Credit = credit;
            }
        }
    }
}

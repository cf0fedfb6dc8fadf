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

        private Client user(int level)
        {
            var name = "avvisi-" + Guid.NewGuid().ToString("N");
            var client = new Client(_server);
            ok(client, "AddOrUpdateUser", new { UserModel = new { Username = name, Password = "pw", UserLevel = level } });
            client.SignIn(name, "pw");
            return client;
        }

        private static JsonElement ok(Client client, string request, object body = null)
        {
            var reply = client.Post(request + "Request", body).Json;
            Assert.True(reply.GetProperty("Result").GetBoolean(), reply.ToString());
            return reply;
        }

        private static Dictionary<TipoAvviso, JsonElement> avvisi(Client client, bool accesso = false)
            => ok(client, "GetAvvisi", new { Accesso = accesso }).GetProperty("Avvisi").EnumerateArray().ToDictionary(a => (TipoAvviso)a.GetProperty("Tipo").GetInt32());

        private static bool has(JsonElement avviso, string list, object value)
            => avviso.GetProperty(list).EnumerateArray().Any(a => a.ToString() == value.ToString());

        /// <summary>
        /// An item with lots expiring the given days from today (with a quantity of 1, or 0 where the day is negative zero... see callers); the ids by lot name.
        /// </summary>
        private static (string description, Dictionary<string, long> lots) lots(Client client, params (string lot, int days, int quantity)[] rows)
        {
            var code = Guid.NewGuid().ToString("N").Substring(0, 10);
            var item = ok(client, "AddOrUpdateItem", new { ItemModel = new { ItemCode = code, Description = "Art " + code, Active = true } }).GetProperty("ItemModel").GetProperty("ID").GetInt64();
            ok(client, "UpdateLotAndExp", new { ListToUpd = rows.Select(r => new { ItemId = item, WarehouseId = 1, Lot = r.lot, ExpirationDate = DateTime.Today.AddDays(r.days), Quantity = r.quantity }).ToArray() });
            var stored = ok(client, "GetItemLotsAndExpirations", new { Filter = new { ItemId = item } }).GetProperty("ItemLotModels").EnumerateArray();
            return ("Art " + code, stored.ToDictionary(l => l.GetProperty("Lot").GetString(), l => l.GetProperty("ID").GetInt64()));
        }

        [Fact]
        public void ThresholdsAreChangedByAdministratorsAndReadBySignedInUsers()
        {
            Assert.False(new Client(_server).Post("GetImpostazioniAvvisiRequest").Json.GetProperty("Result").GetBoolean());
            var plain = user(1);
            Assert.Equal("Le soglie degli avvisi le cambia solo un amministratore.",
                plain.Post("SalvaImpostazioniAvvisiRequest", new { Impostazioni = new { Promo = 3 } }).Json.GetProperty("Problema").GetString());
            ok(user(100), "SalvaImpostazioniAvvisi", new { Impostazioni = new { LottiCritici = 2, Promo = 3 } });
            var read = ok(plain, "GetImpostazioniAvvisi");
            Assert.True(read.GetProperty("Disponibili").GetBoolean());
            Assert.Equal(2, read.GetProperty("Impostazioni").GetProperty("LottiCritici").GetInt32());
            Assert.Equal(JsonValueKind.Null, read.GetProperty("Impostazioni").GetProperty("Pagamenti").ValueKind);
        }

        [Fact]
        public void AlertsAreComputedFromLotsAndPayments()
        {
            var admin = user(100);
            var (description, ids) = lots(admin, ("old", -3, 1), ("near", 1, 2), ("empty", 1, 0), ("later", 5, 1), ("far", 30, 1));
            var payment = ok(admin, "AddOrUpdatePayment", new { PaymentsModel = new { Description = "Avvisi", Amount = 12.5, DueDate = DateTime.Today.AddDays(3) } }).GetProperty("PaymentsModel").GetProperty("ID").GetInt64();
            ok(admin, "SalvaImpostazioniAvvisi", new { Impostazioni = new { Scaduti = 10, LottiCritici = 2, LottiImportanti = 7, Pagamenti = 5 } });
            var found = avvisi(admin);
            foreach (var (tipo, lot, livello) in new[] { (TipoAvviso.LottiScaduti, "old", LivelloAvviso.Critico), (TipoAvviso.LottiCritici, "near", LivelloAvviso.Critico), (TipoAvviso.LottiImportanti, "later", LivelloAvviso.Importante) })
            {
                Assert.Equal((int)livello, found[tipo].GetProperty("Livello").GetInt32());
                Assert.True(has(found[tipo], "Articoli", description));
                Assert.Equal(new[] { lot }, ids.Where(i => has(found[tipo], "Casi", i.Value)).Select(i => i.Key));
            }
            Assert.True(has(found[TipoAvviso.PagamentiInScadenza], "Casi", payment));
            Assert.True(found[TipoAvviso.PagamentiInScadenza].GetProperty("Importo").GetDouble() >= 12.5);
        }

        [Fact]
        public void ReadPostponedAndShownMarksAreKeptForEachUser()
        {
            var admin = user(100);
            var plain = user(1);
            lots(admin, ("near", 1, 1), ("later", 5, 1));
            ok(admin, "SalvaImpostazioniAvvisi", new { Impostazioni = new { LottiCritici = 2, LottiImportanti = 7 } });
            Assert.True(avvisi(plain)[TipoAvviso.LottiImportanti].GetProperty("DaMostrare").GetBoolean());
            var tipi = new { Tipi = new[] { "LottiCritici", "LottiImportanti" } };
            ok(plain, "AvvisiMostrati", tipi);
            var shown = avvisi(plain);
            Assert.False(shown[TipoAvviso.LottiImportanti].GetProperty("DaMostrare").GetBoolean());
            Assert.False(shown[TipoAvviso.LottiCritici].GetProperty("DaMostrare").GetBoolean());
            Assert.True(avvisi(plain, true)[TipoAvviso.LottiCritici].GetProperty("DaMostrare").GetBoolean());
            Assert.True(avvisi(admin)[TipoAvviso.LottiCritici].GetProperty("DaMostrare").GetBoolean());

            ok(plain, "SegnaAvvisiLetti", tipi);
            Assert.True(avvisi(plain)[TipoAvviso.LottiImportanti].GetProperty("Letto").GetBoolean());
            lots(admin, ("new", 6, 1));
            ok(admin, "SalvaImpostazioniAvvisi", new { Impostazioni = new { LottiCritici = 2, LottiImportanti = 7 } });
            Assert.False(avvisi(plain)[TipoAvviso.LottiImportanti].GetProperty("Letto").GetBoolean());
            Assert.True(avvisi(plain)[TipoAvviso.LottiCritici].GetProperty("Letto").GetBoolean());

            ok(admin, "RimandaAvviso", new { Tipo = "LottiCritici" });
            var postponed = avvisi(admin, true)[TipoAvviso.LottiCritici];
            Assert.True(postponed.GetProperty("RimandatoFino").GetDateTime() > DateTime.Now);
            Assert.False(postponed.GetProperty("DaMostrare").GetBoolean());

            ok(admin, "SalvaImpostazioniAvvisi", new { Impostazioni = new { Pagamenti = 5 } });
            Assert.False(ok(plain, "GetAvvisi").GetProperty("Attivi").GetBoolean());
            Assert.True(ok(admin, "GetAvvisi").GetProperty("Attivi").GetBoolean());
        }

        [Fact]
        public void LowAiCreditAlertsAdministratorsOnly()
        {
            var credit = _server.Ia.Credit;
            try
            {
                GlobalServerProperty.Instance().ActivationKey = "chiave-di-prova";
                _server.Ia.Credit = 3;
                var admin = user(100);
                ok(admin, "SalvaImpostazioniAvvisi", new { Impostazioni = new { CreditoIaSotto = 10.0 } });
                Assert.Equal(3, avvisi(admin)[TipoAvviso.SaldoIaBasso].GetProperty("Importo").GetDouble());
                Assert.False(ok(user(1), "GetAvvisi").GetProperty("Attivi").GetBoolean());
            }
            finally
            {
                GlobalServerProperty.Instance().ActivationKey = null;
                _server.Ia.Credit = credit;
            }
        }
    }
}

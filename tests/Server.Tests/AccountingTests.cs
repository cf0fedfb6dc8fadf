/*
 * Drives the server's accounting, stock, payment and instalment requests end to end through a
 * Client built on the shared ServerFixture, posting JSON bodies and reading named properties of
 * each reply. Get completes every request name with the suffix Request, while Add and Count wrap a
 * model or a filter in the property the server reads. Codes, document numbers and some IDs come
 * from Key, so the records of one test differ from those of the others in the shared database.
 * Some tests first rewrite the server configuration through DbServerConfig, and the documents
 * posted afterwards use the warehouse and main account set there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using Common.Model;
using DbManager;
using DbManager.DbOperatons;
using Xunit;

namespace Server.Tests
{
    [Collection("Server")]
    public class AccountingTests
    {
        /// <summary>
        /// Starts from the clock's ticks modulo one billion and is shared by all instances; Key
        /// raises it with Interlocked.Increment, so concurrent calls still each get a distinct
        /// value.
        /// </summary>
        private static long _key = DateTime.Now.Ticks % 1000000000;
        private static readonly DateTime Day = new DateTime(2024, 5, 31);
        private readonly Client _client;

        public AccountingTests(ServerFixture server) => _client = new Client(server);

        /// <summary>
        /// Posts the body to the named request and returns one property of the JSON reply;
        /// GetProperty throws when that property is absent, so calls that ignore the result, such
        /// as the deletes, still fail when the reply lacks it.
        /// </summary>
        private JsonElement Get(string request, object body, string property) => _client.Post(request + "Request", body).Json.GetProperty(property);

        /// <summary>
        /// The model name is both the body's property and the reply's, e.g. AccountingAccountsModel
        /// in and out, and the new record's ID is read from the model in the reply.
        /// </summary>
        private long Add(string request, string model, object value) => Get(request, new Dictionary<string, object> { [model] = value }, model).GetProperty("ID").GetInt64();

        private int Count(string request, object filter) => Get(request, new { Filter = filter }, "Count").GetInt32();

        private static long Key() => Interlocked.Increment(ref _key);

        // list and count select the same rows; the summary of that filter has these totals
        private void Ledger(string entry, string count, string summary, object filter, int rows, params (string Name, double Value)[] totals)
        {
            Assert.Equal(rows, Get("Get" + entry, new { Filter = filter }, entry + "Models").GetArrayLength());
            Assert.Equal(rows, Count(count, filter));
            // Each named total is read from the summary request with the same filter and compared
            // exactly as a double.
            Assert.All(totals, t => Assert.Equal(t.Value, Get(summary, new { Filter = filter }, t.Name).GetDouble()));
        }

        [Fact]
        public void AccountsKeepCodesUniqueAndTheMainOneComesFromTheConfiguration()
        {
            // Both accounts share this prefix, so the search below finds exactly these two.
            var code = "CO" + Key();
            var id = Add("AddOrUpdateAccountingAccounts", "AccountingAccountsModel", new { Code = code + "A", Description = "Cassa" });
            Add("AddOrUpdateAccountingAccounts", "AccountingAccountsModel", new { Code = code + "B" });
            // No ID is sent, so this is a new account reusing code A, and the reply carries the
            // duplicate-code error instead of a model.
            Assert.Equal("Codice già usato: " + code + "A", Get("AddOrUpdateAccountingAccounts", new { AccountingAccountsModel = new { Code = code + "A" } }, "Error").GetString());
            Assert.Equal(2, Get("GetAccountingAccounts", new { Filter = new { Search = code } }, "AccountingAccountsModels").GetArrayLength());

            // The configuration is read, changed and written back, so only the main account
            // changes; GetMainAccountingAccounts then returns account A with its description.
            var config = new DbServerConfig();
            var model = config.GetServerConfig();
            model.MainAccountingAccountId = id;
            config.AddOrUpdateServerConfig(model);
            Assert.Equal("Cassa", Get("GetMainAccountingAccounts", null, "AccountingAccountsModel").GetProperty("Description").GetString());

            Get("DeleteAccountingAccounts", new { AccountingAccountsModel = new { ID = id } }, "Deleted");
            // After A is deleted only B still matches the prefix.
            Assert.Equal(1, Count("GetAccountingAccountsCount", new { Search = code }));
        }

        /// <summary>
        /// Adds the quantities of every stock row returned for the item and warehouse, so several
        /// rows sum up.
        /// </summary>
        private double Stock(long item, long warehouse)
            => Get("GetItemsStock", new { ItemId = item, WarehouseId = warehouse }, "ItemStockModels").EnumerateArray().Sum(s => s.GetProperty("Quantity").GetDouble());

        /// <summary>
        /// Reads Cost as a double; the check on the account key shows the reply can also hold JSON
        /// null.
        /// </summary>
        private double Cost(long item, long warehouse) => Get("GetItemCost", new { ItemId = item, WarehouseId = warehouse }, "Cost").GetDouble();

        /// <summary>
        /// Each document gets a fresh code and the shared day; a line's total is quantity times
        /// price, e.g. 5 x 2.00 = 10, and the confirmed document's ID is returned.
        /// </summary>
        private long Confirm(int type, long? supplier, long? customer, params (long Item, double Quantity, double Price)[] lines)
            => Get("ConfirmedDocument", new { DocumentsModel = new { DocumentType = type, DocumentCode = "D" + Key(), DocumentDate = Day, SupplierId = supplier, CustomerId = customer,
                DocLinesModel = lines.Select(l => new { ItemId = l.Item, Description = "Riga", l.Quantity, UnitPrice = l.Price, TotalLineVat = l.Quantity * l.Price }) } }, "DocumentsModel").GetProperty("ID").GetInt64();

        // in a new default warehouse and main account: a supplier slip (A 5 x 2.00, B 3 x 1.50), a customer's receipt (A 2 x 4.00), a payment of each side
        private (long Warehouse, long Account, long Customer, long Supplier, long A, long B, long Receipt) PostSlipReceiptAndPayments()
        {
            // Warehouse, account and customer are only fresh keys with no records behind them; the
            // supplier alone is stored.
            var (warehouse, account, customer) = (Key(), Key(), Key());
            var supplier = EntityStore.AddOrUpdate(new SupplierModel { Code = "S" + warehouse }).ID;
            var config = new DbServerConfig();
            // The documents below name no warehouse, and the tests read their stock and costs in
            // this default one.
            var model = config.GetServerConfig();
            (model.DefaultWarehouseId, model.MainAccountingAccountId) = (warehouse, account);
            config.AddOrUpdateServerConfig(model);
            var a = Add("AddOrUpdateItem", "ItemModel", new { ItemCode = "A" + warehouse, Active = true });
            var b = Add("AddOrUpdateItem", "ItemModel", new { ItemCode = "B" + warehouse, Active = true });
            // Loads A 5 at 2.00 and B 3 at 1.50, so A costs 2 and B's stock value is 3 x 1.50 =
            // 4.50.
            Confirm(2, supplier, null, (a, 5, 2), (b, 3, 1.5));
            // Sells 2 of A at 4.00, leaving A with 5 - 2 = 3.
            var receipt = Confirm(0, null, customer, (a, 2, 4));
            // The casts give the tuple array nullable IDs so null can fill the other side; each
            // payment is added, then confirmed by its ID, and the tests expect 50 on the main
            // account's debit and 20 on its credit.
            foreach (var (from, to, amount) in new[] { ((long?)customer, (long?)null, 50.0), (null, supplier, 20.0) })
                Get("ConfirmedPayment", new { PaymentsModel = new { ID = Add("AddOrUpdatePayment", "PaymentsModel", new { CustomerId = from, SupplierId = to, Amount = amount }) } }, "PaymentsModel");
            return (warehouse, account, customer, supplier, a, b, receipt);
        }

        [Fact]
        public void ConfirmedDocumentsAndPaymentsMoveStockCostsAndLedgers()
        {
            var (warehouse, account, customer, supplier, a, b, _) = PostSlipReceiptAndPayments();
            Assert.Equal((3.0, 3.0), (Stock(a, warehouse), Stock(b, warehouse)));
            Assert.Single(Get("GetItemInfo", new { ItemId = a }, "ItemInfoModel").GetProperty("Stocks").EnumerateArray());
            Assert.Equal(2, Cost(a, warehouse));
            // The account key is no warehouse with a cost for A, so the reply's Cost is null
            // rather than zero.
            Assert.Equal(JsonValueKind.Null, Get("GetItemCost", new { ItemId = a, WarehouseId = account }, "Cost").ValueKind);
            // A's stock ledger holds the slip and the receipt: loaded 5, unloaded 2, balance 3.
            Ledger("ItemLeadgerEntry", "GetItemLeadgerEntryCount", "GetSummaryItemLegerEntry", new { ItemId = a, WarehouseId = warehouse }, 2, ("Loaded", 5), ("Unloaded", 2), ("Balance", 3));
            Ledger("ItemValueLeadgerEntry", "GetItemValueLeadgerEntryCount", "GetSummaryItemValueLegerEntry", new { ItemId = b }, 1, ("Quantity", 3), ("Value", 4.5));
            // One row of 8 points, the receipt's total of 2 x 4.00.
            Ledger("PointFidelityLeadgerEntry", "GetPointFidelityLeadgerEntryCount", "GetSummaryPointFidelityLegerEntry", new { CustomerId = customer }, 1, ("Loaded", 8), ("Used", 0), ("Balance", 8));
            // Debit 50 from the customer, credit 20 to the supplier, balance 50 - 20 = 30.
            Ledger("AccountingLeadgerEntry", "GetAccountingLeadgerEntryCount", "GetSummaryAccountingLegerEntry", new { AccountingAccountId = account }, 2, ("Debit", 50), ("Credit", 20), ("Balance", 30));

            // a load at 0: the last cost is 0, so the cost is the average weighted by the stock before the load
            Confirm(2, supplier, null, (a, 3, 0));
            // Stock 3 at cost 2 plus 3 more at 0 gives (3 x 2 + 3 x 0) / 6 = 1.
            Assert.Equal(1, Cost(a, warehouse));
        }

        [Fact]
        public void RevertingADocumentTakesBackItsStockEntriesAndPoints()
        {
            var (warehouse, _, customer, _, a, _, receipt) = PostSlipReceiptAndPayments();
            // Only the receipt is reverted; the slip stays.
            Assert.True(Get("RevertDocuments", new { DocIds = new[] { receipt }, User = "mario" }, "Reverted").GetBoolean());
            // A goes back to the 5 loaded by the slip.
            Assert.Equal(5, Stock(a, warehouse));
            // Only the slip's value row for A is left: 5 x 2.00 = 10.
            Ledger("ItemValueLeadgerEntry", "GetItemValueLeadgerEntryCount", "GetSummaryItemValueLegerEntry", new { ItemId = a }, 1, ("Quantity", 5), ("Value", 10));
            // The receipt's point row is gone, so no rows remain.
            Ledger("PointFidelityLeadgerEntry", "GetPointFidelityLeadgerEntryCount", "GetSummaryPointFidelityLegerEntry", new { CustomerId = customer }, 0, ("Balance", 0));
            // The cost stays at the slip's 2.
            Assert.Equal(2, Cost(a, warehouse));
        }

        [Fact]
        public void ConfirmingAPaymentWritesItInThePaymentLedgerOnce()
        {
            var customer = Key();
            var filter = new { CustomerId = customer };
            // Two payments for a fresh customer key; only the first is confirmed below.
            var id = Add("AddOrUpdatePayment", "PaymentsModel", new { CustomerId = customer, Amount = 120.5, DueDate = Day });
            Add("AddOrUpdatePayment", "PaymentsModel", new { CustomerId = customer, Amount = 80, DueDate = Day });

            var confirm = new { PaymentsModel = new { ID = id } };
            Assert.True(Get("ConfirmedPayment", confirm, "PaymentsModel").GetProperty("Confirmed").GetBoolean());
            // Confirming again returns the already-confirmed error instead of a model.
            Assert.Equal("Pagamento già confermato.", Get("ConfirmedPayment", confirm, "Error").GetString());
            Assert.True(Get("GetPayment", new { ID = id }, "PaymentsModel").GetProperty("Confirmed").GetBoolean());
            // Total 120.5 + 80 = 200.5, split into the confirmed first payment and the second
            // still to confirm.
            Ledger("Payments", "GetPaymentsCount", "GetSummaryPayments", filter, 2, ("Total", 200.5), ("Confirmed", 120.5), ("ToConfirm", 80));
            // Only the confirmed payment reaches the payment ledger, and only once despite the
            // repeated confirm.
            Ledger("PaymentLeadgerEntry", "GetPaymentsLeadgerEntryCount", "GetSummaryPaymentsLegerEntry", filter, 1, ("Total", 120.5));
        }

        [Fact]
        public void PayingAnInstalmentMarksItPaidOnce()
        {
            // Two instalments whose amounts 60 + 40 equal the payment's 100.
            var id = Add("AddOrUpdatePayment", "PaymentsModel", new { Amount = 100, Rates = new[] { new { Number = 1, Amount = 60 }, new { Number = 2, Amount = 40 } } });
            var filter = new { PaymentId = id };
            // Selects the instalment by its Number rather than by its position in the list.
            var rate = Get("GetRates", new { Filter = filter }, "RatesModels").EnumerateArray().Single(r => r.GetProperty("Number").GetInt32() == 1).GetProperty("ID").GetInt64();

            var pay = new { RatesModel = new { ID = rate }, PaymentInfo = "Bonifico", DatePayment = Day };
            Assert.True(Get("PaymentRate", pay, "RatesModel").GetProperty("Paid").GetBoolean());
            // Paying it again returns the already-paid error.
            Assert.Equal("Rata già pagata.", Get("PaymentRate", pay, "Error").GetString());
            Assert.Equal("Bonifico", Get("GetRate", new { ID = rate }, "RatesModel").GetProperty("PaymentInfo").GetString());
            // Paid 60 and to pay 40 across the payment's two instalments.
            Ledger("Rates", "GetRatesCount", "GetSummaryRates", filter, 2, ("Total", 100), ("Paid", 60), ("ToPay", 40));

            Get("DeletePayments", new { PaymentsModels = new[] { new { ID = id } } }, "Deleted");
            // Deleting the payment leaves no instalments under its ID.
            Assert.Equal(0, Count("GetRatesCount", filter));
        }

        [Fact]
        public void PaymentMethodsAreFilteredByEnabled()
        {
            var code = "PM" + Key();
            var id = Add("AddOrUpdatePaymentMethod", "PaymentMethodModel", new { Code = code + "A", Enabled = true });
            Add("AddOrUpdatePaymentMethod", "PaymentMethodModel", new { Code = code + "B" });
            // Only A is enabled, so the Enabled filter keeps one of the two.
            Assert.Equal(1, Get("GetPaymentMethods", new { Filter = new { Search = code, Enabled = true } }, "PaymentMethodModels").GetArrayLength());
            // The delete body is the PaymentMethodsModels list; afterwards B alone matches the
            // prefix.
            Get("DeletePaymentMethods", new { PaymentMethodsModels = new[] { new { ID = id } } }, "Deleted");
            Assert.Equal(1, Count("GetPaymentMethodsCount", new { Search = code }));
        }

        [Fact]
        public void PaymentTypesNeedACode()
        {
            var code = "PT" + Key();
            // A type sent without Code is refused with the missing-code error.
            Assert.Equal("Codice mancante.", Get("AddOrUpdatePaymentType", new { PaymentTypesModel = new { Description = "?" } }, "Error").GetString());
            var id = Add("AddOrUpdatePaymentType", "PaymentTypesModel", new { Code = code });
            Assert.Equal(code, Get("GetPaymentType", new { ID = id }, "PaymentTypesModel").GetProperty("Code").GetString());
            Get("DeletePaymentTypes", new { PaymentTypesModels = new[] { new { ID = id } } }, "Deleted");
            // After its deletion no payment type matches the code.
            Assert.Equal(0, Count("GetPaymentTypesCount", new { Search = code }));
        }
    }
}

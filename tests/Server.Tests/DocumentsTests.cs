/*
 * Checks document handling on the server through its HTTP requests: saving with line merge and
 * validation, confirmation, revert and soft deletion, the import buffer, register tickets and
 * their statistics, turning packing slips into an invoice, invoice XML, the additional cost check,
 * the inventory list, and sending confirmed sales to the configured Cedi URL. Each test uses a
 * random eight-character `_id` as document, supplier or item code, so its records can be told
 * apart on the shared server. `ok` and `error` assert the reply's Result one way or the other.
 * `line` computes each VAT total locally, so the expected totals below can be traced from the net
 * amounts.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using Common.Model;
using DbManager;
using DbManager.DbOperatons;
using Xunit;

namespace Server.Tests
{
    [Collection("Server")]
    public class DocumentsTests
    {
        private readonly Client _client;
        private readonly string _id = Guid.NewGuid().ToString("N").Substring(0, 8);

        public DocumentsTests(ServerFixture server)
        {
            _client = new Client(server);
        }

        private JsonElement ok(string type, object body)
        {
            var json = _client.Post(type, body).Json;
            Assert.True(json.GetProperty("Result").GetBoolean(), json.ToString());
            return json;
        }

        private string error(string type, object body)
        {
            var json = _client.Post(type, body).Json;
            Assert.False(json.GetProperty("Result").GetBoolean());
            // Some requests report their failure under Xml rather than Error, so Error is tried
            // first.
            return json.GetProperty("Error").GetString() ?? json.GetProperty("Xml").GetString();
        }

        private int count(string type, object filter) => ok(type, new { Filter = filter }).GetProperty("Count").GetInt32();

        /// <summary>
        /// TotalLineVat is the net amount plus the rate, rounded to 2 decimals: 100 at 22 gives
        /// 122, and 5 at 4 gives 5.2. LineType and RefDocId default to a plain line that refers to
        /// no document.
        /// </summary>
        private static object line(string description, double quantity, double noVat, double vat = 22, long type = 0, long? refDocId = null)
            => new { Description = description, Quantity = quantity, TotalLineNoVat = noVat, TotalLineVat = Math.Round(noVat * (1 + vat / 100), 2), VatRate = vat, LineType = type, RefDocId = refDocId };

        /// <summary>
        /// FromCashier marks the save as coming from a register; only the ticket test sets it.
        /// </summary>
        private JsonElement save(object document, bool fromCashier = false)
            => ok("AddOrUpdateDocumentsRequest", new { DocumentsModel = document, FromCashier = fromCashier }).GetProperty("DocumentsModel");

        private long id(object document) => save(document).GetProperty("ID").GetInt64();

        /// <summary>
        /// Uses `_id` as the supplier code. `maxPerc` sets AdditionalCostMaxPerc, which the cost
        /// check uses for its estimate.
        /// </summary>
        private long supplier(double? maxPerc = null) => EntityStore.AddOrUpdate(new SupplierModel { Code = _id, AdditionalCostMaxPerc = maxPerc }).ID;

        [Fact]
        public void DocumentsAreStoredValidatedConfirmedRevertedAndDeleted()
        {
            var supp = supplier();
            // 122 + 6.1 = 128.1.
            var doc = save(new { DocumentType = 1, DocumentCode = _id, SupplierId = supp, DocLinesModel = new[] { line("Farina", 10, 100), line("Sale", 1, 5) } });
            Assert.Equal(128.1, doc.GetProperty("Total").GetDouble());
            var kept = doc.GetProperty("DocLinesModel")[0].GetProperty("ID").GetInt64();
            // The update keeps the first line by ID with a new description, quantity 5 and VAT
            // total 61, adds Olio (12.2) and leaves Sale out. The reply keeps the line ID, drops
            // Sale and totals 61 + 12.2 = 73.2.
            var changed = new { ID = doc.GetProperty("ID").GetInt64(), DocumentType = 1, DocumentCode = _id, SupplierId = supp, DocLinesModel = new object[] { new { ID = kept, Description = "Farina 00", Quantity = 5, TotalLineVat = 61.0 }, line("Olio", 1, 10) } };
            doc = save(changed);
            Assert.Equal(new[] { "Farina 00", "Olio" }, doc.GetProperty("DocLinesModel").EnumerateArray().Select(l => l.GetProperty("Description").GetString()));
            Assert.Equal(kept, doc.GetProperty("DocLinesModel")[0].GetProperty("ID").GetInt64());
            Assert.Equal(73.2, doc.GetProperty("Total").GetDouble());
            var docId = changed.ID;
            Assert.Equal(2, count("GetDocumentLinesCountRequest", new { DocumentId = docId }));
            Assert.Equal(2, ok("GetDocumentLinesRequest", new { Filter = new { DocumentId = docId } }).GetProperty("DocumentLinesModels").GetArrayLength());
            Assert.Equal(1, count("GetDocumentsCountRequest", new { DocType = 1, SupplierId = supp }));
            Assert.Equal(docId, ok("GetDocumentsRequest", new { Filter = new { Search = _id } }).GetProperty("DocumentsModels")[0].GetProperty("ID").GetInt64());
            Assert.Equal(2, ok("GetDocumentRequest", new { DocumentId = docId, WithLines = true }).GetProperty("DocumentsModel").GetProperty("DocLinesModel").GetArrayLength());

            // A type 1 document without a supplier is refused. Line checks number lines from 1, so
            // the zero-quantity second line is reported as Riga 2.
            Assert.Equal("Fornitore mancante.", error("AddOrUpdateDocumentsRequest", new { DocumentsModel = new { DocumentType = 1, DocumentCode = _id, DocLinesModel = new[] { line("x", 1, 1) } } }));
            Assert.Equal("Riga 2: quantità mancante.", error("AddOrUpdateDocumentsRequest", new { DocumentsModel = new { DocumentType = 3, DocumentCode = _id, CustomerId = 1, DocLinesModel = new[] { line("x", 1, 1), line("y", 0, 1) } } }));

            // Once confirmed, the document can be neither saved nor deleted; reverting makes both
            // possible again.
            Assert.True(ok("ConfirmedDocumentRequest", new { DocumentsModel = changed }).GetProperty("DocumentsModel").GetProperty("Confirmed").GetBoolean());
            Assert.StartsWith("Documento già confermato", error("AddOrUpdateDocumentsRequest", new { DocumentsModel = changed }));
            Assert.False(ok("CanDeleteDocumentRequest", new { DocId = docId }).GetProperty("CanDelete").GetBoolean());
            ok("RevertDocumentsRequest", new { DocIds = new[] { docId }, User = "mario" });
            Assert.True(ok("CanDeleteDocumentRequest", new { DocId = docId }).GetProperty("CanDelete").GetBoolean());
            save(changed);

            // Deletion is soft: the document drops out of counts unless IncludeDeleted is set.
            ok("DeleteDocumentsRequest", new { DocumentIds = new[] { docId } });
            Assert.Equal(0, count("GetDocumentsCountRequest", new { SupplierId = supp }));
            Assert.Equal(1, count("GetDocumentsCountRequest", new { SupplierId = supp, IncludeDeleted = true }));
        }

        [Fact]
        public void ImportBufferListsDistinctDocumentsAndLoadsTheirLines()
        {
            var supp = supplier();
            EntityStore.AddOrUpdate(new ItemModel { ItemCode = "I" + _id });
            // Import-type-4 rows: two share document number A, one of those uses the existing item
            // code, and the rest use an unknown code.
            object row(string number, string code) => new { ImportType = 4, DocumentNumber = number, DocumentDate = "2026-03-01", SupplierId = supp, ItemCode = code, Description = code, Quantity = 2, UnitPrice = 2.5, VatRate = 10 };
            ok("UpdateImportedBufferRequest", new { ImportModels = new[] { row("A" + _id, "I" + _id), row("A" + _id, "?"), row("B" + _id, "?") } });
            var filter = new { SupplierId = supp };
            Assert.Equal(3, count("GetImportedBufferCountRequest", filter));
            Assert.Equal(3, ok("GetImportedBufferRequest", new { Filter = filter }).GetProperty("ImportsBufferModels").GetArrayLength());
            // The plain count sees three rows, while the distinct queries see two document
            // numbers.
            Assert.Equal(2, count("GetImportedBufferDistinctCountRequest", filter));
            Assert.Equal(2, ok("GetImportedBufferDistinctRequest", new { Filter = filter }).GetProperty("ImportsBufferModels").GetArrayLength());
            Assert.Contains("A" + _id, ok("LoadDocToImportRequest", new { }).GetProperty("DocumentNumbers").EnumerateArray().Select(n => n.GetString()));

            var doc = id(new { DocumentType = 2, DocumentCode = _id, SupplierId = supp, DocLinesModel = new[] { line("Pepe", 1, 1) } });
            // Loading A into a document that already has one line adds A's two rows. The first
            // returned line has a numeric ItemId, and the second has a VAT total of 2 × 2.5 × 1.10
            // = 5.5. The document then has 3 lines, and only B's row is left in the buffer.
            var loaded = ok("LoadDocLineRequest", new { DocId = doc, SuppId = supp, DocumentNo = "A" + _id, Date = "2026-03-01" }).GetProperty("DocumentLinesModels");
            Assert.Equal(JsonValueKind.Number, loaded[0].GetProperty("ItemId").ValueKind);
            Assert.Equal(5.5, loaded[1].GetProperty("TotalLineVat").GetDouble());
            Assert.Equal(3, count("GetDocumentLinesCountRequest", new { DocumentId = doc }));
            Assert.Equal(1, count("GetImportedBufferCountRequest", filter));
            ok("DeleteImportedBufferFromFilterRequest", new { Filter = filter });
            Assert.Equal(0, count("GetImportedBufferCountRequest", filter));
        }

        [Fact]
        public void TicketsSummariesStatisticsAndConversionIntoInvoice()
        {
            // The random register number is also used below as a customer ID. The summary counts
            // assume that no other document has that customer.
            var cash = Random.Shared.NextInt64(1_000_000, long.MaxValue);
            // Ticket 7 of the register holds 3 net at 22%, which gives 3.66, so the register
            // summary shows VAT 0.66 and statistic type 2 reports quantity 3.
            var ticket = save(new { DocumentType = 0, DocumentCode = _id, CashBarrierId = cash, TicketNo = 7, DocLinesModel = new[] { line("Caffè", 3, 3) } }, true).GetProperty("ID").GetInt64();
            var today = DateTime.Today.ToString("yyyy-MM-dd");
            Assert.Equal(ticket, ok("GetSellCashTicketRequest", new { DocumentTicketId = ticket }).GetProperty("DocumentsModel").GetProperty("ID").GetInt64());
            Assert.Equal(1, ok("GetTicketsFromCashDatetimeRequest", new { Date = today, CashId = cash }).GetProperty("DocumentsModels").GetArrayLength());
            // Looking up ticket 7 by day, register code as text and ticket number yields lines
            // that refer back to the ticket; ticket 8 is not found.
            Assert.Equal(ticket, ok("GetCustDocLineFromTicketRequest", new { Date = today, CashCode = cash.ToString(), TicketNo = 7 }).GetProperty("DocumentLinesModels")[0].GetProperty("RefDocId").GetInt64());
            Assert.Equal("Scontrino non trovato.", error("GetCustDocLineFromTicketRequest", new { Date = today, CashCode = cash.ToString(), TicketNo = 8 }));
            Assert.Equal(0.66, ok("GetSummarySellCashBarrierRequest", new { Filter = new { CashBarrierId = cash } }).GetProperty("Vat").GetDouble());
            Assert.Equal(3, ok("GetStatisticsRequest", new { StatisticType = 2, FromDate = today, ToDate = today, StatisticsFilter = new { CashBarrierId = cash } }).GetProperty("StatisticModels")[0].GetProperty("Quantity").GetDouble());

            var customer = cash;
            // Two packing slips of 10 and 20 net for one customer, and one slip for another
            // customer; mixing customers in one conversion is refused.
            var slips = new[] { 10, 20 }.Select(p => id(new { DocumentType = 4, DocumentCode = _id, CustomerId = customer, DocLinesModel = new[] { line("Vino", 1, p) } })).ToArray();
            var other = id(new { DocumentType = 4, DocumentCode = _id, CustomerId = customer - 1, DocLinesModel = new[] { line("Vino", 1, 1) } });
            Assert.Equal("I documenti devono essere dello stesso cliente o fornitore.", error("ConvertIntoInvoiceRequest", new { DocumentIDs = new[] { slips[0], other }, DocumentTypeDestination = 3 }));
            // The invoice totals 12.2 + 24.4 = 36.6 and keeps one line per slip, each referring to
            // its slip in order. A converted slip names the invoice as its main document and can
            // no longer be deleted. The slip summary still counts both slips, with taxable 10 + 20
            // = 30.
            var invoice = ok("ConvertIntoInvoiceRequest", new { DocumentIDs = slips, DocumentTypeDestination = 3 }).GetProperty("DocumentsModel");
            Assert.Equal(36.6, invoice.GetProperty("Total").GetDouble());
            Assert.Equal(slips, invoice.GetProperty("DocLinesModel").EnumerateArray().Select(l => l.GetProperty("RefDocId").GetInt64()));
            Assert.Equal(invoice.GetProperty("ID").GetInt64(), ok("GetDocumentMainDocumentOfRequest", new { SlaveDocId = slips[1] }).GetProperty("DocumentsModel").GetProperty("ID").GetInt64());
            Assert.False(ok("CanDeleteDocumentRequest", new { DocId = slips[1] }).GetProperty("CanDelete").GetBoolean());
            var summary = ok("GetSummaryCustPackingSlipRequest", new { Filter = new { CustomerId = customer } });
            Assert.Equal((2, 30.0), (summary.GetProperty("Count").GetInt32(), summary.GetProperty("Taxable").GetDouble()));
            Assert.Equal(1, ok("GetSummaryCustInvoiceRequest", new { Filter = new { CustomerId = customer } }).GetProperty("Count").GetInt32());
        }

        [Fact]
        public void InvoiceXmlOfAValidAndOfAnInvalidDocument()
        {
            var config = new DbServerConfig();
            var server = config.GetServerConfig();
            (server.CompanyName, server.CompanyVatNumber, server.CompanyAddress, server.CompanyCap, server.CompanyCity, server.CompanyTaxRegime) = ("Negozio spa", "01234567890", "Via Verdi 2", "10100", "Torino", "RF01");
            config.AddOrUpdateServerConfig(server);
            var customer = EntityStore.AddOrUpdate(new CustomerModel { Code = _id, CompanyName = "Bar", VatNumber = "09876543210", Address = "Via Roma 1", City = "Milano", Cap = "20100" }).ID;
            // Vino at 10 net and 22% is 12.2 and Pane at 5 net and 4% is 5.2, so the total is
            // 17.40. The 0.20 tax is Pane's 4% of 5. Each line becomes one DettaglioLinee element.
            var xml = ok("GetDocumentXmlRequest", new { DocumentID = id(new { DocumentType = 3, DocumentCode = _id, CustomerId = customer, DocLinesModel = new[] { line("Vino", 2, 10), line("Pane", 1, 5, 4) } }) }).GetProperty("Xml").GetString();
            Assert.Contains("<ImportoTotaleDocumento>17.40</ImportoTotaleDocumento>", xml);
            Assert.Contains("<Imposta>0.20</Imposta>", xml);
            Assert.Equal(2, System.Xml.Linq.XDocument.Parse(xml).Descendants("DettaglioLinee").Count());
            // With customer ID -1, the reply reports a PropertyError for
            // CessionarioCommittente.Denominazione.
            var invalid = id(new { DocumentType = 3, DocumentCode = _id, CustomerId = -1, DocLinesModel = new[] { line("Vino", 1, 10) } });
            Assert.Contains("PropertyError:[CessionarioCommittente.Denominazione]", error("GetDocumentXmlRequest", new { DocumentID = invalid }));
        }

        [Fact]
        public void CostCheckSumsTheDocumentAndTheDocumentsItTransfers()
        {
            // The supplier allows 5% of additional cost.
            var supp = supplier(5);
            var slave = id(new { DocumentType = 2, DocumentCode = _id, SupplierId = supp, DocLinesModel = new[] { line("Olio", 1, 200), line("Trasporto", 1, 10, 22, 1) } });
            // The type 1 lines (30 here, 10 in the slave) make up the actual cost of 40, and the
            // slave counts once although two type 2 lines refer to it. Goods total 1000 + 200 =
            // 1200, so 40 / 1200 gives 3.33%, and the estimate is 5% of 1200 = 60.
            var doc = id(new { DocumentType = 1, DocumentCode = _id, SupplierId = supp, DocLinesModel = new[] { line("Farina", 10, 1000), line("Trasporto", 1, 30, 22, 1), line("DDT", 1, 0, 22, 2, slave), line("DDT", 1, 0, 22, 2, slave) } });
            var costs = ok("CheckCostsDocumentRequest", new { DocId = doc });
            Assert.Equal(new[] { 40, 3.33, 60, 5 }, new[] { "ActualAddCost", "ActualAddCostPerc", "EstimateCost", "EstimateCostPerc" }.Select(p => costs.GetProperty(p).GetDouble()));
        }

        [Fact]
        public void InventoryListsOneRowPerBarcode()
        {
            // One item with two barcodes; the inventory list returns one row per barcode, both
            // carrying the item's ID.
            var item = EntityStore.AddOrUpdate(new ItemModel { ItemCode = _id }).ID;
            foreach (var code in new[] { "1" + _id, "2" + _id })
                EntityStore.AddOrUpdate(new BarcodeModel { ItemId = item, Barcode = code });
            var rows = ok("GetInventaryItemsRequest", new { }).GetProperty("InventaryItems").EnumerateArray().Where(r => r.GetProperty("ID").GetInt64() == item);
            Assert.Equal(2, rows.Count());
        }

        [Fact]
        public void ConfirmedSalesReachTheCedi()
        {
            // A local HttpListener on a free port receives what the server posts to CediUrl. The
            // background task accepts exactly two requests and returns the ID from each JSON body.
            var url = $"http://127.0.0.1:{ServerFixture.FreePort()}/";
            var listener = new HttpListener { Prefixes = { url } };
            listener.Start();
            var received = Task.Run(() => Enumerable.Range(0, 2).Select(_ =>
            {
                var context = listener.GetContext();
                using (context.Response)
                    return JsonDocument.Parse(context.Request.InputStream).RootElement.GetProperty("ID").GetInt64();
            }).ToArray());
            var config = new DbServerConfig();
            var server = config.GetServerConfig();
            server.CediUrl = url;
            config.AddOrUpdateServerConfig(server);
            try
            {
                var sale = new { DocumentType = 3, DocumentCode = _id, CustomerId = 1, DocLinesModel = new[] { line("Vino", 1, 10) } };
                // An unconfirmed sale is refused for sending. Confirming a new sale sends it once
                // and the explicit resend sends it again, so both requests carry the confirmed ID.
                Assert.Equal("Cannot send document not confirmed yet", error("ReSendSellToCediRequest", new { DocumentID = id(sale) }));
                var confirmed = ok("ConfirmedDocumentRequest", new { DocumentsModel = sale }).GetProperty("DocumentsModel").GetProperty("ID").GetInt64();
                ok("ReSendSellToCediRequest", new { DocumentID = confirmed });
                // Waits at most 10 seconds for both requests.
                Assert.True(received.Wait(10000));
                Assert.Equal(new[] { confirmed, confirmed }, received.Result);
            }
            finally
            {
                // Clears CediUrl and stops the listener even when an assertion fails, so later
                // confirmations do not post to a closed port.
                server.CediUrl = null;
                config.AddOrUpdateServerConfig(server);
                listener.Stop();
            }
        }
    }
}

/*
 * Tests the server's document reading, assistant, credit, analysis export and proposal requests
 * through Client instances bound to the shared ServerFixture. The constructor creates a level-100
 * user through the client that is not signed in and signs a second client in as that user; ask,
 * export and propose post through it. The activation key lives in GlobalServerProperty and is set
 * only inside withKey, which puts it back to null afterwards, so calls made outside it meet the
 * missing-key reply. withStandIn changes properties of the fixture's Ia object for one call and
 * restores them in a finally block, and seed writes sales documents straight through
 * DatabaseEntities for the tools that read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using Common.Enum;
using Common.GlobalProperties;
using Common.Model;
using DbManager.DbOperatons;
using DbManager.DbOperatons.Model;
using DbManager.Interfaces;
using Xunit;

namespace Server.Tests
{
    [Collection("Server")]
    public class AiTests
    {
        /// <summary>
        /// The missing-key text the tests expect from reads and questions made outside withKey.
        /// </summary>
        private const string NoKey = "Chiave di attivazione del server mancante.";
        private readonly ServerFixture _server;
        private readonly Client _client;
        private readonly Client _admin;

        public AiTests(ServerFixture server)
        {
            _server = server;
            _client = new Client(server);
            // The assistant tests expect this level-100 user to be accepted, while a level-1 user
            // is refused in the last test.
            _admin = signedIn(100);
        }

        private Client signedIn(int level)
        {
            // A fresh Guid gives each call its own user name.
            var name = "ia-" + Guid.NewGuid().ToString("N");
            // The user is created through the client that is not signed in, and the reply's Result
            // must be true.
            Assert.True(_client.Post("AddOrUpdateUserRequest", new { UserModel = new { Username = name, Password = "pw", UserLevel = level } }).Json.GetProperty("Result").GetBoolean());
            var client = new Client(_server);
            client.SignIn(name, "pw");
            return client;
        }

        private static T withKey<T>(Func<T> run)
        {
            // The key is global; it is set only for run and cleared in finally even if run throws,
            // so no other test inherits it.
            GlobalServerProperty.Instance().ActivationKey = ServerFixture.IaKey;
            try { return run(); }
            finally { GlobalServerProperty.Instance().ActivationKey = null; }
        }

        private T withStandIn<T>(Action<IaService.IaStandIn> set, Func<T> run)
        {
            set(_server.Ia);
            // The finally block puts Key back to IaKey, Credit to 0, and OldService and Repeat to
            // false, whatever set changed, even when run throws.
            try { return run(); }
            finally { var ia = _server.Ia; (ia.Key, ia.Credit, ia.OldService, ia.Repeat) = (ServerFixture.IaKey, 0, false, false); }
        }

        /// <summary>
        /// Runs under withKey with a new operation ID unless one is given, as the admin unless
        /// another client is passed.
        /// </summary>
        private JsonElement ask(string question, Guid? id = null, Client client = null)
            => withKey(() => (client ?? _admin).Post("ChiediAssistenteIaRequest", new { IdOperazione = id ?? Guid.NewGuid(), Domanda = question }).Json);

        /// <summary>
        /// Not wrapped in withKey, so callers choose whether the key is present; pages are named
        /// F0.png, F1.png and so on in order, all as image/png.
        /// </summary>
        private Reply read(string context, Guid id, params byte[][] pages)
            => _client.Post("LeggiDocumentoIaRequest", new { IdOperazione = id, Utente = "u", Contesto = context, Pagine = pages.Select((p, i) => new { NomeFile = "F" + i + ".png", MediaType = "image/png", Immagine = p }) });

        /// <summary>
        /// Posts as the admin; export sends a list of analyses, while propose below sends a single
        /// one.
        /// </summary>
        private JsonElement export(string tool, string parameters)
            => _admin.Post("EsportaAnalisiIaRequest", new { Analisi = new[] { new { Strumento = tool, Parametri = parameters } } }).Json;

        private JsonElement propose(string tool, string parameters)
            => _admin.Post("PreparaPropostaIaRequest", new { Analisi = new { Strumento = tool, Parametri = parameters } }).Json;

        private static string text(JsonElement e, string name) => e.GetProperty(name).GetString();

        // An item sold today: 5 at the counter, 3 to a customer on a packing slip then invoiced, 1 given back on a credit note.
        private static (long Item, long Supplier, long Customer, string Tag) seed()
        {
            // Writes straight to the database without going through the requests; the tag keeps
            // names and codes apart between calls.
            using var db = new DatabaseEntities(false);
            var tag = Guid.NewGuid().ToString("N")[..8];
            var item = new ItemModel { ItemCode = "ia-" + tag, Description = "Articolo " + tag, Active = true, Price = 10 };
            var supplier = new SupplierModel { Code = "f-" + tag, CompanyName = "Fornitore " + tag };
            var customer = new CustomerModel { Code = "c-" + tag, CompanyName = "Cliente " + tag };
            db.AddRange(item, supplier, customer);
            // This first save gives the item, supplier and customer the IDs that the stock, cost
            // and document rows need.
            db.SaveChanges();
            // Warehouse 1 holds 2 of the item at a last cost of 4.
            db.AddRange(new SupplierReferenceModel { ItemId = item.ID, SupplierId = supplier.ID, Reference = "R1" },
                new ItemStockModel { ItemId = item.ID, WarehouseId = 1, Quantity = 2 }, new ItemCostModel { ItemId = item.ID, WarehouseId = 1, LastCost = 4 });
            // Every line is the one item at 10 each, so TotalLineVat is quantity x 10.
            Document doc(DocumentType type, long? customerId, double quantity, long? refDoc = null) => new Document
            {
                DocumentType = type, DocumentDate = DateTime.Today, CustomerId = customerId,
                DocumentLines = { new DocumentLinesModel { ItemId = item.ID, Description = item.Description, Quantity = quantity, TotalLineVat = quantity * 10, RefDocId = refDoc } }
            };
            // The slip is saved before the invoice so its ID exists for the invoice line's
            // RefDocId.
            var slip = doc(DocumentType.CUSTOMER_PACKING_SLIP, customer.ID, 3);
            db.Documents.AddRange(doc(DocumentType.RECEIPT, null, 5), slip, doc(DocumentType.CUSTOMER_CREDIT_NOTE, customer.ID, 1));
            db.SaveChanges();
            // The invoice repeats the slip's 3 units and points back to it.
            db.Documents.Add(doc(DocumentType.CUSTOMER_INVOICE, customer.ID, 3, slip.ID));
            db.SaveChanges();
            return (item.ID, supplier.ID, customer.ID, tag);
        }

        [Fact]
        public void ReadingSendsThePagesToTheServiceAndRecordsIt()
        {
            // The page is UTF-8 text, not an image; the test expects the first line as the
            // supplier's name, the second split at semicolons into description, quantity 2 and
            // price 1.50, and the document number taken from the file name F0.
            var reply = withKey(() => read("ctx", Guid.NewGuid(), Encoding.UTF8.GetBytes("Rossi srl\nPane;2;1.50")).Json);
            Assert.True(reply.GetProperty("Esito").GetBoolean(), reply.ToString());
            var doc = reply.GetProperty("Documento");
            var row = doc.GetProperty("Righe").EnumerateArray().Single();
            Assert.Equal(("F0", "Rossi srl", "Pane", 2.0, 1.5), (text(doc, "NumeroDocumento"), text(doc.GetProperty("Fornitore"), "RagioneSociale"),
                text(row, "Descrizione"), row.GetProperty("Quantita").GetDouble(), row.GetProperty("Prezzo").GetDouble()));
            // A positive IdLettura shows the reading was recorded.
            Assert.True(reply.GetProperty("IdLettura").GetInt64() > 0);
        }

        [Fact]
        public void ReadingChecksRunInTheirOrder()
        {
            var (id, page) = (Guid.NewGuid(), new byte[] { 1 });
            string motivo(Reply r) => text(r.Json, "Motivo");
            // No pages fails first, even with a valid ID.
            Assert.Equal("Nessuna pagina da leggere.", motivo(read("c", id)));
            // Eleven pages with an empty ID give the page limit, so the page count is checked
            // before the ID.
            Assert.Equal("Al massimo 10 pagine per documento.", motivo(read("c", Guid.Empty, Enumerable.Repeat(page, 11).ToArray())));
            // One empty page with an empty ID gives the missing-ID reply, so the ID is checked
            // before empty pages.
            Assert.Equal("Richiesta senza identificativo.", motivo(read("c", Guid.Empty, new byte[0])));
            Assert.Equal("Una delle pagine e' vuota.", motivo(read("c", id, page, new byte[0])));
            // Two pages of 11 MB make 22 MB, over the 20 MB limit.
            var big = new byte[11 * 1024 * 1024];
            Assert.Equal("Documento troppo grande (oltre 20 MB).", motivo(read("c", id, big, big)));
            // A valid page without the key passes every earlier check and fails on the activation
            // key.
            Assert.Equal(NoKey, motivo(read("c", id, page)));
        }

        [Fact]
        public void ReadingLogIsFilteredByPeriodAndContext()
        {
            var context = "ctx-" + Guid.NewGuid().ToString("N");
            // Neither read has the key and the second also lacks an ID, yet both are expected in
            // the log under this context.
            read(context, Guid.NewGuid(), new byte[] { 1 });
            read(context, Guid.Empty, new byte[] { 1 });
            var all = _client.Post("GetLettureIaRequest", new { Contesto = context, Dal = DateTime.Today }).Json.GetProperty("Letture");
            Assert.Equal(2, all.GetArrayLength());
            // At least one entry carries the missing-key message and is marked as failed.
            Assert.Contains(all.EnumerateArray(), l => text(l, "Message") == NoKey && !l.GetProperty("Success").GetBoolean());
            // An end date of yesterday excludes both of today's entries.
            Assert.Equal(0, _client.Post("GetLettureIaRequest", new { Contesto = context, Al = DateTime.Today.AddDays(-1) }).Json.GetProperty("Letture").GetArrayLength());
        }

        [Fact]
        public void CreditIsReadFromTheServiceAtTheConfiguredAddress()
        {
            // The tuple runs its calls left to right: first without the key, then with it, both
            // while Credit is 12.5.
            var (none, found) = withStandIn(ia => ia.Credit = 12.5, () => (_client.Post("SaldoIaRequest").Json, withKey(() => _client.Post("SaldoIaRequest").Json)));
            // Without the key the reply is neither found nor available.
            Assert.False(none.GetProperty("Trovata").GetBoolean() || none.GetProperty("Disponibile").GetBoolean());
            Assert.True(found.GetProperty("Disponibile").GetBoolean());
            Assert.Equal(12.5, found.GetProperty("Saldo").GetDouble());
        }

        [Fact]
        public void AssistantRunsADataToolAndAnswersWithItsTable()
        {
            // The tool name is written into the question; the expected answer starts with the
            // results header, the analysis title and the table's header line.
            var reply = ask("Quanti clienti ci sono? conta_clienti");
            Assert.True(reply.GetProperty("Esito").GetBoolean(), reply.ToString());
            Assert.StartsWith("Risultati ricevuti:\n[Analisi 1] Clienti\nClienti | Con vendite nel periodo\n", text(reply, "Risposta"));
            Assert.Equal("conta_clienti", text(reply.GetProperty("AnalisiFatte")[0], "Strumento"));
            Assert.True(reply.GetProperty("IdDomanda").GetInt64() > 0);
        }

        [Fact]
        public void AgentLoopEndsOnTextRefusalStepLimitAndFallsBackOn404()
        {
            // A question naming no tool comes back as the no-tool reply followed by the question.
            Assert.Equal("Nessuno strumento richiesto: ciao", text(ask("ciao"), "Risposta"));
            // A date given as a word instead of AAAA-MM-GG yields the invalid-parameters text
            // marked as an error inside the answer, not a failed reply.
            Assert.Contains(ParametriNonValidi + " (errore)", text(ask("conta_clienti {\"dal\":\"ieri\"}"), "Risposta"));
            // With Key changed the expected reason is that the activation key was not found.
            Assert.Equal("Chiave di attivazione non trovata.", text(withStandIn(ia => ia.Key = "altra", () => ask("ciao")), "Motivo"));
            // With Repeat set the expected reason is that the assistant reached no answer.
            Assert.Equal("L'assistente non e' arrivato a una risposta: provare con una domanda piu' precisa.", text(withStandIn(ia => ia.Repeat = true, () => ask("conta_fornitori")), "Motivo"));
            // With OldService set the reply still succeeds, with a plain answer to the question.
            var old = withStandIn(ia => ia.OldService = true, () => ask("ciao"));
            Assert.True(old.GetProperty("Esito").GetBoolean());
            Assert.Equal("Risposta a: ciao", text(old, "Risposta"));
        }

        /// <summary>
        /// Shared with the export test, where the same text comes back as Problema.
        /// </summary>
        private const string ParametriNonValidi = "Parametri non validi: date come testo AAAA-MM-GG, numeri interi, elenchi di testi.";

        [Fact]
        public void ChartsAndFilesAreMadeFromTheAnalysesOfTheAnswer()
        {
            // Analysis 1 feeds both a bar chart and an Excel file in the same question.
            var reply = ask("conta_clienti grafico {\"analisi\":1,\"etichette\":\"Clienti\",\"valori\":[\"con vendite\"]} crea_file {\"nome\":\"dati/clienti\",\"formato\":\".XLS\",\"analisi\":[1]}");
            var chart = reply.GetProperty("Grafici")[0];
            Assert.Equal("barre", text(chart, "Tipo"));
            Assert.Equal("Con vendite nel periodo", text(chart.GetProperty("Serie")[0], "Nome"));
            // The name dati/clienti and format .XLS come back as daticlienti.xlsx: the slash is
            // dropped and the format becomes lower-case xlsx.
            Assert.Equal("daticlienti.xlsx", text(reply.GetProperty("File")[0], "Nome"));
            // A chart on analysis 3 when only analysis 1 exists, and a file given both text and
            // analyses, each put an error into the answer.
            var wrong = text(ask("conta_clienti grafico {\"analisi\":3} crea_file {\"formato\":\"csv\",\"testo\":\"x\",\"analisi\":[1]}"), "Risposta");
            Assert.Contains("Analisi 3 non trovata: in questa domanda ci sono le analisi 1. (errore)", wrong);
            Assert.Contains("uno dei due. (errore)", wrong);
        }

        [Fact]
        public void QuestionsAreRecordedAndListed()
        {
            var id = Guid.NewGuid();
            // Asked without the key, yet the question is expected in the list under its operation
            // ID with the missing-key message.
            Assert.Equal(NoKey, text(_admin.Post("ChiediAssistenteIaRequest", new { IdOperazione = id, Domanda = "ciao" }).Json, "Motivo"));
            var listed = _admin.Post("GetDomandeAssistenteIaRequest", new { Dal = DateTime.Today }).Json.GetProperty("Domande");
            Assert.Contains(listed.EnumerateArray(), d => d.GetProperty("OperationId").GetGuid() == id && text(d, "Message") == NoKey);
        }

        [Fact]
        public void AnswersWithAnalysesAreArchivedAndReadBack()
        {
            var (withTable, plain) = (Guid.NewGuid(), Guid.NewGuid());
            ask("conta_fornitori", withTable);
            ask("ciao", plain);
            // Details come back only for the question that ran an analysis, not for the plain one.
            var details = _admin.Post("GetDettagliDomandeAssistenteIaRequest", new { OperationIds = new[] { withTable, plain } }).Json.GetProperty("Dettagli");
            Assert.Equal(1, details.GetArrayLength());
            Assert.Equal(withTable, details[0].GetProperty("OperationId").GetGuid());
            Assert.Equal("conta_fornitori", text(details[0].GetProperty("AnalisiFatte")[0], "Strumento"));
        }

        [Fact]
        public void ExportGivesAllRowsOfDataToolsOnlyWhileAnswersAreShortened()
        {
            var tag = "rubrica-" + Guid.NewGuid().ToString("N");
            using (var db = new DatabaseEntities(false))
            {
                // 55 customers share the tag, more than the 50 rows an answer shows.
                db.Customers.AddRange(Enumerable.Range(0, 55).Select(i => new CustomerModel { Code = tag + i, CompanyName = "Cliente " + i }));
                db.SaveChanges();
            }
            var parameters = "{\"testo\":\"" + tag + "\"}";
            // Export returns all 55 rows.
            Assert.Equal(55, export("cerca_rubrica", parameters).GetProperty("Tabelle")[0].GetProperty("Righe").GetArrayLength());
            // The answer states that it shows the first 50 of the 55 rows.
            Assert.Contains("[Analisi 1] Rubrica per \"" + tag + "\" (prime 50 righe di 55)", text(ask("cerca_rubrica " + parameters), "Risposta"));
            // A tool outside the set of data tools is refused by name.
            Assert.Equal("Analisi non valida: leggi_manuale", text(export("leggi_manuale", "{}"), "Problema"));
            // A day-first date breaks the AAAA-MM-GG rule.
            Assert.Equal(ParametriNonValidi, text(export("scadenze", "{\"al\":\"31/12/2030\"}"), "Problema"));
            Assert.StartsWith("Il programma non registra i dati", text(export("ordini_forzati", "{}"), "Problema"));
        }

        [Fact]
        public void KitchenTimesComeFromTheLinesSentToTheKitchen()
        {
            // All three lines are on one document: two were sent at noon and were ready after 10
            // and 20 minutes, one of them served 2 minutes after being ready, and the third was
            // never sent.
            var (tag, sent) = ("tempi-" + Guid.NewGuid().ToString("N"), DateTime.Today.AddHours(12));
            DbManager.DbManager.Instance(out IDbDocuments documents);
            documents.AddOrUpdateDocument(new DocumentsModel(DocumentType.RECEIPT) { DocumentCode = tag, DocumentDate = DateTime.Today, DocLinesModel = new List<DocumentLinesModel> {
                new DocumentLinesModel { Description = tag, Quantity = 1, SentAt = sent, ReadyAt = sent.AddMinutes(10), ServedAt = sent.AddMinutes(12) },
                new DocumentLinesModel { Description = tag, Quantity = 1, SentAt = sent, ReadyAt = sent.AddMinutes(20) },
                new DocumentLinesModel { Description = tag, Quantity = 1 } } }, false);
            var rows = export("tempi", "{\"dal\":\"" + DateTime.Today.ToString("yyyy-MM-dd") + "\"}").GetProperty("Tabelle")[0].GetProperty("Righe");
            // The expected row fits 2 lines sent, (10 + 20) / 2 = 15 minutes to ready, and 2
            // minutes from ready to served.
            Assert.Contains(tag + "|2|15|2", rows.EnumerateArray().Select(r => string.Join("|", r.EnumerateArray().Select(c => c.GetString()))));
        }

        [Fact]
        public void SalesToolsCountCreditNotesAndConvertedDocumentsOnce()
        {
            var s = seed();
            var rows = export("clienti_per_articolo", "{\"id\":" + s.Item + "}").GetProperty("Tabelle")[0].GetProperty("Righe");
            // Counter sales are 5 x 10 = 50; the customer's 3 on the slip and its invoice count
            // once, less the credit note's 1, giving 2 units and 20.
            Assert.Equal(new[] { "vendite al banco|5|50", "Cliente " + s.Tag + "|2|20" }, rows.EnumerateArray().Select(r => string.Join("|", r.EnumerateArray().Select(c => c.GetString()))));
            // What the customer bought from today on: code, description, quantity 2 and value 20.
            var bought = export("articoli_per_cliente", "{\"id\":" + s.Customer + ",\"dal\":\"" + DateTime.Today.ToString("yyyy-MM-dd") + "\"}").GetProperty("Tabelle")[0];
            Assert.Equal(new[] { "ia-" + s.Tag, "Articolo " + s.Tag, "2", "20" }, bought.GetProperty("Righe")[0].EnumerateArray().Select(c => c.GetString()));
        }

        [Fact]
        public void ProposalsAreBuiltFromSalesStockAndPrices()
        {
            var s = seed();
            var order = propose("proposta_ordine", "{\"fornitore\":" + s.Supplier + "}").GetProperty("Ordini")[0];
            Assert.Equal(s.Supplier, order.GetProperty("SupplierId").GetInt64());
            var line = order.GetProperty("Lines")[0];
            // Quantity 5 and price 4, the seeded last cost.
            Assert.Equal((s.Item, 5.0, 4.0), (line.GetProperty("ItemId").GetInt64(), line.GetProperty("Quantity").GetDouble(), line.GetProperty("Price").GetDouble()));
            var promo = propose("proposta_promozione", "{\"articoli\":[" + s.Item + "],\"sconto\":20}").GetProperty("Promozione");
            // A 20% discount on the price of 10 gives 8.
            Assert.Equal(8, promo.GetProperty("Items")[0].GetProperty("PromoPrice").GetDecimal());
            // A promotion without a discount is refused.
            Assert.Equal("Indicare lo sconto in percentuale (sconto), tra 0 e 100.", text(propose("proposta_promozione", "{\"articoli\":[1]}"), "Problema"));
            // A data tool is not accepted as a proposal.
            Assert.Equal("Proposta non valida: cerca_rubrica", text(propose("cerca_rubrica", "{}"), "Problema"));
        }

        [Fact]
        public void AssistantIsRefusedToNonAdministratorsAndNotRecorded()
        {
            var (user, id) = (signedIn(1), Guid.NewGuid());
            const string refused = "L'assistente e' riservato agli amministratori: rientrare nel programma con un utente amministratore.";
            // A level-1 user is refused both for questions and for exports.
            Assert.Equal(refused, text(ask("conta_clienti", id, user), "Motivo"));
            Assert.Equal(refused, text(user.Post("EsportaAnalisiIaRequest", new { Analisi = new[] { new { Strumento = "conta_clienti" } } }).Json, "Problema"));
            var listed = _admin.Post("GetDomandeAssistenteIaRequest").Json.GetProperty("Domande");
            // The refused question is not listed among the recorded ones.
            Assert.DoesNotContain(listed.EnumerateArray(), d => d.GetProperty("OperationId").GetGuid() == id);
        }
    }
}

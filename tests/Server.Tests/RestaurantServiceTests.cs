/*
 * Drives the restaurant order service end to end over HTTP against the shared in-process server.
 * Each test builds one or more fresh scenes, and each scene has its own printer, menu category,
 * item, register, hall, table, opened order and registered waiter device. All records in a scene
 * carry one unique name, so tests sharing the database can tell their data apart. Requests go
 * through post, which sends device headers only when a hardware id is given. Some steps write
 * straight to the database through DbManager instances to reach states such as a stored receipt or
 * a line already in preparation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Common.Enum;
using Common.GlobalProperties;
using Common.Model;
using DbManager.Interfaces;
using Xunit;
using static DbManager.DbManager;

namespace Server.Tests
{
    /// <summary>
    /// Classes in the "Server" collection share one ServerFixture, and xUnit runs them one after
    /// another rather than in parallel, so global settings changed here don't race with the other
    /// class.
    /// </summary>
    [Collection("Server")]
    public class RestaurantServiceTests
    {
        private readonly Client _client;

        public RestaurantServiceTests(ServerFixture server) => _client = new Client(server);

        /// <summary>
        /// Holds the IDs of every record scene() creates. Code is the order's document code, Name
        /// is the unique name given to all of them, and Waiter is the hardware id of the waiter
        /// device.
        /// </summary>
        private record Scene(long Order, string Code, long Table, long Hall, long Register, long Item, long Printer, string Name, string Waiter);

        /// <summary>
        /// Device headers are added only when hardwareId is not null. Calls here pass type "1" with
        /// waiter ids and "2" with kitchen ids.
        /// </summary>
        private JsonElement post(string request, object body, string deviceType = null, string hardwareId = null)
            => _client.Post(request, body, hardwareId == null ? null : new Dictionary<string, string> { ["X-Nerp-Device-Type"] = deviceType, ["X-Nerp-Device-Id"] = hardwareId }).Json;

        /// <summary>
        /// For example, unique("S") gives "S" followed by the first 10 hex digits of a new GUID, 11
        /// characters in all.
        /// </summary>
        private static string unique(string prefix) => prefix + Guid.NewGuid().ToString("N")[..10];
        private static long id(JsonElement model) => model.GetProperty("ID").GetInt64();
        private static JsonElement at(JsonElement e, params string[] path) => path.Aggregate(e, (a, p) => a.GetProperty(p));
        private static string text(JsonElement e, params string[] path) => at(e, path).GetString();
        /// <summary>
        /// Posts AddOrUpdate{entity}Request with the record under "{entity}Model" and returns the
        /// ID of the model in the reply. For example, add("RestaurantHall", …) sends
        /// RestaurantHallModel.
        /// </summary>
        private long add(string entity, object record) => id(post($"AddOrUpdate{entity}Request", new Dictionary<string, object> { [entity + "Model"] = record }).GetProperty(entity + "Model"));

        private string device(string kind, long? printer = null)
        {
            var hardwareId = unique("hw");
            // Registration is checked against the license device limits. The limits are raised
            // only around this add and reset to null in finally, even when the add throws, because
            // other tests expect no license to be set.
            GlobalServerProperty.Instance().LicenseModel = new LicenseModel { MaxWaiterDevices = int.MaxValue, MaxKitchenDevices = int.MaxValue };
            try { add($"Restaurant{kind}Device", new { HardwareId = hardwareId, Enabled = true, PrinterId = printer }); }
            finally { GlobalServerProperty.Instance().LicenseModel = null; }
            return hardwareId;
        }

        private static (string Address, Func<string> Ticket) printer()
        {
            // Port 0 makes the OS pick a free port. The listener is left open so the server can
            // connect to the returned address.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Each call of Ticket blocks until the server's next connection arrives, then reads
            // until the server closes it, returning one printed ticket.
            return ("127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port, () => new StreamReader(listener.AcceptTcpClient().GetStream()).ReadToEnd());
        }

        /// <summary>
        /// The ticket test looks for these 2 covers in the printed header.
        /// </summary>
        private JsonElement open(long table) => post("OpenRestaurantTableOrderRequest", new { TableId = table, Covers = 2, CreatedBy = "Mario" });

        private Scene scene(string address = null)
        {
            var name = unique("S");
            // Without an address, the printer points at a port from FreePort whose listener is
            // already stopped, so sending to it fails. The ticket test uses this as the
            // unreachable printer.
            long printer = add("RestaurantPrinter", new { Printer = name, Address = address ?? "127.0.0.1:" + ServerFixture.FreePort(), Enabled = true });
            // The item's menu category names the scene's printer, and the kitchen tests depend on
            // lines being routed to a printer through this category.
            long item = add("Item", new { ItemCode = name, Description = name, Active = true, MenuCategoryId = add("ItemsCategory", new { Description = name, CategoryType = "Menu", PrinterId = printer }) });
            long register = add("CashBarrier", new { Description = name, CashType = "Tradizionale" });
            // The hall is tied to the register, and the close test expects the closed order to
            // land on it.
            long hall = add("RestaurantHall", new { Hall = name, CashBarrierId = register });
            long table = add("RestaurantTable", new { HallId = hall, Table = name });
            // The order is opened last, after its table exists, and its ID and DocumentCode fill
            // the scene.
            var order = at(open(table), "Order");
            return new Scene(id(order), text(order, "DocumentCode"), table, hall, register, item, printer, name, device("Waiter"));
        }

        /// <summary>
        /// Builds a new line keyed by its client guid. The description equals the guid so
        /// assertions can find lines by it. The price is 10, so quantity 2 gives TotalLineVat 20.
        /// </summary>
        private static object line(string guid, long item, int course, double quantity = 1)
            => new { LineGuid = guid, Line = new { ItemId = item, Description = guid, Quantity = quantity, UnitPrice = 10, TotalLineVat = 10 * quantity, CourseNumber = course } };

        /// <summary>
        /// Sent as the scene's waiter device, with type "1".
        /// </summary>
        private JsonElement sync(Scene s, params object[] changes) => post("SyncRestaurantOrderLinesRequest", new { OrderId = s.Order, Changes = changes }, "1", s.Waiter);
        /// <summary>
        /// Returns the order's line IDs in the order the reply lists them.
        /// </summary>
        private static long[] lineIds(JsonElement reply) => at(reply, "Order", "DocLinesModel").EnumerateArray().Select(id).ToArray();
        private static T[] list<T>(JsonElement reply, string name) => reply.GetProperty(name).Deserialize<T[]>();

        [Fact]
        public void OpenReusesTheTableOrderAndSkipsNumbersOfStoredReceipts()
        {
            var s = scene();
            var again = open(s.Table);
            // Opening the same table again must return the same order, with AlreadyOpen true.
            Assert.Equal((s.Order, true), (id(at(again, "Order")), at(again, "AlreadyOpen").GetBoolean()));
            Instance(out IDbDocuments documents);
            // Stores a closed receipt directly, with the code one above the scene's order. The
            // next order must skip that number. For example, code 41 puts a receipt at 42, so the
            // next scene's order must get 43.
            documents.AddOrUpdateDocument(new DocumentsModel(DocumentType.RECEIPT) { DocumentCode = (long.Parse(s.Code) + 1).ToString(), Closed = true }, false);
            Assert.Equal((long.Parse(s.Code) + 2).ToString(), scene().Code);
        }

        [Fact]
        public void OfflineOpenIsIdempotentAndTakesABisTableWhenTheTableIsBusy()
        {
            var s = scene();
            // The offline open is posted as the scene's waiter device.
            JsonElement offline(object body) => post("OpenRestaurantTableOrderOfflineRequest", body, "1", s.Waiter);
            string g1 = unique("g"), fresh = unique("T");
            // The table already holds the scene's order, so the offline open falls back to a bis
            // table named after it, such as "S…  Bis".
            var bis = offline(new { ClientGuid = g1, TableId = s.Table });
            Assert.Equal((true, s.Name + " Bis"), (at(bis, "BisUsed").GetBoolean(), text(bis, "Table", "Table")));
            // Repeating the same ClientGuid must return the same order instead of opening another.
            Assert.Equal(id(at(bis, "Order")), id(at(offline(new { ClientGuid = g1, TableId = s.Table }), "Order")));
            // With NewTable and no TableId, a table is created in the hall and BisUsed is false.
            var created = offline(new { ClientGuid = unique("g"), NewTable = new { HallId = s.Hall, Table = fresh, Seats = 2 } });
            Assert.Equal((false, fresh), (at(created, "BisUsed").GetBoolean(), text(created, "Table", "Table")));
        }

        [Fact]
        public void SyncAppliesChangesAndWarnsOfConflictsAndSoldOutItems()
        {
            var s = scene();
            // Lines a and b are in course 1 and c is in course 2, all with quantity 1.
            var ids = lineIds(sync(s, line("a", s.Item, 1), line("b", s.Item, 1), line("c", s.Item, 2)));
            Instance(out IDbRestaurant restaurant);
            // Line a is put in preparation directly, so the later edit of a must be refused.
            restaurant.MarkDocumentLinesKitchenStatus(ids.Take(1).ToArray(), RestaurantOrderRowStatus.InPreparation);
            // Quantity 0 left makes any new line of this item a sold-out warning.
            post("SetRestaurantSoldOutItemRequest", new { ItemId = s.Item, Quantity = 0 });
            // In one sync, the edit of a is refused, b is deleted by ID, c goes to 3, an edit to
            // an unknown ID is warned as deleted elsewhere, and d is added.
            var reply = sync(s, new { LineGuid = "a", Line = new { Description = "a", Quantity = 5 } }, new { LineId = ids[1], Deleted = true },
                new { LineGuid = "c", Line = new { Description = "c", Quantity = 3 } }, new { LineId = 999999999, Line = new { Description = "x" } }, line("d", s.Item, 1));
            Assert.Equal(new[] { "La riga \"a\" è già in preparazione: non è stata modificata.", "La riga \"x\" è stata eliminata da un altro dispositivo." }, list<string>(reply, "Warnings"));
            Assert.Equal(new[] { "Articolo esaurito ordinato: d." }, list<string>(reply, "SoldOutWarnings"));
            // Each line is turned into its description followed by the raw JSON quantity. Line a
            // stays "a1", b is gone, c becomes "c3", and d is "d1".
            Assert.Equal(new[] { "a1", "c3", "d1" }, at(reply, "Order", "DocLinesModel").EnumerateArray().Select(l => text(l, "Description") + at(l, "Quantity")));
        }

        [Fact]
        public void SplitByLinesAndByAmountThenCloseOnTheHallRegister()
        {
            var s = scene();
            // Line a has quantity 2 and costs 20, line b costs 10, so the order totals 30.
            var ids = lineIds(sync(s, line("a", s.Item, 1, 2), line("b", s.Item, 1)));
            // A split by lines ("RIGHE") pays line a with 20 in cash, leaving 30 − 20 = 10.
            var byLines = post("SplitPaymentRequest", new { OrderId = s.Order, SplitType = "RIGHE", RowIds = ids.Take(1), PaymentCash = 20 });
            Assert.Equal((20.0, 10.0), (at(byLines, "RestaurantOrderPaymentModel", "Amount").GetDouble(), at(byLines, "Remaining").GetDouble()));
            // A line that is already paid cannot be paid again by lines.
            Assert.False(post("SplitPaymentRequest", new { OrderId = s.Order, SplitType = "RIGHE", RowIds = ids.Take(1), PaymentCash = 20 }).GetProperty("Result").GetBoolean());
            // A split by amount ("IMPORTO") pays the last 10 by POS, so nothing remains. Line b is
            // still listed as unpaid because the amount is not tied to lines.
            var byAmount = post("SplitPaymentRequest", new { OrderId = s.Order, SplitType = "IMPORTO", Amount = 10, PaymentPos = 10 });
            Assert.Equal(0.0, at(byAmount, "Remaining").GetDouble());
            Assert.Equal(ids.Skip(1), list<long>(byAmount, "UnpaidRowIds"));
            var payments = at(post("GetRestaurantOrderPaymentsRequest", new { Filter = new { OrderId = s.Order } }), "RestaurantOrderPaymentModels").EnumerateArray();
            Assert.Equal(new[] { 20.0, 10.0 }, payments.Select(p => at(p, "Amount").GetDouble()));
            // Closing with an additional discount of 1.5 gives 30 − 1.5 = 28.5 to pay, on the
            // hall's register.
            var closed = at(post("CloseRestaurantOrderRequest", new { OrderId = s.Order, AdditionalDiscount = 1.5 }), "Order");
            Assert.Equal((true, true, s.Register, 28.5), (at(closed, "Closed").GetBoolean(), at(closed, "Confirmed").GetBoolean(), at(closed, "CashBarrierId").GetInt64(), at(closed, "TotalToPaid").GetDouble()));
            // The line paid by lines keeps the ID of the payment that covered it.
            Assert.Equal(id(at(byLines, "RestaurantOrderPaymentModel")), at(closed, "DocLinesModel")[0].GetProperty("SplitPaymentId").GetInt64());
            // Once the order is closed, opening the table starts a new order.
            Assert.False(at(open(s.Table), "AlreadyOpen").GetBoolean());
        }

        [Fact]
        public void KitchenBoardShowsTheLinesOfTheDevicePrinter()
        {
            Scene s = scene(), other = scene();
            // Line b uses the other scene's item, whose category prints to the other scene's
            // printer.
            sync(s, line("a", s.Item, 1), line("b", other.Item, 1));
            // The kitchen device is bound to the first scene's printer, so its board must show
            // only line a for that order.
            var board = at(post("GetKitchenBoardRequest", new { }, "2", device("Kitchen", s.Printer)), "Orders").EnumerateArray();
            Assert.Equal(new[] { "a" }, at(board.Single(o => id(o) == s.Order), "DocLinesModel").EnumerateArray().Select(l => text(l, "Description")));
        }

        [Fact]
        public void RowStatusStampsLinesAndKeepsTheCourseOrder()
        {
            var s = scene();
            // The three lines go one per course, in courses 1, 2 and 3.
            var ids = lineIds(sync(s, line("a", s.Item, 1), line("b", s.Item, 2), line("c", s.Item, 3)));
            Instance(out IDbRestaurant restaurant);
            // Only the first two lines are marked as sent.
            restaurant.MarkDocumentLinesSent(ids.Take(2).ToArray(), DateTime.Now);
            var kitchen = device("Kitchen");
            JsonElement set(string status, params long[] rows) => post("SetRestaurantOrderRowsStatusRequest", new { OrderId = s.Order, RowIds = rows, Status = status }, "2", kitchen);
            // Course 1 is not ready yet, so neither row is updated, and only the course-2 wait
            // error is returned.
            var blocked = set("InPreparation", ids[1], ids[2]);
            Assert.Empty(list<long>(blocked, "UpdatedRowIds"));
            Assert.Equal(new[] { "La portata 2 attende che la portata 1 sia pronta." }, list<string>(blocked, "Errors"));
            // Course 1 is set to Ready.
            Assert.Equal(ids.Take(1), list<long>(set("Ready", ids[0]), "UpdatedRowIds"));
            // The flag is static and global. It is reset in finally so a failing assertion can't
            // leave it on for later tests. While it is on, course 2 waits for course 1 to be
            // served, not just ready.
            RestaurantServiceRules.WaiterConfirmsServed = true;
            try { Assert.Equal(new[] { "La portata 2 attende che la portata 1 sia servita." }, list<string>(set("InPreparation", ids[1]), "Errors")); }
            finally { RestaurantServiceRules.WaiterConfirmsServed = false; }
            // With the flag off, course 1 being ready is enough for course 2 to go into
            // preparation.
            Assert.Equal(new[] { ids[1] }, list<long>(set("InPreparation", ids[1]), "UpdatedRowIds"));
            set("Served", ids[0]);
            Instance(out IDbDocuments documents);
            // After Served, the first line must carry the sent, ready and served stamps together.
            Assert.True(documents.GetDocument(s.Order).DocLinesModel[0] is { KitchenStatus: RestaurantOrderRowStatus.Served, ReadyAt: not null, ServedAt: not null, SentAt: not null });
        }

        [Fact]
        public void TicketsGoToTheMenuCategoryPrinterAndFailuresStayPending()
        {
            // The scene's printer points at the local listener. The broken scene's printer points
            // at a port where nothing listens.
            var (address, ticket) = printer();
            Scene s = scene(address), broken = scene();
            // This item has no menu category, so its line has no printer.
            long loose = add("Item", new { ItemCode = unique("I"), Active = true });
            // Only 1 is left while line a orders 2, so the ticket must flag a as sold out.
            post("SetRestaurantSoldOutItemRequest", new { ItemId = s.Item, Quantity = 1 });
            // Line a carries a note and a removed ingredient. Line b goes to the unreachable
            // printer, and line c has no printer.
            var ids = lineIds(sync(s, new { LineGuid = "a", Line = new { ItemId = s.Item, Description = "a", Quantity = 2, CourseNumber = 1, Info = "ben cotta",
                Ingredients = new[] { new { IngredientDescription = "cipolla", Action = "Remove" } } } }, line("b", broken.Item, 2), line("c", loose, 1)));
            var sent = post("SendRestaurantOrderToKitchenRequest", new { OrderId = s.Order, CreatedBy = "Mario" });
            // Only line a prints. The line without a printer is pending first, then the line for
            // the unreachable printer, matching the order of the errors.
            Assert.Equal(ids.Take(1), list<long>(sent, "SentRowIds"));
            Assert.Equal(new[] { ids[2], ids[1] }, list<long>(sent, "PendingRowIds"));
            var errors = list<string>(sent, "Errors");
            Assert.Equal("Nessuna stampante configurata per \"c\".", errors[0]);
            Assert.StartsWith(broken.Name + ": stampante non raggiungibile su 127.0.0.1:", errors[1]);
            // The header repeats the scene name for both table and hall, because scene() gives
            // every record the same name.
            var text = ticket();
            foreach (var part in new[] { $"TAVOLO {s.Name} - SALA {s.Name}", "COPERTI 2 - OPERATORE Mario", "PORTATA 1", "2 x a  [ESAURITO]", "- cipolla", "NOTA: ben cotta" })
                Assert.Contains(part, text);
            // Empty RowIds reprints the rows already sent, which here is only line a.
            Assert.Equal(1, at(post("ReprintRestaurantOrderRequest", new { OrderId = s.Order, RowIds = new long[0] }), "ReprintedRows").GetInt32());
            Assert.Contains("*** RISTAMPA ***", ticket());
            var other = lineIds(sync(broken, line("e", broken.Item, 1)))[0];
            // The storno names the sent line a, the still-pending line b and a line of another
            // order.
            post("PrintRestaurantOrderRectificationRequest", new { OrderId = s.Order, RowIds = new[] { ids[0], ids[1], other }, RectificationType = "StornoRectification" });
            Assert.Contains("*** STORNO ***", ticket());
            Instance(out IDbDocuments documents);
            // Reads both orders so the check covers the other order's line too. Only line a may
            // end up Cancelled.
            var cancelled = documents.GetDocument(s.Order).DocLinesModel.Concat(documents.GetDocument(broken.Order).DocLinesModel).Where(l => l.KitchenStatus == RestaurantOrderRowStatus.Cancelled);
            Assert.Equal(new[] { ids[0] }, cancelled.Select(l => l.ID));
        }
    }
}

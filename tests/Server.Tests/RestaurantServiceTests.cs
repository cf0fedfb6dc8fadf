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

namespace Server.Tests;

[Collection("Server")]
public class RestaurantServiceTests
{
    private readonly Client _client;

    public RestaurantServiceTests(ServerFixture server) => _client = new Client(server);

    private record Scene(long Order, string Code, long Table, long Hall, long Register, long Item, long Printer, string Name, string Waiter);

    private JsonElement post(string request, object body, string deviceType = null, string hardwareId = null)
        => _client.Post(request, body, hardwareId == null ? null : new Dictionary<string, string> { ["X-Nerp-Device-Type"] = deviceType, ["X-Nerp-Device-Id"] = hardwareId }).Json;

    private static string unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 10);

    private static long id(JsonElement model) => model.GetProperty("ID").GetInt64();

    private long add(string entity, object record) => id(post($"AddOrUpdate{entity}Request", new Dictionary<string, object> { [entity + "Model"] = record }).GetProperty(entity + "Model"));

    private string device(string kind, long? printer = null)
    {
        var hardwareId = unique("hw");
        try
        {
            GlobalServerProperty.Instance().LicenseModel = new LicenseModel { MaxWaiterDevices = 100000, MaxKitchenDevices = 100000 };
            add($"Restaurant{kind}Device", new { HardwareId = hardwareId, Enabled = true, PrinterId = printer });
            return hardwareId;
        }
        finally
        {
            GlobalServerProperty.Instance().LicenseModel = null;
        }
    }

    /// <summary>
    /// The in-process kitchen printer: each call takes the next ticket sent to its address.
    /// </summary>
    private static (string Address, Func<string> Ticket) printer()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ("127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port, () =>
        {
            using var client = listener.AcceptTcpClient();
            return new StreamReader(client.GetStream()).ReadToEnd();
        });
    }

    private JsonElement open(long table) => post("OpenRestaurantTableOrderRequest", new { TableId = table, Covers = 2, CreatedBy = "Mario" });

    /// <summary>
    /// A menu category printing on its printer, an item of it, a hall with its register, a table and its open order.
    /// </summary>
    private Scene scene(string address = null)
    {
        var name = unique("S");
        long printer = add("RestaurantPrinter", new { Printer = name, Address = address ?? "127.0.0.1:" + ServerFixture.FreePort(), Enabled = true });
        long item = add("Item", new { ItemCode = name, Description = name, Active = true, MenuCategoryId = add("ItemsCategory", new { Description = name, CategoryType = "Menu", PrinterId = printer }) });
        long register = add("CashBarrier", new { Description = name, CashType = "Tradizionale" });
        long hall = add("RestaurantHall", new { Hall = name, Enabled = true, CashBarrierId = register });
        long table = add("RestaurantTable", new { HallId = hall, Table = name, Seats = 4, Enabled = true });
        var order = open(table).GetProperty("Order");
        return new Scene(id(order), order.GetProperty("DocumentCode").GetString(), table, hall, register, item, printer, name, device("Waiter"));
    }

    private static object line(string guid, long item, int course, double quantity = 1)
        => new { LineGuid = guid, Line = new { ItemId = item, Description = guid, Quantity = quantity, UnitPrice = 10, TotalLineVat = 10 * quantity, CourseNumber = course } };

    private JsonElement sync(Scene s, params object[] changes) => post("SyncRestaurantOrderLinesRequest", new { OrderId = s.Order, Changes = changes }, "1", s.Waiter);

    private static long[] lineIds(JsonElement reply) => reply.GetProperty("Order").GetProperty("DocLinesModel").EnumerateArray().Select(id).ToArray();

    private static string[] texts(JsonElement reply, string list) => reply.GetProperty(list).EnumerateArray().Select(e => e.GetString()).ToArray();

    private static long[] longs(JsonElement reply, string list) => reply.GetProperty(list).EnumerateArray().Select(e => e.GetInt64()).OrderBy(i => i).ToArray();

    [Fact]
    public void OpeningReusesTheOpenOrderOfTheTableAndSkipsNumbersOfStoredReceipts()
    {
        var s = scene();
        var again = open(s.Table);
        Assert.Equal((s.Order, true), (id(again.GetProperty("Order")), again.GetProperty("AlreadyOpen").GetBoolean()));
        DbManager.DbManager.Instance(out IDbDocuments documents);
        documents.AddOrUpdateDocument(new DocumentsModel(DocumentType.RECEIPT) { DocumentCode = (long.Parse(s.Code) + 1).ToString(), Closed = true }, false);
        Assert.Equal((long.Parse(s.Code) + 2).ToString(), scene().Code);
    }

    [Fact]
    public void OfflineOpenIsIdempotentOnTheClientGuidAndTakesABisTableWhenTheTableIsBusy()
    {
        var s = scene();
        JsonElement offline(object body) => post("OpenRestaurantTableOrderOfflineRequest", body, "1", s.Waiter);
        string g1 = unique("g"), fresh = unique("T");
        var bis = offline(new { ClientGuid = g1, TableId = s.Table, Covers = 3 });
        Assert.Equal((true, s.Name + " Bis"), (bis.GetProperty("BisUsed").GetBoolean(), bis.GetProperty("Table").GetProperty("Table").GetString()));
        var retry = offline(new { ClientGuid = g1, TableId = s.Table });
        Assert.Equal(id(bis.GetProperty("Order")), id(retry.GetProperty("Order")));
        Assert.Equal(s.Name + " Bis 2", offline(new { ClientGuid = unique("g"), TableId = s.Table }).GetProperty("Table").GetProperty("Table").GetString());
        var created = offline(new { ClientGuid = unique("g"), NewTable = new { HallId = s.Hall, Table = fresh, Seats = 2 } });
        Assert.Equal((false, fresh), (created.GetProperty("BisUsed").GetBoolean(), created.GetProperty("Table").GetProperty("Table").GetString()));
        Assert.Equal("ClientGuid mancante", offline(new { TableId = s.Table }).GetProperty("Error").GetString());
    }

    [Fact]
    public void SyncAppliesTheWaiterChangesAndWarnsOfConflictsAndSoldOutItems()
    {
        var s = scene();
        var ids = lineIds(sync(s, line("a", s.Item, 1), line("b", s.Item, 1), line("c", s.Item, 2)));
        DbManager.DbManager.Instance(out IDbRestaurant restaurant);
        restaurant.MarkDocumentLinesSent(ids.Take(1).ToArray(), DateTime.Now);
        restaurant.MarkDocumentLinesKitchenStatus(ids.Take(1).ToArray(), RestaurantOrderRowStatus.InPreparation);
        post("SetRestaurantSoldOutItemRequest", new { ItemId = s.Item, Quantity = 0 });

        var reply = sync(s, new { LineGuid = "a", Line = new { Description = "a", Quantity = 5 } }, new { LineId = ids[1], Deleted = true },
            new { LineGuid = "c", Line = new { Description = "c", Quantity = 3 } }, new { LineId = 999999999, Line = new { Description = "x" } }, line("d", s.Item, 1));
        Assert.Equal(new[] { "La riga \"a\" è già in preparazione: non è stata modificata.", "La riga \"x\" è stata eliminata da un altro dispositivo." }, texts(reply, "Warnings"));
        Assert.Equal(new[] { "Articolo esaurito ordinato: d." }, texts(reply, "SoldOutWarnings"));
        var lines = reply.GetProperty("Order").GetProperty("DocLinesModel").EnumerateArray().ToDictionary(l => l.GetProperty("Description").GetString(), l => l.GetProperty("Quantity").GetDouble());
        Assert.Equal(new Dictionary<string, double> { ["a"] = 1, ["c"] = 3, ["d"] = 1 }, lines);
    }

    [Fact]
    public void SplitByLinesAndByAmountThenCloseOnTheHallRegister()
    {
        var s = scene();
        var ids = lineIds(sync(s, line("a", s.Item, 1, 2), line("b", s.Item, 1)));
        var byLines = post("SplitPaymentRequest", new { OrderId = s.Order, SplitType = "RIGHE", RowIds = ids.Take(1), PaymentCash = 20 });
        Assert.Equal((20.0, 10.0), (byLines.GetProperty("RestaurantOrderPaymentModel").GetProperty("Amount").GetDouble(), byLines.GetProperty("Remaining").GetDouble()));
        var byAmount = post("SplitPaymentRequest", new { OrderId = s.Order, SplitType = "IMPORTO", Amount = 10, PaymentPos = 10 });
        Assert.Equal(0.0, byAmount.GetProperty("Remaining").GetDouble());
        Assert.Equal(ids.Skip(1), longs(byAmount, "UnpaidRowIds"));
        var payments = post("GetRestaurantOrderPaymentsRequest", new { Filter = new { OrderId = s.Order } }).GetProperty("RestaurantOrderPaymentModels");
        Assert.Equal(new[] { 20.0, 10.0 }, payments.EnumerateArray().Select(p => p.GetProperty("Amount").GetDouble()));

        var closed = post("CloseRestaurantOrderRequest", new { OrderId = s.Order, AdditionalDiscount = 1.5, CreatedBy = "Mario" }).GetProperty("Order");
        Assert.Equal((true, true, s.Register, 28.5), (closed.GetProperty("Closed").GetBoolean(), closed.GetProperty("Confirmed").GetBoolean(),
            closed.GetProperty("CashBarrierId").GetInt64(), closed.GetProperty("TotalToPaid").GetDouble()));
        Assert.Equal(id(byLines.GetProperty("RestaurantOrderPaymentModel")), closed.GetProperty("DocLinesModel")[0].GetProperty("SplitPaymentId").GetInt64());
        Assert.Equal(new[] { "La comanda è già chiusa." }, texts(sync(s, line("z", s.Item, 1)), "Warnings"));
        Assert.False(open(s.Table).GetProperty("AlreadyOpen").GetBoolean());
    }

    [Fact]
    public void TheKitchenBoardShowsADeviceTheOpenOrdersWithTheLinesOfItsPrinter()
    {
        Scene s = scene(), other = scene();
        sync(s, line("a", s.Item, 1), line("b", other.Item, 1));
        var board = post("GetKitchenBoardRequest", new { }, "2", device("Kitchen", s.Printer)).GetProperty("Orders").EnumerateArray().ToArray();
        var lines = board.Single(o => id(o) == s.Order).GetProperty("DocLinesModel").EnumerateArray();
        Assert.Equal(new[] { "a" }, lines.Select(l => l.GetProperty("Description").GetString()));
    }

    [Fact]
    public void RowStatusStampsTheLinesAndKeepsTheOrderOfTheCourses()
    {
        var s = scene();
        var ids = lineIds(sync(s, line("a", s.Item, 1), line("b", s.Item, 2), line("c", s.Item, 3)));
        DbManager.DbManager.Instance(out IDbRestaurant restaurant);
        restaurant.MarkDocumentLinesSent(ids.Take(2).ToArray(), DateTime.Now);
        var kitchen = device("Kitchen");
        JsonElement set(string status, params long[] rows) => post("SetRestaurantOrderRowsStatusRequest", new { OrderId = s.Order, RowIds = rows, Status = status }, "2", kitchen);

        var blocked = set("InPreparation", ids[1], ids[2]);
        Assert.Empty(longs(blocked, "UpdatedRowIds"));
        Assert.Equal(new[] { "La portata 2 attende che la portata 1 sia pronta." }, texts(blocked, "Errors"));
        Assert.Equal(ids.Take(1), longs(set("Ready", ids[0]), "UpdatedRowIds"));
        try
        {
            RestaurantServiceRules.WaiterConfirmsServed = true;
            Assert.Equal(new[] { "La portata 2 attende che la portata 1 sia servita." }, texts(set("InPreparation", ids[1]), "Errors"));
        }
        finally
        {
            RestaurantServiceRules.WaiterConfirmsServed = false;
        }
        Assert.Equal(new[] { ids[1] }, longs(set("InPreparation", ids[1]), "UpdatedRowIds"));
        set("Served", ids[0]);
        DbManager.DbManager.Instance(out IDbDocuments documents);
        var first = documents.GetDocument(s.Order).DocLinesModel[0];
        Assert.True(first.KitchenStatus == RestaurantOrderRowStatus.Served && first.ReadyAt != null && first.ServedAt != null && first.SentAt != null);
    }

    [Fact]
    public void TicketsGoToThePrinterOfTheMenuCategoryAndAFailingPrinterLeavesItsLinesPending()
    {
        var (address, ticket) = printer();
        Scene s = scene(address), broken = scene();
        long loose = add("Item", new { ItemCode = unique("I"), Description = "loose", Active = true });
        post("SetRestaurantSoldOutItemRequest", new { ItemId = s.Item, Quantity = 1 });
        var ids = lineIds(sync(s, new { LineGuid = "a", Line = new { ItemId = s.Item, Description = "a", Quantity = 2, CourseNumber = 1, Info = "ben cotta",
            Ingredients = new[] { new { IngredientDescription = "cipolla", Action = "Remove" } } } }, line("b", broken.Item, 2), line("c", loose, 1)));

        var sent = post("SendRestaurantOrderToKitchenRequest", new { OrderId = s.Order, CreatedBy = "Mario" });
        Assert.Equal(ids.Take(1), longs(sent, "SentRowIds"));
        Assert.Equal(ids.Skip(1), longs(sent, "PendingRowIds"));
        Assert.Equal(new[] { s.Name }, texts(sent, "PrintedOn"));
        var errors = texts(sent, "Errors");
        Assert.Equal("Nessuna stampante configurata per \"c\".", errors[0]);
        Assert.StartsWith(broken.Name + ": stampante non raggiungibile su 127.0.0.1:", errors[1]);
        var text = ticket();
        foreach (var part in new[] { $"TAVOLO {s.Name} - SALA {s.Name}", "COPERTI 2 - OPERATORE Mario", "PORTATA 1", "2 x a  [ESAURITO]", "    - cipolla", "    NOTA: ben cotta" })
            Assert.Contains(part, text);

        var reprint = post("ReprintRestaurantOrderRequest", new { OrderId = s.Order, RowIds = new long[0] });
        Assert.Equal(1, reprint.GetProperty("ReprintedRows").GetInt32());
        Assert.Contains("*** RISTAMPA ***", ticket());
        Assert.Equal(new[] { s.Name }, texts(post("PrintRestaurantOrderRectificationRequest", new { OrderId = s.Order, RowIds = ids.Take(1), RectificationType = "StornoRectification" }), "PrintedOn"));
        Assert.Contains("*** STORNO ***", ticket());
        Assert.Equal(new[] { "Nessuna riga da ristampare." }, texts(post("ReprintRestaurantOrderRequest", new { OrderId = s.Order, RowIds = new long[0] }), "Errors"));
    }
}

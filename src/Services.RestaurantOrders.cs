/*
 * ServiceStack handlers for a restaurant workflow: printer records, opening a table order, split
 * payments, closing an order and a kitchen board filtered by device printer. Each handler gets the
 * database interfaces it needs from DbManager.DbManager.Instance. On an exception it logs it with
 * code 1000 and returns it inside the response, so callers read errors from the response instead
 * of catching them. The online and offline open handlers take the same _offlineOpenLock, so their
 * read-then-insert steps run one at a time within this process. The offline open picks a table in
 * order: the indicated or preconfigured table, then a table created on the fly, then the first
 * free "bis" name.
 */
using Common.Enum;
using Common.Helper;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.Restaurant.Request;
using Common.Service.ServiceModel.Restaurant.Response;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Linq;
using MessageDictionary = StandardHelper.MessageDictionary;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        #region RestaurantPrinter

        /// <summary>
        /// Returns the printer stored under request.ID, passing the database result straight into
        /// the response.
        /// </summary>
        public GetRestaurantPrinterResponse Any(GetRestaurantPrinterRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurant _db);
                return new GetRestaurantPrinterResponse(_db.GetRestaurantPrinter(request.ID));
            }
            catch (Exception er)
            {
                Logger.Error(er, 1000);
                return new GetRestaurantPrinterResponse(er);
            }
        }

        /// <summary>
        /// Counts printers matching request.Filter; the filter goes to the database layer
        /// unchanged.
        /// </summary>
        public GetRestaurantPrintersCountResponse Any(GetRestaurantPrintersCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurant _db);
                return new GetRestaurantPrintersCountResponse(_db.GetRestaurantPrintersCount(request.Filter));
            }
            catch (Exception er)
            {
                Logger.Error(er, 1000);
                return new GetRestaurantPrintersCountResponse(er);
            }
        }

        /// <summary>
        /// Inserts or updates the printer in request.RestaurantPrinterModel and returns what the
        /// database layer gives back.
        /// </summary>
        public AddOrUpdateRestaurantPrinterResponse Any(AddOrUpdateRestaurantPrinterRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurant _db);
                return new AddOrUpdateRestaurantPrinterResponse(_db.AddOrUpdateRestaurantPrinter(request.RestaurantPrinterModel));
            }
            catch (Exception er)
            {
                Logger.Error(er, 1000);
                return new AddOrUpdateRestaurantPrinterResponse(er);
            }
        }

        /// <summary>
        /// Deletes all printers in request.RestaurantPrinterModels in a single call to the database
        /// layer.
        /// </summary>
        public DeleteRestaurantPrintersResponse Any(DeleteRestaurantPrintersRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurant _db);
                return new DeleteRestaurantPrintersResponse(_db.DeleteRestaurantPrinters(request.RestaurantPrinterModels));
            }
            catch (Exception er)
            {
                Logger.Error(er, 1000);
                return new DeleteRestaurantPrintersResponse(er);
            }
        }

        #endregion

        #region Uso Tavolo

        /// <summary>
        /// Reuses an unclosed receipt already on the table, or else creates one; the boolean in the
        /// response is true for a reused order and false for a new one.
        /// </summary>
        public OpenRestaurantTableOrderResponse Any(OpenRestaurantTableOrderRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbDocuments _docs);
                DbManager.DbManager.Instance(out IDbNumerations _num);

                // The check for an open order and the insert run as one step, under the same lock
                // as the offline open, so two requests cannot both open an order on the table.
                lock (_offlineOpenLock)
                {
                    var docFilter = new DocumentsFilter(true, DocumentType.RECEIPT, false, true) { TableId = request.TableId, Closed = false };
                    var existing = _docs.GetDocuments(docFilter);
                    if (existing != null && existing.Length > 0)
                    {
                        // If several unclosed receipts match, only the first returned by the query
                        // is used.
                        return new OpenRestaurantTableOrderResponse(existing[0], true);
                    }

                    // The order code comes from the RESTAURANT_ORDER numeration; a null CreatedBy
                    // becomes "System" and a blank ClientGuid is stored as null.
                    var doc = new DocumentsModel(DocumentType.RECEIPT)
                    {
                        TableId = request.TableId,
                        Covers = request.Covers,
                        DocumentCode = _num.TakeValue(NumerationType.RESTAURANT_ORDER, true).GetNumerationCode(),
                        UpdateBy = request.CreatedBy ?? "System",
                        ClientGuid = string.IsNullOrWhiteSpace(request.ClientGuid) ? null : request.ClientGuid,
                    };

                    // The saved document replaces the local one, so the response carries what the
                    // database layer returned.
                    doc = _docs.AddOrUpdateDocument(doc, false);
                    return new OpenRestaurantTableOrderResponse(doc, false);
                }
            }
            catch (Exception er)
            {
                Logger.Error(er, 1000);
                return new OpenRestaurantTableOrderResponse(er);
            }
        }

        /// <summary>
        /// Apre la comanda con fallback offline (CLIENT_CASH_BARRIER): nome tavolo richiesto ma
        /// preferibilmente un tavolo libero preconfigurato nella stessa sala; altrimenti crea al volo;
        /// se il tavolo è occupato ma condivide il servizio, copertura additiva via "tavolo bis".
        /// Idempotente su ClientGuid (riuso ordine gemello).
        /// </summary>
        public OpenRestaurantTableOrderOfflineResponse Any(OpenRestaurantTableOrderOfflineRequest request)
        {
            // Unlike the online open, this path requires a ClientGuid, because a repeated request
            // is recognised by it.
            try
            {
                if (string.IsNullOrWhiteSpace(request.ClientGuid))
                    return new OpenRestaurantTableOrderOfflineResponse("ClientGuid mancante");
                // The caller must name an existing table (TableId) or describe a new one
                // (NewTable); from here on, NewTable is only read when TableId is null.
                if (request.TableId == null && request.NewTable == null)
                    return new OpenRestaurantTableOrderOfflineResponse(MessageDictionary._LR_Message.LR_Message.TableNameRequired);

                DbManager.DbManager.Instance(out IDbDocuments _docs);
                DbManager.DbManager.Instance(out IDbNumerations _num);
                DbManager.DbManager.Instance(out IDbRestaurant _db);
                // A null, empty or whitespace CreatedBy all become "System"; the online open only
                // replaces null.
                string user = string.IsNullOrWhiteSpace(request.CreatedBy) ? "System" : request.CreatedBy;
                // One timestamp is taken before the lock and used for every table created in this
                // request.
                DateTime now = DateTime.Now;

                lock (_offlineOpenLock)
                {
                    // A TableId pointing to no stored table is reported as a creation failure, not
                    // as a missing name.
                    RestaurantTableModel indicated = request.TableId == null ? null : _db.GetRestaurantTable(request.TableId.Value);
                    if (request.TableId != null && indicated == null)
                        return new OpenRestaurantTableOrderOfflineResponse(MessageDictionary._LR_Message.LR_Message.TableCreationFailed);
                    // The name comes from the stored table when one is indicated, otherwise from
                    // NewTable, and is trimmed; a null name becomes empty and is rejected below.
                    string requestedName = ((indicated != null ? indicated.Table : request.NewTable.Table) ?? string.Empty).Trim();
                    if (requestedName.Length == 0)
                        return new OpenRestaurantTableOrderOfflineResponse(MessageDictionary._LR_Message.LR_Message.TableNameRequired);

                    // Idempotenza su ClientGuid
                    var twin = _docs.GetDocuments(new DocumentsFilter(true, DocumentType.RECEIPT, false, true) { ClientGuid = request.ClientGuid });
                    // A receipt already saved under this ClientGuid is returned without creating
                    // anything. The bis flag is true when its table name differs from the
                    // requested one, e.g. requested "5" but the earlier call landed on "5" plus
                    // the bis suffix. A twin without a table, or whose table no longer exists,
                    // does not stop a new order.
                    if (twin != null && twin.Length > 0 && twin[0].TableId != null)
                    {
                        var twinTable = _db.GetRestaurantTable(twin[0].TableId.Value);
                        if (twinTable != null)
                            return new OpenRestaurantTableOrderOfflineResponse(twin[0], twinTable,
                                !sameTableName(twinTable.Table, requestedName), requestedName);
                    }

                    // The hall is found by ID in the full hall list; an unknown hall ends the
                    // request as a creation failure.
                    long hallId = indicated != null ? indicated.HallId : request.NewTable.HallId;
                    var hall = (_db.GetRestaurantHalls(new RestaurantHallsFilter("", null, false, true)) ?? new RestaurantHallModel[0])
                        .FirstOrDefault(h => h.ID == hallId);
                    if (hall == null)
                        return new OpenRestaurantTableOrderOfflineResponse(MessageDictionary._LR_Message.LR_Message.TableCreationFailed);

                    // This snapshot of the hall's tables feeds both the name match and the bis
                    // name search; a null result is treated as an empty hall.
                    var hallTables = _db.GetRestaurantTables(new RestaurantTablesFilter("", null, false, true) { HallId = hall.ID })
                        ?? new RestaurantTableModel[0];

                    // selected stays null whenever the wanted table is busy or unusable, which
                    // sends the request to the bis search.
                    RestaurantTableModel selected = null;
                    if (indicated != null)
                    {
                        // For an indicated table only an open order is checked; its Enabled and
                        // MergedIntoTableId are not looked at here.
                        if (!hasOpenOrder(_docs, indicated.ID))
                            selected = indicated;
                    }
                    else
                    {
                        // Names are matched trimmed and case-insensitively, so " tavolo 3" finds
                        // "Tavolo 3". No match means the table is created with the seats and
                        // OnlyForThisService given in NewTable.
                        var preconfigured = hallTables.FirstOrDefault(t => sameTableName(t.Table, requestedName));
                        if (preconfigured == null)
                        {
                            selected = createOnTheFlyTable(_db, hall, hallTables, requestedName,
                                request.NewTable.Seats, request.NewTable.OnlyForThisService, user, now);
                            if (selected == null)
                                return new OpenRestaurantTableOrderOfflineResponse(MessageDictionary._LR_Message.LR_Message.TableCreationFailed);
                        }
                        else if (preconfigured.Enabled && preconfigured.MergedIntoTableId == null
                                 && !hasOpenOrder(_docs, preconfigured.ID))
                        {
                            // A preconfigured table is used only if it is enabled, not merged into
                            // another table and has no open order.
                            selected = preconfigured;
                        }
                    }

                    // bisUsed is returned to the client so it can tell the order went to a
                    // different table than the name it asked for.
                    bool bisUsed = selected == null;
                    if (bisUsed)
                    {
                        // The bis table takes the seat count of the indicated table, or of
                        // NewTable when none was indicated.
                        int seats = indicated != null ? indicated.Seats : request.NewTable.Seats;
                        selected = bisTable(_db, _docs, hall, hallTables, requestedName, seats, user, now);
                        if (selected == null)
                            return new OpenRestaurantTableOrderOfflineResponse(MessageDictionary._LR_Message.LR_Message.TableCreationFailed);
                    }

                    // The order is stored with the request's ClientGuid, which lets a repeated
                    // call find it through the twin lookup above.
                    var doc = new DocumentsModel(DocumentType.RECEIPT)
                    {
                        TableId = selected.ID,
                        Covers = request.Covers,
                        DocumentCode = _num.TakeValue(NumerationType.RESTAURANT_ORDER, true).GetNumerationCode(),
                        UpdateBy = user,
                        ClientGuid = request.ClientGuid,
                    };
                    doc = _docs.AddOrUpdateDocument(doc, false);
                    // A null result from the save is reported as a creation failure; the order
                    // code has already been taken from the numeration at this point.
                    if (doc == null)
                        return new OpenRestaurantTableOrderOfflineResponse(MessageDictionary._LR_Message.LR_Message.TableCreationFailed);

                    // The table is read again so the response shows its stored state; if the read
                    // returns null, the model already in hand is used.
                    var chosen = _db.GetRestaurantTable(selected.ID) ?? selected;
                    return new OpenRestaurantTableOrderOfflineResponse(doc, chosen, bisUsed, requestedName);
                }
            }
            catch (Exception er)
            {
                Logger.Error(er, 1000);
                return new OpenRestaurantTableOrderOfflineResponse(er);
            }
        }

        /// <summary>
        /// Treats null as empty, trims both sides and compares ignoring case under the current
        /// culture.
        /// </summary>
        private static bool sameTableName(string a, string b)
        {
            return string.Equals((a ?? string.Empty).Trim(), (b ?? string.Empty).Trim(), StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// True when the table has at least one receipt not marked as closed.
        /// </summary>
        private static bool hasOpenOrder(IDbDocuments _docs, long tableId)
        {
            var existing = _docs.GetDocuments(new DocumentsFilter(false, DocumentType.RECEIPT, false, true) { TableId = tableId, Closed = false });
            return existing != null && existing.Length > 0;
        }

        /// <summary>
        /// Scala "X Bis", "X Bis 2"... fino a MaxBisTables: riusa il primo tavolo libero oppure crea al volo
        /// il primo nome non ancora presente nella sala; null se sono tutti occupati.
        /// </summary>
        private RestaurantTableModel bisTable(IDbRestaurant _db, IDbDocuments _docs, RestaurantHallModel hall,
            RestaurantTableModel[] hallTables, string requestedName, int seats, string user, DateTime now)
        {
            for (int i = 1; i <= MaxBisTables; i++)
            {
                // The first candidate is the name plus BisSuffix, then the name, BisSuffix and a
                // counter from 2 up to MaxBisTables. A missing name is created as a table only
                // for this service. An existing one is reused only if it is enabled, not merged
                // and has no open order. If all candidates are taken, the result is null.
                string name = i == 1 ? requestedName + " " + BisSuffix : $"{requestedName} {BisSuffix} {i}";
                // The lookup uses the hall snapshot from the caller, so tables created after it
                // was read are not seen here.
                var existing = hallTables.FirstOrDefault(t => sameTableName(t.Table, name));
                if (existing == null)
                    return createOnTheFlyTable(_db, hall, hallTables, name, seats, true, user, now);
                if (existing.Enabled && existing.MergedIntoTableId == null && !hasOpenOrder(_docs, existing.ID))
                    return existing;
            }
            return null;
        }

        #endregion

        #region Conto / Pagamenti

        /// <summary>
        /// Records one partial payment for an order and returns it with the amount still due and
        /// the IDs of the lines not yet paid.
        /// </summary>
        public SplitPaymentResponse Any(SplitPaymentRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbDocuments _docs);
                DbManager.DbManager.Instance(out IDbRestaurant _db);

                var order = _docs.GetDocument(request.OrderId, true);
                // A missing order is returned as an exception inside the response, not as a
                // dictionary message.
                if (order == null) return new SplitPaymentResponse(new Exception("Comanda non trovata."));

                // RIGHE charges the chosen rows of the order that no earlier split paid, at price
                // with ingredients times quantity, e.g. 2 x 3.50 + 1 x 4.00 = 11.00; when none is
                // left to pay, nothing is recorded. Other split types take the client amount, or 0
                // when it is absent.
                var rows = request.SplitType == SplitType.RIGHE
                    ? order.DocLinesModel.Where(l => request.RowIds.Contains(l.ID) && !l.SplitPaymentId.HasValue).ToArray()
                    : null;
                // If rows were requested but all of them are already paid or not in the order, the
                // call stops here before any payment is stored.
                if (rows != null && rows.Length == 0 && request.RowIds.Length > 0)
                    return new SplitPaymentResponse(new Exception("Nessuna riga da pagare."));
                double amount = rows != null
                    ? rows.Sum(l => l.PriceWithIngredients() * l.Quantity)
                    : request.Amount ?? 0;

                // The tender fields are copied from the request as sent; UpdateBy is not defaulted
                // here, unlike in the open and close handlers.
                var payment = new RestaurantOrderPaymentModel
                {
                    OrderId = request.OrderId,
                    Amount = amount,
                    SplitType = request.SplitType,
                    PaymentCash = request.PaymentCash,
                    PaymentPos = request.PaymentPos,
                    PaymentTicket = request.PaymentTicket,
                    PaymentCoupon = request.PaymentCoupon,
                    PaymentFidelity = request.PaymentFidelity,
                    PaymentBankCheck = request.PaymentBankCheck,
                    Credits = request.Credits,
                    CashChange = request.CashChange,
                    TicketNo = request.TicketNo,
                    UpdateBy = request.CreatedBy,
                    UpdateDate = DateTime.Now,
                };
                // The stored payment is kept because its ID is needed to mark the paid lines.
                payment = _db.AddRestaurantOrderPayment(payment);

                if (request.SplitType == SplitType.RIGHE && request.RowIds != null && request.RowIds.Length > 0)
                {
                    // Lines are marked with the new payment ID, so later RIGHE splits skip them;
                    // only the filtered rows are marked, not every requested ID.
                    _db.MarkDocumentLinesSplitPayment(rows.Select(l => l.ID).ToArray(), payment.ID);
                }

                // The sum includes the payment just stored, since it is read back after the
                // insert.
                double totalPaid = _db.GetRestaurantOrderPayments(new RestaurantOrderPaymentsFilter(request.OrderId))
                    .Sum(p => p.Amount);
                // The base is TotalToPaid when set, else Total; e.g. 30.00 due after payments of
                // 11.00 and 10.00 gives 9.00. An overpayment gives a negative value.
                double remaining = Math.Round((order.TotalToPaid ?? order.Total) - totalPaid, 2);

                // The lines were read before the marking above, so this split's rows are removed
                // explicitly; for other split types the list is every line without a payment.
                long[] unpaidIds = order.DocLinesModel.Where(l => !l.SplitPaymentId.HasValue).Select(l => l.ID).ToArray();
                if (request.SplitType == SplitType.RIGHE)
                    unpaidIds = unpaidIds.Except(request.RowIds).ToArray();

                return new SplitPaymentResponse(payment, remaining, unpaidIds);
            }
            catch (Exception er)
            {
                Logger.Error(er, 1000);
                return new SplitPaymentResponse(er);
            }
        }

        #endregion

        #region Chiusura

        /// <summary>
        /// Closes an order on the cash barrier resolved for it; an order that is already closed is
        /// returned unchanged.
        /// </summary>
        public CloseRestaurantOrderResponse Any(CloseRestaurantOrderRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurant _db);
                DbManager.DbManager.Instance(out IDbDocuments _docs);
                var order = _docs.GetDocument(request.OrderId, true);
                if (order == null)
                    return new CloseRestaurantOrderResponse(MessageDictionary._LR_Message.LR_Message.OrderNotFound);
                if (order.Closed)
                    return new CloseRestaurantOrderResponse(order); // idempotente: già chiusa

                // Without a barrier the order cannot be closed, and the caller is told the
                // restaurant barrier is not configured.
                long? barrierId = resolveOrderCashBarrier(_db, order);
                if (barrierId == null)
                    return new CloseRestaurantOrderResponse(MessageDictionary._LR_Message.LR_Message.RestaurantCashBarrierNotConfigured);

                // A null result from the close is reported with the same barrier message, whatever
                // the database layer's reason was.
                var closed = _db.CloseRestaurantOrder(request.OrderId, barrierId.Value,
                    request.AdditionalDiscount, request.CreatedBy ?? "System");
                if (closed == null)
                    return new CloseRestaurantOrderResponse(MessageDictionary._LR_Message.LR_Message.RestaurantCashBarrierNotConfigured);
                return new CloseRestaurantOrderResponse(closed);
            }
            catch (Exception er)
            {
                Logger.Error(er, 1000);
                return new CloseRestaurantOrderResponse(er);
            }
        }

        /// <summary>
        /// Cassa/barriera di chiusura d'una comanda: priorità alla sala del tavolo (tavoli sala
        /// con barriera); i take-away non hanno sala → barriera delle righe (decisa dal totem che
        /// le ha emesse); senza nessuna delle due, la barriera dei totem abilitati se è una sola.
        /// </summary>
        private long? resolveOrderCashBarrier(IDbRestaurant db, DocumentsModel order)
        {
            // An order on a table uses only its hall's barrier. A missing table or a hall without
            // a barrier returns null without trying the lines or the totems.
            if (order.TableId != null)
            {
                var t = db.GetRestaurantTable(order.TableId.Value);
                if (t == null) return null;
                var h = db.GetRestaurantHall(t.HallId);
                return h?.CashBarrierId;
            }

            // The first line barrier above zero wins; with no such line, FirstOrDefault on long
            // gives 0, which falls through.
            long fromLine = (order.DocLinesModel ?? new List<DocumentLinesModel>())
                .Select(l => l.CashBarrierId).FirstOrDefault(id => id > 0);
            if (fromLine > 0) return fromLine;

            DbManager.DbManager.Instance(out IDbRestaurantDevices _devices);
            var devices = _devices.GetRestaurantTotemDevices(new RestaurantTotemDevicesFilter("", null, false, true) { Enabled = true })
                ?? Array.Empty<RestaurantTotemDeviceModel>();
            // Only an unambiguous result is used: enabled totems on barriers 3, 3 and 7 give {3,
            // 7}, so null is returned; none at all also gives null.
            long[] barriers = devices
                .Where(w => w.CashBarrierId != null)
                .Select(w => w.CashBarrierId.Value)
                .Distinct().ToArray();
            return barriers.Length == 1 ? barriers[0] : null;
        }

        #endregion

        #region Pagamenti split per ordine

        /// <summary>
        /// Returns the stored split payments matching request.Filter, e.g. all payments for one
        /// order.
        /// </summary>
        public GetRestaurantOrderPaymentsResponse Any(GetRestaurantOrderPaymentsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurant _db);
                return new GetRestaurantOrderPaymentsResponse(_db.GetRestaurantOrderPayments(request.Filter));
            }
            catch (Exception er)
            {
                Logger.Error(er, 1000);
                return new GetRestaurantOrderPaymentsResponse(er);
            }
        }

        #endregion

        #region Kitchen Board

        public GetKitchenBoardResponse Any(GetKitchenBoardRequest request)
        {
            try
            {
                // The calling kitchen device is identified from the HTTP request; an unrecognised
                // caller gets an error instead of the board.
                var device = RestaurantDeviceGate.DeviceOf<Common.Model.RestaurantKitchenDeviceModel>(Request);
                if (device == null)
                    return new GetKitchenBoardResponse(new Exception("Dispositivo non riconosciuto"));
                DbManager.DbManager.Instance(out IDbDocuments _dbDocuments);
                // Every unclosed receipt with its lines is loaded; filtering by printer happens in
                // memory below.
                var orders = _dbDocuments.GetDocuments(new DocumentsFilter(
                    includeLines: true, docType: DocumentType.RECEIPT, includeDeleted: false, all: true
                )
                {
                    Closed = false,
                }) ?? Array.Empty<DocumentsModel>();

                // Stampante del device: senza stampante il device
                // non possiede alcuna produzione e riceve tutte le comande aperte.
                DbManager.DbManager.Instance(out IDbRestaurantDevices _devices);
                // The device is read again from the database so a changed PrinterId applies at
                // once; if that read returns null, the device from the gate is used.
                var printerId = (_devices.GetRestaurantKitchenDevice(device.ID) ?? device).PrinterId;
                if (printerId == null)
                    return new GetKitchenBoardResponse(orders);

                // Ownership per riga: la stampante risolta dalla categoria menu della riga
                // deve coincidere con quella del device.
                DbManager.DbManager.Instance(out IDbItems _dbItems);
                DbManager.DbManager.Instance(out IDbItemsCategories _dbCategories);
                // Menu categories are loaded once and indexed, so each line's printer is resolved
                // without another category query.
                var categoriesById = flattenCategories(_dbCategories.GetItemsCategories(new ItemsCategoriesFilter(
                    CategoryType.Menu) { All = true }) ?? Array.Empty<ItemsCategoryModel>());

                var mine = new List<DocumentsModel>();
                foreach (var order in orders)
                {
                    // A line belongs to this device only when the printer resolved from its menu
                    // category equals the device's printer.
                    var lines = (order.DocLinesModel ?? new List<DocumentLinesModel>())
                        .Where(l => resolvePrinter(categoriesById,
                                        resolveMenuCategory(_dbItems, categoriesById, l),
                                        out _) == printerId.Value)
                        .ToList();
                    if (lines.Count == 0) continue;
                    // The order returned carries only this device's lines; orders with none of
                    // them were skipped above.
                    order.DocLinesModel = lines;
                    mine.Add(order);
                }
                return new GetKitchenBoardResponse(mine.ToArray());
            }
            catch (Exception er)
            {
                Logger.Error(er, 1000);
                return new GetKitchenBoardResponse(er);
            }
        }

        #endregion
    }
}

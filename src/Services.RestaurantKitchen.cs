/*
 * Handles kitchen actions on a restaurant order document: changing the kitchen status of chosen
 * rows, sending unsent rows to kitchen printers, printing rectification tickets, and reprinting
 * rows already sent. Each handler loads the order with its lines and filters the rows it acts on.
 * The printing handlers then resolve each row's menu category and printer through the flattened
 * menu category tree and the enabled printers, and group rows so that each printer gets one
 * ticket. Database updates run after printing, so rows on a printer that failed can be left out.
 * Unexpected exceptions are logged and returned inside the response rather than thrown.
 */
using Common;
using Common.Enum;
using Common.MessageDictionary;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.Restaurant.Request;
using Common.Restaurant;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;
using Common.Service.ServiceModel.Restaurant.Response;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        /// <summary>
        /// Sets request.Status on the given rows, but only on rows that were sent to the kitchen
        /// (KitchenStatus set) and are not Cancelled; ids matching no such row are ignored. Moving
        /// a row to InPreparation is refused while an earlier course is still pending, as decided
        /// by firstCourseNotReadyBefore. Each refusal adds one message to Errors, and all remaining
        /// rows are updated in a single database call.
        /// </summary>
        public SetRestaurantOrderRowsStatusResponse Any(SetRestaurantOrderRowsStatusRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurant db);
                DbManager.DbManager.Instance(out IDbDocuments dbDocuments);

                var response = new SetRestaurantOrderRowsStatusResponse();
                // A null or empty RowIds returns an empty response before the document is loaded.
                if (request.RowIds == null || request.RowIds.Length == 0) return response;

                var document = dbDocuments.GetDocument(request.OrderId, true);
                if (document == null)
                    return new SetRestaurantOrderRowsStatusResponse(new Exception("Order not found"), 0);

                var lines = (document.DocLinesModel ?? new List<DocumentLinesModel>())
                    .Where(l => request.RowIds.Contains(l.ID) && l.KitchenStatus.HasValue
                                && l.KitchenStatus.Value != RestaurantOrderRowStatus.Cancelled)
                    .ToArray();

                var errors = new List<string>();
                var updatedIds = new List<long>();
                foreach (var line in lines)
                {
                    if (request.Status == RestaurantOrderRowStatus.InPreparation)
                    {
                        // Example: for a course 2 row, where a course 1 row is still
                        // InPreparation, this returns 1, so the course 2 row is skipped and the
                        // message quotes 2 and 1.
                        var blockingCourse = firstCourseNotReadyBefore(document.DocLinesModel, line.CourseNumber);
                        if (blockingCourse != null)
                        {
                            // The wording follows WaiterConfirmsServed, the same rule that decides
                            // in firstCourseNotReadyBefore whether Ready rows of an earlier course
                            // still block.
                            string message = string.Format(Common.Enum.RestaurantServiceRules.WaiterConfirmsServed
                                    ? StandardHelper.MessageDictionary._LR_Message.LR_Message.KitchenCourseBlocked
                                    : StandardHelper.MessageDictionary._LR_Message.LR_Message.KitchenCourseNotReady,
                                line.CourseNumber, blockingCourse.Value);
                            // Several rows of one course blocked by the same earlier course format
                            // to identical text, so the message is kept once.
                            if (!errors.Contains(message)) errors.Add(message);
                            continue;
                        }
                    }
                    // Rows reach this point either because the target status is not InPreparation
                    // or because no earlier course blocks them.
                    updatedIds.Add(line.ID);
                }

                // Distinct keeps the id list unique even if the document holds two lines with the
                // same ID.
                var toUpdate = updatedIds.Distinct().ToArray();
                // When every row was blocked or filtered out, the database is not called, and the
                // response carries an empty UpdatedRowIds plus any block messages.
                if (toUpdate.Length > 0)
                    db.MarkDocumentLinesKitchenStatus(toUpdate, request.Status);
                response.UpdatedRowIds = toUpdate;
                response.Errors = errors.ToArray();
                return response;
            }
            catch (Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new SetRestaurantOrderRowsStatusResponse(ex, 0);
            }
        }

        /// <summary>
        /// Sends the order's unsent rows (those with no KitchenStatus) to the kitchen, leaving out
        /// the hall's cover charge line. When the category of a row resolves to noPrinter, the row
        /// is marked sent without printing. Rows with no usable printer are reported and returned
        /// in PendingRowIds. The remaining rows are printed as one ticket per printer. Rows on a
        /// printer that fails also stay pending, and every other row is marked sent with the
        /// current local time.
        /// </summary>
        public SendRestaurantOrderToKitchenResponse Any(SendRestaurantOrderToKitchenRequest request)
        {
            // Filled by KitchenTicketPrinter.Send through ref with the failure text that goes into
            // Errors.
            string message = null;
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurant db);
                DbManager.DbManager.Instance(out IDbDocuments dbDocuments);
                DbManager.DbManager.Instance(out IDbItems dbItems);
                DbManager.DbManager.Instance(out IDbItemsCategories dbCategories);

                var document = dbDocuments.GetDocument(request.OrderId, true);
                if (document == null)
                    return new SendRestaurantOrderToKitchenResponse(new Exception("Order not found"), 0);

                // Table and hall are optional. An order without TableId has no hall, so
                // isCoverLine filters nothing, and the ticket falls back to document.TableCode.
                var table = document.TableId != null ? db.GetRestaurantTable(document.TableId.Value) : null;
                var hall = table != null ? db.GetRestaurantHall(table.HallId) : null;
                var lines = (document.DocLinesModel ?? new List<DocumentLinesModel>())
                    .Where(l => !l.KitchenStatus.HasValue && !isCoverLine(l, hall))
                    .ToArray();
                var response = new SendRestaurantOrderToKitchenResponse();
                // With nothing unsent, the handler returns before loading categories, printers or
                // oversold data.
                if (lines.Length == 0) return response;

                // All menu categories are loaded as a tree and flattened by ID, so nested
                // categories can be looked up directly when each row is routed.
                var roots = dbCategories.GetItemsCategories(new ItemsCategoriesFilter(Common.Enum.CategoryType.Menu) { All = true }) ?? Array.Empty<ItemsCategoryModel>();
                var categories = flattenCategories(roots);
                // Only enabled printers are keyed. A row routed to a disabled or unknown printer
                // id therefore fails the ContainsKey check below.
                var printers = (db.GetRestaurantPrinters(new RestaurantPrintersFilter() { Enabled = true }) ?? Array.Empty<RestaurantPrinterModel>())
                    .ToDictionary(p => p.ID);
                HashSet<long> overSold;
                // A failure here is logged and treated as an empty set, so the order still reaches
                // the kitchen, just without oversold data on the tickets.
                try { overSold = overSoldLineIds(); }
                catch (Exception ex) { Common.Helper.Logger.Error(ex); overSold = new HashSet<long>(); }
                var errors = new List<string>();
                var sentNames = new List<string>();
                var sentIds = new List<long>();
                var failedIds = new List<long>();
                var groups = new Dictionary<long, List<DocumentLinesModel>>();
                var noticeLines = new List<DocumentLinesModel>();

                foreach (var line in lines)
                {
                    var category = resolveMenuCategory(dbItems, categories, line);
                    var printerId = resolvePrinter(categories, category, out bool noPrinter);
                    // These rows are not printed, but their ids are added to the sent ids after
                    // printing, so they are not picked up again as unsent.
                    if (noPrinter)
                    {
                        noticeLines.Add(line);
                        continue;
                    }

                    // A null printer id, or one that is not among the enabled printers, is an
                    // error for that row: it is not marked sent and is listed in PendingRowIds.
                    if (printerId == null || !printers.ContainsKey(printerId.Value))
                    {
                        errors.Add(string.Format(StandardHelper.MessageDictionary._LR_Message.LR_Message.KitchenPrinterNotConfigured, line.Description));
                        failedIds.Add(line.ID);
                        continue;
                    }

                    // Rows are grouped by printer id so that each printer receives a single ticket
                    // with all of its rows.
                    if (!groups.ContainsKey(printerId.Value)) groups[printerId.Value] = new List<DocumentLinesModel>();
                    groups[printerId.Value].Add(line);
                }

                foreach (var group in groups)
                {
                    var printer = printers[group.Key];
                    // Covers defaults to 0 when the document has none.
                    var ticket = new KitchenTicket { TableName = table?.Table ?? document.TableCode, HallName = hall?.Hall, Covers = document.Covers ?? 0, Operator = request.CreatedBy, Lines = toTicketLines(group.Value, overSold) };
                    // On success the printer name goes to PrintedOn and its rows are queued for
                    // marking as sent. On failure the error is recorded as "printer: message" and
                    // the rows are kept pending, not marked as sent.
                    if (KitchenTicketPrinter.Send(printer, ticket, ref message))
                    {
                        sentNames.Add(printer.Printer);
                        sentIds.AddRange(group.Value.Select(l => l.ID));
                    }
                    else
                    {
                        errors.Add($"{printer.Printer}: {message}");
                        failedIds.AddRange(group.Value.Select(l => l.ID));
                    }
                }

                // Rows resolved as noPrinter count as sent even though no ticket carried them.
                sentIds.AddRange(noticeLines.Select(l => l.ID));
                // One update covers both printed rows and noPrinter rows, and it runs only after
                // every printer has been tried.
                if (sentIds.Count > 0)
                    db.MarkDocumentLinesSent(sentIds.ToArray(), DateTime.Now);

                response.SentRowIds = sentIds.ToArray();
                response.PrintedOn = sentNames.ToArray();
                response.Errors = errors.ToArray();
                response.PendingRowIds = failedIds.ToArray();
                return response;
            }
            catch (Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new SendRestaurantOrderToKitchenResponse(ex, 0);
            }
        }

        /// <summary>
        /// Prints a rectification ticket for the listed rows, carrying a notice that names the
        /// rectification type, on the printer each row routes to. This handler does not filter on
        /// KitchenStatus or cover lines, so any row of the order listed in RowIds is included. Rows
        /// with no usable printer are skipped without an error message.
        /// </summary>
        public PrintRestaurantOrderRectificationResponse Any(PrintRestaurantOrderRectificationRequest request)
        {
            string message = null;
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurant db);
                DbManager.DbManager.Instance(out IDbDocuments dbDocuments);
                DbManager.DbManager.Instance(out IDbItems dbItems);
                DbManager.DbManager.Instance(out IDbItemsCategories dbCategories);

                var response = new PrintRestaurantOrderRectificationResponse();
                // An empty RowIds returns before the document is loaded.
                if (request.RowIds.Length == 0) return response;

                var document = dbDocuments.GetDocument(request.OrderId, true);
                if (document == null)
                    return new PrintRestaurantOrderRectificationResponse(new Exception("Order not found"), 0);

                var lines = (document.DocLinesModel ?? new List<DocumentLinesModel>())
                    .Where(l => request.RowIds.Contains(l.ID))
                    .ToArray();
                // Ids that match no line of this order give an empty response.
                if (lines.Length == 0) return response;

                var roots = dbCategories.GetItemsCategories(new ItemsCategoriesFilter(Common.Enum.CategoryType.Menu) { All = true }) ?? Array.Empty<ItemsCategoryModel>();
                var categories = flattenCategories(roots);
                var printers = (db.GetRestaurantPrinters(new RestaurantPrintersFilter() { Enabled = true }) ?? Array.Empty<RestaurantPrinterModel>())
                    .ToDictionary(p => p.ID);

                var table = document.TableId != null ? db.GetRestaurantTable(document.TableId.Value) : null;
                var hall = table != null ? db.GetRestaurantHall(table.HallId) : null;
                var groups = new Dictionary<long, List<DocumentLinesModel>>();
                foreach (var line in lines)
                {
                    var category = resolveMenuCategory(dbItems, categories, line);
                    var printerId = resolvePrinter(categories, category, out bool noPrinter);
                    // Unlike the send handler, noPrinter rows and rows with an unknown printer are
                    // simply left out, with no error and no pending list.
                    if (!noPrinter && printerId != null && printers.ContainsKey(printerId.Value))
                    {
                        if (!groups.ContainsKey(printerId.Value)) groups[printerId.Value] = new List<DocumentLinesModel>();
                        groups[printerId.Value].Add(line);
                    }
                }

                var sentNames = new List<string>();
                var errors = new List<string>();
                var failedIds = new List<long>();
                // The notice is looked up in the message dictionary by the enum value's name under
                // "KitchenRectificationType" and printed in upper case. A null lookup leaves the
                // ticket without a notice.
                var noticeText = MessageDictonaryManager.Instance().GetNameFromEnumValue("KitchenRectificationType", request.RectificationType.ToString());
                foreach (var group in groups)
                {
                    var printer = printers[group.Key];
                    var ticket = new KitchenTicket
                    {
                        TableName   = table?.Table ?? document.TableCode,
                        HallName    = hall?.Hall,
                        Covers      = document.Covers ?? 0,
                        Operator    = request.CreatedBy,
                        Notice      = noticeText?.ToUpperInvariant(),
                        Lines       = toTicketLines(group.Value, null)
                    };
                    // A failure only records the error and collects the rows' ids, which the
                    // cancellation below uses.
                    if (KitchenTicketPrinter.Send(printer, ticket, ref message))
                        sentNames.Add(printer.Printer);
                    else
                    {
                        errors.Add($"{printer.Printer}: {message}");
                        failedIds.AddRange(group.Value.Select(l => l.ID));
                    }
                }

                // This runs after printing and cancels the requested lines of this order, except
                // those whose printer failed.
                if (request.RectificationType == KitchenRectificationType.StornoRectification)
                    db.MarkDocumentLinesKitchenStatus(lines.Select(l => l.ID).Except(failedIds).ToArray(), RestaurantOrderRowStatus.Cancelled);

                // This response reports printers and errors only, with no row id lists.
                response.PrintedOn = sentNames.ToArray();
                response.Errors = errors.ToArray();
                return response;
            }
            catch (Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new PrintRestaurantOrderRectificationResponse(ex, 0);
            }
        }

        /// <summary>
        /// Reprints rows already sent to the kitchen and not Cancelled, with the reprint notice on
        /// each ticket. An empty RowIds means every such row of the order. No database state is
        /// changed, so a reprint can be repeated.
        /// </summary>
        public ReprintRestaurantOrderResponse Any(ReprintRestaurantOrderRequest request)
        {
            string message = null;
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurant db);
                DbManager.DbManager.Instance(out IDbDocuments dbDocuments);
                DbManager.DbManager.Instance(out IDbItems dbItems);
                DbManager.DbManager.Instance(out IDbItemsCategories dbCategories);

                var response = new ReprintRestaurantOrderResponse();
                var document = dbDocuments.GetDocument(request.OrderId, true);
                if (document == null)
                    return new ReprintRestaurantOrderResponse(new Exception("Order not found"), 0);

                var table = document.TableId != null ? db.GetRestaurantTable(document.TableId.Value) : null;
                var hall = table != null ? db.GetRestaurantHall(table.HallId) : null;
                var lines = (document.DocLinesModel ?? new List<DocumentLinesModel>())
                    .Where(l => request.RowIds.Length == 0 || request.RowIds.Contains(l.ID))
                    .Where(l => l.KitchenStatus.HasValue && l.KitchenStatus.Value != RestaurantOrderRowStatus.Cancelled)
                    .Where(l => !isCoverLine(l, hall))   // never reprint the cover charge
                    .ToArray();
                // When no row qualifies, the handler returns a single explanatory message in
                // Errors instead of an empty success.
                if (lines.Length == 0)
                {
                    response.Errors = new[] { StandardHelper.MessageDictionary._LR_Message.LR_Message.KitchenNothingToReprint };
                    return response;
                }

                var roots = dbCategories.GetItemsCategories(new ItemsCategoriesFilter(Common.Enum.CategoryType.Menu) { All = true }) ?? Array.Empty<ItemsCategoryModel>();
                var categories = flattenCategories(roots);
                var printers = (db.GetRestaurantPrinters(new RestaurantPrintersFilter() { Enabled = true }) ?? Array.Empty<RestaurantPrinterModel>())
                    .ToDictionary(p => p.ID);
                var groups = new Dictionary<long, List<DocumentLinesModel>>();
                foreach (var line in lines)
                {
                    var category = resolveMenuCategory(dbItems, categories, line);
                    var printerId = resolvePrinter(categories, category, out bool noPrinter);
                    // Rows without a usable printer are neither reported nor counted in
                    // ReprintedRows.
                    if (!noPrinter && printerId != null && printers.ContainsKey(printerId.Value))
                    {
                        if (!groups.ContainsKey(printerId.Value)) groups[printerId.Value] = new List<DocumentLinesModel>();
                        groups[printerId.Value].Add(line);
                    }
                }

                var sentNames = new List<string>();
                var errors = new List<string>();
                // Counts only rows on printers that accepted the ticket.
                int reprinted = 0;
                foreach (var group in groups)
                {
                    var printer = printers[group.Key];
                    var ticket = new KitchenTicket
                    {
                        TableName = table?.Table ?? document.TableCode,
                        HallName = hall?.Hall,
                        Covers = document.Covers ?? 0,
                        Operator = request.CreatedBy,
                        Notice = StandardHelper.MessageDictionary._LR_Message.LR_Message.KitchenReprintNotice,
                        Lines = toTicketLines(group.Value, null)
                    };
                    if (KitchenTicketPrinter.Send(printer, ticket, ref message))
                    {
                        sentNames.Add(printer.Printer);
                        // Example: 3 rows on printer A succeed and 2 rows on printer B fail,
                        // giving ReprintedRows 3, PrintedOn [A] and one error for B.
                        reprinted += group.Value.Count;
                    }
                    else
                    {
                        errors.Add($"{printer.Printer}: {message}");
                    }
                }

                response.PrintedOn = sentNames.ToArray();
                response.Errors = errors.ToArray();
                response.ReprintedRows = reprinted;
                return response;
            }
            catch (Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new ReprintRestaurantOrderResponse(ex, 0);
            }
        }

        /// <summary>
        /// Returns the lowest course number below course that still has an unfinished row, or null
        /// if there is none. A row is unfinished when it was sent to the kitchen and is neither
        /// Cancelled nor Served. Ready also counts as unfinished when WaiterConfirmsServed is set.
        /// Rows without a course never block, and a null course returns null. Example: asking about
        /// course 3, with a Served course 1 row and a Ready course 2 row, gives null if the rule is
        /// off and 2 if it is on.
        /// </summary>
        static int? firstCourseNotReadyBefore(List<DocumentLinesModel> lines, int? course)
        {
            if (course == null) return null;
            return lines
                           .Where(l => l.CourseNumber != null && l.CourseNumber.Value < course.Value
                               && l.KitchenStatus != null
                               && l.KitchenStatus.Value != RestaurantOrderRowStatus.Cancelled
                               && (Common.Enum.RestaurantServiceRules.WaiterConfirmsServed
                                   || l.KitchenStatus.Value != RestaurantOrderRowStatus.Ready)
                               && l.KitchenStatus.Value != RestaurantOrderRowStatus.Served)
                           .OrderBy(l => l.CourseNumber.Value)
                           .Select(l => (int?)l.CourseNumber.Value)
                           .FirstOrDefault();
        }

        /// <summary>
        /// True only when the line's item is the hall's configured cover item. With no hall, or no
        /// cover item set, no line counts as a cover line.
        /// </summary>
        static bool isCoverLine(DocumentLinesModel line, RestaurantHallModel hall)
            => hall != null && hall.CoverItemId != null && line.ItemId == hall.CoverItemId.Value;

        /// <summary>
        /// Walks the category tree depth first and indexes every node by ID, including nested
        /// SubCategories, treating a null child array as empty. The indexer assignment means a
        /// repeated ID keeps the last node visited instead of throwing.
        /// </summary>
        Dictionary<long, ItemsCategoryModel> flattenCategories(ItemsCategoryModel[] nodes)
        {
            var res = new Dictionary<long, ItemsCategoryModel>();
            void walk(ItemsCategoryModel[] current)
            {
                foreach (var c in current ?? Array.Empty<ItemsCategoryModel>())
                {
                    res[c.ID] = c;
                    walk(c.SubCategories);
                }
            }
            walk(nodes);
            return res;
        }
    }
}

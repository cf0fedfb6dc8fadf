/*
 * Stores documents and their lines with EF Core, validates them, and posts confirmed ones to the
 * item, item value and fidelity point ledgers and to warehouse stock. Every save goes through
 * AddOrUpdateDocument: ConfirmedDocument, LoadDocLine and ConvertIntoInvoice build a model and
 * pass it there. A document that goes from unconfirmed to confirmed is posted, and RevertDocuments
 * takes that posting back. Reads are shaped by where and lines, and toModel copies the writable
 * properties through _columns. Lines copied by refLine carry a RefDocId, and post skips them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using Common.Enum;
using Common.Enums;
using Common.Helper;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel;
using Common.Service.ServiceModel.Documents;
using DbManager.DbOperatons;
using DbManager.DbOperatons.Model;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    public class DbDocuments : IDbDocuments
    {
        /// <summary>
        /// Read once. Document is passed where DocumentsModel is expected, so the same list copies
        /// in both directions.
        /// </summary>
        private static readonly PropertyInfo[] _columns = typeof(DocumentsModel).GetProperties()
            .Where(p => p.CanWrite && p.Name != nameof(DocumentsModel.DocLinesModel)).ToArray();

        public DocumentsModel[] GetDocuments(DocumentsFilter filter)
        {
            // Lines are loaded only when asked for; otherwise toModel leaves DocLinesModel as a
            // new DocumentsModel has it.
            var withLines = filter?.IncludeLines == true;
            return EntityStore.List<Document>(q => lines(where(q, filter), withLines), filter).Select(d => toModel(d, withLines)).ToArray();
        }

        public DocumentsModel GetDocument(long id, bool withLines = true)
        {
            // No where filter here, so deleted documents are found too.
            var stored = EntityStore.List<Document>(q => lines(q.Where(d => d.ID == id), withLines)).FirstOrDefault();
            return stored == null ? null : toModel(stored, withLines);
        }

        public int GetCount(DocumentsFilter filter) => EntityStore.Count<Document>(q => where(q, filter));

        /// <summary>
        /// Lines no longer in the list are removed; the total is the sum of the lines. A document
        /// from the cashier is final (confirmed). A document that becomes confirmed is posted.
        /// </summary>
        public DocumentsModel AddOrUpdateDocument(DocumentsModel model, bool fromCashier)
        {
            using (var db = new DatabaseEntities(false))
            {
                // ID 0 means a new document; an ID that is not stored throws before anything
                // changes.
                var stored = model.ID == 0 ? new Document()
                    : db.Documents.Include(d => d.DocumentLines).FirstOrDefault(d => d.ID == model.ID) ?? throw new ArgumentException("Documento non trovato.");
                // Read before copy, because copy overwrites Confirmed with the model's value.
                var wasConfirmed = stored.Confirmed;
                copy(model, stored);
                var lines = model.DocLinesModel ?? new List<DocumentLinesModel>();
                // The lines whose ID is not in the incoming list are removed. ToList takes a
                // snapshot first, so the collection is not changed while it is being enumerated.
                foreach (var old in stored.DocumentLines.Where(o => !lines.Any(l => l.ID == o.ID)).ToList())
                    db.Remove(old);
                foreach (var line in lines)
                {
                    // An ID that is not among this document's lines is treated as a new line, and
                    // its ID is reset to 0.
                    var old = line.ID == 0 ? null : stored.DocumentLines.FirstOrDefault(o => o.ID == line.ID);
                    line.DocumentId = stored.ID;
                    if (old != null)
                        db.Entry(old).CurrentValues.SetValues(line);
                    else
                    {
                        line.ID = 0;
                        stored.DocumentLines.Add(line);
                    }
                }
                // The stored total is always recomputed from the lines and rounded to cents; any
                // Total on the model is replaced.
                stored.Total = Math.Round(lines.Sum(l => l.TotalLineVat), 2);
                // A missing date becomes the moment of saving.
                if (stored.DocumentDate == default)
                    stored.DocumentDate = DateTime.Now;
                if (fromCashier)
                    stored.Confirmed = true;
                if (stored.ID == 0)
                    db.Documents.Add(stored);
                db.SaveChanges();
                // Posting runs after the save, so the document and line IDs exist for the ledger
                // rows. It runs only on the change to confirmed, so saving an already confirmed
                // document again does not post twice.
                if (stored.Confirmed && !wasConfirmed)
                    post(db, stored);
                // Reread through GetDocument, so the result shows the stored lines in ID order.
                return GetDocument(stored.ID, true);
            }
        }

        /// <summary>
        /// The rules a document meets before it is stored or confirmed; the first one broken is the error.
        /// </summary>
        public ResponseBase ValidationDocument(DocumentsModel model)
        {
            var error = firstError(model);
            return error == null ? new ResponseBase() : new ResponseBase(error);
        }

        private string firstError(DocumentsModel model)
        {
            var lines = model?.DocLinesModel ?? new List<DocumentLinesModel>();
            var supplier = model != null && isSupplierDocument(model.DocumentType);
            // The checks run in this order and the first one that fails is returned. Receipts need
            // neither a customer nor a supplier. Line numbers start at 1, so a zero quantity on
            // the third line gives "Riga 3: quantità mancante.". The last check reads the stored
            // document to refuse changes to one that is confirmed.
            return model == null ? "Documento mancante."
                : string.IsNullOrWhiteSpace(model.DocumentCode) ? "Numero del documento mancante."
                : supplier && model.SupplierId == null ? "Fornitore mancante."
                : !supplier && model.DocumentType != DocumentType.RECEIPT && model.CustomerId == null ? "Cliente mancante."
                : lines.Count == 0 ? "Documento senza righe."
                : lines.Select((l, i) => l.ItemId == null && string.IsNullOrWhiteSpace(l.Description) ? $"Riga {i + 1}: articolo o descrizione mancante."
                    : l.Quantity == 0 ? $"Riga {i + 1}: quantità mancante." : null).FirstOrDefault(e => e != null)
                ?? (model.ID != 0 && GetDocument(model.ID, false)?.Confirmed == true ? "Documento già confermato: annullarne la conferma per modificarlo." : null);
        }

        /// <summary>
        /// Marks the documents deleted: they stay for IncludeDeleted.
        /// </summary>
        public bool DeleteDocuments(long[] ids)
        {
            // ExecuteUpdate runs straight in the database, without loading the rows.
            using (var db = new DatabaseEntities(false))
                db.Documents.Where(d => ids.Contains(d.ID)).ExecuteUpdate(s => s.SetProperty(d => d.Deleted, true));
            return true;
        }

        /// <summary>
        /// Takes back what the confirmation posted: the stock moves back and the entries go; costs stay.
        /// </summary>
        public bool RevertDocuments(long[] ids, string user)
        {
            var now = DateTime.Now;
            using (var db = new DatabaseEntities(false))
            {
                // Only entries that have a warehouse moved stock, so only they are reversed, by
                // their negated quantity. This runs before the deletes below remove them.
                foreach (var entry in db.ItemLeadgerEntries.Where(e => ids.Contains(e.DocumentId ?? 0) && e.WarehouseId != null).ToList())
                    moveStock(db, entry.ItemId, entry.WarehouseId.Value, -entry.Quantity);
                // ExecuteDelete runs immediately and needs no SaveChanges.
                db.ItemLeadgerEntries.Where(e => ids.Contains(e.DocumentId ?? 0)).ExecuteDelete();
                db.ItemValueLeadgerEntries.Where(e => ids.Contains(e.DocumentId ?? 0)).ExecuteDelete();
                db.PointFidelityLeadgerEntries.Where(e => ids.Contains(e.DocumentId ?? 0)).ExecuteDelete();
                // Confirmed returns to false, so a later confirmation posts the document again.
                db.Documents.Where(d => ids.Contains(d.ID)).ExecuteUpdate(s => s
                    .SetProperty(d => d.Confirmed, false).SetProperty(d => d.UpdateBy, user).SetProperty(d => d.UpdateDate, now));
            }
            return true;
        }

        /// <summary>
        /// A confirmed sale then goes to the CeDi when asked.
        /// </summary>
        public DocumentsModel ConfirmedDocument(DocumentsModel model, bool sendToCedi)
        {
            // If the stored document was not confirmed, the save sees the change and posts it; if
            // it already was, nothing is posted again.
            model.Confirmed = true;
            var saved = AddOrUpdateDocument(model, false);
            // Supplier documents are never sent.
            if (sendToCedi && !isSupplierDocument(saved.DocumentType))
                SendSell(saved, false);
            return saved;
        }

        public int GetLinesCount(DocumentLinesFilter filter) => EntityStore.Count<DocumentLinesModel>(q => where(q, filter));

        public DocumentLinesModel[] GetDocumentLines(DocumentLinesFilter filter)
            => EntityStore.List<DocumentLinesModel>(q => where(q, filter), filter);

        /// <summary>
        /// Adds the buffered lines (import type 4) of the supplier's document documentNo of that date
        /// to the document docId, and takes them out of the buffer. The item is found by code or barcode.
        /// </summary>
        public DocumentLinesModel[] LoadDocLine(long docId, long suppId, string documentNo, DateTime date)
        {
            using (var db = new DatabaseEntities(false))
            {
                // The date check runs in memory after AsEnumerable; a buffered row with no date
                // counts as dated on the requested day.
                var rows = db.ImportsBuffer.Where(w => w.ImportType == 4 && w.DocumentNumber == documentNo && w.SupplierId == suppId).AsEnumerable()
                    .Where(w => (w.DocumentDate ?? date).Date == date.Date).ToList();
                if (rows.Count == 0)
                    throw new ArgumentException("Nessuna riga da caricare per il documento " + documentNo + ".");
                var document = GetDocument(docId, true) ?? throw new ArgumentException("Documento non trovato.");
                var codes = rows.Select(r => r.ItemCode).ToList();
                // The buffer codes are looked up both as item codes and as barcodes; a code that
                // matches neither leaves the line without an item.
                var items = db.Items.Where(i => codes.Contains(i.ItemCode)).Select(i => new { Code = i.ItemCode, i.ID })
                    .Concat(db.Barcodes.Where(b => codes.Contains(b.Barcode)).Select(b => new { Code = b.Barcode, ID = b.ItemId })).ToList();
                // Line totals are computed from quantity, price and VAT rate. For example, 3 ×
                // 2.50 at 22% gives 7.50 without VAT and 9.15 with it.
                var added = rows.Select(r => new DocumentLinesModel
                {
                    ItemId = items.FirstOrDefault(i => i.Code == r.ItemCode)?.ID, Description = r.Description, Quantity = r.Quantity, UnitPrice = r.UnitPrice,
                    VatRate = r.VatRate, TotalLineNoVat = Math.Round(r.Quantity * r.UnitPrice, 2), TotalLineVat = Math.Round(r.Quantity * r.UnitPrice * (1 + r.VatRate / 100), 2)
                }).ToList();
                document.DocLinesModel.AddRange(added);
                // The document is saved through the common path, which also recomputes its total.
                AddOrUpdateDocument(document, false);
                // The buffer rows are removed only after the document has been saved, so a failed
                // save leaves them in place.
                db.ImportsBuffer.RemoveRange(rows);
                db.SaveChanges();
                return added.ToArray();
            }
        }

        public GetSellCashTicketResponse GetSellCashTicket(long documentTicketId)
        {
            var ticket = GetDocument(documentTicketId, true);
            // A missing document or one that is not a receipt throws.
            return ticket?.DocumentType == DocumentType.RECEIPT ? new GetSellCashTicketResponse(ticket) : throw new ArgumentException("Scontrino non trovato.");
        }

        /// <summary>
        /// The lines of a ticket, for a customer document that refers to it. The register code is
        /// its number (ID). For a credit note the lines reverse the ticket (quantities and totals negated).
        /// </summary>
        public DocumentLinesModel[] GetCustDocLineFromTicket(DateTime date, string cashCode, int ticketNo, string user, bool notaCredito)
        {
            // A code that is not a number leaves cashId at 0, and the register filter still
            // applies with that value.
            long.TryParse(cashCode, out var cashId);
            // DateFrom and DateTo on the same date cover that whole day through where; the ticket
            // is then picked by TicketNo.
            var ticket = GetDocuments(new DocumentsFilter { DocType = DocumentType.RECEIPT, CashBarrierId = cashId, DateFrom = date, DateTo = date, IncludeLines = true })
                .FirstOrDefault(d => d.TicketNo == ticketNo) ?? throw new ArgumentException("Scontrino non trovato.");
            var sign = notaCredito ? -1 : 1;
            return ticket.DocLinesModel.Select(l => refLine(l, ticket.ID, sign)).ToArray();
        }

        /// <summary>
        /// A document can be deleted while it is not confirmed and no document refers to it.
        /// </summary>
        public bool CanDeleteDocument(long docId)
        {
            // False for a confirmed or missing document, and for one referenced by a line of any
            // document that is not deleted.
            using (var db = new DatabaseEntities(true))
                return db.Documents.Any(d => d.ID == docId && !d.Confirmed)
                    && !db.Documents.Any(d => !d.Deleted && d.DocumentLines.Any(l => l.RefDocId == docId));
        }

        public DocumentsModel[] GetTicketsFromCashDatetime(DateTime date, long cashId, long? customerId)
            => GetDocuments(new DocumentsFilter { DocType = DocumentType.RECEIPT, CashBarrierId = cashId, CustomerId = customerId, DateFrom = date, DateTo = date, IncludeLines = true });

        /// <summary>
        /// Quantity and total of the lines between the two days, by item, day or register.
        /// </summary>
        public StatisticModel[] GetStatistics(StatisticType statisticType, DateTime fromDate, DateTime toDate, StatisticsFilter filter)
        {
            // Receipts are used unless the filter names another document type.
            var docs = GetDocuments(new DocumentsFilter { DocType = filter?.DocType ?? DocumentType.RECEIPT, CashBarrierId = filter?.CashBarrierId, DateFrom = fromDate, DateTo = toDate, IncludeLines = true });
            // Items are grouped by item ID, or by description when a line has no item; days by
            // yyyy-MM-dd; registers by ID, with documents that have no register grouped under a
            // null key. Keys sort as strings, so "10" comes before "9".
            return docs.SelectMany(d => d.DocLinesModel.Select(l => (d, l)))
                .GroupBy(x => statisticType == StatisticType.Items ? x.l.ItemId?.ToString() ?? x.l.Description
                    : statisticType == StatisticType.Days ? x.d.DocumentDate.ToString("yyyy-MM-dd") : x.d.CashBarrierId?.ToString())
                .Select(g => new StatisticModel
                {
                    Key = g.Key,
                    Description = statisticType == StatisticType.Items ? g.First().l.Description : g.Key,
                    Quantity = g.Sum(x => x.l.Quantity),
                    Total = Math.Round(g.Sum(x => x.l.TotalLineVat), 2)
                }).OrderBy(s => s.Key).ToArray();
        }

        public GetSummarySuppInvoiceResponse GetSummarySuppInvoice(DocumentsFilter filter)
            => summary<GetSummarySuppInvoiceResponse>(DocumentType.SUPPLIER_INVOICE, filter);

        public GetSummarySuppPackingSlipResponse GetSummarySuppPackingSlip(DocumentsFilter filter)
            => summary<GetSummarySuppPackingSlipResponse>(DocumentType.SUPPLIER_PACKING_SLIP, filter);

        public GetSummaryCustInvoiceResponse GetSummaryCustInvoice(DocumentsFilter filter)
            => summary<GetSummaryCustInvoiceResponse>(DocumentType.CUSTOMER_INVOICE, filter);

        public GetSummaryCustPackingSlipResponse GetSummaryCustPackingSlip(DocumentsFilter filter)
            => summary<GetSummaryCustPackingSlipResponse>(DocumentType.CUSTOMER_PACKING_SLIP, filter);

        public GetSummarySellCashBarrierResponse GetSummarySellCashBarrier(DocumentsFilter filter)
            => summary<GetSummarySellCashBarrierResponse>(DocumentType.RECEIPT, filter);

        public GetDocumentMainDocumentOfResponse GetDocumentMainDocumentOf(long slaveDocId, bool withLines)
        {
            var main = EntityStore.List<Document>(q => lines(q.Where(d => !d.Deleted && d.DocumentLines.Any(l => l.RefDocId == slaveDocId)), withLines)).FirstOrDefault();
            return new GetDocumentMainDocumentOfResponse(main == null ? null : toModel(main, withLines));
        }

        /// <summary>
        /// The documents become one new document of the destination type, numbered after the last
        /// one of that type, with their lines referring to them.
        /// </summary>
        public ConvertIntoInvoiceResponse ConvertIntoInvoice(long[] documentIds, DocumentType destination)
        {
            // A missing ID throws before anything is saved.
            var docs = (documentIds ?? Array.Empty<long>()).Select(id => GetDocument(id, true) ?? throw new ArgumentException("Documento non trovato: " + id)).ToList();
            if (docs.Count == 0)
                throw new ArgumentException("Nessun documento da convertire.");
            // Every document must have the same supplier and customer pair.
            if (docs.Select(d => (d.SupplierId, d.CustomerId)).Distinct().Count() > 1)
                throw new ArgumentException("I documenti devono essere dello stesso cliente o fornitore.");
            var invoice = new DocumentsModel(destination)
            {
                DocumentCode = (EntityStore.Count<Document>(q => q.Where(d => d.DocumentType == destination)) + 1).ToString(),
                DocumentDate = DateTime.Now, SupplierId = docs[0].SupplierId, CustomerId = docs[0].CustomerId
            };
            // The copied lines refer to their source document, so post does not move their stock
            // again.
            invoice.DocLinesModel.AddRange(docs.SelectMany(d => d.DocLinesModel.Select(l => refLine(l, d.ID, 1))));
            return new ConvertIntoInvoiceResponse(AddOrUpdateDocument(invoice, false));
        }

        /// <summary>
        /// Posts the sale as JSON to the CeDi. Unless throwOnError, a failure is only logged and
        /// nothing is sent without an address.
        /// </summary>
        public void SendSell(DocumentsModel document, bool throwOnError)
        {
            // The configuration is read outside the try, so a failure there is thrown whatever
            // throwOnError says.
            var url = new DbServerConfig().GetServerConfig().CediUrl;
            try
            {
                // When throwOnError is false, this exception is caught below and, because there is
                // no address, not logged.
                if (string.IsNullOrWhiteSpace(url))
                    throw new InvalidOperationException("Indirizzo del CeDi non configurato.");
                using var http = new HttpClient();
                // The request is sent synchronously with the document serialized as JSON.
                using var reply = http.Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(JsonSerializer.Serialize(document), Encoding.UTF8, "application/json") });
                if (!reply.IsSuccessStatusCode)
                    throw new InvalidOperationException("Il CeDi non ha accettato la vendita: " + (int)reply.StatusCode);
            }
            catch (Exception ex) when (!throwOnError)
            {
                if (!string.IsNullOrWhiteSpace(url))
                    Logger.Error(ex);
            }
        }

        private T summary<T>(DocumentType type, DocumentsFilter filter) where T : DocumentsSummaryResponse, new()
        {
            // When the caller passes a filter, that object itself gets the type, the lines and All
            // set on it.
            filter ??= new DocumentsFilter();
            (filter.DocType, filter.IncludeLines, filter.All) = (type, true, true);
            var docs = GetDocuments(filter);
            // The taxable amount comes from the lines and the total from the stored document
            // totals; VAT is the difference, for example 122.00 − 100.00 = 22.00.
            var taxable = Math.Round(docs.Sum(d => d.DocLinesModel.Sum(l => l.TotalLineNoVat)), 2);
            var total = Math.Round(docs.Sum(d => d.Total), 2);
            return new T { Count = docs.Length, Taxable = taxable, Vat = Math.Round(total - taxable, 2), Total = total };
        }

        /// <summary>
        /// Each line with an item and no RefDocId (that one was posted with its own document) goes in the item and
        /// item value ledgers and moves the stock of the warehouse: the register's, else the configured default.
        /// A supplier document sets the costs; a customer's sale loads a point per whole euro, a credit note takes them back.
        /// </summary>
        private static void post(DatabaseEntities db, Document document)
        {
            var type = document.DocumentType;
            // Supplier documents and customer credit notes add stock (+1); every other type
            // removes it (−1).
            var sign = isSupplierDocument(type) || type == DocumentType.CUSTOMER_CREDIT_NOTE ? 1 : -1;
            // The register's warehouse when it has one, otherwise the configured default, which
            // may be null.
            var warehouseId = (document.CashBarrierId == null ? null : db.CashBarrier.Find(document.CashBarrierId.Value)?.WarehouseId)
                ?? new DbServerConfig().GetServerConfig().DefaultWarehouseId;
            var description = type + " " + document.DocumentCode;
            foreach (var line in document.DocumentLines.Where(l => l.ItemId != null && l.RefDocId == null).OrderBy(l => l.ID))
            {
                // For example, a receipt line of quantity 2 is posted as −2.
                var (itemId, quantity) = (line.ItemId.Value, sign * line.Quantity);
                db.ItemLeadgerEntries.Add(new ItemLeadgerEntryModel { DocumentId = document.ID, Date = document.DocumentDate, Description = description,
                    ItemId = itemId, WarehouseId = warehouseId, Quantity = quantity });
                // The value follows the sign of the quantity, so sales post negative values.
                db.ItemValueLeadgerEntries.Add(new ItemValueLeadgerEntryModel { DocumentId = document.ID, Date = document.DocumentDate, Description = description,
                    ItemId = itemId, WarehouseId = warehouseId, Quantity = quantity, Value = Math.Round(quantity * line.UnitPrice, 2) });
                // With no warehouse, the ledger rows are still written but stock and costs are not
                // touched.
                if (warehouseId == null)
                    continue;
                // The stock before the move covers every row of the item in the warehouse,
                // variants included.
                var before = moveStock(db, itemId, warehouseId.Value, quantity);
                if (isSupplierDocument(type))
                    setCost(db, itemId, warehouseId.Value, before, quantity, (decimal)line.UnitPrice);
                // Saved for each line, because setCost looks rows up in the database and a later
                // line of the same item would not find an unsaved new cost row.
                db.SaveChanges();
            }
            // Points are the whole euros of the total, for example 23.80 gives 23; a credit note
            // gives the negative.
            var points = Math.Floor(Math.Abs(document.Total)) * (type == DocumentType.CUSTOMER_CREDIT_NOTE ? -1 : 1);
            // Only receipts, customer invoices and credit notes that have a customer earn points,
            // and zero points adds no row.
            if (document.CustomerId != null && points != 0 && (type == DocumentType.RECEIPT || type == DocumentType.CUSTOMER_INVOICE || type == DocumentType.CUSTOMER_CREDIT_NOTE))
                db.PointFidelityLeadgerEntries.Add(new PointFidelityLeadgerEntryModel { DocumentId = document.ID, Date = document.DocumentDate, Description = description,
                    CustomerId = document.CustomerId.Value, Points = points });
            db.SaveChanges();
        }

        /// <summary>
        /// Moves the item's stock in the warehouse; returns the stock before the move.
        /// </summary>
        private static decimal moveStock(DatabaseEntities db, long itemId, long warehouseId, double quantity)
        {
            // An item's stock may be split across variant rows: all of them make up the stock
            // before, and the move goes to the row without a variant, created when missing.
            var rows = db.ItemsStock.Where(s => s.ItemId == itemId && s.WarehouseId == warehouseId).ToList();
            var before = rows.Sum(s => s.Quantity);
            var row = rows.FirstOrDefault(s => s.ItemVariantId == null) ?? db.ItemsStock.Add(new ItemStockModel { ItemId = itemId, WarehouseId = warehouseId }).Entity;
            row.Quantity += (decimal)quantity;
            // Saved at once, so the next lookup of this item and warehouse finds the row.
            db.SaveChanges();
            return before;
        }

        /// <summary>
        /// Last cost = the unit price; the average is weighted by the stock before the load (the price when there was none).
        /// </summary>
        private static void setCost(DatabaseEntities db, long itemId, long warehouseId, decimal before, double quantity, decimal price)
        {
            var cost = db.ItemsCost.FirstOrDefault(c => c.ItemId == itemId && c.WarehouseId == warehouseId)
                ?? db.ItemsCost.Add(new ItemCostModel { ItemId = itemId, WarehouseId = warehouseId }).Entity;
            // For example, 10 in stock at an average of 2.00 plus a load of 5 at 3.20 gives (20 +
            // 16) / 15 = 2.40. With no positive stock before, or a new total of zero, the average
            // becomes the price.
            cost.AvgCost = before > 0 && before + (decimal)quantity != 0 ? Math.Round((before * cost.AvgCost + (decimal)quantity * price) / (before + (decimal)quantity), 4) : price;
            cost.LastCost = price;
        }

        private static bool isSupplierDocument(DocumentType type)
            => type == DocumentType.SUPPLIER_INVOICE || type == DocumentType.SUPPLIER_PACKING_SLIP;

        private static DocumentLinesModel refLine(DocumentLinesModel line, long refDocId, int sign)
        {
            // The line is copied through a JSON round trip, so the source line stays unchanged.
            // The copy loses its ID, DocumentId and LineGuid so it is saved as a new line, and it
            // points back to the source through RefDocId; a sign of −1 negates the quantity and
            // both totals.
            var copy = JsonSerializer.Deserialize<DocumentLinesModel>(JsonSerializer.Serialize(line));
            (copy.ID, copy.DocumentId, copy.LineGuid, copy.RefDocId) = (0, 0, null, refDocId);
            (copy.Quantity, copy.TotalLineVat, copy.TotalLineNoVat) = (sign * copy.Quantity, sign * copy.TotalLineVat, sign * copy.TotalLineNoVat);
            return copy;
        }

        private static T copy<T>(DocumentsModel from, T to) where T : DocumentsModel
        {
            // ID and Confirmed are copied too, along with every other writable property except the
            // lines.
            foreach (var p in _columns)
                p.SetValue(to, p.GetValue(from));
            return to;
        }

        private static DocumentsModel toModel(Document stored, bool withLines)
        {
            var model = copy(stored, new DocumentsModel());
            // Lines come back in ID order.
            if (withLines)
                model.DocLinesModel = stored.DocumentLines.OrderBy(l => l.ID).ToList();
            return model;
        }

        private static IQueryable<Document> lines(IQueryable<Document> query, bool withLines)
            => withLines ? query.Include(d => d.DocumentLines) : query;

        private static IQueryable<Document> where(IQueryable<Document> query, DocumentsFilter f)
        {
            f ??= new DocumentsFilter();
            // The upper bound is the start of the day after DateTo, so the whole last day is
            // included.
            DateTime? from = f.DateFrom?.Date, to = f.DateTo?.Date.AddDays(1);
            // Each filter field that is null or empty adds no condition; deleted documents are
            // left out unless IncludeDeleted is set.
            return query.Where(d => (f.IncludeDeleted || !d.Deleted) && (f.DocType == null || d.DocumentType == f.DocType)
                && (f.TableId == null || d.TableId == f.TableId) && (f.Closed == null || d.Closed == f.Closed)
                && (string.IsNullOrEmpty(f.ClientGuid) || d.ClientGuid == f.ClientGuid) && (from == null || d.DocumentDate >= from) && (to == null || d.DocumentDate < to)
                && (f.SupplierId == null || d.SupplierId == f.SupplierId) && (f.CustomerId == null || d.CustomerId == f.CustomerId)
                && (f.CashBarrierId == null || d.CashBarrierId == f.CashBarrierId) && (string.IsNullOrEmpty(f.Search) || d.DocumentCode.Contains(f.Search)));
        }

        private static IQueryable<DocumentLinesModel> where(IQueryable<DocumentLinesModel> query, DocumentLinesFilter f)
        {
            f ??= new DocumentLinesFilter();
            // As with documents, each empty field of the line filter adds no condition.
            return query.Where(l => (f.DocumentId == null || l.DocumentId == f.DocumentId) && (f.ItemId == null || l.ItemId == f.ItemId)
                && (string.IsNullOrEmpty(f.Search) || l.Description.Contains(f.Search)));
        }
    }
}

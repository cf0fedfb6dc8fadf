/*
 * Saves and lists the logs of the AI readings and assistant questions, and answers the assistant's
 * data tools. AnalisiIa looks the tool name up in Strumenti, parses the date bounds and opens one
 * DatabaseEntities for the call. It passes that context and the parameters to the tool in a Q
 * record. Most tools build rows from shared helpers (documenti, vendite, acquisti, aperte,
 * giacenze and the name dictionaries) and pass them to tabella, which formats the cells and caps
 * the rows. OrdiniIa and PromozioneIa use the same parameters and date parsing to build unsaved
 * order and promotion models, and on a problem they return null with a message text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.Enum;
using Common.Model;
using Common.Service.ServiceModel.LettureIa;
using DbManager.DbOperatons;
using DbManager.DbOperatons.Model;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    /// <summary>
    /// The logs of the AI readings and questions, and the tables of the assistant's data tools. Sales are
    /// the tickets and customer documents, purchases the supplier documents; a line brought in from another
    /// document counts in that one, a credit note subtracts. A table in an answer keeps at most MaxRighe rows
    /// (fewer when "limite" asks so), an export keeps them all.
    /// </summary>
    public class DbLettureIa : IDbLettureIa
    {
        private const int MaxRighe = 50;
        /// <summary>
        /// Returned whenever a date text does not parse as yyyy-MM-dd.
        /// </summary>
        private const string ParametriNonValidi = "Parametri non validi: date come testo AAAA-MM-GG, numeri interi, elenchi di testi.";
        /// <summary>
        /// vendite reads these types and turns the credit note lines negative.
        /// </summary>
        private static readonly DocumentType[] Vendite = { DocumentType.RECEIPT, DocumentType.CUSTOMER_INVOICE, DocumentType.CUSTOMER_PACKING_SLIP, DocumentType.CUSTOMER_CREDIT_NOTE };
        private static readonly DocumentType[] Acquisti = { DocumentType.SUPPLIER_INVOICE, DocumentType.SUPPLIER_PACKING_SLIP };
        /// <summary>
        /// elenco indexes this array by the integer value of DocumentType, so its order must follow
        /// that enum's values.
        /// </summary>
        private static readonly string[] NomiTipi = { "scontrino", "fattura fornitore", "DDT fornitore", "fattura", "DDT", "nota di credito" };
        // Tools over data that the program does not record.
        private static readonly string[] NonRegistrati = { "corrieri_ordini", "corrieri_vendite", "vendite_per_corriere", "consumi", "consumi_per_prodotto",
            "dichiarazioni_intento", "scadenze_ordini", "stampe_operatori", "stampe_reparti", "ordini_forzati" };

        /// <summary>
        /// The context handed to each tool: the open database, the raw parameters and the parsed
        /// day bounds, either of which may be null.
        /// </summary>
        private sealed record Q(DatabaseEntities Db, ParametriAnalisiIa P, DateTime? Da, DateTime? A)
        {
            public DateTime Dal => Da ?? DateTime.MinValue;
            /// <summary>
            /// Al is an exclusive upper bound: midnight of the day after A. A document at 18:00 on
            /// day A is below Al and counts, and a missing A leaves the range open.
            /// </summary>
            public DateTime Al => A?.AddDays(1) ?? DateTime.MaxValue;
            /// <summary>
            /// A title suffix: empty when neither date is given, otherwise " dal …" and/or " al …".
            /// </summary>
            public string Periodo => (Da == null ? "" : " dal " + Da.Value.ToString("yyyy-MM-dd")) + (A == null ? "" : " al " + A.Value.ToString("yyyy-MM-dd"));
            /// <summary>
            /// The lowercased, trimmed search text, or "" when none; tools treat "" as "no filter".
            /// </summary>
            public string Testo => (P.Testo ?? "").Trim().ToLower();
        }

        public long AddLetturaIa(LetturaIaModel model) => EntityStore.AddOrUpdate(model).ID;

        public LetturaIaModel[] GetLettureIa(DateTime? dal, DateTime? al, string contesto)
        {
            // The same whole-day bounds as Q. An empty contesto lists every context, newest
            // reading first.
            var (da, a) = (dal?.Date ?? DateTime.MinValue, al?.Date.AddDays(1) ?? DateTime.MaxValue);
            return EntityStore.List<LetturaIaModel>(q => q.Where(w => w.ReadingDate >= da && w.ReadingDate < a
                && (string.IsNullOrEmpty(contesto) || w.Context == contesto)).OrderByDescending(o => o.ReadingDate));
        }

        public long AddDomandaAssistenteIa(DomandaAssistenteIaModel model) => EntityStore.AddOrUpdate(model).ID;

        public DomandaAssistenteIaModel[] GetDomandeAssistenteIa(DateTime? dal, DateTime? al)
        {
            var (da, a) = (dal?.Date ?? DateTime.MinValue, al?.Date.AddDays(1) ?? DateTime.MaxValue);
            return EntityStore.List<DomandaAssistenteIaModel>(q => q.Where(w => w.QuestionDate >= da && w.QuestionDate < a).OrderByDescending(o => o.QuestionDate));
        }

        /// <summary>
        /// NonRegistrati is checked before the lookup, because those names are not keys of
        /// Strumenti and would otherwise get the "unknown tool" message. A null name becomes "",
        /// which matches no key.
        /// </summary>
        public TabellaIa AnalisiIa(string strumento, ParametriAnalisiIa parametri)
        {
            if (NonRegistrati.Contains(strumento))
                return errore("Il programma non registra i dati di questa analisi (" + strumento + ").");
            if (!Strumenti.TryGetValue(strumento ?? "", out var analisi))
                return errore("Strumento sconosciuto: " + strumento + ".");
            if (!giorno(parametri.Dal, out var dal) || !giorno(parametri.Al, out var al))
                return errore(ParametriNonValidi);
            // The context lives only for this call. tabella materializes every row with ToList
            // before returning, so the queries finish before disposal.
            using var db = new DatabaseEntities(true);
            return analisi(new Q(db, parametri, dal, al));
        }

        /// <summary>
        /// One order per supplier: for each item of the supplier (or of the list) what was sold in the period
        /// (the last 30 days if none) less the stock, at the last cost; items with nothing to order are left out.
        /// </summary>
        public OrderModel[] OrdiniIa(ParametriAnalisiIa p, out string problema)
        {
            problema = null;
            var ids = p.Articoli ?? new long[0];
            // The non-short-circuit | runs both giorno calls, so dal and al are always definitely
            // assigned for their later use, whatever the first one returns.
            if (!giorno(p.Dal, out var dal) | !giorno(p.Al, out var al))
                problema = ParametriNonValidi;
            else if (p.Fornitore == null && ids.Length == 0)
                problema = "Indicare il fornitore (fornitore) o gli articoli (articoli) da ordinare.";
            if (problema != null)
                return null;
            using var db = new DatabaseEntities(true);
            // Without a start date the sales period is the last 30 days. A missing end leaves it
            // open.
            var q = new Q(db, p, dal ?? DateTime.Today.AddDays(-30), al);
            // Maps each item to one supplier. When an item has several references, the first row
            // of its group wins. With Fornitore given, all of them belong to that supplier.
            var refs = db.SupplierReferences.Where(r => (p.Fornitore == null || r.SupplierId == p.Fornitore) && (ids.Length == 0 || ids.Contains(r.ItemId))).ToArray()
                .GroupBy(r => r.ItemId).ToDictionary(g => g.Key, g => g.First().SupplierId);
            // Quantity sold per item. Credit notes already count negative, and lines without an
            // item are dropped.
            var venduto = vendite(q).Where(v => v.L.ItemId != null).GroupBy(v => v.L.ItemId.Value).ToDictionary(g => g.Key, g => g.Sum(v => v.Qta));
            var stock = giacenze(q);
            // For each cost row, LastCost if positive, else AvgCost, then the highest of an item's
            // rows. For example, rows (last 0, avg 4) and (last 5, avg 3) give 4 and 5, so 5.
            var costi = db.ItemsCost.Where(c => refs.Keys.Contains(c.ItemId)).ToArray().GroupBy(c => c.ItemId)
                .ToDictionary(g => g.Key, g => (double)g.Max(c => c.LastCost > 0 ? c.LastCost : c.AvgCost));
            // The order warehouse comes from the parameter, else the DefaultWarehouseId of the
            // first ServerConfig row, else 0.
            var magazzino = p.Magazzino ?? db.ServerConfig.Select(c => c.DefaultWarehouseId).FirstOrDefault() ?? 0;
            // Quantity is sold minus stock, rounded up. For example, sold 7.5 with stock 2 gives
            // 6, while sold 3 with stock 5 gives -2 and the item is dropped. Deleted items are
            // skipped, lines are ordered by item code, and an item without cost gets price 0.
            var ordini = db.Items.Where(i => refs.Keys.Contains(i.ID) && !i.Deleted).OrderBy(i => i.ItemCode).ToArray()
                .Select(i => (i, qta: Math.Ceiling(venduto.GetValueOrDefault(i.ID) - stock.GetValueOrDefault(i.ID)))).Where(x => x.qta > 0)
                .GroupBy(x => refs[x.i.ID]).Select(g => new OrderModel
                {
                    Date = DateTime.Today,
                    SupplierId = g.Key,
                    WarehouseId = magazzino,
                    Lines = g.Select(x => new OrderLineModel { ItemId = x.i.ID, ItemCode = x.i.ItemCode, Description = x.i.Description, Quantity = x.qta, Price = costi.GetValueOrDefault(x.i.ID) }).ToList()
                }).ToArray();
            // An empty result is reported as a problem and returned as null, not as an empty
            // array.
            if (ordini.Length == 0)
                problema = "Nessun articolo da ordinare: le giacenze coprono le vendite" + q.Periodo + ".";
            return ordini.Length == 0 ? null : ordini;
        }

        /// <summary>
        /// The items of the list at their price less the discount, for the period (from today if none); not stored.
        /// </summary>
        public SellPromoModel PromozioneIa(ParametriAnalisiIa p, out string problema)
        {
            problema = null;
            var ids = p.Articoli ?? new long[0];
            // The | keeps dal and al definitely assigned, as in OrdiniIa.
            if (!giorno(p.Dal, out var dal) | !giorno(p.Al, out var al))
                problema = ParametriNonValidi;
            else if (ids.Length == 0)
                problema = "Indicare gli articoli della promozione (articoli).";
            else if (!(p.Sconto > 0 && p.Sconto < 100))
                problema = "Indicare lo sconto in percentuale (sconto), tra 0 e 100.";
            else if (dal > al)
                problema = "La fine della promozione precede il suo inizio.";
            if (problema != null)
                return null;
            using var db = new DatabaseEntities(true);
            // Ids that are not found or are deleted are silently left out. Only an empty result is
            // a problem.
            var items = db.Items.Where(i => ids.Contains(i.ID) && !i.Deleted).ToArray();
            if (items.Length == 0)
                problema = "Articoli non trovati: " + string.Join(", ", ids) + ".";
            // The invariant culture writes 12.5 as "Sconto 12.5%". PromoPrice rounds to cents:
            // price 9.99 at 15% gives 8.4915, stored as 8.49. EndDate stays null when no end date
            // is given.
            return items.Length == 0 ? null : new SellPromoModel
            {
                Description = "Sconto " + p.Sconto.Value.ToString(CultureInfo.InvariantCulture) + "%",
                Active = true,
                SellPromoType = (int)SellPromoType.Main,
                StartDate = dal ?? DateTime.Today,
                EndDate = al,
                Items = items.Select(i => new SellPromoItemModel { ItemId = i.ID, PromoPrice = Math.Round(i.Price * (decimal)(1 - p.Sconto.Value / 100), 2) }).ToList()
            };
        }

        /// <summary>
        /// Tool name to handler, using the default case-sensitive string comparer. Each handler
        /// gets the Q of AnalisiIa and returns a table or an error.
        /// </summary>
        private static readonly Dictionary<string, Func<Q, TabellaIa>> Strumenti = new Dictionary<string, Func<Q, TabellaIa>>
        {
            ["cerca_rubrica"] = q =>
            {
                var t = q.Testo;
                // VatNumber is compared with the lowercased text as is. Empty text lists every
                // customer and then every supplier, with customers first in the output. Supplier
                // rows have no city, phone or email, and cella turns those nulls into "".
                var c = q.Db.Customers.Where(w => t == "" || w.CompanyName.ToLower().Contains(t) || w.Code.ToLower().Contains(t) || w.VatNumber.Contains(t)).ToArray()
                    .Select(s => new object[] { "cliente", s.ID, s.Code, s.CompanyName, s.VatNumber, s.City, s.Phone, s.Email });
                var f = q.Db.Suppliers.Where(w => t == "" || w.CompanyName.ToLower().Contains(t) || w.Code.ToLower().Contains(t) || w.VatNumber.Contains(t)).ToArray()
                    .Select(s => new object[] { "fornitore", s.ID, s.Code, s.CompanyName, s.VatNumber, null, null, null });
                return tabella(q, "Rubrica" + (t == "" ? "" : " per \"" + t + "\""), new[] { "Tipo", "ID", "Codice", "Ragione sociale", "Partita IVA", "Citta'", "Telefono", "Email" }, c.Concat(f));
            },
            ["conta_clienti"] = q =>
            {
                var (da, a) = (q.Dal, q.Al);
                // The first column counts all customers, while "attivi" counts distinct customers
                // with a non-deleted sale document, credit notes included, in the period.
                var attivi = q.Db.Documents.Where(d => !d.Deleted && d.CustomerId != null && Vendite.Contains(d.DocumentType) && d.DocumentDate >= da && d.DocumentDate < a)
                    .Select(d => d.CustomerId).Distinct().Count();
                return tabella(q, "Clienti" + q.Periodo, new[] { "Clienti", "Con vendite nel periodo" }, new[] { new object[] { q.Db.Customers.Count(), attivi } });
            },
            ["conta_articoli_catalogo"] = q =>
            {
                // Deleted items are outside both counts, so "Attivi" is a subset of "Articoli".
                var a = q.Db.Items.Where(i => !i.Deleted);
                return tabella(q, "Articoli del catalogo", new[] { "Articoli", "Attivi" }, new[] { new object[] { a.Count(), a.Count(i => i.Active) } });
            },
            ["conta_fornitori"] = q => tabella(q, "Fornitori", new[] { "Fornitori" }, new[] { new object[] { q.Db.Suppliers.Count() } }),
            ["cerca_articoli"] = q =>
            {
                // The text is lowercased for the contains searches, but the barcode must equal the
                // original trimmed text. The barcode query is composed into the item query, not
                // run on its own.
                var (t, codice) = (q.Testo, (q.P.Testo ?? "").Trim());
                var barcode = q.Db.Barcodes.Where(b => b.Barcode == codice).Select(b => b.ItemId);
                var stock = giacenze(q);
                // An item without a category looks up 0 and gets a null name, which cella prints
                // as "".
                var categorie = q.Db.ItemsCategories.Select(c => new { c.ID, c.Description }).ToDictionary(c => c.ID, c => c.Description);
                return tabella(q, "Articoli" + (t == "" ? "" : " per \"" + t + "\""), new[] { "ID", "Codice", "Descrizione", "Marca", "Categoria", "Prezzo", "Giacenza", "Attivo" },
                    q.Db.Items.Where(i => !i.Deleted && (t == "" || i.ItemCode.ToLower().Contains(t) || i.Description.ToLower().Contains(t) || i.Brand.ToLower().Contains(t) || barcode.Contains(i.ID)))
                        .OrderBy(i => i.ItemCode).ToArray().Select(i => new object[] { i.ID, i.ItemCode, i.Description, i.Brand, categorie.GetValueOrDefault(i.CategoryId ?? 0), i.Price, stock.GetValueOrDefault(i.ID), i.Active }));
            },
            ["ordini_periodo"] = q =>
            {
                var f = fornitori(q);
                // Importo is the sum of quantity times price over the order lines.
                return tabella(q, "Ordini ai fornitori" + q.Periodo, new[] { "ID", "Codice", "Data", "Fornitore", "Righe", "Importo" },
                    ordini(q).Select(o => new object[] { o.ID, o.Code, o.Date, f.GetValueOrDefault(o.SupplierId), o.Lines.Count, o.Lines.Sum(l => l.Quantity * l.Price) }));
            },
            ["conta_ordini"] = q =>
            {
                var o = ordini(q);
                return tabella(q, "Ordini ai fornitori" + q.Periodo, new[] { "Ordini", "Fornitori", "Importo" },
                    new[] { new object[] { o.Length, o.Select(s => s.SupplierId).Distinct().Count(), o.Sum(s => s.Lines.Sum(l => l.Quantity * l.Price)) } });
            },
            ["articoli_per_cliente"] = q => q.P.Id == null ? errore("Indicare il cliente (id).")
                : perArticolo(q, "Articoli venduti a " + clienti(q).GetValueOrDefault(q.P.Id.Value, "cliente " + q.P.Id), vendite(q).Where(v => v.D.CustomerId == q.P.Id)),
            ["clienti_per_articolo"] = q =>
            {
                // Lines of documents without a customer form one group shown as "vendite al
                // banco". Groups are sorted by total, highest first.
                if (q.P.Id == null)
                    return errore("Indicare l'articolo (id).");
                var c = clienti(q);
                // If the item id does not exist, the title just lacks the item code and
                // description.
                return tabella(q, "Clienti dell'articolo " + q.Db.Items.Where(i => i.ID == q.P.Id).Select(i => i.ItemCode + " " + i.Description).FirstOrDefault() + q.Periodo,
                    new[] { "Cliente", "Quantita'", "Totale" }, vendite(q).Where(v => v.L.ItemId == q.P.Id).GroupBy(v => v.D.CustomerId)
                        .Select(g => new object[] { g.Key == null ? "vendite al banco" : c.GetValueOrDefault(g.Key.Value), g.Sum(v => v.Qta), g.Sum(v => v.Tot) }).OrderByDescending(r => (double)r[2]));
            },
            ["vendite_per_categoria"] = q =>
            {
                var categorie = q.Db.ItemsCategories.Select(c => new { c.ID, c.Description }).ToDictionary(c => c.ID, c => c.Description);
                // A line without an item looks up id 0 and a missing category looks up 0, so both
                // fall to "senza categoria".
                var articoli = q.Db.Items.Select(i => new { i.ID, i.CategoryId }).ToDictionary(i => i.ID, i => i.CategoryId);
                return tabella(q, "Vendite per categoria" + q.Periodo, new[] { "Categoria", "Quantita'", "Totale" },
                    vendite(q).GroupBy(v => categorie.GetValueOrDefault(articoli.GetValueOrDefault(v.L.ItemId ?? 0) ?? 0, "senza categoria"))
                        .Select(g => new object[] { g.Key, g.Sum(v => v.Qta), g.Sum(v => v.Tot) }).OrderByDescending(r => (double)r[2]));
            },
            ["vendite_per_articolo"] = q => perArticolo(q, "Vendite per articolo", vendite(q)),
            ["vedi_ordine"] = q =>
            {
                // A missing id and an unknown id give different messages.
                var o = q.P.Id == null ? null : q.Db.Orders.FirstOrDefault(w => w.ID == q.P.Id);
                if (o == null)
                    return errore(q.P.Id == null ? "Indicare l'ordine (id)." : "Ordine " + q.P.Id + " non trovato.");
                return tabella(q, "Ordine " + o.Code + " del " + o.Date.ToString("yyyy-MM-dd") + " a " + fornitori(q).GetValueOrDefault(o.SupplierId), new[] { "Codice", "Descrizione", "Quantita'", "Prezzo", "Importo" },
                    o.Lines.Select(l => new object[] { l.ItemCode, l.Description, l.Quantity, l.Price, l.Quantity * l.Price }));
            },
            ["fatture_clienti"] = q => elenco(q, "Fatture ai clienti", new[] { DocumentType.CUSTOMER_INVOICE }, true),
            ["fatture_fornitori"] = q => elenco(q, "Fatture dei fornitori", new[] { DocumentType.SUPPLIER_INVOICE }, false),
            ["documenti_fornitori"] = q => elenco(q, "Documenti dei fornitori", Acquisti, false),
            ["arrivi"] = q =>
            {
                // Lines come from acquisti, so the Fornitore filter and the skipping of lines
                // brought in from other documents apply here too.
                var f = fornitori(q);
                return tabella(q, "Merce arrivata" + q.Periodo, new[] { "Data", "Documento", "Fornitore", "Codice", "Descrizione", "Quantita'", "Importo" },
                    acquisti(q).Select(a => new object[] { a.D.DocumentDate, a.D.DocumentCode, f.GetValueOrDefault(a.D.SupplierId ?? 0), a.Codice, a.L.Description, a.L.Quantity, a.L.TotalLineNoVat }));
            },
            ["costi_materie_prime"] = q => tabella(q, "Costi di acquisto per articolo" + q.Periodo, new[] { "Codice", "Descrizione", "Quantita'", "Spesa", "Costo medio", "Ultimo costo" },
                acquisti(q).GroupBy(a => a.L.ItemId).Select(g => (g, qta: g.Sum(a => a.L.Quantity), spesa: g.Sum(a => a.L.TotalLineNoVat))).OrderByDescending(x => x.spesa)
                    .Select(x => new object[] { x.g.First().Codice, x.g.First().L.Description, x.qta, x.spesa, x.qta == 0 ? 0 : x.spesa / x.qta, x.g.Last().L.UnitPrice })),
            ["riepilogo_clienti"] = q =>
            {
                var c = clienti(q);
                // The amounts still to collect are not limited to the period, so "Da incassare"
                // shows the customer's whole open balance. Only customers with sales in the period
                // get a row.
                var aperto = aperte(q).Where(s => s.P.CustomerId != null).GroupBy(s => s.P.CustomerId.Value).ToDictionary(g => g.Key, g => g.Sum(s => s.Importo));
                // "Documenti" counts distinct documents, not lines.
                return tabella(q, "Riepilogo clienti" + q.Periodo, new[] { "Cliente", "Documenti", "Venduto", "Da incassare" },
                    vendite(q).Where(v => v.D.CustomerId != null).GroupBy(v => v.D.CustomerId.Value).Select(g => new object[]
                        { c.GetValueOrDefault(g.Key), g.Select(v => v.D.ID).Distinct().Count(), g.Sum(v => v.Tot), aperto.GetValueOrDefault(g.Key) }).OrderByDescending(r => (double)r[2]));
            },
            ["anagrafica_cliente"] = q =>
            {
                var (t, id) = (q.Testo, q.P.Id);
                if (id == null && t == "")
                    return errore("Indicare il cliente (id o testo).");
                // A null id matches no row, so then only the text decides. The name is matched by
                // containment, while the code and VAT number must match exactly.
                var c = q.Db.Customers.Where(w => w.ID == id || t != "" && (w.CompanyName.ToLower().Contains(t) || w.Code.ToLower() == t || w.VatNumber == t)).ToArray();
                return c.Length == 0 ? errore("Cliente non trovato.") : tabella(q, "Anagrafica clienti", new[] { "ID", "Codice", "Ragione sociale", "Partita IVA", "Codice fiscale", "Indirizzo", "CAP", "Citta'", "Telefono", "Email" },
                    c.Select(s => new object[] { s.ID, s.Code, s.CompanyName, s.VatNumber, s.FiscalCode, s.Address, s.Cap, s.City, s.Phone, s.Email }));
            },
            ["articolo"] = q =>
            {
                var (t, codice, id) = (q.Testo, (q.P.Testo ?? "").Trim(), q.P.Id);
                // An exact match by id, code or barcode (original case) comes first. Only if none
                // exists does the first item by code whose description contains the lowercased
                // text apply.
                var i = q.Db.Items.Where(w => !w.Deleted && (w.ID == id || codice != "" && (w.ItemCode == codice || q.Db.Barcodes.Any(b => b.ItemId == w.ID && b.Barcode == codice)))).FirstOrDefault()
                    ?? (t == "" ? null : q.Db.Items.Where(w => !w.Deleted && w.Description.ToLower().Contains(t)).OrderBy(w => w.ItemCode).FirstOrDefault());
                if (i == null)
                    return errore(id == null && t == "" ? "Indicare l'articolo (id o testo)." : "Articolo non trovato.");
                var (f, m) = (fornitori(q), q.Db.Warehouses.Select(w => new { w.ID, w.Description }).ToDictionary(w => w.ID, w => w.Description));
                // The item is shown as name/value pairs, one per row, under the "Campo" and
                // "Valore" columns.
                var righe = new List<object[]>
                {
                    new object[] { "ID", i.ID }, new object[] { "Codice", i.ItemCode }, new object[] { "Descrizione", i.Description }, new object[] { "Marca", i.Brand },
                    new object[] { "Categoria", q.Db.ItemsCategories.Where(c => c.ID == i.CategoryId).Select(c => c.Description).FirstOrDefault() },
                    new object[] { "Prezzo", i.Price }, new object[] { "Attivo", i.Active },
                    new object[] { "Barcode", string.Join(", ", q.Db.Barcodes.Where(b => b.ItemId == i.ID).Select(b => b.Barcode)) }
                };
                // One row per warehouse. An unknown warehouse is named by its id.
                righe.AddRange(q.Db.ItemsStock.Where(s => s.ItemId == i.ID).ToArray().Select(s => new object[] { "Giacenza " + m.GetValueOrDefault(s.WarehouseId, "magazzino " + s.WarehouseId), s.Quantity }));
                // Both costs go into one text cell, each formatted through cella.
                righe.AddRange(q.Db.ItemsCost.Where(s => s.ItemId == i.ID).ToArray().Select(s => new object[] { "Costo " + m.GetValueOrDefault(s.WarehouseId, "magazzino " + s.WarehouseId), "ultimo " + cella(s.LastCost) + ", medio " + cella(s.AvgCost) }));
                righe.AddRange(q.Db.SupplierReferences.Where(r => r.ItemId == i.ID).ToArray().Select(r => new object[] { "Fornitore " + f.GetValueOrDefault(r.SupplierId), r.Reference }));
                return tabella(q, "Articolo " + i.ItemCode + " " + i.Description, new[] { "Campo", "Valore" }, righe);
            },
            ["scadenze"] = q =>
            {
                // Only open items whose due date falls in the period are listed, soonest first. A
                // row with a customer is a collection, and any other row is a payment.
                var (c, f) = (clienti(q), fornitori(q));
                return tabella(q, "Scadenze da pagare e incassare" + q.Periodo, new[] { "Scadenza", "Importo", "Tipo", "Nome", "Descrizione", "Rata" },
                    aperte(q).Where(s => s.Scadenza >= q.Dal && s.Scadenza < q.Al).OrderBy(s => s.Scadenza).Select(s => new object[] { s.Scadenza, s.Importo,
                        s.P.CustomerId != null ? "incasso" : "pagamento", s.P.CustomerId != null ? c.GetValueOrDefault(s.P.CustomerId.Value) : f.GetValueOrDefault(s.P.SupplierId ?? 0), s.P.Description, s.Rata }));
            },
            ["tempi"] = q => tabella(q, "Tempi di cucina" + q.Periodo, new[] { "Piatto", "Righe", "Minuti da invio a pronto", "Minuti da pronto a servito" },
                documenti(q, new[] { DocumentType.RECEIPT }).SelectMany(d => d.DocumentLines).Where(l => l.SentAt != null).GroupBy(l => l.Description)
                    .Select(g => new object[] { g.Key, g.Count(), media(g.Where(l => l.ReadyAt != null).Select(l => (l.ReadyAt - l.SentAt).Value.TotalMinutes)),
                        media(g.Where(l => l.ReadyAt != null && l.ServedAt != null).Select(l => (l.ServedAt - l.ReadyAt).Value.TotalMinutes)) })),
        };

        /// <summary>
        /// A table carrying only the error text, with no title, columns or rows.
        /// </summary>
        private static TabellaIa errore(string testo) => new TabellaIa { Errore = testo };

        /// <summary>
        /// Returns null when there are no values, so the cell prints empty instead of failing on
        /// Average. Otherwise the mean is rounded to one decimal.
        /// </summary>
        private static object media(IEnumerable<double> minuti)
        {
            var m = minuti.ToArray();
            return m.Length == 0 ? null : Math.Round(m.Average(), 1);
        }

        /// <summary>
        /// Every row is enumerated and formatted here, so the total is known before capping.
        /// </summary>
        private static TabellaIa tabella(Q q, string titolo, string[] colonne, IEnumerable<object[]> righe)
        {
            var tutte = righe.Select(r => r.Select(cella).ToArray()).ToList();
            // An export keeps every row. Otherwise Limite is clamped to between 1 and MaxRighe,
            // and a null Limite means MaxRighe. For example, Limite 0 gives 1 and Limite 200 gives
            // 50; 120 rows with no Limite give the title suffix "(prime 50 righe di 120)".
            var massimo = q.P.Esportazione ? tutte.Count : Math.Clamp(q.P.Limite ?? MaxRighe, 1, MaxRighe);
            if (tutte.Count > massimo)
            {
                titolo += " (prime " + massimo + " righe di " + tutte.Count + ")";
                tutte = tutte.Take(massimo).ToList();
            }
            return new TabellaIa { Titolo = titolo, Colonne = colonne, Righe = tutte };
        }

        /// <summary>
        /// Dates keep only the day, numbers are rounded to two decimals in the invariant culture
        /// (3.14159 becomes "3.14"), booleans become si/no and null becomes "".
        /// </summary>
        private static string cella(object v) => v switch
        {
            DateTime d => d.ToString("yyyy-MM-dd"),
            double x => Math.Round(x, 2).ToString(CultureInfo.InvariantCulture),
            decimal x => cella((double)x),
            bool b => b ? "si" : "no",
            _ => Convert.ToString(v, CultureInfo.InvariantCulture) ?? ""
        };

        /// <summary>
        /// A blank text is valid and means "no bound" (null). Any other text must be exactly
        /// yyyy-MM-dd, and it parses to midnight of that day.
        /// </summary>
        private static bool giorno(string testo, out DateTime? giorno)
        {
            giorno = null;
            if (string.IsNullOrWhiteSpace(testo))
                return true;
            var ok = DateTime.TryParseExact(testo.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d);
            giorno = ok ? d : null;
            return ok;
        }

        /// <summary>
        /// Loads every customer's id and name at once, so the tools can name rows without a query
        /// per row.
        /// </summary>
        private static Dictionary<long, string> clienti(Q q) => q.Db.Customers.Select(c => new { c.ID, c.CompanyName }).ToDictionary(c => c.ID, c => c.CompanyName);

        private static Dictionary<long, string> fornitori(Q q) => q.Db.Suppliers.Select(c => new { c.ID, c.CompanyName }).ToDictionary(c => c.ID, c => c.CompanyName);

        /// <summary>
        /// Stock per item, summed over all warehouses, or over Magazzino alone when it is given.
        /// The grouping runs in memory after ToArray.
        /// </summary>
        private static Dictionary<long, double> giacenze(Q q) => q.Db.ItemsStock.Where(s => q.P.Magazzino == null || s.WarehouseId == q.P.Magazzino).ToArray()
            .GroupBy(s => s.ItemId).ToDictionary(g => g.Key, g => (double)g.Sum(s => s.Quantity));

        private static OrderModel[] ordini(Q q)
        {
            var (da, a, f) = (q.Dal, q.Al, q.P.Fornitore);
            // Orders are listed oldest first.
            return q.Db.Orders.Where(o => o.Date >= da && o.Date < a && (f == null || o.SupplierId == f)).OrderBy(o => o.Date).ToArray();
        }

        private static Document[] documenti(Q q, DocumentType[] tipi)
        {
            var (da, a) = (q.Dal, q.Al);
            // The lines are loaded with the documents, because vendite, acquisti and the kitchen
            // times read them after the query.
            return q.Db.Documents.Include(d => d.DocumentLines).Where(d => !d.Deleted && tipi.Contains(d.DocumentType) && d.DocumentDate >= da && d.DocumentDate < a)
                .OrderBy(d => d.DocumentDate).ToArray();
        }

        /// <summary>
        /// A credit note counts every line as negative, whatever the stored sign: a line with
        /// quantity 2 or -2 gives -2. On other sale documents, lines brought in from another
        /// document (RefDocId set) are skipped so they count only once. Tot includes VAT.
        /// </summary>
        private static IEnumerable<(Document D, DocumentLinesModel L, double Qta, double Tot)> vendite(Q q) => documenti(q, Vendite).SelectMany(d =>
            d.DocumentType == DocumentType.CUSTOMER_CREDIT_NOTE ? d.DocumentLines.Select(l => (d, l, -Math.Abs(l.Quantity), -Math.Abs(l.TotalLineVat)))
                : d.DocumentLines.Where(l => l.RefDocId == null).Select(l => (d, l, l.Quantity, l.TotalLineVat)));

        // The item lines of the supplier documents (of the "fornitore" if given), with the item code.
        private static (Document D, DocumentLinesModel L, string Codice)[] acquisti(Q q)
        {
            // Within each document, lines keep their id order; documents stay in date order from
            // documenti. A line whose item no longer exists gets a null code.
            var codici = q.Db.Items.Select(i => new { i.ID, i.ItemCode }).ToDictionary(i => i.ID, i => i.ItemCode);
            return documenti(q, Acquisti).Where(d => q.P.Fornitore == null || d.SupplierId == q.P.Fornitore)
                .SelectMany(d => d.DocumentLines.Where(l => l.RefDocId == null && l.ItemId != null).OrderBy(l => l.ID).Select(l => (d, l, codici.GetValueOrDefault(l.ItemId.Value)))).ToArray();
        }

        // What is still to pay or collect: the unpaid rates of the payments not confirmed, or the payment itself when it has no rates.
        private static IEnumerable<(PaymentsModel P, DateTime Scadenza, double Importo, int Rata)> aperte(Q q)
            => q.Db.Payments.Include(p => p.Rates).Where(p => !p.Confirmed).ToArray().SelectMany(p => p.Rates?.Count > 0
                ? p.Rates.Where(r => !r.Paid).Select(r => (p, r.DueDate, r.Amount, r.Number)) : new[] { (p, p.DueDate, p.Amount, 0) });

        private static TabellaIa perArticolo(Q q, string titolo, IEnumerable<(Document D, DocumentLinesModel L, double Qta, double Tot)> righe)
        {
            // Lines are grouped by item id. Lines without an item are grouped by their
            // description, so equal descriptions merge. Each row takes its code and description
            // from the group's first line and is sorted by total, highest first.
            var codici = q.Db.Items.Select(i => new { i.ID, i.ItemCode }).ToDictionary(i => i.ID, i => i.ItemCode);
            return tabella(q, titolo + q.Periodo, new[] { "Codice", "Descrizione", "Quantita'", "Totale" }, righe.GroupBy(v => v.L.ItemId?.ToString() ?? v.L.Description)
                .Select(g => new object[] { codici.GetValueOrDefault(g.First().L.ItemId ?? 0), g.First().L.Description, g.Sum(v => v.Qta), g.Sum(v => v.Tot) }).OrderByDescending(r => (double)r[3]));
        }

        private static TabellaIa elenco(Q q, string titolo, DocumentType[] tipi, bool clienti)
        {
            // The class name is needed because the bool parameter clienti hides the method of the
            // same name.
            var nomi = clienti ? DbLettureIa.clienti(q) : fornitori(q);
            return tabella(q, titolo + q.Periodo, new[] { "Tipo", "Numero", "Data", clienti ? "Cliente" : "Fornitore", "Totale", "Confermato" },
                documenti(q, tipi).Where(d => clienti ? q.P.Id == null || d.CustomerId == q.P.Id : q.P.Fornitore == null || d.SupplierId == q.P.Fornitore)
                    .Select(d => new object[] { NomiTipi[(int)d.DocumentType], d.DocumentCode, d.DocumentDate, nomi.GetValueOrDefault((clienti ? d.CustomerId : d.SupplierId) ?? 0), d.Total, d.Confirmed }));
        }
    }
}

/*
 * Builds an ordinary electronic invoice object from a stored document and the server
 * configuration. The configuration fills the seller block, and the customer loaded by the
 * document's CustomerId fills the buyer block. Each document line becomes a numbered detail line,
 * and the lines are then grouped by VAT rate into summary rows of taxable amount and tax. Money
 * values go through one helper that rounds to two decimals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Enum;
using Common.Model;
using DbManager.DbOperatons;
using FatturaElettronica.Ordinaria;

namespace Server.SF_InvoiceManager
{
    /// <summary>
    /// Builds the electronic invoices, one manager per intermediary.
    /// </summary>
    public static class InvoiceManagers
    {
        public static class Aruba
        {
            /// <summary>
            /// The invoice of a document: the company of the configuration sells to the customer of the document.
            /// </summary>
            public static FatturaOrdinaria CreateInvoice(ServerConfigModel config, DocumentsModel document, string softwareVersion)
            {
                // A null document fails at once with an ArgumentException instead of a null
                // reference further down.
                if (document == null)
                    throw new ArgumentException("Documento non trovato.");
                // Without a CustomerId the customer is null, and every buyer field below is then
                // left null.
                var customer = document.CustomerId.HasValue ? EntityStore.Get<CustomerModel>(document.CustomerId.Value) : null;
                // Null lines count as an empty list, giving an invoice with no detail or summary
                // rows.
                var lines = document.DocLinesModel ?? new List<DocumentLinesModel>();
                // The send progressive reuses the document ID. A customer credit note is typed
                // TD04 and every other document type TD01.
                var invoice = new FatturaOrdinaria
                {
                    SistemaEmittente = softwareVersion,
                    ProgressivoInvio = document.ID.ToString(),
                    TipoDocumento = document.DocumentType == DocumentType.CUSTOMER_CREDIT_NOTE ? "TD04" : "TD01",
                    Data = document.DocumentDate,
                    Numero = document.DocumentCode,
                    ImportoTotaleDocumento = money(document.Total),
                    CedentePrestatore =
                    {
                        IdCodice = config.CompanyVatNumber, CodiceFiscale = config.CompanyFiscalCode, Denominazione = config.CompanyName,
                        RegimeFiscale = config.CompanyTaxRegime, Indirizzo = config.CompanyAddress, CAP = config.CompanyCap,
                        Comune = config.CompanyCity, Provincia = config.CompanyProvince
                    },
                    CessionarioCommittente =
                    {
                        IdCodice = customer?.VatNumber, CodiceFiscale = customer?.FiscalCode, Denominazione = customer?.CompanyName,
                        Indirizzo = customer?.Address, CAP = customer?.Cap, Comune = customer?.City
                    }
                };
                // Line numbers start at 1 from list position. The unit price is the net line total
                // over quantity, rounded to 8 decimals, and 0 when quantity is 0: net 10.00 on
                // quantity 3 gives 3.33333333.
                invoice.DettaglioLinee.AddRange(lines.Select((l, i) => new DettaglioLinee
                {
                    NumeroLinea = i + 1,
                    Descrizione = l.Description,
                    Quantita = (decimal)l.Quantity,
                    PrezzoUnitario = l.Quantity == 0 ? 0 : (decimal)Math.Round(l.TotalLineNoVat / l.Quantity, 8),
                    PrezzoTotale = money(l.TotalLineNoVat),
                    AliquotaIVA = money(l.VatRate)
                }));
                // One summary row per distinct VatRate, with net totals summed and tax taken as
                // the sum of each line's gross minus net. Lines at rate 22, net 100 gross 122 and
                // net 50 gross 61, give taxable 150 and tax 33.
                invoice.DatiRiepilogo.AddRange(lines.GroupBy(l => l.VatRate).Select(g => new DatiRiepilogo
                {
                    AliquotaIVA = money(g.Key),
                    ImponibileImporto = money(g.Sum(l => l.TotalLineNoVat)),
                    Imposta = money(g.Sum(l => l.TotalLineVat - l.TotalLineNoVat))
                }));
                return invoice;
            }

            /// <summary>
            /// Rounds the double to two decimals before converting, using Math.Round's default
            /// midpoint rule, which rounds a half to the even digit.
            /// </summary>
            private static decimal money(double value) => (decimal)Math.Round(value, 2);
        }
    }
}

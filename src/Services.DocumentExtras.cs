/*
 * Exposes document operations as ServiceStack Any handlers on the partial Services class, one
 * handler per request DTO. Most handlers get an IDbDocuments instance through
 * DbManager.DbManager.Instance. They then either return its response unchanged or wrap its result
 * in the matching response type. The inventory and cost-check handlers instead query
 * DatabaseEntities directly inside a using block. GetDocumentXml combines a document with the
 * server configuration to build, validate and serialize an electronic invoice. Every handler
 * catches any exception, logs it with Logger.Error and returns a response built from that
 * exception, so failures reach the caller as data instead of being thrown.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.IO;
using System.Linq;
using FatturaElettronica.Common;
using Common.Enums;
using Common.Helper;
using Common.Model;
using Common.Service.ServiceModel.Documents;
using DbManager;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using FatturaElettronica;
using ServiceStack;
using Server.SF_InvoiceManager;
using System.ComponentModel;
using FatturaElettronica.Ordinaria;
using DbManager.DbOperatons.Model;
using System.Text;
using System.Xml;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetSellCashTicketResponse Any(GetSellCashTicketRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var dbDocuments);
                
                // GetSellCashTicket already builds the whole GetSellCashTicketResponse, so it is
                // returned as is rather than wrapped.
                return dbDocuments.GetSellCashTicket(request.DocumentTicketId);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetSellCashTicketResponse(ex);
            }
        }

        public GetCustDocLineFromTicketResponse Any(GetCustDocLineFromTicketRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var dbDocuments);

                // All five request fields, including the NotaCredito flag, are passed through in
                // this order, and the returned lines are wrapped in the response here.
                return new GetCustDocLineFromTicketResponse(dbDocuments.GetCustDocLineFromTicket(request.Date, request.CashCode, request.TicketNo, request.User, request.NotaCredito));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetCustDocLineFromTicketResponse(ex);
            }
        }

        public CanDeleteDocumentResponse Any(CanDeleteDocumentRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var dbDocuments);

                // The deletability rule lives entirely in CanDeleteDocument; this handler adds no
                // check of its own and only wraps the answer.
                return new CanDeleteDocumentResponse(dbDocuments.CanDeleteDocument(request.DocId));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new CanDeleteDocumentResponse(ex);
            }
        }

        public GetTicketsFromCashDatetimeResponse Any(GetTicketsFromCashDatetimeRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var dbDocuments);

                // The date, cash id and customer id filters are applied by the data layer, not
                // here.
                return new GetTicketsFromCashDatetimeResponse(dbDocuments.GetTicketsFromCashDatetime(request.Date, request.CashId,request.CustomerID));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetTicketsFromCashDatetimeResponse(ex);
            }
        }

        public GetStatisticsResponse Any(GetStatisticsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var dbDocuments);

                return new GetStatisticsResponse(dbDocuments.GetStatistics(request.StatisticType,request.FromDate, request.ToDate, request.StatisticsFilter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetStatisticsResponse(ex);
            }
        }

        public GetInventaryItemsResponse Any(GetInventaryItemsRequest request)
        {
            try
            {
                // ToArray runs inside the using block, so the query is fully materialized before
                // the context is disposed; a deferred query returned from here would fail after
                // disposal.
                using (DatabaseEntities db = new DatabaseEntities(true, 180))
                {
                    // Pairs each barcode with the item whose ID matches its ItemId, producing one
                    // row per barcode. An item with two barcodes yields two rows with the same ID,
                    // an item without barcodes yields none, and a barcode with no matching item is
                    // dropped.
                    return new GetInventaryItemsResponse(db.Barcodes.SelectMany(barcode => db.Items.Where(w=>w.ID== barcode.ItemId),(barcode, item) =>new InventaryItems() { ID= item.ID, Barcode=barcode.Barcode, Description=item.Description, ItemCode=item.ItemCode}).ToArray());
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetInventaryItemsResponse(ex);
            }
        }

        public GetDocumentXmlResponse Any(GetDocumentXmlRequest request)
        {
            try
            {
                // One call supplies both data interfaces, because the invoice needs the document
                // and the server configuration together.
                DbManager.DbManager.Instance<IDbDocuments, IDbServerConfig>(out var dbDocuments, out var dbServerConfig);

                var documentModel = dbDocuments.GetDocument(request.DocumentID);
                var serverConfigModel = dbServerConfig.GetServerConfig();
                var xml = "";
                // The invoice is built from the server configuration, the document and the running
                // software version, and it is written out only if it passes validation.
                var invoice = InvoiceManagers.Aruba.CreateInvoice(serverConfigModel, documentModel,Defaults.Instance.SoftwareVersion);

                
                var validation = invoice.Validate();
                if (validation.IsValid == true)
                {
                    XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
                    StringBuilder sb = new StringBuilder();

                    // Disposing the writer at the end of the using block flushes it into sb, so
                    // sb.ToString must come after the block or the XML could be incomplete.
                    using (XmlWriter writer = XmlWriter.Create(sb, settings))
                    {
                        invoice.WriteXml(writer);
                    }

                    xml = sb.ToString();
                    // An XmlWriter backed by a StringBuilder declares utf-16 in the XML
                    // declaration, because .NET strings are UTF-16; the attribute is removed so
                    // the declaration names no encoding.
                    xml = xml.Replace("encoding=\"utf-16\"", "");
                }
                else
                {
                    var sb = new StringBuilder();
                    
                    foreach(var f in validation.Errors)
                    {
                        // Each validation error becomes one line, for example
                        // PropertyError:[SomeProperty] => its message.
                        sb.AppendLine("PropertyError:[" + f.PropertyName + "] => " + f.ErrorMessage);
                    }

                    Logger.Error(sb.ToString());
                    // The serialized invoice is logged next to the errors, so the values that
                    // failed can be inspected even though no XML is returned.
                    Logger.Error(invoice.SerializeToString());
                    
                        var res = new GetDocumentXmlResponse(sb.ToString());
                    // The same string constructor carries both the XML and the error list, so
                    // Result = false is what tells the caller that the text is errors.
                    res.Result = false;
                    return res;
                }

                return new GetDocumentXmlResponse(xml);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetDocumentXmlResponse(ex);
            }
        }

        public CheckCostsDocumentResponse Any(CheckCostsDocumentRequest request)
        {
            try
            {
                using (DatabaseEntities db = new DatabaseEntities(true, 180))
                {
                    var resp = new CheckCostsDocumentResponse(true);
                    // Loads the document untracked with its lines and supplier. An unknown DocId
                    // gives null here, the next line then throws, and the catch turns that into an
                    // error response.
                    var doc = db.Documents.AsNoTracking().Where(w => w.ID == request.DocId).Include(i => i.DocumentLines).Include(i => i.Suppliers).FirstOrDefault();

                    // A supplier with no AdditionalCostMaxPerc counts as 0 percent, which makes
                    // EstimateCost 0.
                    var perc = doc.Suppliers.AdditionalCostMaxPerc.GetValueOrDefault();
                    // Only ToTransfer lines with a RefDocId are kept, so the cast to long never
                    // meets a null. A document referenced by several lines is summed once.
                    var slaveDocToExcludeRef = doc.DocumentLines.Where(w => w.LineType == (long)DocumentLineTypeEnum.ToTransfer && w.RefDocId != null).Select(s => s.RefDocId).Cast<long>().Distinct().ToArray();
                    // The Expense total is the base that both percentages below refer to; the
                    // AdditionalCost total is what is compared against it.
                    double totalExpense = doc.DocumentLines.Where(w => w.LineType == (long)DocumentLineTypeEnum.Expense).Sum(s => s.TotalLineNoVat);
                    double actualAddCost = doc.DocumentLines.Where(w => w.LineType == (long)DocumentLineTypeEnum.AdditionalCost).Sum(s => s.TotalLineNoVat);
                    
                    // Each referenced document's Expense and AdditionalCost totals are added to
                    // this document's own, so the check covers the whole group.
                    foreach (var slaveDocId in slaveDocToExcludeRef)
                    {
                        var slaveDoc = db.Documents.AsNoTracking().Where(w => w.ID == slaveDocId).Include(i => i.DocumentLines).FirstOrDefault();
                        totalExpense += slaveDoc.DocumentLines.Where(w => w.LineType == (long)DocumentLineTypeEnum.Expense).Sum(s => s.TotalLineNoVat);
                        actualAddCost += slaveDoc.DocumentLines.Where(w => w.LineType == (long)DocumentLineTypeEnum.AdditionalCost).Sum(s => s.TotalLineNoVat);
                    }
                    
                    resp.ActualAddCost = Math.Round(actualAddCost, 2);
                    // For example, expenses of 1000 and additional costs of 30 give 3.00. With no
                    // expense lines, the double division gives Infinity, or NaN when the costs are
                    // also 0, rather than throwing.
                    resp.ActualAddCostPerc = Math.Round(actualAddCost / totalExpense * 100, 2);
                    // perc is a percentage, so with expenses of 1000 and perc 5 the allowed cost
                    // is 1000 * 0.05 = 50.00.
                    resp.EstimateCost = Math.Round(totalExpense * (perc / 100), 2);
                    resp.EstimateCostPerc = Math.Round(perc, 2);

                    return resp;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new CheckCostsDocumentResponse(ex);
            }           
        }

        public GetSummarySuppInvoiceResponse Any(GetSummarySuppInvoiceRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var dbDocuments);

                return dbDocuments.GetSummarySuppInvoice(request.Filter);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetSummarySuppInvoiceResponse(ex);
            }
        }

        public GetSummarySuppPackingSlipResponse Any(GetSummarySuppPackingSlipRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var dbDocuments);

                return dbDocuments.GetSummarySuppPackingSlip(request.Filter);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetSummarySuppPackingSlipResponse(ex);
            }
        }

        public GetSummaryCustInvoiceResponse Any(GetSummaryCustInvoiceRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var dbDocuments);

                return dbDocuments.GetSummaryCustInvoice(request.Filter);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetSummaryCustInvoiceResponse(ex);
            }
        }

        public GetSummaryCustPackingSlipResponse Any(GetSummaryCustPackingSlipRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var dbDocuments);

                return dbDocuments.GetSummaryCustPackingSlip(request.Filter);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetSummaryCustPackingSlipResponse(ex);
            }
        }

        public GetSummarySellCashBarrierResponse Any(GetSummarySellCashBarrierRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var dbDocuments);

                return dbDocuments.GetSummarySellCashBarrier(request.Filter);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetSummarySellCashBarrierResponse(ex);
            }
        }

        public GetDocumentMainDocumentOfResponse Any(GetDocumentMainDocumentOfRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var dbDocuments);

                // WithLine is passed through unchanged to control what GetDocumentMainDocumentOf
                // loads for the slave document's main document.
                return dbDocuments.GetDocumentMainDocumentOf(request.SlaveDocId, request.WithLine);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetDocumentMainDocumentOfResponse(ex);
            }
        }

        public ConvertIntoInvoiceResponse Any(ConvertIntoInvoiceRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var dbDocuments);

                // The whole list of DocumentIDs and the destination document type go to the data
                // layer in a single call.
                return dbDocuments.ConvertIntoInvoice(request.DocumentIDs, request.DocumentTypeDestination);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new ConvertIntoInvoiceResponse(ex);
            }
        }

        public ReSendSellToCediResponse Any(ReSendSellToCediRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbDocuments>(out var dbDocuments);

                var document = dbDocuments.GetDocument(request.DocumentID);
                // Unconfirmed documents are refused before SendSell is reached; the thrown
                // exception ends up in the catch and returns as an error response.
                if(!document.Confirmed)
                {
                    throw new Exception("Cannot send document not confirmed yet");
                }

                // SendSell receives the freshly loaded document, with the second argument fixed to
                // true for every resend.
                dbDocuments.SendSell(document, true);

                // An empty response with no exception signals that the resend completed.
                return new ReSendSellToCediResponse();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new ReSendSellToCediResponse(ex);
            }
        }
    }
}

/*
 * Turns restaurant order lines into kitchen ticket lines, and serves the item requests of the
 * ServiceStack service. For tickets, resolveMenuCategory finds a line's menu category and
 * resolvePrinter walks up the parent categories from it to pick a printer or decide to skip
 * printing. toTicketLines keeps unpaired lines one-to-one and merges lines that share a
 * HalfGroupId into one combined line. Most Any handlers get an IDbItems through Instance, pass
 * request fields to one of its methods and wrap the result in the matching response. On an
 * exception they log it and return a response built from the exception. The cost and next-PLU
 * handlers query DatabaseEntities directly, and the device export builds a UTF-8 text file in
 * memory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Common.Enum;
using Common.Helper;
using Common.Model;
using Common.Model.Filter;
using Common.Restaurant;
using Common.Service.ServiceModel.Items.Response;
using DbCashManager;
using DbManager;
using Microsoft.EntityFrameworkCore;
using DbManager.Interfaces;
using DbManager.DbOperatons;
using ServiceStack;
using static DbManager.DbManager;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        /// <summary>
        /// Returns null when the line has no ItemId, when the item lookup finds nothing, when the
        /// item has no MenuCategoryId, or when that id is not a key of categoriesById. Otherwise it
        /// returns the category from the dictionary, so callers must pass a map that holds every
        /// category they want resolved.
        /// </summary>
        ItemsCategoryModel resolveMenuCategory(IDbItems dbItems, Dictionary<long, ItemsCategoryModel> categoriesById, DocumentLinesModel line)
        {
            if (!line.ItemId.HasValue)
                return null;
            var item = dbItems.GetItem(line.ItemId.Value, new ItemsFilter(false, false, false));
            // The null-conditional covers both a missing item and an item without a menu category,
            // so either case ends here without throwing.
            if (item?.MenuCategoryId == null)
                return null;
            return categoriesById.TryGetValue(item.MenuCategoryId.Value, out var cat) ? cat : null;
        }

        /// <summary>
        /// Walks from the given category up through its MainCategory parents and stops at the first
        /// one that sets SkipKitchenPrint or has a PrinterId. A skip flag returns null with
        /// skipPrint true. A printer id is returned as is. For example, a child with no printer
        /// under a parent with printer 7 yields 7. A child marked skip yields skip even when its
        /// parent has a printer, but a parent's skip flag is only reached when the child has no
        /// printer.
        /// </summary>
        long? resolvePrinter(Dictionary<long, ItemsCategoryModel> categoriesById, ItemsCategoryModel category, out bool skipPrint)
        {
            skipPrint = false;
            // The counter allows at most 20 categories to be visited (safety runs 0 to 19), so a
            // cycle in the MainCategory links ends with null instead of looping forever.
            var safety = 0;

            while (category != null && safety++ < 20)
            {
                if (category.SkipKitchenPrint)
                {
                    skipPrint = true;
                    return null;
                }

                if (category.PrinterId != null)
                    return category.PrinterId;

                // A parent id of null or 0 marks a top-level category, so the walk ends with null
                // and skipPrint left false.
                if (category.MainCategory == null || category.MainCategory == 0)
                    break;

                // When the parent id is not in the dictionary, TryGetValue sets category to null,
                // which ends the loop and returns null.
                categoriesById.TryGetValue(category.MainCategory.Value, out category);
            }

            return null;
        }

        /// <summary>
        /// Output keeps the input order. A line without HalfGroupId becomes one ticket line. A
        /// group of two or more lines sharing a HalfGroupId becomes one ticket line at the position
        /// of its first member. Later members are skipped. overSold is an optional set of line IDs
        /// used only to set the OverSold flag.
        /// </summary>
        List<KitchenTicketLine> toTicketLines(IEnumerable<DocumentLinesModel> lines, HashSet<long> overSold = null)
        {
            // The input is materialized once because each half group searches the whole list
            // again, and a lazy sequence would be enumerated repeatedly.
            var all = lines.ToList();
            var ticketLines = new List<KitchenTicketLine>();
            var handledGroups = new HashSet<string>();

            foreach (var line in all)
            {
                if (string.IsNullOrEmpty(line.HalfGroupId))
                {
                    ticketLines.Add(flag(toTicketLine(line), line));
                    continue;
                }

                // HashSet.Add returns false for a group id already seen, so only the first line of
                // each group builds the merged line.
                if (!handledGroups.Add(line.HalfGroupId))
                    continue;

                // The group includes the current line itself and keeps the input order of its
                // members, which fixes the order of descriptions, variations and notes below.
                var halves = all.Where(w => w.HalfGroupId == line.HalfGroupId).ToArray();

                if (halves.Length < 2)
                {
                    // Half line without its partner: print as a normal line.
                    ticketLines.Add(flag(toTicketLine(line), line));
                    continue;
                }

                var variations = new List<string>();
                var notes = new List<string>();

                foreach (var half in halves)
                {
                    // The label is the half's description without the half prefix, so each
                    // variation and note says which half it belongs to.
                    var label = stripHalfPrefix(half.Description);

                    foreach (var variation in halfVariations(half))
                        variations.Add(label + ": " + variation);

                    // Whitespace-only Info is ignored. Other notes are trimmed and labelled,
                    // unlike toTicketLine, which copies Info untouched.
                    if (!string.IsNullOrWhiteSpace(half.Info))
                        notes.Add(label + ": " + half.Info.Trim());
                }

                // CourseNumber comes from the first half, or 1 when it is null. Quantity is the
                // sum of the halves, so two halves of 1 give 2. Description joins the full,
                // unstripped descriptions, so halves D1 and D2 give "D1 + D2". Note joins the
                // labelled notes with " / ", or stays null when there are none. The merged line is
                // flagged over-sold if any half is in overSold.
                ticketLines.Add(flag(new KitchenTicketLine
                {
                    CourseNumber = line.CourseNumber ?? 1,
                    Quantity = halves.Sum(h => h.Quantity),
                    Description = string.Join(" + ", halves.Select(h => h.Description)),
                    Variations = variations.ToArray(),
                    Note = notes.Count > 0 ? string.Join(" / ", notes) : null
                }, halves));
            }

            return ticketLines;

            // A ticket line is marked over-sold when any of the order lines it prints is in overSold.
            KitchenTicketLine flag(KitchenTicketLine ticketLine, params DocumentLinesModel[] sources)
            {
                // The flag is assigned, not OR-ed, so it is false for every line when overSold is
                // null.
                ticketLine.OverSold = overSold != null && sources.Any(s => overSold.Contains(s.ID));
                return ticketLine;
            }
        }

        /// <summary>
        /// Null or empty input is returned unchanged. Otherwise HalfPrefix is removed once, and
        /// only when it starts the text. String.StartsWith(string) compares using the current
        /// culture.
        /// </summary>
        static string stripHalfPrefix(string description)
        {
            if (string.IsNullOrEmpty(description))
                return description;

            return description.StartsWith(HalfPrefix)
                ? description.Substring(HalfPrefix.Length)
                : description;
        }

        /// <summary>
        /// Yields lazily "- name" for ingredients with the Remove action and "+ name" for every
        /// other action. Null Ingredients yields nothing. The format matches toTicketLine, so half
        /// lines and whole lines read the same on a ticket.
        /// </summary>
        static IEnumerable<string> halfVariations(DocumentLinesModel line)
        {
            foreach (var ingredient in line.Ingredients ?? Array.Empty<DocumentLineIngredientModel>())
            {
                var sign = ingredient.Action == RestaurantIngredientAction.Remove ? "-" : "+";
                yield return sign + " " + ingredient.IngredientDescription;
            }
        }

        /// <summary>
        /// Maps one order line to one ticket line. A null CourseNumber becomes 1, and a null
        /// Ingredients list gives an empty Variations array rather than null.
        /// </summary>
        KitchenTicketLine toTicketLine(DocumentLinesModel line)
        {
            var variations = new List<string>();

            foreach (var ingredient in line.Ingredients ?? Array.Empty<DocumentLineIngredientModel>())
            {
                var sign = ingredient.Action == RestaurantIngredientAction.Remove ? "-" : "+";
                variations.Add(sign + " " + ingredient.IngredientDescription);
            }

            return new KitchenTicketLine
            {
                CourseNumber = line.CourseNumber ?? 1,
                Quantity = line.Quantity,
                Description = line.Description,
                Variations = variations.ToArray(),
                Note = line.Info
            };
        }

        /// <summary>
        /// Each handler from here on follows the same shape. It resolves a dependency, performs one
        /// operation and, on any exception, logs it and returns the response built from the
        /// exception instead of letting it propagate.
        /// </summary>
        public GetBrandsResponse Any(Common.Service.ServiceModel.Items.Request.GetBrandsRequest getBrands)
        {
            try
            {
                Instance<DbManager.Interfaces.IDbItems>(out var dbItems);
                return new GetBrandsResponse(dbItems.GetBrands(getBrands.BrandFilter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetBrandsResponse(e);
            }
        }

        public Common.Service.ServiceModel.Items.Response.GetItemsResponse Any(Common.Service.ServiceModel.Items.GetItemsRequest getItems)
        {
            try
            {
                Instance<IDbItems>(out var dbItems);
                return new Common.Service.ServiceModel.Items.Response.GetItemsResponse(dbItems.GetItems(getItems.ItemsFilter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.Response.GetItemsResponse(e);
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one rethrows after logging, so a failure reaches the
        /// framework's error handling instead of a response object. The file bytes are returned as
        /// application/octet-stream, and the out value from GetItemCatalogFile is discarded.
        /// </summary>
        public object Any(Common.Service.ServiceModel.Items.GetItemCatalogFileRequest request)
        {
            try
            {
                Instance<IDbItems>(out var dbItems);
                return new HttpResult(dbItems.GetItemCatalogFile(out _), "application/octet-stream");
            }
            catch (Exception e)
            {
                Logger.Error(e);
                throw;
            }
        }

        /// <summary>
        /// The CompressResponse attribute compresses the returned catalog page. The page number and
        /// page size pass straight through, and the page count comes back through the out
        /// parameter.
        /// </summary>
        [CompressResponse]
        public Common.Service.ServiceModel.Items.Response.GetItemCatalogResponse Any(Common.Service.ServiceModel.Items.GetItemCatalogRequest getCatalog)
        {
            try
            {
                Instance<IDbItems>(out var dbItems);
                var itemCatalog = dbItems.GetItemCatalog(getCatalog.CurrentPage, getCatalog.ItemsPerPage, out var pageCount);
                return new Common.Service.ServiceModel.Items.Response.GetItemCatalogResponse(itemCatalog, pageCount);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.Response.GetItemCatalogResponse(e);
            }
        }

        /// <summary>
        /// With an ItemId the item is fetched by id together with the filter. Without one, the
        /// filter alone selects the item.
        /// </summary>
        public Common.Service.ServiceModel.Items.Response.GetItemResponse Any(Common.Service.ServiceModel.Items.GetItemRequest request)
        {
            try
            {
                Instance<IDbItems>(out var dbItems);
                return request.ItemId != null ? new Common.Service.ServiceModel.Items.Response.GetItemResponse(dbItems.GetItem(request.ItemId.Value, request.Filter)) : new Common.Service.ServiceModel.Items.Response.GetItemResponse(dbItems.GetItem(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.Response.GetItemResponse(e);
            }
        }

        /// <summary>
        /// ItemID takes precedence over ItemRef when both are set. The price group is passed in
        /// both cases.
        /// </summary>
        public Common.Service.ServiceModel.Items.Response.GetItemPriceResponse Any(Common.Service.ServiceModel.Items.GetItemPriceRequest request)
        {
            try
            {
                Instance<DbManager.Interfaces.IDbItems>(out var dbItems);
                return request.ItemID.HasValue ? new Common.Service.ServiceModel.Items.Response.GetItemPriceResponse(dbItems.GetItemPrice(request.ItemID.Value, request.PriceGroupId)) : new Common.Service.ServiceModel.Items.Response.GetItemPriceResponse(dbItems.GetItemPrice(request.ItemRef, request.PriceGroupId));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.Response.GetItemPriceResponse(e);
            }
        }

        /// <summary>
        /// The parsed PLU code model and the price group from the request go unchanged to
        /// GetItemPlu.
        /// </summary>
        public Common.Service.ServiceModel.Items.GetItemPluResponse Any(Common.Service.ServiceModel.Items.GetItemPluRequest request)
        {
            try
            {
                Instance<DbManager.Interfaces.IDbItems>(out var dbItems);
                return new Common.Service.ServiceModel.Items.GetItemPluResponse(dbItems.GetItemPlu(request.ParseCodePluModel, request.PriceGroup));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.GetItemPluResponse(e);
            }
        }

        /// <summary>
        /// One string field carries either an item code or a barcode, and GetItemCodeOrBarcode
        /// receives it together with the request's filter.
        /// </summary>
        public Common.Service.ServiceModel.Items.Response.GetItemCodeOrBarcodeResponse Any(Common.Service.ServiceModel.Items.GetItemCodeOrBarcodeRequest request)
        {
            try
            {
                Instance<DbManager.Interfaces.IDbItems>(out var dbItems);
                return new Common.Service.ServiceModel.Items.Response.GetItemCodeOrBarcodeResponse(dbItems.GetItemCodeOrBarcode(request.ItemCodeOrBarcode, request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.Response.GetItemCodeOrBarcodeResponse(e);
            }

        }

        public GetItemInfoResponse Any(Common.Service.ServiceModel.Items.Request.GetItemInfoRequest request)
        {
            try
            {
                Instance<IDbItems>(out var dbItems);
                return new GetItemInfoResponse(dbItems.GetItemInfo(request.ItemId));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetItemInfoResponse(e);
            }
        }

        public GetItemsCountResponse Any(Common.Service.ServiceModel.Items.Request.GetItemsCountRequest request)
        {
            try
            {
                Instance<DbManager.Interfaces.IDbItems>(out var dbItems);
                return new GetItemsCountResponse(dbItems.GetCount(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetItemsCountResponse(e);
            }
        }

        /// <summary>
        /// Unlike its neighbours, this handler hands the whole request object to GetItemsStock
        /// rather than selected fields.
        /// </summary>
        public Common.Service.ServiceModel.Items.GetItemsStockResponse Any(Common.Service.ServiceModel.Items.GetItemsStockRequest getItemsStock)
        {
            try
            {
                Instance<DbManager.Interfaces.IDbItems>(out var dbItems);
                return new Common.Service.ServiceModel.Items.GetItemsStockResponse(dbItems.GetItemsStock(getItemsStock));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.GetItemsStockResponse(e);
            }
        }

        public AddOrUpdateItemsResponse Any(Common.Service.ServiceModel.Request.Items.AddOrUpdateItemRequest addOrUpdateItems)
        {
            try
            {
                Instance<IDbItems>(out var dbItems);
                return new AddOrUpdateItemsResponse(dbItems.AddOrUpdateItem(addOrUpdateItems.ItemModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new AddOrUpdateItemsResponse(e);
            }
        }

        /// <summary>
        /// The item id, new price and user from the request go unchanged to AddOrUpdatePriceTable.
        /// </summary>
        public Common.Service.ServiceModel.Items.AddOrUpdatePriceTableResponse Any(Common.Service.ServiceModel.Items.AddOrUpdatePriceTableRequest request)
        {
            try
            {
                Instance<IDbItems>(out var dbItems);
                return new Common.Service.ServiceModel.Items.AddOrUpdatePriceTableResponse(dbItems.AddOrUpdatePriceTable(request.ItemId,request.NewPrice,request.User));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.AddOrUpdatePriceTableResponse(e);
            }
        }

        /// <summary>
        /// The import handlers from here on each pass the request's import model to the matching
        /// IDbItems import method and wrap its result.
        /// </summary>
        public Common.Service.ServiceModel.Items.Response.ImportItemResponse Any(Common.Service.ServiceModel.Items.Request.ImportItemRequest importItemRequest)
        {
            try
            {
                Instance<IDbItems>(out var dbItems);
                return new Common.Service.ServiceModel.Items.Response.ImportItemResponse(dbItems.ImportItem(importItemRequest.ItemModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.Response.ImportItemResponse(e);
            }
        }

        public Common.Service.ServiceModel.Items.Response.ImportBarcodesResponse Any(Common.Service.ServiceModel.Items.Request.ImportBarcodesRequest importBarcodeRequest)
        {
            try
            {
                Instance<IDbItems>(out var dbItems);
                return new Common.Service.ServiceModel.Items.Response.ImportBarcodesResponse(dbItems.ImportBarcode(importBarcodeRequest.BarcodeImportModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.Response.ImportBarcodesResponse(e);
            }
        }

        public Common.Service.ServiceModel.Items.Response.ImportSuppRefResponse Any(Common.Service.ServiceModel.Items.Request.ImportSuppRefRequest importSuppRefRequest)
        {
            try
            {
                Instance<IDbItems>(out var dbItems);
                return new Common.Service.ServiceModel.Items.Response.ImportSuppRefResponse(dbItems.ImportSuppRef(importSuppRefRequest.SupplierReferenceModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.Response.ImportSuppRefResponse(e);
            }
        }

        public Common.Service.ServiceModel.Items.Response.ImportItemPriceResponse Any(Common.Service.ServiceModel.Items.Request.ImportItemPriceRequest importItemPriceRequest)
        {
            try
            {
                Instance<IDbItems>(out var dbItems);
                return new Common.Service.ServiceModel.Items.Response.ImportItemPriceResponse(dbItems.ImportPrice(importItemPriceRequest.PriceImportModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.Response.ImportItemPriceResponse(e);
            }
        }

        public Common.Service.ServiceModel.Items.ImportItemPluResponse Any(Common.Service.ServiceModel.Items.ImportItemPluRequest importItemPluRequest)
        {
            try
            {
                Instance<IDbItems>(out var dbItems);
                return new Common.Service.ServiceModel.Items.ImportItemPluResponse(dbItems.ImportPlu(importItemPluRequest.PluImportModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.ImportItemPluResponse(e);
            }
        }

        /// <summary>
        /// The request's whole list of ids is passed in one call to DeleteItems.
        /// </summary>
        public Common.Service.ServiceModel.Items.Response.DeleteItemsResponse Any(Common.Service.ServiceModel.Items.DeleteItemsRequest deleteItems)
        {
            try
            {
                Instance<IDbItems>(out var dbItems);
                return new Common.Service.ServiceModel.Items.Response.DeleteItemsResponse(dbItems.DeleteItems(deleteItems.ItemIds));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.Response.DeleteItemsResponse(e);
            }
        }

        public CheckItemResponse Any(Common.Service.ServiceModel.Items.Request.CheckItemRequest checkItemRequest)
        {
            try
            {
                Instance<IDbItems>(out var dbItems);
                return new CheckItemResponse(dbItems.CheckItem(checkItemRequest.ItemModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new CheckItemResponse(e);
            }
        }

        public Common.Service.ServiceModel.Items.Response.GetItemsReferencesResponse Any(Common.Service.ServiceModel.Items.GetItemsReferencesRequest request)
        {
            try
            {
                Instance<DbManager.Interfaces.IDbItems>(out var dbItems);
                return new GetItemsReferencesResponse(dbItems.GetItemsReferences(request.ItemsRefFilter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetItemsReferencesResponse(e);
            }
        }

        /// <summary>
        /// A ReferenceId of 0 means lookup by supplier id plus reference text. Any other value,
        /// including a negative one, is used as the reference id.
        /// </summary>
        public Common.Service.ServiceModel.Items.Response.GetItemReferenceResponse Any(Common.Service.ServiceModel.Items.GetItemReferenceRequest request)
        {
            try
            {
                Instance<DbManager.Interfaces.IDbItems>(out var dbItems);
                return request.ReferenceId == 0 ? new GetItemReferenceResponse(dbItems.GetItemReference(request.SuppId, request.Reference)) : new GetItemReferenceResponse(dbItems.GetItemReference(request.ReferenceId));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetItemReferenceResponse(e);
            }
        }

        public Common.Service.ServiceModel.Items.Response.GetItemsReferencesCountResponse Any(Common.Service.ServiceModel.Items.Request.GetItemsReferencesCountRequest request)
        {
            try
            {
                Instance<DbManager.Interfaces.IDbItems>(out var dbItems);
                return new GetItemsReferencesCountResponse(dbItems.GetItemRefCount(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetItemsReferencesCountResponse(e);
            }
        }

        /// <summary>
        /// Reads the first ItemsCost row for the item and warehouse without change tracking. The
        /// context is disposed when the method returns. A positive LastCost wins. Otherwise AvgCost
        /// is returned, so LastCost 0 with AvgCost 3.5 gives 3.5. With no row, the response gets
        /// null.
        /// </summary>
        public Common.Service.ServiceModel.Items.GetItemCostResponse Any(Common.Service.ServiceModel.Items.GetItemCostRequest request)
        {
            try
            {
                using var entities = new DatabaseEntities(false,180);
                var itemCost = entities.ItemsCost.AsNoTracking().FirstOrDefault(w => w.ItemId == request.ItemId && w.WarehouseId == request.WarehouseId);

                if (itemCost != null && itemCost.LastCost > 0)
                    return new Common.Service.ServiceModel.Items.GetItemCostResponse(itemCost.LastCost);
                
                return new Common.Service.ServiceModel.Items.GetItemCostResponse(itemCost?.AvgCost);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.GetItemCostResponse(e);
            }
        }

        /// <summary>
        /// Finds the smallest PLU number from 1 up to PluMax minus 1 that this balance does not use
        /// yet. With PluMax 5 and used PLUs {1, 2, 4}, the result is 3. Zero is returned when the
        /// balance is not found, its ID is not positive, or every number in that range is taken.
        /// </summary>
        public Common.Service.ServiceModel.Items.GetNextBalancePluResponse Any(Common.Service.ServiceModel.Items.GetNextBalancePluRequest request)
        {
            try
            {
                using var entities = new DatabaseEntities(false,180);
                var balance = entities.Balances.FirstOrDefault(w => w.ID == request.BalanceID);

                if (balance != null && balance.ID > 0)
                {
                    // The used PLUs are loaded once into an array, and each candidate is checked
                    // with a linear Contains, so the sort order does not affect the result.
                    var plus = entities.PLUTable.AsNoTracking().Where(w => w.BalanceID == request.BalanceID).Select(s => s.PLU).OrderBy(o=>o).ToArray();

                    for (int i = 1; i < balance.PluMax; i++)
                    {
                        if (!plus.Contains(i))
                        {
                            return new Common.Service.ServiceModel.Items.GetNextBalancePluResponse(i);
                        }
                    }
                }

                return new Common.Service.ServiceModel.Items.GetNextBalancePluResponse(0);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.GetNextBalancePluResponse(e);
            }
        }

        /// <summary>
        /// The selected ids, the model holding the new values, and the user are passed together to
        /// BulkUpdateItems.
        /// </summary>
        public Common.Service.ServiceModel.Items.BulkUpdateItemsResponse Any(Common.Service.ServiceModel.Items.BulkUpdateItemsRequest request)
        {
            try
            {
                Instance<IDbItems>(out var dbItems);
                return new Common.Service.ServiceModel.Items.BulkUpdateItemsResponse(dbItems.BulkUpdateItems(request.ItemIds, request.ItemsModel, request.User));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.BulkUpdateItemsResponse(e);
            }
        }

        /// <summary>
        /// The item id, the with-stock option and the warehouse id go unchanged to
        /// GetItemVariantStocks.
        /// </summary>
        public Common.Service.ServiceModel.Items.GetItemVariantStocksResponse Any(Common.Service.ServiceModel.Items.GetItemVariantStocksRequest request)
        {
            try
            {

                Instance<IDbItems>(out var dbItems);
                return new Common.Service.ServiceModel.Items.GetItemVariantStocksResponse(dbItems.GetItemVariantStocks(request.ItemId,request.WithStock,request.WarehouseID));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.GetItemVariantStocksResponse(e);
            }
        }

        /// <summary>
        /// Builds the export text for the requested device type. The header line is written first
        /// when it is non-empty, then one line per item whose row is non-empty. Each line ends with
        /// Environment.NewLine.
        /// </summary>
        public Common.Service.ServiceModel.Items.GetItemForExportDeviceResponse Any(Common.Service.ServiceModel.Items.GetItemForExportDeviceRequest request)
        {
            try
            {
                Instance<IDbItems>(out var dbItems);

                var items = dbItems.GetItemForExportDevice();

                string header = DeviceHelper.GetHeaderExport(request.DeviceImportType);

                StringBuilder content = new StringBuilder();

                if (!string.IsNullOrEmpty(header))
                    content.AppendLine(header);

                foreach (var item in items)
                {
                    var row = DeviceHelper.GetExportRow(request.DeviceImportType, item);

                    if (!string.IsNullOrEmpty(row))
                        content.AppendLine(row);
                }

                // Encoding.UTF8.GetBytes writes no byte-order mark. With no header and no rows,
                // the payload is an empty array.
                return new Common.Service.ServiceModel.Items.GetItemForExportDeviceResponse(Encoding.UTF8.GetBytes(content.ToString()));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new Common.Service.ServiceModel.Items.GetItemForExportDeviceResponse(e);
            }
        }
    }
}

/*
 * Exposes restaurant back-office operations as service handlers: sold-out items, formats, the
 * waiter catalog file, halls, tables, hall decorations, layout reset, table merging and printers.
 * Nearly every handler gets an IDbRestaurant from DbManager.Instance, hands the request data to
 * one database call and wraps the result in its response type. Any exception is logged and
 * returned inside that same response type, so callers read errors from the response body. The
 * catalog handler is the exception: it logs and rethrows. Creating a table on the fly has the most
 * logic here: it picks or creates a hall, rejects duplicate names, places the table on a free grid
 * spot clear of existing tables and decorations, and then saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DbManager;
using DbManager.Interfaces;
using Common.Helper;
using Common.Service.ServiceModel.Restaurant.Request;
using Common.Service.ServiceModel.Restaurant.Response;
using Common.Model;
using Common.Model.Filter;
using StandardHelper.MessageDictionary;
using StandardHelper.MessageDictionary._LR_Message;
using ServiceStack;

namespace Server.FenvoRia
{
    public partial class Services
    {
        /// <summary>
        /// Width and height of tables created on the fly. boundsOf also uses it in place of any
        /// width or height that is zero or negative, so such shapes still take up space when free
        /// spots are searched.
        /// </summary>
        private const double DefaultOnTheFlyTableSize = 80;

        /// <summary>
        /// Copies a waiter's edits of a document line onto the target line. Properties not listed
        /// keep the target's values. A null ingredient list becomes an empty array, so
        /// target.Ingredients is never set to null.
        /// </summary>
        private static void applyWaiterEdit(DocumentLinesModel target, DocumentLinesModel edited)
        {
            target.Quantity = edited.Quantity;
            target.UnitPrice = edited.UnitPrice;
            target.BaseUnitPrice = edited.BaseUnitPrice;
            target.UnitIngredientsVariation = edited.UnitIngredientsVariation;
            target.TotalLineVat = edited.TotalLineVat;
            target.TotalLineNoVat = edited.TotalLineNoVat;
            target.CourseNumber = edited.CourseNumber;
            target.Info = edited.Info;
            target.Ingredients = edited.Ingredients ?? Array.Empty<DocumentLineIngredientModel>();

            // The description is replaced only together with a format change, so an edited
            // description on an unchanged format is ignored.
            if (edited.FormatId != target.FormatId)
            {
                target.FormatId = edited.FormatId;
                target.Description = edited.Description;
            }
        }

        #region SoldOutItems

        /// <summary>
        /// Returns the current list of sold-out items; the request carries no parameters that are
        /// read.
        /// </summary>
        public RestaurantSoldOutItemsResponse Any(GetRestaurantSoldOutItemsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                return new RestaurantSoldOutItemsResponse(_db.GetRestaurantSoldOutItems());
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new RestaurantSoldOutItemsResponse(ex);
            }
        }

        /// <summary>
        /// Marks an item available or sold out, then returns the full refreshed sold-out list,
        /// whichever branch ran.
        /// </summary>
        public RestaurantSoldOutItemsResponse Any(SetRestaurantSoldOutItemRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                if (request.Available)
                {
                    // ItemId is passed on as a nullable value here. How a null id is handled is up
                    // to the database call.
                    _db.ClearRestaurantSoldOutItems(request.ItemId);
                }
                else
                {
                    // Marking an item as sold out needs a concrete item id.
                    if (!request.ItemId.HasValue)
                    {
                        return new RestaurantSoldOutItemsResponse(new Exception("Item not found"));
                    }

                    // A missing or non-positive quantity is stored as null. For example, Quantity
                    // 0 or -3 becomes null, while Quantity 5 stays 5.
                    var quantity = request.Quantity.HasValue && request.Quantity.Value > 0 ? request.Quantity : null;

                    // A false result means the database could not apply the mark, and it is
                    // reported as "Item not found".
                    if (!_db.SetRestaurantSoldOutItem(
                        request.ItemId.Value,
                        quantity,
                        request.CreatedBy))
                    {
                        return new RestaurantSoldOutItemsResponse(new Exception("Item not found"));
                    }
                }

                return new RestaurantSoldOutItemsResponse(_db.GetRestaurantSoldOutItems());
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new RestaurantSoldOutItemsResponse(ex);
            }
        }

        #endregion SoldOutItems

        #region RestaurantFormats

        public RestaurantFormatsResponse Any(GetRestaurantFormatsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // A null filter is replaced by a default RestaurantFormatsFilter built with (null,
                // false, true), so the database call never receives null.
                return new RestaurantFormatsResponse(_db.GetRestaurantFormats(request.Filter ?? new RestaurantFormatsFilter(null, false, true)));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new RestaurantFormatsResponse(ex);
            }
        }

        /// <summary>
        /// Uses the same default filter as the list handler, so a count and a list requested
        /// without a filter refer to the same set. The count comes back in a
        /// RestaurantFormatsResponse.
        /// </summary>
        public RestaurantFormatsResponse Any(GetRestaurantFormatsCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                return new RestaurantFormatsResponse(_db.GetRestaurantFormatsCount(request.Filter ?? new RestaurantFormatsFilter(null, false, true)));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new RestaurantFormatsResponse(ex);
            }
        }

        public RestaurantFormatsResponse Any(AddOrUpdateRestaurantFormatRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                var format = _db.AddOrUpdateRestaurantFormat(request.Format);

                // A null result from the save is reported through the response's boolean
                // constructor with false instead of as a one-element array.
                return format == null
                    ? new RestaurantFormatsResponse(false)
                    : new RestaurantFormatsResponse(new[] { format });
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new RestaurantFormatsResponse(ex);
            }
        }

        public RestaurantFormatsResponse Any(DeleteRestaurantFormatsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // A null Formats list is turned into an empty array before deletion.
                return new RestaurantFormatsResponse(_db.DeleteRestaurantFormats(request.Formats ?? Array.Empty<RestaurantFormatModel>()));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new RestaurantFormatsResponse(ex);
            }
        }

        #endregion RestaurantFormats

        #region WaiterCatalog

        /// <summary>
        /// Serves the catalog built by WaiterCatalogFile.Build as a raw binary download.
        /// </summary>
        public object Any(GetWaiterCatalogFileRequest request)
        {
            try
            {
                return new HttpResult(WaiterCatalogFile.Build(), "application/octet-stream");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // Unlike the other handlers, this one has no response type to carry an error, so
                // the exception is rethrown after logging.
                throw;
            }
        }

        #endregion WaiterCatalog

        #region RestaurantHalls

        public GetRestaurantHallsResponse Any(GetRestaurantHallsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // The filter is passed through unchanged, including when it is null.
                return new GetRestaurantHallsResponse(_db.GetRestaurantHalls(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                
                return new GetRestaurantHallsResponse(ex);
            }
        }
        
        public GetRestaurantHallResponse Any(GetRestaurantHallRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // Looks a single hall up by request.ID.
                return new GetRestaurantHallResponse(_db.GetRestaurantHall(request.ID));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                
                return new GetRestaurantHallResponse(ex);
            }
        }
        
        public GetRestaurantHallsCountResponse Any(GetRestaurantHallsCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // Counts halls matching the filter, which is passed as given.
                return new GetRestaurantHallsCountResponse(_db.GetRestaurantHallsCount(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                
                return new GetRestaurantHallsCountResponse(ex);
            }
        }
        
        public AddOrUpdateRestaurantHallResponse Any(AddOrUpdateRestaurantHallRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // Saves the hall model; whether it inserts or updates is decided by the database
                // layer.
                return new AddOrUpdateRestaurantHallResponse(_db.AddOrUpdateRestaurantHall(request.RestaurantHallModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new AddOrUpdateRestaurantHallResponse(ex);
            }
        }


        public DeleteRestaurantHallsResponse Any(DeleteRestaurantHallsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // Deletes the given hall models; the list is passed through without a null check.
                return new DeleteRestaurantHallsResponse(_db.DeleteRestaurantHalls(request.RestaurantHallModels));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new DeleteRestaurantHallsResponse(ex);
            }
        }
        #endregion
        
        #region RestaurantTables
        
        public GetRestaurantTablesResponse Any(GetRestaurantTablesRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // The filter is passed through unchanged, including when it is null.
                return new GetRestaurantTablesResponse(_db.GetRestaurantTables(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                
                return new GetRestaurantTablesResponse(ex);
            }
        }
        
        public GetRestaurantTableResponse Any(GetRestaurantTableRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // Looks a single table up by request.ID.
                return new GetRestaurantTableResponse(_db.GetRestaurantTable(request.ID));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                
                return new GetRestaurantTableResponse(ex);
            }
        }
        
        public GetRestaurantTablesCountResponse Any(GetRestaurantTablesCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // Counts tables matching the filter, which is passed as given.
                return new GetRestaurantTablesCountResponse(_db.GetRestaurantTablesCount(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                
                return new GetRestaurantTablesCountResponse(ex);
            }
        }
        
        public AddOrUpdateRestaurantTableResponse Any(AddOrUpdateRestaurantTableRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // Saves the table model as sent. Unlike the on-the-fly handler below, no placement
                // or default values are computed here.
                return new AddOrUpdateRestaurantTableResponse(_db.AddOrUpdateRestaurantTable(request.RestaurantTableModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new AddOrUpdateRestaurantTableResponse(ex);
            }
        }

        /// <summary>
        /// Creates a table from just a name, picking or creating a hall and a free position.
        /// Validation failures and creation failures come back as a message in the response. A
        /// success returns the table, its hall and whether that hall was created.
        /// </summary>
        public AddRestaurantTableOnTheFlyResponse Any(AddRestaurantTableOnTheFlyRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // Empty or whitespace CreatedBy values are recorded as "System".
                string user = string.IsNullOrWhiteSpace(request.CreatedBy) ? "System" : request.CreatedBy;

                // One timestamp is shared by the hall, if one is created, and the table, so both
                // carry the same UpdateDate.
                DateTime now = DateTime.Now;

                // A null name becomes empty and surrounding spaces are removed, so "  " is
                // rejected below as a missing name.
                string tableName = (request.Table ?? string.Empty).Trim();

                if (tableName.Length == 0)
                {
                    return new AddRestaurantTableOnTheFlyResponse(
                        LR_Message.TableNameRequired);
                }

                // Only enabled halls are loaded. A null result is treated as no halls.
                RestaurantHallModel[] halls = _db.GetRestaurantHalls(new RestaurantHallsFilter("", null, false, true)
                {
                    Enabled = true,
                }) ?? new RestaurantHallModel[0];

                // With a HallId, only an enabled hall with that id is accepted. Without one, the
                // first enabled hall returned is used. A HallId that matches nothing leaves hall
                // null and leads to a new default hall, not an error.
                RestaurantHallModel hall = request.HallId.HasValue
                    ? halls.FirstOrDefault(w => w.ID == request.HallId.Value)
                    : halls.FirstOrDefault();

                bool hallCreated = false;

                if (hall == null)
                {
                    // Creates a default-named, enabled hall to hold the table when no usable hall
                    // exists.
                    hall = _db.AddOrUpdateRestaurantHall(new RestaurantHallModel
                    {
                        Hall = LR_Message.DefaultHallName,
                        Enabled = true,
                        UpdateBy = user,
                        UpdateDate = now,
                    });

                    if (hall == null)
                    {
                        return new AddRestaurantTableOnTheFlyResponse(
                            LR_Message.TableCreationFailed);
                    }

                    hallCreated = true;
                }

                // Loads the existing tables of the chosen hall; they feed both the duplicate check
                // and the placement.
                RestaurantTableModel[] existing = _db.GetRestaurantTables(new RestaurantTablesFilter("", null, false, true)
                {
                    HallId = hall.ID
                }) ?? new RestaurantTableModel[0];

                // Names are compared after trimming and ignoring case under the current culture.
                // For example, an existing " Terrace 1 " blocks a new "terrace 1". The check only
                // covers tables in this hall.
                if (existing.Any(w => string.Equals((w.Table ?? string.Empty).Trim(), tableName, StringComparison.CurrentCultureIgnoreCase)))
                {
                    return new AddRestaurantTableOnTheFlyResponse(
                        string.Format(LR_Message.TableAlreadyExists, tableName, hall.Hall));
                }

                // A null result means the database did not save the table.
                RestaurantTableModel tableModel = createOnTheFlyTable(
                    _db,
                    hall,
                    existing,
                    tableName,
                    request.Seats,
                    request.OnlyForThisService,
                    user,
                    now);

                if (tableModel == null)
                {
                    return new AddRestaurantTableOnTheFlyResponse(
                        LR_Message.TableCreationFailed);
                }

                // hallCreated tells the caller that a default hall was also added.
                return new AddRestaurantTableOnTheFlyResponse(
                    tableModel,
                    hall,
                    hallCreated);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new AddRestaurantTableOnTheFlyResponse(ex);
            }
        }

        /// <summary>
        /// Builds and saves a square table at a free spot in the hall. Seats of zero or less
        /// default to 2.
        /// </summary>
        private RestaurantTableModel createOnTheFlyTable(
            IDbRestaurant _db,
            RestaurantHallModel hall,
            RestaurantTableModel[] existing,
            string tableName,
            int seats,
            bool onlyForThisService,
            string user,
            DateTime now)
        {
            // Decorations of the same hall count as obstacles just like tables.
            RestaurantHallDecorationModel[] decorations = _db.GetRestaurantHallDecorations(new RestaurantHallDecorationsFilter(null, false, true)
            {
                HallId = hall.ID,
            }) ?? new RestaurantHallDecorationModel[0];

            // The number of existing tables is the fallback index used if the grid scan finds no
            // free spot.
            var spot = findFreeSpot(existing, decorations, DefaultOnTheFlyTableSize, existing.Length);

            RestaurantTableModel tableModel = new RestaurantTableModel
            {
                HallId = hall.ID,
                Table = tableName,
                Seats = seats > 0 ? seats : 2,
                Enabled = true,
                Status = Common.Enum.RestaurantTableStatus.Free,
                Shape = Common.Enum.TableShape.Square,
                PosX = spot.Item1,
                PosY = spot.Item2,
                Width = DefaultOnTheFlyTableSize,
                Height = DefaultOnTheFlyTableSize,
                IsTemporary = onlyForThisService,
                UpdateBy = user,
                UpdateDate = now,
            };

            // A table that is not temporary gets its starting position, size, rotation, seats and
            // shape recorded as its default values. Temporary tables get no defaults.
            if (!tableModel.IsTemporary)
            {
                tableModel.DefaultPosX = tableModel.PosX;
                tableModel.DefaultPosY = tableModel.PosY;
                tableModel.DefaultWidth = tableModel.Width;
                tableModel.DefaultHeight = tableModel.Height;
                tableModel.DefaultRotation = tableModel.Rotation;
                tableModel.DefaultSeats = tableModel.Seats;
                tableModel.DefaultShape = tableModel.Shape;
            }

            return _db.AddOrUpdateRestaurantTable(tableModel);
        }

        /// <summary>
        /// Returns the first grid point where a size-by-size square, kept spotMargin away from
        /// every occupied box, fits on the canvas. Points are scanned row by row, top to bottom and
        /// left to right, in 20-unit steps starting at (20,20). For an empty hall this gives
        /// (20,20). With one 80x80 table at (20,20), its box is (20,20,100,100), so x must reach at
        /// least 110, and the first free point is (120,20).
        /// </summary>
        private (double, double) findFreeSpot(
            RestaurantTableModel[] tables,
            RestaurantHallDecorationModel[] decorations,
            double size,
            int fallbackIndex)
        {
            const double gridSize = 20;
            const double spotMargin = 10;
            const double canvasMargin = 20;

            var occupied = new List<(double, double, double, double)>();

            foreach (RestaurantTableModel table in tables)
            {
                // Temporary tables whose width and height are both zero or less are left out. Any
                // other table with a missing dimension is counted at the default size by boundsOf.
                if (table.IsTemporary && table.Width <= 0 && table.Height <= 0)
                {
                    continue;
                }

                occupied.Add(boundsOf(table.PosX, table.PosY, table.Width, table.Height, table.Rotation));
            }

            foreach (RestaurantHallDecorationModel decoration in decorations)
            {
                occupied.Add(boundsOf(decoration.PosX, decoration.PosY, decoration.Width, decoration.Height, decoration.Rotation));
            }

            // The extent starts at one table's width past the margin, so even an empty hall yields
            // a canvas larger than the first spot.
            double maxRight = canvasMargin + size;
            double maxBottom = canvasMargin + size;

            foreach (var (left, top, right, bottom) in occupied)
            {
                if (right > maxRight)
                {
                    maxRight = right;
                }

                if (bottom > maxBottom)
                {
                    maxBottom = bottom;
                }
            }

            // The canvas is at least 1200 by 800 and grows to leave one table size plus a margin
            // beyond the furthest right and bottom edges.
            double canvasWidth = Math.Max(1200, maxRight + size + canvasMargin);
            double canvasHeight = Math.Max(800, maxBottom + size + canvasMargin);

            for (double y = canvasMargin; y + size <= canvasHeight; y += gridSize)
            {
                for (double x = canvasMargin; x + size <= canvasWidth; x += gridSize)
                {
                    bool isFree = true;

                    foreach (var (left, top, right, bottom) in occupied)
                    {
                        // This is a rectangle-overlap test with each occupied box grown by
                        // spotMargin on every side, so touching within 10 units counts as taken.
                        if (x < right + spotMargin
                            && x + size > left - spotMargin
                            && y < bottom + spotMargin
                            && y + size > top - spotMargin)
                        {
                            isFree = false;
                            break;
                        }
                    }

                    if (isFree)
                    {
                        return (x, y);
                    }
                }
            }

            // If no grid point is free, positions are laid out six per row in steps of size plus
            // margin (100). For example, fallbackIndex 7 gives column 1, row 1, which is
            // (120,120).
            return (canvasMargin + (fallbackIndex % 6) * (size + canvasMargin),
                    canvasMargin + (fallbackIndex / 6) * (size + canvasMargin));
        }

        /// <summary>
        /// Returns the axis-aligned box (left, top, right, bottom) around a rectangle rotated by
        /// rotation degrees about its centre. The position is taken as the top-left corner of the
        /// unrotated rectangle.
        /// </summary>
        private (double, double, double, double) boundsOf(double posX, double posY, double width, double height, double rotation)
        {
            double w = width > 0 ? width : DefaultOnTheFlyTableSize;
            double h = height > 0 ? height : DefaultOnTheFlyTableSize;

            // Absolute cosine and sine keep the box size correct for any quadrant of the angle.
            double radians = rotation * Math.PI / 180;
            double cos = Math.Abs(Math.Cos(radians));
            double sin = Math.Abs(Math.Sin(radians));

            // For example, an 80x40 rectangle at 90 degrees gives ew 40 and eh 80. At (0,0) its
            // centre is (40,20), so the box is (20,-20,60,60).
            double ew = w * cos + h * sin;
            double eh = w * sin + h * cos;

            double cx = posX + w / 2;
            double cy = posY + h / 2;

            return (cx - ew / 2, cy - eh / 2, cx + ew / 2, cy + eh / 2);
        }

        public DeleteRestaurantTablesResponse Any(DeleteRestaurantTablesRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // Deletes the given table models; the list is passed through without a null check.
                return new DeleteRestaurantTablesResponse(_db.DeleteRestaurantTables(request.RestaurantTableModels));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new DeleteRestaurantTablesResponse(ex);
            }
        }
        
        #endregion
        
        #region RestaurantHallDecorations
        
        public GetRestaurantHallDecorationsResponse Any(GetRestaurantHallDecorationsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // Returns the decorations matching the filter; the on-the-fly placement above
                // reads the same data to avoid them.
                return new GetRestaurantHallDecorationsResponse(_db.GetRestaurantHallDecorations(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                
                return new GetRestaurantHallDecorationsResponse(ex);
            }
        }
        
        public AddOrUpdateRestaurantHallDecorationResponse Any(AddOrUpdateRestaurantHallDecorationRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // Saves a decoration. A moved or new decoration changes where later on-the-fly
                // tables can be placed.
                return new AddOrUpdateRestaurantHallDecorationResponse(_db.AddOrUpdateRestaurantHallDecoration(request.RestaurantHallDecorationModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new AddOrUpdateRestaurantHallDecorationResponse(ex);
            }
        }
        
        public DeleteRestaurantHallDecorationsResponse Any(DeleteRestaurantHallDecorationsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // Deletes the given decoration models, passed through as received.
                return new DeleteRestaurantHallDecorationsResponse(_db.DeleteRestaurantHallDecorations(request.RestaurantHallDecorationModels));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new DeleteRestaurantHallDecorationsResponse(ex);
            }
        }
        
        #endregion

        #region Layout
        
        public ResetRestaurantHallLayoutResponse Any(ResetRestaurantHallLayoutRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // Resets the layout of the hall given by HallId; what is restored is decided by
                // the database layer.
                return new ResetRestaurantHallLayoutResponse(_db.ResetRestaurantHallLayout(request.HallId));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new ResetRestaurantHallLayoutResponse(ex);
            }
        }
        
        #endregion
        
        #region Merge

        public MergeRestaurantTablesResponse Any(MergeRestaurantTablesRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // Merges the listed tables using the supplied group model, all in a single
                // database call.
                return new MergeRestaurantTablesResponse(_db.MergeRestaurantTables(request.TableIds, request.GroupModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new MergeRestaurantTablesResponse(ex);
            }
        }
        
        #endregion

        #region Printers

        public GetRestaurantPrintersResponse Any(GetRestaurantPrintersRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbRestaurant>(out var _db);

                // Returns the restaurant printers matching the filter, which is passed as given.
                return new GetRestaurantPrintersResponse(_db.GetRestaurantPrinters(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetRestaurantPrintersResponse(ex);
            }
        }

        #endregion
    }
}

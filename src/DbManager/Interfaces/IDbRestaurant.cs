/*
 * Declares the restaurant database contract in groups: halls, tables, hall decorations, formats,
 * sold-out items, printers and order payments. Most groups offer a filtered read, a count,
 * add-or-update and delete by model array; decorations have no count. The last calls act on
 * document lines by row ID, marking split payment, kitchen status and send time.
 * CloseRestaurantOrder returns a DocumentsModel for an order, cash barrier, extra discount and
 * user.
 */
using System;
using Common.Enum;
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbRestaurant
    {
        RestaurantHallModel[] GetRestaurantHalls(RestaurantHallsFilter filter);
        RestaurantHallModel GetRestaurantHall(long id);
        int GetRestaurantHallsCount(RestaurantHallsFilter filter);
        RestaurantHallModel AddOrUpdateRestaurantHall(RestaurantHallModel model);
        bool DeleteRestaurantHalls(RestaurantHallModel[] models);

        RestaurantTableModel[] GetRestaurantTables(RestaurantTablesFilter filter);
        RestaurantTableModel GetRestaurantTable(long id);
        int GetRestaurantTablesCount(RestaurantTablesFilter filter);
        RestaurantTableModel AddOrUpdateRestaurantTable(RestaurantTableModel model);
        bool DeleteRestaurantTables(RestaurantTableModel[] models);
        /// <summary>
        /// Takes only the hall ID and returns an array of tables rather than a hall.
        /// </summary>
        RestaurantTableModel[] ResetRestaurantHallLayout(long hallId);
        /// <summary>
        /// Takes the IDs of the tables to merge plus a model for the group, and returns a single
        /// table.
        /// </summary>
        RestaurantTableModel MergeRestaurantTables(long[] tableIds, RestaurantTableModel groupModel);

        RestaurantHallDecorationModel[] GetRestaurantHallDecorations(RestaurantHallDecorationsFilter filter);
        RestaurantHallDecorationModel AddOrUpdateRestaurantHallDecoration(RestaurantHallDecorationModel model);
        bool DeleteRestaurantHallDecorations(RestaurantHallDecorationModel[] models);

        RestaurantFormatModel[] GetRestaurantFormats(RestaurantFormatsFilter filter);
        int GetRestaurantFormatsCount(RestaurantFormatsFilter filter);
        RestaurantFormatModel AddOrUpdateRestaurantFormat(RestaurantFormatModel model);
        bool DeleteRestaurantFormats(RestaurantFormatModel[] models);

        /// <summary>
        /// Sold-out items are read with no filter. The set call has a nullable quantity, and the
        /// clear call has a nullable item ID.
        /// </summary>
        RestaurantSoldOutItemModel[] GetRestaurantSoldOutItems();
        bool SetRestaurantSoldOutItem(long itemId, double? quantity, string createdBy);
        void ClearRestaurantSoldOutItems(long? itemId);

        RestaurantPrinterModel[] GetRestaurantPrinters(RestaurantPrintersFilter filter);
        RestaurantPrinterModel GetRestaurantPrinter(long id);
        int GetRestaurantPrintersCount(RestaurantPrintersFilter filter);
        RestaurantPrinterModel AddOrUpdateRestaurantPrinter(RestaurantPrinterModel model);
        bool DeleteRestaurantPrinters(RestaurantPrinterModel[] models);

        /// <summary>
        /// Payments are added and read, but no update or delete for them is declared.
        /// </summary>
        RestaurantOrderPaymentModel AddRestaurantOrderPayment(RestaurantOrderPaymentModel model);
        RestaurantOrderPaymentModel[] GetRestaurantOrderPayments(RestaurantOrderPaymentsFilter filter);
        void MarkDocumentLinesSplitPayment(long[] rowIds, long paymentId);
        DocumentsModel CloseRestaurantOrder(long orderId, long cashBarrierId, double additionalDiscount, string user);
        /// <summary>
        /// Kitchen status uses the RestaurantOrderRowStatus enum. The sent mark takes an explicit
        /// time, so the caller supplies the clock value.
        /// </summary>
        void MarkDocumentLinesKitchenStatus(long[] rowIds, RestaurantOrderRowStatus status);
        void MarkDocumentLinesSent(long[] rowIds, DateTime sentAt);
    }
}

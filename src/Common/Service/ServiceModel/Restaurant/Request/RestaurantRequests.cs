/*
 * Request contracts for the restaurant module: kitchen board, device lookups, offline and online
 * table orders, line sync, the catalogues of ingredients, devices, halls, tables, decorations and
 * printers, sold-out items, formats, table merging, split payments, closing, kitchen sends and
 * reprints. Catalogue kinds follow one pattern of list by filter, fetch by long ID, count by
 * filter, save of one model and delete of many; hall decorations have only list, save and delete.
 * Each request names its response through IReturn, except the waiter catalogue file, which returns
 * raw bytes. Several optional inputs are nullable so that an absent value differs from zero.
 */
using Common.Enum;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.Restaurant.Response;
using ServiceStack;

namespace Common.Service.ServiceModel.Restaurant.Request
{
    /// <summary>
    /// Sets one status on the listed rows of a single order; RowIds scopes the change within
    /// OrderId.
    /// </summary>
    public class SetRestaurantOrderRowsStatusRequest : IReturn<SetRestaurantOrderRowsStatusResponse>
    {
        public long OrderId { get; set; }
        public long[] RowIds { get; set; }
        public RestaurantOrderRowStatus Status { get; set; }
    }

    /// <summary>
    /// No fields: the kitchen board is requested with no input.
    /// </summary>
    public class GetKitchenBoardRequest : IReturn<GetKitchenBoardResponse> { }

    /// <summary>
    /// Carries no fields, so the device is not named in the request.
    /// </summary>
    public class GetMyRestaurantTableDeviceRequest : IReturn<GetMyRestaurantTableDeviceResponse> { }

    /// <summary>
    /// Returns byte[] directly instead of a ResponseBase type, so a typed client gets the raw file
    /// bytes and no Result or Error fields.
    /// </summary>
    public class GetWaiterCatalogFileRequest : IReturn<byte[]> { }

    /// <summary>
    /// Sends a batch of line changes for one order in a single call.
    /// </summary>
    public class SyncRestaurantOrderLinesRequest : IReturn<SyncRestaurantOrderLinesResponse>
    {
        public long OrderId { get; set; }
        public RestaurantLineChangeModel[] Changes { get; set; }
        /// <summary>
        /// Nullable: null means no covers value is sent, which differs from 0.
        /// </summary>
        public int? Covers { get; set; }
        /// <summary>
        /// CreatedBy is a free string set by the client and appears on most write requests in this
        /// file.
        /// </summary>
        public string CreatedBy { get; set; }
    }

    /// <summary>
    /// The type lets a client send TableId, NewTable, both or neither; nothing here checks the
    /// combination.
    /// </summary>
    public class OpenRestaurantTableOrderOfflineRequest : IReturn<OpenRestaurantTableOrderOfflineResponse>
    {
        /// <summary>
        /// A string id that also appears on OpenRestaurantTableOrderRequest.
        /// </summary>
        public string ClientGuid { get; set; }
        public long? TableId { get; set; }
        public RestaurantNewTableModel NewTable { get; set; }
        public int? Covers { get; set; }
        public string CreatedBy { get; set; }
    }

    /// <summary>
    /// Ingredient catalogue: list, fetch by ID, count, save one and delete many, the same set used
    /// below for each device kind, halls, tables and printers.
    /// </summary>
    public class GetRestaurantIngredientsRequest : IReturn<GetRestaurantIngredientsResponse> { public RestaurantIngredientsFilter Filter { get; set; } }

    public class GetRestaurantIngredientRequest : IReturn<GetRestaurantIngredientResponse> { public long ID { get; set; } }

    public class GetRestaurantIngredientsCountRequest : IReturn<GetRestaurantIngredientsCountResponse> { public RestaurantIngredientsFilter Filter { get; set; } }

    public class AddOrUpdateRestaurantIngredientRequest : IReturn<AddOrUpdateRestaurantIngredientResponse> { public RestaurantIngredientModel RestaurantIngredientModel { get; set; } }

    public class DeleteRestaurantIngredientsRequest : IReturn<DeleteRestaurantIngredientsResponse> { public RestaurantIngredientModel[] RestaurantIngredientModels { get; set; } }

    /// <summary>
    /// Waiter device catalogue, with the same five calls as ingredients.
    /// </summary>
    public class GetRestaurantWaiterDevicesRequest : IReturn<GetRestaurantWaiterDevicesResponse> { public RestaurantWaiterDevicesFilter Filter { get; set; } }

    public class GetRestaurantWaiterDeviceRequest : IReturn<GetRestaurantWaiterDeviceResponse> { public long ID { get; set; } }

    public class GetRestaurantWaiterDevicesCountRequest : IReturn<GetRestaurantWaiterDevicesCountResponse> { public RestaurantWaiterDevicesFilter Filter { get; set; } }

    public class AddOrUpdateRestaurantWaiterDeviceRequest : IReturn<AddOrUpdateRestaurantWaiterDeviceResponse> { public RestaurantWaiterDeviceModel RestaurantWaiterDeviceModel { get; set; } }

    public class DeleteRestaurantWaiterDevicesRequest : IReturn<DeleteRestaurantWaiterDevicesResponse> { public RestaurantWaiterDeviceModel[] RestaurantWaiterDeviceModels { get; set; } }

    /// <summary>
    /// Kitchen device catalogue, same five calls.
    /// </summary>
    public class GetRestaurantKitchenDevicesRequest : IReturn<GetRestaurantKitchenDevicesResponse> { public RestaurantKitchenDevicesFilter Filter { get; set; } }

    public class GetRestaurantKitchenDeviceRequest : IReturn<GetRestaurantKitchenDeviceResponse> { public long ID { get; set; } }

    public class GetRestaurantKitchenDevicesCountRequest : IReturn<GetRestaurantKitchenDevicesCountResponse> { public RestaurantKitchenDevicesFilter Filter { get; set; } }

    public class AddOrUpdateRestaurantKitchenDeviceRequest : IReturn<AddOrUpdateRestaurantKitchenDeviceResponse> { public RestaurantKitchenDeviceModel RestaurantKitchenDeviceModel { get; set; } }

    public class DeleteRestaurantKitchenDevicesRequest : IReturn<DeleteRestaurantKitchenDevicesResponse> { public RestaurantKitchenDeviceModel[] RestaurantKitchenDeviceModels { get; set; } }

    /// <summary>
    /// Table device catalogue, same five calls.
    /// </summary>
    public class GetRestaurantTableDevicesRequest : IReturn<GetRestaurantTableDevicesResponse> { public RestaurantTableDevicesFilter Filter { get; set; } }

    public class GetRestaurantTableDeviceRequest : IReturn<GetRestaurantTableDeviceResponse> { public long ID { get; set; } }

    public class GetRestaurantTableDevicesCountRequest : IReturn<GetRestaurantTableDevicesCountResponse> { public RestaurantTableDevicesFilter Filter { get; set; } }

    public class AddOrUpdateRestaurantTableDeviceRequest : IReturn<AddOrUpdateRestaurantTableDeviceResponse> { public RestaurantTableDeviceModel RestaurantTableDeviceModel { get; set; } }

    public class DeleteRestaurantTableDevicesRequest : IReturn<DeleteRestaurantTableDevicesResponse> { public RestaurantTableDeviceModel[] RestaurantTableDeviceModels { get; set; } }

    /// <summary>
    /// Totem device catalogue, same five calls.
    /// </summary>
    public class GetRestaurantTotemDevicesRequest : IReturn<GetRestaurantTotemDevicesResponse> { public RestaurantTotemDevicesFilter Filter { get; set; } }

    public class GetRestaurantTotemDeviceRequest : IReturn<GetRestaurantTotemDeviceResponse> { public long ID { get; set; } }

    public class GetRestaurantTotemDevicesCountRequest : IReturn<GetRestaurantTotemDevicesCountResponse> { public RestaurantTotemDevicesFilter Filter { get; set; } }

    public class AddOrUpdateRestaurantTotemDeviceRequest : IReturn<AddOrUpdateRestaurantTotemDeviceResponse> { public RestaurantTotemDeviceModel RestaurantTotemDeviceModel { get; set; } }

    public class DeleteRestaurantTotemDevicesRequest : IReturn<DeleteRestaurantTotemDevicesResponse> { public RestaurantTotemDeviceModel[] RestaurantTotemDeviceModels { get; set; } }

    /// <summary>
    /// Hall catalogue, same five calls.
    /// </summary>
    public class GetRestaurantHallsRequest : IReturn<GetRestaurantHallsResponse> { public RestaurantHallsFilter Filter { get; set; } }

    public class GetRestaurantHallRequest : IReturn<GetRestaurantHallResponse> { public long ID { get; set; } }

    public class GetRestaurantHallsCountRequest : IReturn<GetRestaurantHallsCountResponse> { public RestaurantHallsFilter Filter { get; set; } }

    public class AddOrUpdateRestaurantHallRequest : IReturn<AddOrUpdateRestaurantHallResponse> { public RestaurantHallModel RestaurantHallModel { get; set; } }

    public class DeleteRestaurantHallsRequest : IReturn<DeleteRestaurantHallsResponse> { public RestaurantHallModel[] RestaurantHallModels { get; set; } }

    /// <summary>
    /// Table catalogue, same five calls; RestaurantTableModel is also the layout type used by the
    /// merge request.
    /// </summary>
    public class GetRestaurantTablesRequest : IReturn<GetRestaurantTablesResponse> { public RestaurantTablesFilter Filter { get; set; } }

    public class GetRestaurantTableRequest : IReturn<GetRestaurantTableResponse> { public long ID { get; set; } }

    public class GetRestaurantTablesCountRequest : IReturn<GetRestaurantTablesCountResponse> { public RestaurantTablesFilter Filter { get; set; } }

    public class AddOrUpdateRestaurantTableRequest : IReturn<AddOrUpdateRestaurantTableResponse> { public RestaurantTableModel RestaurantTableModel { get; set; } }

    public class DeleteRestaurantTablesRequest : IReturn<DeleteRestaurantTablesResponse> { public RestaurantTableModel[] RestaurantTableModels { get; set; } }

    /// <summary>
    /// Decorations have only list, save and delete; there is no single fetch or count request.
    /// </summary>
    public class GetRestaurantHallDecorationsRequest : IReturn<GetRestaurantHallDecorationsResponse> { public RestaurantHallDecorationsFilter Filter { get; set; } }

    public class AddOrUpdateRestaurantHallDecorationRequest : IReturn<AddOrUpdateRestaurantHallDecorationResponse> { public RestaurantHallDecorationModel RestaurantHallDecorationModel { get; set; } }

    public class DeleteRestaurantHallDecorationsRequest : IReturn<DeleteRestaurantHallDecorationsResponse> { public RestaurantHallDecorationModel[] RestaurantHallDecorationModels { get; set; } }

    /// <summary>
    /// Printer catalogue, same five calls.
    /// </summary>
    public class GetRestaurantPrintersRequest : IReturn<GetRestaurantPrintersResponse> { public RestaurantPrintersFilter Filter { get; set; } }

    public class GetRestaurantPrinterRequest : IReturn<GetRestaurantPrinterResponse> { public long ID { get; set; } }

    public class GetRestaurantPrintersCountRequest : IReturn<GetRestaurantPrintersCountResponse> { public RestaurantPrintersFilter Filter { get; set; } }

    public class AddOrUpdateRestaurantPrinterRequest : IReturn<AddOrUpdateRestaurantPrinterResponse> { public RestaurantPrinterModel RestaurantPrinterModel { get; set; } }

    public class DeleteRestaurantPrintersRequest : IReturn<DeleteRestaurantPrintersResponse> { public RestaurantPrinterModel[] RestaurantPrinterModels { get; set; } }

    /// <summary>
    /// Takes no filter, and its response type is shared with SetRestaurantSoldOutItemRequest, so
    /// both calls return the same shape.
    /// </summary>
    public class GetRestaurantSoldOutItemsRequest : IReturn<RestaurantSoldOutItemsResponse> { }

    /// <summary>
    /// Available clears the item (all items when ItemId is null); otherwise the item is set sold
    /// out, with the quantity still left or none.
    /// </summary>
    public class SetRestaurantSoldOutItemRequest : IReturn<RestaurantSoldOutItemsResponse>
    {
        public long? ItemId { get; set; }
        /// <summary>
        /// Nullable, so no quantity and a quantity of 0 are distinct on the wire.
        /// </summary>
        public double? Quantity { get; set; }
        /// <summary>
        /// A bool, so false unless the client sets it.
        /// </summary>
        public bool Available { get; set; }
        public string CreatedBy { get; set; }
    }

    /// <summary>
    /// List, count, save and delete of formats all name RestaurantFormatsResponse, so a count comes
    /// back in the same type as a list.
    /// </summary>
    public class GetRestaurantFormatsRequest : IReturn<RestaurantFormatsResponse> { public RestaurantFormatsFilter Filter { get; set; } }

    public class GetRestaurantFormatsCountRequest : IReturn<RestaurantFormatsResponse> { public RestaurantFormatsFilter Filter { get; set; } }

    /// <summary>
    /// Properties here are Format and Formats, not the longer names ending in Model used by the
    /// other catalogues.
    /// </summary>
    public class AddOrUpdateRestaurantFormatRequest : IReturn<RestaurantFormatsResponse> { public RestaurantFormatModel Format { get; set; } }

    public class DeleteRestaurantFormatsRequest : IReturn<RestaurantFormatsResponse> { public RestaurantFormatModel[] Formats { get; set; } }

    /// <summary>
    /// HallId is nullable, so the request can be sent without a hall; the table is given by a
    /// string, not an id.
    /// </summary>
    public class AddRestaurantTableOnTheFlyRequest : IReturn<AddRestaurantTableOnTheFlyResponse>
    {
        public long? HallId { get; set; }
        public string Table { get; set; }
        /// <summary>
        /// An int, so 0 when omitted.
        /// </summary>
        public int Seats { get; set; }
        /// <summary>
        /// A bool that defaults to false when not sent.
        /// </summary>
        public bool OnlyForThisService { get; set; }
        public string CreatedBy { get; set; }
    }

    /// <summary>
    /// Non-nullable HallId, so 0 is sent when the client leaves it unset.
    /// </summary>
    public class ResetRestaurantHallLayoutRequest : IReturn<ResetRestaurantHallLayoutResponse> { public long HallId { get; set; } }

    /// <summary>
    /// The tables are merged into the first one; GroupModel, when given, is the layout of the
    /// merged group (position, size, shape, seats).
    /// </summary>
    public class MergeRestaurantTablesRequest : IReturn<MergeRestaurantTablesResponse>
    {
        /// <summary>
        /// Array order is significant here, unlike the id arrays of the other requests in this
        /// file.
        /// </summary>
        public long[] TableIds { get; set; }
        public RestaurantTableModel GroupModel { get; set; }
    }

    /// <summary>
    /// Unlike the offline variant, TableId is non-nullable and there is no NewTable.
    /// </summary>
    public class OpenRestaurantTableOrderRequest : IReturn<OpenRestaurantTableOrderResponse>
    {
        public long TableId { get; set; }
        public int? Covers { get; set; }
        public string ClientGuid { get; set; }
        public string CreatedBy { get; set; }
    }

    /// <summary>
    /// One type covers every SplitType, so it carries both RowIds and a nullable Amount; a null
    /// Amount differs from 0.
    /// </summary>
    public class SplitPaymentRequest : IReturn<SplitPaymentResponse>
    {
        public long OrderId { get; set; }
        public SplitType SplitType { get; set; }
        public long[] RowIds { get; set; }
        public double? Amount { get; set; }
        /// <summary>
        /// Each tender amount is a plain double that defaults to 0, so only the tenders actually
        /// used need to be set.
        /// </summary>
        public double PaymentCash { get; set; }
        public double PaymentPos { get; set; }
        public double PaymentTicket { get; set; }
        public double PaymentCoupon { get; set; }
        public double PaymentFidelity { get; set; }
        public double PaymentBankCheck { get; set; }
        public double Credits { get; set; }
        public double CashChange { get; set; }
        public string TicketNo { get; set; }
        public string CreatedBy { get; set; }
    }

    public class CloseRestaurantOrderRequest : IReturn<CloseRestaurantOrderResponse>
    {
        public long OrderId { get; set; }
        /// <summary>
        /// A plain double, 0 when not sent.
        /// </summary>
        public double AdditionalDiscount { get; set; }
        public string CreatedBy { get; set; }
    }

    public class GetRestaurantOrderPaymentsRequest : IReturn<GetRestaurantOrderPaymentsResponse> { public RestaurantOrderPaymentsFilter Filter { get; set; } }

    /// <summary>
    /// Names the order by id alone; unlike rectification and reprint, no RowIds are given.
    /// </summary>
    public class SendRestaurantOrderToKitchenRequest : IReturn<SendRestaurantOrderToKitchenResponse>
    {
        public long OrderId { get; set; }
        public string CreatedBy { get; set; }
    }

    public class PrintRestaurantOrderRectificationRequest : IReturn<PrintRestaurantOrderRectificationResponse>
    {
        /// <summary>
        /// RowIds names the lines the rectification covers, and RectificationType gives its kind.
        /// </summary>
        public long OrderId { get; set; }
        public long[] RowIds { get; set; }
        public KitchenRectificationType RectificationType { get; set; }
        public string CreatedBy { get; set; }
    }

    /// <summary>
    /// Same shape as the rectification request but without a rectification type.
    /// </summary>
    public class ReprintRestaurantOrderRequest : IReturn<ReprintRestaurantOrderResponse>
    {
        public long OrderId { get; set; }
        public long[] RowIds { get; set; }
        public string CreatedBy { get; set; }
    }
}

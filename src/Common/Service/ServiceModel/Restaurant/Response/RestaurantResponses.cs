/*
 * Defines the reply objects that restaurant service operations hand back to callers, each deriving
 * from ResponseBase so that success and failure travel in the same type. Every class pairs a
 * payload property (a model, an array of models, a count, a flag or row-id lists) with
 * constructors: a parameterless one, one or more failure overloads that forward an exception, an
 * exception with an integer code, or an error string to ResponseBase, and usually a success
 * overload that fills the payload. Callers choose which overload to invoke, and that choice
 * decides which members are filled and which keep their default values.
 */
using System;
using Common.Model;

namespace Common.Service.ServiceModel.Restaurant.Response
{
    /// <summary>
    /// Has no success constructor, so a caller builds it with the parameterless constructor and
    /// then assigns UpdatedRowIds and Errors itself; either array stays null if not assigned.
    /// </summary>
    public class SetRestaurantOrderRowsStatusResponse : ResponseBase
    {
        public long[] UpdatedRowIds { get; set; }
        public string[] Errors { get; set; }
        public SetRestaurantOrderRowsStatusResponse() { }
        /// <summary>
        /// The failure path forwards the exception together with an integer code to ResponseBase;
        /// UpdatedRowIds and Errors are left null on this path.
        /// </summary>
        public SetRestaurantOrderRowsStatusResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
    }

    /// <summary>
    /// Carries an array of order documents; the success overload is the only constructor that
    /// assigns Orders.
    /// </summary>
    public class GetKitchenBoardResponse : ResponseBase
    {
        public DocumentsModel[] Orders { get; set; }
        public GetKitchenBoardResponse() { }
        public GetKitchenBoardResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// Assigning the array stores the caller's reference, not a copy, so later changes the
        /// caller makes to that array are visible through Orders.
        /// </summary>
        public GetKitchenBoardResponse(DocumentsModel[] orders) { Orders = orders; }
    }

    /// <summary>
    /// Returns a single table device model; on the failure path Device stays null, so readers must
    /// check the failure state before dereferencing it.
    /// </summary>
    public class GetMyRestaurantTableDeviceResponse : ResponseBase
    {
        public RestaurantTableDeviceModel Device { get; set; }
        public GetMyRestaurantTableDeviceResponse() { }
        public GetMyRestaurantTableDeviceResponse(Exception ex) : base(ex) { }
        public GetMyRestaurantTableDeviceResponse(RestaurantTableDeviceModel device) { Device = device; }
    }

    public class SyncRestaurantOrderLinesResponse : ResponseBase
    {
        /// <summary>
        /// Order is the document after synchronisation, while Warnings and SoldOutWarnings are two
        /// separate message lists the caller can show independently.
        /// </summary>
        public DocumentsModel Order { get; set; }
        public string[] Warnings { get; set; }
        /// <summary>
        /// No constructor in this class assigns SoldOutWarnings, so it is null unless code sets it
        /// after construction.
        /// </summary>
        public string[] SoldOutWarnings { get; set; }
        public SyncRestaurantOrderLinesResponse() { }
        /// <summary>
        /// The failure overload takes an integer code in addition to the exception, unlike the
        /// single-argument failure overload used by the kitchen board and table device replies
        /// above.
        /// </summary>
        public SyncRestaurantOrderLinesResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        /// <summary>
        /// Fills only Order and Warnings; SoldOutWarnings is untouched here and must be assigned
        /// separately when needed.
        /// </summary>
        public SyncRestaurantOrderLinesResponse(DocumentsModel order, string[] warnings) { Order = order; Warnings = warnings; }
    }

    public class OpenRestaurantTableOrderOfflineResponse : ResponseBase
    {
        /// <summary>
        /// Order and Table are filled together by the four-argument constructor; the failure
        /// overloads leave both null.
        /// </summary>
        public DocumentsModel Order { get; set; }
        public RestaurantTableModel Table { get; set; }
        /// <summary>
        /// BisUsed defaults to false on every path except the four-argument constructor, so a false
        /// value on a failed reply carries no meaning of its own.
        /// </summary>
        public bool BisUsed { get; set; }
        public string RequestedName { get; set; }
        public OpenRestaurantTableOrderOfflineResponse() { }
        public OpenRestaurantTableOrderOfflineResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// The string overload reports a failure described only by a message, with no exception
        /// object, alongside the exception overload above.
        /// </summary>
        public OpenRestaurantTableOrderOfflineResponse(string error) : base(error) { }

        /// <summary>
        /// Copies all four arguments into the matching properties in one step; the reference-typed
        /// arguments are stored as given, not cloned.
        /// </summary>
        public OpenRestaurantTableOrderOfflineResponse(DocumentsModel order, RestaurantTableModel table, bool bisUsed, string requestedName)
        {
            Order = order;
            Table = table;
            BisUsed = bisUsed;
            RequestedName = requestedName;
        }
    }

    /// <summary>
    /// Opens the ingredient group: list, single item, count, add-or-update and delete replies, all
    /// of which use the one-argument exception overload for failures.
    /// </summary>
    public class GetRestaurantIngredientsResponse : ResponseBase
    {
        public RestaurantIngredientModel[] RestaurantIngredientModels { get; set; }
        public GetRestaurantIngredientsResponse() { }
        public GetRestaurantIngredientsResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// Stores the supplied array reference directly; passing null leaves
        /// RestaurantIngredientModels null, which a reader cannot tell apart from an unfilled
        /// reply.
        /// </summary>
        public GetRestaurantIngredientsResponse(RestaurantIngredientModel[] value) { RestaurantIngredientModels = value; }
    }

    public class GetRestaurantIngredientResponse : ResponseBase
    {
        public RestaurantIngredientModel RestaurantIngredientModel { get; set; }
        public GetRestaurantIngredientResponse() { }
        public GetRestaurantIngredientResponse(Exception ex) : base(ex) { }
        public GetRestaurantIngredientResponse(RestaurantIngredientModel value) { RestaurantIngredientModel = value; }
    }

    public class GetRestaurantIngredientsCountResponse : ResponseBase
    {
        /// <summary>
        /// Count is an int that starts at 0, so the failure and parameterless constructors both
        /// yield 0; the reply's failure state, not this value, distinguishes an error from an empty
        /// set.
        /// </summary>
        public int Count { get; set; }
        public GetRestaurantIngredientsCountResponse() { }
        public GetRestaurantIngredientsCountResponse(Exception ex) : base(ex) { }
        public GetRestaurantIngredientsCountResponse(int value) { Count = value; }
    }

    public class AddOrUpdateRestaurantIngredientResponse : ResponseBase
    {
        public RestaurantIngredientModel RestaurantIngredientModel { get; set; }
        public AddOrUpdateRestaurantIngredientResponse() { }
        public AddOrUpdateRestaurantIngredientResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// The returned model is the stored ingredient as the service hands it back, which may
        /// carry values the request did not.
        /// </summary>
        public AddOrUpdateRestaurantIngredientResponse(RestaurantIngredientModel value) { RestaurantIngredientModel = value; }
    }

    public class DeleteRestaurantIngredientsResponse : ResponseBase
    {
        /// <summary>
        /// Deleted is false by default, so both the failure overload and the parameterless
        /// constructor report false.
        /// </summary>
        public bool Deleted { get; set; }
        public DeleteRestaurantIngredientsResponse() { }
        public DeleteRestaurantIngredientsResponse(Exception ex) : base(ex) { }
        public DeleteRestaurantIngredientsResponse(bool value) { Deleted = value; }
    }

    /// <summary>
    /// In the waiter-device group the list, single and count replies take a one-argument exception
    /// overload, while the add-or-update and delete replies below take an exception plus an integer
    /// code; callers must use the shape each class offers.
    /// </summary>
    public class GetRestaurantWaiterDevicesResponse : ResponseBase
    {
        public RestaurantWaiterDeviceModel[] RestaurantWaiterDeviceModels { get; set; }
        public GetRestaurantWaiterDevicesResponse() { }
        public GetRestaurantWaiterDevicesResponse(Exception ex) : base(ex) { }
        public GetRestaurantWaiterDevicesResponse(RestaurantWaiterDeviceModel[] value) { RestaurantWaiterDeviceModels = value; }
    }

    public class GetRestaurantWaiterDeviceResponse : ResponseBase
    {
        public RestaurantWaiterDeviceModel RestaurantWaiterDeviceModel { get; set; }
        public GetRestaurantWaiterDeviceResponse() { }
        public GetRestaurantWaiterDeviceResponse(Exception ex) : base(ex) { }
        public GetRestaurantWaiterDeviceResponse(RestaurantWaiterDeviceModel value) { RestaurantWaiterDeviceModel = value; }
    }

    public class GetRestaurantWaiterDevicesCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetRestaurantWaiterDevicesCountResponse() { }
        public GetRestaurantWaiterDevicesCountResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// Same count pattern as the ingredient group: 0 unless this overload supplies another
        /// value.
        /// </summary>
        public GetRestaurantWaiterDevicesCountResponse(int value) { Count = value; }
    }

    public class AddOrUpdateRestaurantWaiterDeviceResponse : ResponseBase
    {
        public RestaurantWaiterDeviceModel RestaurantWaiterDeviceModel { get; set; }
        public AddOrUpdateRestaurantWaiterDeviceResponse() { }
        /// <summary>
        /// Failure here carries an integer code as well as the exception, unlike the
        /// single-argument overloads of the sibling waiter-device list and count replies.
        /// </summary>
        public AddOrUpdateRestaurantWaiterDeviceResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        /// <summary>
        /// Offers a message-only failure overload in addition to the exception-plus-code one, so a
        /// save can be rejected without constructing an exception.
        /// </summary>
        public AddOrUpdateRestaurantWaiterDeviceResponse(string error) : base(error) { }
        public AddOrUpdateRestaurantWaiterDeviceResponse(RestaurantWaiterDeviceModel value) { RestaurantWaiterDeviceModel = value; }
    }

    public class DeleteRestaurantWaiterDevicesResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteRestaurantWaiterDevicesResponse() { }
        /// <summary>
        /// Delete failures carry an integer code; Deleted remains false on this path.
        /// </summary>
        public DeleteRestaurantWaiterDevicesResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        public DeleteRestaurantWaiterDevicesResponse(bool value) { Deleted = value; }
    }

    /// <summary>
    /// Every kitchen-device reply uses the exception-plus-code failure overload, and the
    /// add-or-update reply also has a message-only one.
    /// </summary>
    public class GetRestaurantKitchenDevicesResponse : ResponseBase
    {
        public RestaurantKitchenDeviceModel[] RestaurantKitchenDeviceModels { get; set; }
        public GetRestaurantKitchenDevicesResponse() { }
        public GetRestaurantKitchenDevicesResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        public GetRestaurantKitchenDevicesResponse(RestaurantKitchenDeviceModel[] value) { RestaurantKitchenDeviceModels = value; }
    }

    public class GetRestaurantKitchenDeviceResponse : ResponseBase
    {
        public RestaurantKitchenDeviceModel RestaurantKitchenDeviceModel { get; set; }
        public GetRestaurantKitchenDeviceResponse() { }
        public GetRestaurantKitchenDeviceResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        public GetRestaurantKitchenDeviceResponse(RestaurantKitchenDeviceModel value) { RestaurantKitchenDeviceModel = value; }
    }

    public class GetRestaurantKitchenDevicesCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetRestaurantKitchenDevicesCountResponse() { }
        public GetRestaurantKitchenDevicesCountResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        /// <summary>
        /// Passing a count here sets Count; any other constructor leaves it at 0.
        /// </summary>
        public GetRestaurantKitchenDevicesCountResponse(int value) { Count = value; }
    }

    public class AddOrUpdateRestaurantKitchenDeviceResponse : ResponseBase
    {
        public RestaurantKitchenDeviceModel RestaurantKitchenDeviceModel { get; set; }
        public AddOrUpdateRestaurantKitchenDeviceResponse() { }
        public AddOrUpdateRestaurantKitchenDeviceResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        /// <summary>
        /// Message-only failure for a kitchen-device save, parallel to the waiter-device and
        /// table-device save replies.
        /// </summary>
        public AddOrUpdateRestaurantKitchenDeviceResponse(string error) : base(error) { }
        public AddOrUpdateRestaurantKitchenDeviceResponse(RestaurantKitchenDeviceModel value) { RestaurantKitchenDeviceModel = value; }
    }

    public class DeleteRestaurantKitchenDevicesResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteRestaurantKitchenDevicesResponse() { }
        public DeleteRestaurantKitchenDevicesResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        public DeleteRestaurantKitchenDevicesResponse(bool value) { Deleted = value; }
    }

    /// <summary>
    /// The table-device group follows the kitchen-device group exactly: exception-plus-code
    /// failures throughout and a message overload on add-or-update.
    /// </summary>
    public class GetRestaurantTableDevicesResponse : ResponseBase
    {
        public RestaurantTableDeviceModel[] RestaurantTableDeviceModels { get; set; }
        public GetRestaurantTableDevicesResponse() { }
        public GetRestaurantTableDevicesResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        public GetRestaurantTableDevicesResponse(RestaurantTableDeviceModel[] value) { RestaurantTableDeviceModels = value; }
    }

    public class GetRestaurantTableDeviceResponse : ResponseBase
    {
        public RestaurantTableDeviceModel RestaurantTableDeviceModel { get; set; }
        public GetRestaurantTableDeviceResponse() { }
        public GetRestaurantTableDeviceResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        public GetRestaurantTableDeviceResponse(RestaurantTableDeviceModel value) { RestaurantTableDeviceModel = value; }
    }

    public class GetRestaurantTableDevicesCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetRestaurantTableDevicesCountResponse() { }
        public GetRestaurantTableDevicesCountResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        public GetRestaurantTableDevicesCountResponse(int value) { Count = value; }
    }

    public class AddOrUpdateRestaurantTableDeviceResponse : ResponseBase
    {
        public RestaurantTableDeviceModel RestaurantTableDeviceModel { get; set; }
        public AddOrUpdateRestaurantTableDeviceResponse() { }
        public AddOrUpdateRestaurantTableDeviceResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        /// <summary>
        /// Message-only failure for a table-device save; RestaurantTableDeviceModel stays null on
        /// this path.
        /// </summary>
        public AddOrUpdateRestaurantTableDeviceResponse(string error) : base(error) { }
        public AddOrUpdateRestaurantTableDeviceResponse(RestaurantTableDeviceModel value) { RestaurantTableDeviceModel = value; }
    }

    public class DeleteRestaurantTableDevicesResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteRestaurantTableDevicesResponse() { }
        public DeleteRestaurantTableDevicesResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        public DeleteRestaurantTableDevicesResponse(bool value) { Deleted = value; }
    }

    /// <summary>
    /// The totem-device group repeats the same five-reply pattern with exception-plus-code
    /// failures.
    /// </summary>
    public class GetRestaurantTotemDevicesResponse : ResponseBase
    {
        public RestaurantTotemDeviceModel[] RestaurantTotemDeviceModels { get; set; }
        public GetRestaurantTotemDevicesResponse() { }
        public GetRestaurantTotemDevicesResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        public GetRestaurantTotemDevicesResponse(RestaurantTotemDeviceModel[] value) { RestaurantTotemDeviceModels = value; }
    }

    public class GetRestaurantTotemDeviceResponse : ResponseBase
    {
        public RestaurantTotemDeviceModel RestaurantTotemDeviceModel { get; set; }
        public GetRestaurantTotemDeviceResponse() { }
        public GetRestaurantTotemDeviceResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        public GetRestaurantTotemDeviceResponse(RestaurantTotemDeviceModel value) { RestaurantTotemDeviceModel = value; }
    }

    public class GetRestaurantTotemDevicesCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetRestaurantTotemDevicesCountResponse() { }
        public GetRestaurantTotemDevicesCountResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        public GetRestaurantTotemDevicesCountResponse(int value) { Count = value; }
    }

    public class AddOrUpdateRestaurantTotemDeviceResponse : ResponseBase
    {
        public RestaurantTotemDeviceModel RestaurantTotemDeviceModel { get; set; }
        public AddOrUpdateRestaurantTotemDeviceResponse() { }
        public AddOrUpdateRestaurantTotemDeviceResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        /// <summary>
        /// Message-only failure for a totem-device save, alongside the exception-plus-code
        /// overload.
        /// </summary>
        public AddOrUpdateRestaurantTotemDeviceResponse(string error) : base(error) { }
        public AddOrUpdateRestaurantTotemDeviceResponse(RestaurantTotemDeviceModel value) { RestaurantTotemDeviceModel = value; }
    }

    public class DeleteRestaurantTotemDevicesResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteRestaurantTotemDevicesResponse() { }
        public DeleteRestaurantTotemDevicesResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        public DeleteRestaurantTotemDevicesResponse(bool value) { Deleted = value; }
    }

    /// <summary>
    /// The hall group returns to one-argument exception failures and has no message-only overload
    /// on any of its replies.
    /// </summary>
    public class GetRestaurantHallsResponse : ResponseBase
    {
        public RestaurantHallModel[] RestaurantHallModels { get; set; }
        public GetRestaurantHallsResponse() { }
        public GetRestaurantHallsResponse(Exception ex) : base(ex) { }
        public GetRestaurantHallsResponse(RestaurantHallModel[] value) { RestaurantHallModels = value; }
    }

    public class GetRestaurantHallResponse : ResponseBase
    {
        public RestaurantHallModel RestaurantHallModel { get; set; }
        public GetRestaurantHallResponse() { }
        public GetRestaurantHallResponse(Exception ex) : base(ex) { }
        public GetRestaurantHallResponse(RestaurantHallModel value) { RestaurantHallModel = value; }
    }

    public class GetRestaurantHallsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetRestaurantHallsCountResponse() { }
        public GetRestaurantHallsCountResponse(Exception ex) : base(ex) { }
        public GetRestaurantHallsCountResponse(int value) { Count = value; }
    }

    public class AddOrUpdateRestaurantHallResponse : ResponseBase
    {
        public RestaurantHallModel RestaurantHallModel { get; set; }
        public AddOrUpdateRestaurantHallResponse() { }
        public AddOrUpdateRestaurantHallResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// Returns the saved hall model; the failure overload leaves it null.
        /// </summary>
        public AddOrUpdateRestaurantHallResponse(RestaurantHallModel value) { RestaurantHallModel = value; }
    }

    public class DeleteRestaurantHallsResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteRestaurantHallsResponse() { }
        public DeleteRestaurantHallsResponse(Exception ex) : base(ex) { }
        public DeleteRestaurantHallsResponse(bool value) { Deleted = value; }
    }

    /// <summary>
    /// The table group mirrors the hall group: list, single, count, add-or-update and delete, each
    /// with a one-argument exception failure.
    /// </summary>
    public class GetRestaurantTablesResponse : ResponseBase
    {
        public RestaurantTableModel[] RestaurantTableModels { get; set; }
        public GetRestaurantTablesResponse() { }
        public GetRestaurantTablesResponse(Exception ex) : base(ex) { }
        public GetRestaurantTablesResponse(RestaurantTableModel[] value) { RestaurantTableModels = value; }
    }

    public class GetRestaurantTableResponse : ResponseBase
    {
        public RestaurantTableModel RestaurantTableModel { get; set; }
        public GetRestaurantTableResponse() { }
        public GetRestaurantTableResponse(Exception ex) : base(ex) { }
        public GetRestaurantTableResponse(RestaurantTableModel value) { RestaurantTableModel = value; }
    }

    public class GetRestaurantTablesCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetRestaurantTablesCountResponse() { }
        public GetRestaurantTablesCountResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// Count defaults to 0 here too, so only the failure state separates an error from a hall
        /// or restaurant with no tables.
        /// </summary>
        public GetRestaurantTablesCountResponse(int value) { Count = value; }
    }

    public class AddOrUpdateRestaurantTableResponse : ResponseBase
    {
        public RestaurantTableModel RestaurantTableModel { get; set; }
        public AddOrUpdateRestaurantTableResponse() { }
        public AddOrUpdateRestaurantTableResponse(Exception ex) : base(ex) { }
        public AddOrUpdateRestaurantTableResponse(RestaurantTableModel value) { RestaurantTableModel = value; }
    }

    public class DeleteRestaurantTablesResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteRestaurantTablesResponse() { }
        public DeleteRestaurantTablesResponse(Exception ex) : base(ex) { }
        public DeleteRestaurantTablesResponse(bool value) { Deleted = value; }
    }

    /// <summary>
    /// Decorations have only list, add-or-update and delete replies in this group; no single-item
    /// or count reply is declared for them.
    /// </summary>
    public class GetRestaurantHallDecorationsResponse : ResponseBase
    {
        public RestaurantHallDecorationModel[] RestaurantHallDecorationModels { get; set; }
        public GetRestaurantHallDecorationsResponse() { }
        public GetRestaurantHallDecorationsResponse(Exception ex) : base(ex) { }
        public GetRestaurantHallDecorationsResponse(RestaurantHallDecorationModel[] value) { RestaurantHallDecorationModels = value; }
    }

    public class AddOrUpdateRestaurantHallDecorationResponse : ResponseBase
    {
        public RestaurantHallDecorationModel RestaurantHallDecorationModel { get; set; }
        public AddOrUpdateRestaurantHallDecorationResponse() { }
        public AddOrUpdateRestaurantHallDecorationResponse(Exception ex) : base(ex) { }
        public AddOrUpdateRestaurantHallDecorationResponse(RestaurantHallDecorationModel value) { RestaurantHallDecorationModel = value; }
    }

    public class DeleteRestaurantHallDecorationsResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteRestaurantHallDecorationsResponse() { }
        public DeleteRestaurantHallDecorationsResponse(Exception ex) : base(ex) { }
        public DeleteRestaurantHallDecorationsResponse(bool value) { Deleted = value; }
    }

    /// <summary>
    /// The printer group follows the same five-reply pattern with one-argument exception failures.
    /// </summary>
    public class GetRestaurantPrintersResponse : ResponseBase
    {
        public RestaurantPrinterModel[] RestaurantPrinterModels { get; set; }
        public GetRestaurantPrintersResponse() { }
        public GetRestaurantPrintersResponse(Exception ex) : base(ex) { }
        public GetRestaurantPrintersResponse(RestaurantPrinterModel[] value) { RestaurantPrinterModels = value; }
    }

    public class GetRestaurantPrinterResponse : ResponseBase
    {
        public RestaurantPrinterModel RestaurantPrinterModel { get; set; }
        public GetRestaurantPrinterResponse() { }
        public GetRestaurantPrinterResponse(Exception ex) : base(ex) { }
        public GetRestaurantPrinterResponse(RestaurantPrinterModel value) { RestaurantPrinterModel = value; }
    }

    public class GetRestaurantPrintersCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetRestaurantPrintersCountResponse() { }
        public GetRestaurantPrintersCountResponse(Exception ex) : base(ex) { }
        public GetRestaurantPrintersCountResponse(int value) { Count = value; }
    }

    public class AddOrUpdateRestaurantPrinterResponse : ResponseBase
    {
        public RestaurantPrinterModel RestaurantPrinterModel { get; set; }
        public AddOrUpdateRestaurantPrinterResponse() { }
        public AddOrUpdateRestaurantPrinterResponse(Exception ex) : base(ex) { }
        public AddOrUpdateRestaurantPrinterResponse(RestaurantPrinterModel value) { RestaurantPrinterModel = value; }
    }

    public class DeleteRestaurantPrintersResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteRestaurantPrintersResponse() { }
        public DeleteRestaurantPrintersResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// Deleted is only true when this overload is called with true; every other constructor
        /// leaves it false.
        /// </summary>
        public DeleteRestaurantPrintersResponse(bool value) { Deleted = value; }
    }

    /// <summary>
    /// One reply type carries the sold-out items as an array; the success overload stores the given
    /// array reference.
    /// </summary>
    public class RestaurantSoldOutItemsResponse : ResponseBase
    {
        public RestaurantSoldOutItemModel[] RestaurantSoldOutItemModels { get; set; }
        public RestaurantSoldOutItemsResponse() { }
        public RestaurantSoldOutItemsResponse(Exception ex) : base(ex) { }
        public RestaurantSoldOutItemsResponse(RestaurantSoldOutItemModel[] value) { RestaurantSoldOutItemModels = value; }
    }

    /// <summary>
    /// The answer of every format request: the list, the count, or the result of a save or delete.
    /// </summary>
    public class RestaurantFormatsResponse : ResponseBase
    {
        /// <summary>
        /// Which member carries the answer depends on the constructor used: the array overload
        /// fills this property and leaves Count at 0.
        /// </summary>
        public RestaurantFormatModel[] RestaurantFormatModels { get; set; }
        /// <summary>
        /// Filled only by the int overload; for example new RestaurantFormatsResponse(3) sets Count
        /// to 3 and leaves RestaurantFormatModels null.
        /// </summary>
        public int Count { get; set; }
        public RestaurantFormatsResponse() { }
        public RestaurantFormatsResponse(Exception ex) : base(ex) { }
        public RestaurantFormatsResponse(RestaurantFormatModel[] value) { RestaurantFormatModels = value; }
        /// <summary>
        /// Overload resolution picks this constructor for an int argument and the one below for a
        /// bool, so passing true calls the bool overload rather than converting to a count.
        /// </summary>
        public RestaurantFormatsResponse(int count) { Count = count; }
        /// <summary>
        /// Result is not declared in this class, so it is the member inherited from ResponseBase;
        /// this overload sets it and leaves both RestaurantFormatModels and Count at their
        /// defaults.
        /// </summary>
        public RestaurantFormatsResponse(bool result) { Result = result; }
    }

    /// <summary>
    /// Reports both the table and the hall it belongs to, plus whether that hall was created in the
    /// same call.
    /// </summary>
    public class AddRestaurantTableOnTheFlyResponse : ResponseBase
    {
        public RestaurantTableModel RestaurantTableModel { get; set; }
        public RestaurantHallModel RestaurantHallModel { get; set; }
        /// <summary>
        /// HallCreated is false on every path except the three-argument constructor, where it takes
        /// the caller's value.
        /// </summary>
        public bool HallCreated { get; set; }
        public AddRestaurantTableOnTheFlyResponse() { }
        public AddRestaurantTableOnTheFlyResponse(Exception ex) : base(ex) { }
        public AddRestaurantTableOnTheFlyResponse(string error) : base(error) { }

        /// <summary>
        /// Assigns table, hall and the creation flag together; if the hall already existed the
        /// caller is expected to pass false with the existing hall model.
        /// </summary>
        public AddRestaurantTableOnTheFlyResponse(RestaurantTableModel table, RestaurantHallModel hall, bool hallCreated)
        {
            RestaurantTableModel = table;
            RestaurantHallModel = hall;
            HallCreated = hallCreated;
        }
    }

    /// <summary>
    /// A layout reset answers with the affected tables as an array; failure leaves that array null.
    /// </summary>
    public class ResetRestaurantHallLayoutResponse : ResponseBase
    {
        public RestaurantTableModel[] RestaurantTableModels { get; set; }
        public ResetRestaurantHallLayoutResponse() { }
        public ResetRestaurantHallLayoutResponse(Exception ex) : base(ex) { }
        public ResetRestaurantHallLayoutResponse(RestaurantTableModel[] value) { RestaurantTableModels = value; }
    }

    /// <summary>
    /// A merge answers with a single table model; the success overload is the only one that assigns
    /// it.
    /// </summary>
    public class MergeRestaurantTablesResponse : ResponseBase
    {
        public RestaurantTableModel RestaurantTableModel { get; set; }
        public MergeRestaurantTablesResponse() { }
        public MergeRestaurantTablesResponse(Exception ex) : base(ex) { }
        public MergeRestaurantTablesResponse(RestaurantTableModel value) { RestaurantTableModel = value; }
    }

    public class OpenRestaurantTableOrderResponse : ResponseBase
    {
        public DocumentsModel Order { get; set; }
        /// <summary>
        /// AlreadyOpen lets the caller tell an order it just opened from one that was open before;
        /// it defaults to false on failure.
        /// </summary>
        public bool AlreadyOpen { get; set; }
        public OpenRestaurantTableOrderResponse() { }
        public OpenRestaurantTableOrderResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// Sets the order and the flag in one call; Order is stored as given.
        /// </summary>
        public OpenRestaurantTableOrderResponse(DocumentsModel order, bool alreadyOpen) { Order = order; AlreadyOpen = alreadyOpen; }
    }

    /// <summary>
    /// Describes a partial payment: the recorded payment, the amount still owed and which order
    /// rows remain unpaid.
    /// </summary>
    public class SplitPaymentResponse : ResponseBase
    {
        public RestaurantOrderPaymentModel RestaurantOrderPaymentModel { get; set; }
        /// <summary>
        /// Remaining is a double; for example, a reply built with payment p, remaining 12.5 and row
        /// ids {7, 9} reports 12.5 still due and rows 7 and 9 unpaid.
        /// </summary>
        public double Remaining { get; set; }
        public long[] UnpaidRowIds { get; set; }
        public SplitPaymentResponse() { }
        public SplitPaymentResponse(Exception ex) : base(ex) { }

        /// <summary>
        /// All three members are assigned together, so a success reply never has a payment without
        /// its remaining amount and unpaid-row list.
        /// </summary>
        public SplitPaymentResponse(RestaurantOrderPaymentModel payment, double remaining, long[] unpaidRowIds)
        {
            RestaurantOrderPaymentModel = payment;
            Remaining = remaining;
            UnpaidRowIds = unpaidRowIds;
        }
    }

    public class CloseRestaurantOrderResponse : ResponseBase
    {
        public DocumentsModel Order { get; set; }
        public CloseRestaurantOrderResponse() { }
        public CloseRestaurantOrderResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// Closing can fail with a plain message as well as with an exception; Order stays null on
        /// both failure paths.
        /// </summary>
        public CloseRestaurantOrderResponse(string error) : base(error) { }
        public CloseRestaurantOrderResponse(DocumentsModel order) { Order = order; }
    }

    public class GetRestaurantOrderPaymentsResponse : ResponseBase
    {
        /// <summary>
        /// Lists the payments recorded against an order; the failure overload leaves the array
        /// null.
        /// </summary>
        public RestaurantOrderPaymentModel[] RestaurantOrderPaymentModels { get; set; }
        public GetRestaurantOrderPaymentsResponse() { }
        public GetRestaurantOrderPaymentsResponse(Exception ex) : base(ex) { }
        public GetRestaurantOrderPaymentsResponse(RestaurantOrderPaymentModel[] value) { RestaurantOrderPaymentModels = value; }
    }

    /// <summary>
    /// Built without a success constructor: the caller fills SentRowIds, PendingRowIds, PrintedOn
    /// and Errors after creating it, and any array not assigned stays null.
    /// </summary>
    public class SendRestaurantOrderToKitchenResponse : ResponseBase
    {
        public long[] SentRowIds { get; set; }
        public long[] PendingRowIds { get; set; }
        /// <summary>
        /// PrintedOn and Errors are separate string arrays, so a send can report some successful
        /// print targets and some errors in the same reply.
        /// </summary>
        public string[] PrintedOn { get; set; }
        public string[] Errors { get; set; }
        public SendRestaurantOrderToKitchenResponse() { }
        /// <summary>
        /// Failure carries an exception plus an integer code and fills none of the four arrays.
        /// </summary>
        public SendRestaurantOrderToKitchenResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
    }

    /// <summary>
    /// Like the kitchen-send reply, this one has no success constructor; PrintedOn and Errors are
    /// assigned by the caller after construction.
    /// </summary>
    public class PrintRestaurantOrderRectificationResponse : ResponseBase
    {
        public string[] PrintedOn { get; set; }
        public string[] Errors { get; set; }
        public PrintRestaurantOrderRectificationResponse() { }
        public PrintRestaurantOrderRectificationResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
    }

    /// <summary>
    /// Adds ReprintedRows to the print-result pair; it is an int that stays 0 unless assigned after
    /// construction.
    /// </summary>
    public class ReprintRestaurantOrderResponse : ResponseBase
    {
        public string[] PrintedOn { get; set; }
        public string[] Errors { get; set; }
        public int ReprintedRows { get; set; }
        public ReprintRestaurantOrderResponse() { }
        /// <summary>
        /// The failure overload takes an exception and an integer code; PrintedOn, Errors and
        /// ReprintedRows keep their defaults on that path.
        /// </summary>
        public ReprintRestaurantOrderResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
    }
}

/*
 * Restaurant records: device types, halls with their tables and decorations, formats, ingredients,
 * sold-out items, printers, order payments, line changes sent by waiters, and a catalog bundle for
 * waiter devices. The four device types derive from RestaurantDeviceModel, which holds the shared
 * description, hardware id, enabled flag and update stamp; each subclass adds at most one link.
 * Tables and decorations belong to a hall through HallId and share the same position, size and
 * rotation fields.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Common.Enum;

namespace Common.Model
{
    /// <summary>
    /// Abstract, so only one of the concrete device kinds can be created.
    /// </summary>
    public abstract class RestaurantDeviceModel
    {
        public long ID { get; set; }
        public string Description { get; set; }
        public string HardwareId { get; set; }
        public bool Enabled { get; set; }
        public string UpdateBy { get; set; }
        public DateTime? UpdateDate { get; set; }
    }

    public class RestaurantWaiterDeviceModel : RestaurantDeviceModel
    {
    }

    /// <summary>
    /// Kitchen device with an optional printer id; the table and totem devices below add a table id
    /// or a cash barrier id in the same way.
    /// </summary>
    public class RestaurantKitchenDeviceModel : RestaurantDeviceModel
    {
        public long? PrinterId { get; set; }
    }

    public class RestaurantTableDeviceModel : RestaurantDeviceModel
    {
        public long? TableId { get; set; }
    }

    public class RestaurantTotemDeviceModel : RestaurantDeviceModel
    {
        public long? CashBarrierId { get; set; }
    }

    public class RestaurantHallModel
    {
        public long ID { get; set; }
        public string Hall { get; set; }
        public bool Enabled { get; set; }
        public long? CoverItemId { get; set; }
        public long? CashBarrierId { get; set; }
        public string UpdateBy { get; set; }
        public DateTime? UpdateDate { get; set; }
    }

    /// <summary>
    /// Position, size, rotation, seats and shape each have a Default counterpart holding a second
    /// copy of the same values. MergedIntoTableId holds another table's ID or null.
    /// </summary>
    public class RestaurantTableModel
    {
        public long ID { get; set; }
        public long HallId { get; set; }
        public string Table { get; set; }
        public int Seats { get; set; }
        public bool Enabled { get; set; }
        public RestaurantTableStatus Status { get; set; }
        public TableShape Shape { get; set; }
        public double PosX { get; set; }
        public double PosY { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Rotation { get; set; }
        public bool IsTemporary { get; set; }
        public double DefaultPosX { get; set; }
        public double DefaultPosY { get; set; }
        public double DefaultWidth { get; set; }
        public double DefaultHeight { get; set; }
        public double DefaultRotation { get; set; }
        public int DefaultSeats { get; set; }
        public TableShape DefaultShape { get; set; }
        public long? MergedIntoTableId { get; set; }
        public string UpdateBy { get; set; }
        public DateTime? UpdateDate { get; set; }
    }

    /// <summary>
    /// A table asked for by name when an order is opened offline.
    /// </summary>
    public class RestaurantNewTableModel
    {
        public long HallId { get; set; }
        public string Table { get; set; }
        public int Seats { get; set; }
        public bool OnlyForThisService { get; set; }
    }

    /// <summary>
    /// Positioned element of a hall, with the same position, size and rotation fields as a table
    /// but no seats or status.
    /// </summary>
    public class RestaurantHallDecorationModel
    {
        public long ID { get; set; }
        public long HallId { get; set; }
        public string Description { get; set; }
        public double PosX { get; set; }
        public double PosY { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Rotation { get; set; }
    }

    public class RestaurantFormatModel
    {
        public long ID { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// PriceVariation is a double, like the other restaurant amounts here, not a decimal as in
        /// ItemModel.
        /// </summary>
        public double PriceVariation { get; set; }
    }

    public class RestaurantIngredientModel
    {
        public long ID { get; set; }
        public string Description { get; set; }
        public double Price { get; set; }
        public bool Enabled { get; set; }
    }

    public class RestaurantSoldOutItemModel
    {
        public long ID { get; set; }
        public long ItemId { get; set; }
        /// <summary>
        /// Quantity may be null; LinesBefore is stored with the row, while OverLineIds is not
        /// mapped.
        /// </summary>
        public double? Quantity { get; set; }
        /// <summary>
        /// The lines of open orders that ordered more of the item than was left. Computed when read.
        /// </summary>
        [NotMapped]
        public long[] OverLineIds { get; set; }
        /// <summary>
        /// The lines of open orders that already held the item when it was set sold out.
        /// </summary>
        public long[] LinesBefore { get; set; }
        /// <summary>
        /// Creation stamp; unlike the update stamps elsewhere in this file, CreatedAt is not
        /// nullable.
        /// </summary>
        public string CreatedBy { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public class RestaurantPrinterModel
    {
        public long ID { get; set; }
        public string Printer { get; set; }
        public string Address { get; set; }
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// A payment of an order, split by method into separate amounts, with credits and cash change
    /// alongside; all amounts are doubles.
    /// </summary>
    public class RestaurantOrderPaymentModel
    {
        public long ID { get; set; }
        public long OrderId { get; set; }
        public double Amount { get; set; }
        public SplitType SplitType { get; set; }
        public double PaymentCash { get; set; }
        public double PaymentPos { get; set; }
        public double PaymentTicket { get; set; }
        public double PaymentCoupon { get; set; }
        public double PaymentFidelity { get; set; }
        public double PaymentBankCheck { get; set; }
        public double Credits { get; set; }
        public double CashChange { get; set; }
        public string TicketNo { get; set; }
        public string UpdateBy { get; set; }
        public DateTime? UpdateDate { get; set; }
    }

    /// <summary>
    /// One change of an order line sent by a waiter's device.
    /// </summary>
    public class RestaurantLineChangeModel
    {
        /// <summary>
        /// The line is identified both by LineGuid and by LineId; Deleted flags a removal and Line
        /// holds the line's data.
        /// </summary>
        public string LineGuid { get; set; }
        public long LineId { get; set; }
        public bool Deleted { get; set; }
        public DocumentLinesModel Line { get; set; }
    }

    /// <summary>
    /// Bundles categories, items, ingredients, halls, tables and formats in one object, stamped
    /// with the time held in BuiltAt.
    /// </summary>
    public class WaiterCatalogModel
    {
        public DateTime BuiltAt { get; set; }
        public ItemsCategoryModel[] Categories { get; set; }
        public ItemModel[] Items { get; set; }
        public RestaurantIngredientModel[] Ingredients { get; set; }
        public RestaurantHallModel[] Halls { get; set; }
        public RestaurantTableModel[] Tables { get; set; }
        public RestaurantFormatModel[] Formats { get; set; }
    }
}

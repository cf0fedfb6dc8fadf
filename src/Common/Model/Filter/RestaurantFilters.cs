/*
 * Filters for the restaurant lists: devices, halls, tables, ingredients, decorations, formats,
 * printers and order payments. The four device filters share RestaurantDevicesFilter, which adds
 * HardwareId and Enabled; because it is abstract, only a concrete device filter can be created.
 * Most filters have a constructor that passes its arguments on to FilterBase with optional
 * defaults, so new RestaurantTablesFilter("x") sets Search to "x", leaves OrderBy null, and sets
 * both IncludeDeleted and All to false.
 */
namespace Common.Model.Filter
{
    /// <summary>
    /// The base of the per-device-kind filters; its constructors are protected, so only the
    /// subclasses call them.
    /// </summary>
    public abstract class RestaurantDevicesFilter : FilterBase
    {
        public string HardwareId { get; set; }
        public bool? Enabled { get; set; }

        protected RestaurantDevicesFilter() { }

        /// <summary>
        /// Every argument is required here; the subclass constructors supply the defaults.
        /// </summary>
        protected RestaurantDevicesFilter(string search, string orderBy, bool includeDeleted, bool all)
            : base(search, orderBy, includeDeleted, all) { }
    }

    public class RestaurantWaiterDevicesFilter : RestaurantDevicesFilter
    {
        public RestaurantWaiterDevicesFilter() { }

        public RestaurantWaiterDevicesFilter(string search, string orderBy = null, bool includeDeleted = false, bool all = false)
            : base(search, orderBy, includeDeleted, all) { }
    }

    public class RestaurantKitchenDevicesFilter : RestaurantDevicesFilter
    {
        public RestaurantKitchenDevicesFilter() { }

        public RestaurantKitchenDevicesFilter(string search, string orderBy = null, bool includeDeleted = false, bool all = false)
            : base(search, orderBy, includeDeleted, all) { }
    }

    public class RestaurantTableDevicesFilter : RestaurantDevicesFilter
    {
        public RestaurantTableDevicesFilter() { }

        public RestaurantTableDevicesFilter(string search, string orderBy = null, bool includeDeleted = false, bool all = false)
            : base(search, orderBy, includeDeleted, all) { }
    }

    public class RestaurantTotemDevicesFilter : RestaurantDevicesFilter
    {
        public RestaurantTotemDevicesFilter() { }

        public RestaurantTotemDevicesFilter(string search, string orderBy = null, bool includeDeleted = false, bool all = false)
            : base(search, orderBy, includeDeleted, all) { }
    }

    public class RestaurantHallsFilter : FilterBase
    {
        public bool? Enabled { get; set; }

        public RestaurantHallsFilter() { }

        public RestaurantHallsFilter(string search, string orderBy = null, bool includeDeleted = false, bool all = false)
            : base(search, orderBy, includeDeleted, all) { }
    }

    public class RestaurantTablesFilter : FilterBase
    {
        /// <summary>
        /// HallId narrows the tables to a single hall when it is set; like Enabled, it is nullable.
        /// </summary>
        public long? HallId { get; set; }
        public bool? Enabled { get; set; }

        public RestaurantTablesFilter() { }

        public RestaurantTablesFilter(string search, string orderBy = null, bool includeDeleted = false, bool all = false)
            : base(search, orderBy, includeDeleted, all) { }
    }

    public class RestaurantIngredientsFilter : FilterBase
    {
        public bool? Enabled { get; set; }

        public RestaurantIngredientsFilter() { }

        public RestaurantIngredientsFilter(string search, string orderBy = null, bool includeDeleted = false, bool all = false)
            : base(search, orderBy, includeDeleted, all) { }
    }

    public class RestaurantHallDecorationsFilter : FilterBase
    {
        public long? HallId { get; set; }

        public RestaurantHallDecorationsFilter() { }

        /// <summary>
        /// Takes no order argument, so this constructor always leaves OrderBy null.
        /// </summary>
        public RestaurantHallDecorationsFilter(string search, bool includeDeleted = false, bool all = false)
            : base(search, null, includeDeleted, all) { }
    }

    public class RestaurantFormatsFilter : FilterBase
    {
        public RestaurantFormatsFilter() { }

        /// <summary>
        /// Like the decorations filter, this constructor accepts no order, so OrderBy stays null.
        /// </summary>
        public RestaurantFormatsFilter(string search, bool includeDeleted = false, bool all = false)
            : base(search, null, includeDeleted, all) { }
    }

    /// <summary>
    /// Has only the implicit default constructor, so search, flags and Enabled are set through
    /// properties.
    /// </summary>
    public class RestaurantPrintersFilter : FilterBase
    {
        public bool? Enabled { get; set; }
    }

    public class RestaurantOrderPaymentsFilter : FilterBase
    {
        /// <summary>
        /// Not nullable: when it is not set, OrderId is 0.
        /// </summary>
        public long OrderId { get; set; }

        public RestaurantOrderPaymentsFilter() { }

        /// <summary>
        /// Sets only OrderId; every FilterBase field keeps its default.
        /// </summary>
        public RestaurantOrderPaymentsFilter(long orderId)
        {
            OrderId = orderId;
        }
    }
}

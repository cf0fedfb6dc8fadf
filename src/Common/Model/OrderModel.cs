using System;
using System.Collections.Generic;

namespace Common.Model
{
    /// <summary>
    /// A purchase order to a supplier, for a warehouse; its lines are stored with it.
    /// </summary>
    public class OrderModel
    {
        public long ID { get; set; }
        public string Code { get; set; }
        public DateTime Date { get; set; }
        public long SupplierId { get; set; }
        public long WarehouseId { get; set; }
        public long? DepartmentId { get; set; }
        public List<OrderLineModel> Lines { get; set; } = new List<OrderLineModel>();
    }

    public class OrderLineModel
    {
        public long ItemId { get; set; }
        public string ItemCode { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public double Price { get; set; }
    }
}

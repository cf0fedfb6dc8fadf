using System;

namespace Common.Model
{
    /// <summary>
    /// Read-only row of the meat controls view: a stored lot of an item, with the item's first supplier.
    /// </summary>
    public class ViewMeatControlModel
    {
        public long ID { get; set; }
        public long ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemDescription { get; set; }
        public long? SupplierId { get; set; }
        public string SupplierDescription { get; set; }
        public string Lot { get; set; }
        public DateTime? ExpiryDate { get; set; }
    }
}

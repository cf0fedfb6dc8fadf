namespace Common.Model
{
    /// <summary>
    /// Read-only row of the item references view: an item with a supplier's code for it.
    /// </summary>
    public class ViewItemReferenceModel
    {
        public long ID { get; set; }
        public long ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemDescription { get; set; }
        public long SupplierId { get; set; }
        public string SupplierDescription { get; set; }
        public string Reference { get; set; }
    }
}

/*
 * Row of the items view, flattening an item with one barcode and its supplier's description.
 */
namespace Common.Model
{
    /// <summary>
    /// Read-only row of the items view.
    /// </summary>
    public class ViewItemModel
    {
        public long ID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// A single string, unlike the barcode array of ItemModel.
        /// </summary>
        public string Barcode { get; set; }
        public long? SupplierId { get; set; }
        public string SupplierDescription { get; set; }
        public decimal Price { get; set; }
        public bool Enabled { get; set; }
    }
}

/*
 * One barcode of an item, linked to it by ItemId, so a single item can have several barcode rows.
 */
namespace Common.Model
{
    public class BarcodeModel
    {
        public long ID { get; set; }
        public long ItemId { get; set; }
        public string Barcode { get; set; }
    }
}

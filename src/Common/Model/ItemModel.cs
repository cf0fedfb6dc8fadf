using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Common.Model
{
    public class ItemModel
    {
        public long ID { get; set; }
        public string ItemCode { get; set; }
        public string Description { get; set; }
        public bool Active { get; set; }
        public bool Deleted { get; set; }
        public long? MenuCategoryId { get; set; }
        public bool Trasmitted { get; set; }
        public bool PromoVariation { get; set; }
        public bool PriceVariation { get; set; }
        public long? CategoryId { get; set; }
        public string Brand { get; set; }
        public int? Plu { get; set; }
        // The base price, used for a price group that has no price of its own in Prices.
        public decimal Price { get; set; }
        public ItemPriceModel[] Prices { get; set; }
        public string UpdateBy { get; set; }
        public DateTime? UpdateDate { get; set; }
        // Stored as rows of the Barcodes set.
        [NotMapped]
        public string[] Barcodes { get; set; }
        public long? DepartmentId { get; set; }
    }

    public class ItemPriceModel
    {
        public long PriceGroupId { get; set; }
        public decimal Price { get; set; }
    }
}

namespace Common.Model
{
    public partial class ItemModel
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
    }
}

namespace Common.Model
{
    public partial class SellPromoModel
    {
        public long ID { get; set; }
        public bool Active { get; set; }
        public int SellPromoType { get; set; }
    }
}

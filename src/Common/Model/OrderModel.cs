namespace Common.Model
{
    public partial class OrderModel
    {
        public long ID { get; set; }
    }
}

namespace Common.Model
{
    public class PaymentMethodModel
    {
        public long ID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
    }
}

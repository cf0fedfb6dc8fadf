namespace Common.Model
{
    /// <summary>
    /// A kind of meal ticket accepted as payment, with its face value.
    /// </summary>
    public class TicketsTypeModel
    {
        public long ID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public decimal Value { get; set; }
        public bool Enabled { get; set; }
    }
}

namespace Common.Model
{
    /// <summary>
    /// A department of the cash registers.
    /// </summary>
    public class CashCategoryModel
    {
        public long ID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public long? VatID { get; set; }
    }
}

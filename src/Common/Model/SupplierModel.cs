namespace Common.Model
{
    public class SupplierModel
    {
        public long ID { get; set; }
        public string Code { get; set; }
        public string CompanyName { get; set; }
        public string VatNumber { get; set; }
        /// <summary>
        /// The most the additional costs of a document may be, as a percentage of its expenses.
        /// </summary>
        public double? AdditionalCostMaxPerc { get; set; }
    }
}

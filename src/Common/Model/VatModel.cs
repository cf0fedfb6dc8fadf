/*
 * VAT record: code, description, a decimal rate and an enabled flag.
 */
namespace Common.Model
{
    public class VatModel
    {
        public long ID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public decimal Rate { get; set; }
        public bool Enabled { get; set; }
    }
}

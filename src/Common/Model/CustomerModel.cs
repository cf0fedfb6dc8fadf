/*
 * A plain record of a customer's master data: code, company name, VAT number and fiscal code, the
 * address with its city and Cap, and the email and phone contacts.
 */
namespace Common.Model
{
    public class CustomerModel
    {
        public long ID { get; set; }
        public string Code { get; set; }
        public string CompanyName { get; set; }
        public string VatNumber { get; set; }
        public string FiscalCode { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string Cap { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
    }
}

namespace Common.Model
{
    public partial class ServerConfigModel
    {
        public string CompanyName { get; set; }
        public string CompanyVatNumber { get; set; }
        public string CompanyFiscalCode { get; set; }
        public string CompanyAddress { get; set; }
        public string CompanyCap { get; set; }
        public string CompanyCity { get; set; }
        public string CompanyProvince { get; set; }
        /// <summary>
        /// RegimeFiscale of the electronic invoice (RF01: ordinary).
        /// </summary>
        public string CompanyTaxRegime { get; set; }
        /// <summary>
        /// Where confirmed sales are posted; none: they are not sent.
        /// </summary>
        public string CediUrl { get; set; }
    }
}

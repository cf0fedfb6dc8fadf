using Common.Enum;

namespace Common.Model
{
    public class ServerConfigModel
    {
        public long ID { get; set; }
        /// <summary>
        /// A Common.Enum.ServerType value; none stored means a plain server.
        /// </summary>
        public int? ServerType { get; set; }
        public long? DefaultPriceGroupId { get; set; }
        public long? DefaultWarehouseId { get; set; }
        public string DailyClosingPath { get; set; }
        public SellImportType SellImportType { get; set; }
        public string SellImportPath { get; set; }
        public string SendVariationCashPath { get; set; }
        public string SendVariationBalancePath { get; set; }
        public long? MainAccountingAccountId { get; set; }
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

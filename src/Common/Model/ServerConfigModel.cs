using Common.Enum;

namespace Common.Model
{
    public partial class ServerConfigModel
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
    }
}

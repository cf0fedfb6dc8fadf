namespace Common.Model
{
    public partial class CashBarrierModel
    {
        /// <summary>
        /// The warehouse (shop) the register sells from: the mobile statistics select sales by it.
        /// </summary>
        public long? WarehouseId { get; set; }
    }
}

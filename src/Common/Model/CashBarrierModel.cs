using Common.Enum;

namespace Common.Model
{
    public class CashBarrierModel
    {
        public long ID { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The path of the register's own database (SQLite file).
        /// </summary>
        public string Address { get; set; }
        public CashType CashType { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// A DbManager.DbOperatons.CashBarrierState value.
        /// </summary>
        public int State { get; set; }
        /// <summary>
        /// The warehouse (shop) the register sells from: the mobile statistics select sales by it.
        /// </summary>
        public long? WarehouseId { get; set; }
    }

    /// <summary>
    /// A customer's bag weighed on the scales of a group, as the scale keeps it in its folder.
    /// </summary>
    public class BagModel
    {
        public int BalanceGroup { get; set; }
        public int BagNo { get; set; }
        public long BalanceID { get; set; }
        public BagLineModel[] Lines { get; set; }
    }

    public class BagLineModel
    {
        public int PLU { get; set; }
        public long? ItemID { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
        public decimal Amount { get; set; }
    }
}

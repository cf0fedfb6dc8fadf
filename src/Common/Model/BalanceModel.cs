namespace Common.Model
{
    public class BalanceModel
    {
        public long ID { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The folder where the scale keeps its open bags, one file "&lt;bag number&gt;.json" each.
        /// </summary>
        public string Address { get; set; }
        public int BalanceGroup { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// A DbManager.DbOperatons.BalanceState value.
        /// </summary>
        public int State { get; set; }
        public int PluMax { get; set; }
    }

    /// <summary>
    /// A PLU of a scale's list for a price group: the number the scale keys in for an item.
    /// </summary>
    public class PluModel
    {
        public long ID { get; set; }
        public long BalanceID { get; set; }
        public long PriceGroupID { get; set; }
        public int PLU { get; set; }
        public long ItemID { get; set; }
    }
}

namespace Common.Model
{
    public partial class BalanceModel
    {
        public long ID { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// A DbManager.DbOperatons.BalanceState value.
        /// </summary>
        public int State { get; set; }
        public int PluMax { get; set; }
    }

    public partial class PluModel
    {
        public long ID { get; set; }
        public long BalanceID { get; set; }
        public int PLU { get; set; }
    }
}

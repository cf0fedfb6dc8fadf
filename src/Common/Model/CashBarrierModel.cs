namespace Common.Model
{
    public partial class CashBarrierModel
    {
        public long ID { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// A DbManager.DbOperatons.CashBarrierState value.
        /// </summary>
        public int State { get; set; }
    }
}

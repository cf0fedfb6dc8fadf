namespace Common.Model
{
    public partial class PriceGroupsModel
    {
        public long ID { get; set; }
        public string Description { get; set; }
    }
}

namespace Common.Model
{
    public partial class ItemListModel
    {
        public long ID { get; set; }
    }
}

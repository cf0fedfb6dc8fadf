namespace Common.Model
{
    public partial class ItemModel
    {
        public long? DepartmentId { get; set; }
    }
}

/*
 * Price group record: just an ID and a description.
 */
namespace Common.Model
{
    public class PriceGroupsModel
    {
        public long ID { get; set; }
        public string Description { get; set; }
    }
}

/*
 * Query filter for the items view, with an optional Enabled flag and supplier id.
 */
namespace Common.Model.Filter
{
    public class ViewItemsFilter : FilterBase
    {
        public bool? Enabled { get; set; }
        public long? SupplierId { get; set; }
        public ViewItemsFilter() { }
    }
}

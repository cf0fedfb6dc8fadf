/*
 * Query filter for item references, with an optional item id and supplier id over FilterBase.
 */
namespace Common.Model.Filter
{
    public class ViewItemReferencesFilter : FilterBase
    {
        public long? ItemId { get; set; }
        public long? SupplierId { get; set; }
        public ViewItemReferencesFilter() { }
    }
}

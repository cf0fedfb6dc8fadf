using System;

namespace Common.Model.Filter
{
    public class ViewMeatControlsFilter : FilterBase
    {
        public long? ItemId { get; set; }
        public long? SupplierId { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public ViewMeatControlsFilter() { }
    }
}

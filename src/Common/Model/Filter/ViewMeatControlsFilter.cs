using System;

namespace Common.Model.Filter
{
    /// <summary>
    /// DateFrom and DateTo select by expiry date.
    /// </summary>
    public class ViewMeatControlsFilter : FilterBase
    {
        public long? ItemId { get; set; }
        public long? SupplierId { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public ViewMeatControlsFilter() { }
    }
}

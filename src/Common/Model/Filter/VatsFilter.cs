/*
 * Query filter for VAT rates, adding an optional Enabled condition to FilterBase.
 */
namespace Common.Model.Filter
{
    public class VatsFilter : FilterBase
    {
        public bool? Enabled { get; set; }
        public VatsFilter() { }
    }
}

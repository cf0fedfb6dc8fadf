/*
 * Query filter for ticket types, adding an optional Enabled condition to FilterBase.
 */
namespace Common.Model.Filter
{
    public class TicketsTypesFilter : FilterBase
    {
        public bool? Enabled { get; set; }
        public TicketsTypesFilter() { }
    }
}

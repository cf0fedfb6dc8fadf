/*
 * Query filter for warehouses, adding an optional Enabled condition to FilterBase.
 */
namespace Common.Model.Filter
{
    public class WarehousesFilter : FilterBase
    {
        public bool? Enabled { get; set; }
        public WarehousesFilter() { }
    }
}

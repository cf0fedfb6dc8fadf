/*
 * Query filter for server slaves, adding an optional Enabled condition to FilterBase.
 */
namespace Common.Model.Filter
{
    public class ServerSlavesFilter : FilterBase
    {
        public bool? Enabled { get; set; }
        public ServerSlavesFilter() { }
    }
}

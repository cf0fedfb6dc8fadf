/*
 * Nation lists use only FilterBase's search, order, deleted flag and paging.
 */
namespace Common.Model.Filter
{
    public class NationsFilter : FilterBase
    {
        public NationsFilter() { }
    }
}

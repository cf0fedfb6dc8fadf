namespace Common.Model.Filter
{
    /// <summary>
    /// What every list filter shares: the search text, the order, deleted rows and the page.
    /// With All set the page is ignored and every matching row is returned.
    /// </summary>
    public class FilterBase
    {
        public string Search { get; set; }
        public string OrderBy { get; set; }
        public bool IncludeDeleted { get; set; }
        public bool All { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }

        public FilterBase() { }

        public FilterBase(string search, string orderBy = null, bool includeDeleted = false, bool all = false)
        {
            Search = search;
            OrderBy = orderBy;
            IncludeDeleted = includeDeleted;
            All = all;
        }
    }
}

/*
 * Filters for master-data lists; suppliers, groups, departments and Caps add nothing to
 * FilterBase, while scheduled executions add an Enabled flag and events add a FromDate and ToDate
 * range.
 */
using System;

namespace Common.Model.Filter
{
    public class SuppliersFilter : FilterBase { }

    public class GroupsFilter : FilterBase { }

    public class DepartmentsFilter : FilterBase { }

    public class CapsFilter : FilterBase { }

    public class ScheduledExecutionsFilter : FilterBase
    {
        public bool? Enabled { get; set; }
    }

    public class EventsFilter : FilterBase
    {
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
    }
}

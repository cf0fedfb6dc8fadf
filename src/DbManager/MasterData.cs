using System;
using System.Linq;
using System.Linq.Expressions;
using Common.Model.Filter;
using DbManager.DbOperatons;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    /// <summary>
    /// The checks and the search shared by the master data (customers, suppliers, VAT, …).
    /// </summary>
    internal static class MasterData
    {
        public static void Required(string text, string error)
        {
            if (string.IsNullOrWhiteSpace(text))
                throw new ArgumentException(error);
        }

        /// <summary>
        /// A code, when given, may belong to one row only.
        /// </summary>
        public static void Unique<T>(long id, string code, Expression<Func<T, bool>> same, string what) where T : class
        {
            if (!string.IsNullOrWhiteSpace(code) && Taken(id, same))
                throw new ArgumentException($"{what} già usato: {code}");
        }

        public static bool Taken<T>(long id, Expression<Func<T, bool>> same) where T : class
            => EntityStore.Count<T>(q => q.Where(same).Where(e => EF.Property<long>(e, "ID") != id)) > 0;

        /// <summary>
        /// The LIKE pattern of the filter's search (case-insensitive), or null without one.
        /// </summary>
        public static string Pattern(FilterBase filter)
            => string.IsNullOrWhiteSpace(filter?.Search) ? null : $"%{filter.Search.Trim()}%";
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Common.Model.Filter;
using Microsoft.EntityFrameworkCore;

namespace DbManager.DbOperatons
{
    /// <summary>
    /// The plain list, count, get, add-or-update and delete shared by the data-access classes.
    /// The caller applies its filter's members in <c>where</c>; the page of the filter is applied here.
    /// </summary>
    public static class EntityStore
    {
        public static T[] List<T>(Func<IQueryable<T>, IQueryable<T>> where, FilterBase filter = null) where T : class
        {
            using var db = new DatabaseEntities(true);
            var query = where(db.Set<T>());
            if (filter != null && !filter.All && (filter.Skip > 0 || filter.Take > 0))
            {
                query = query.OrderBy(e => EF.Property<long>(e, "ID")).Skip(filter.Skip);
                if (filter.Take > 0)
                    query = query.Take(filter.Take);
            }
            return query.ToArray();
        }

        public static int Count<T>(Func<IQueryable<T>, IQueryable<T>> where) where T : class
        {
            using var db = new DatabaseEntities(true);
            return where(db.Set<T>()).Count();
        }

        public static T Get<T>(long id) where T : class
        {
            using var db = new DatabaseEntities(true);
            return db.Set<T>().Find(id);
        }

        /// <summary>
        /// A model with ID 0 is added; any other replaces the stored row with that ID.
        /// </summary>
        public static T AddOrUpdate<T>(T model) where T : class
        {
            using var db = new DatabaseEntities(false);
            if (IdOf(model) == 0)
                db.Add(model);
            else
                db.Update(model);
            db.SaveChanges();
            return model;
        }

        public static bool Delete<T>(IEnumerable<long> ids) where T : class
        {
            using var db = new DatabaseEntities(false);
            foreach (var id in ids ?? Enumerable.Empty<long>())
            {
                var stored = db.Set<T>().Find(id);
                if (stored != null)
                    db.Remove(stored);
            }
            db.SaveChanges();
            return true;
        }

        public static bool Delete<T>(IEnumerable<T> models) where T : class
            => Delete<T>((models ?? Enumerable.Empty<T>()).Where(m => m != null).Select(IdOf));

        public static long IdOf<T>(T model) => Convert.ToInt64(typeof(T).GetProperty("ID").GetValue(model));
    }
}

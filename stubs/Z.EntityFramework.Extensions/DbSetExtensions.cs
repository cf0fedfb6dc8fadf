// Stands in for Z.EntityFramework.Extensions: only the two members this project calls, which write at once.
using Microsoft.EntityFrameworkCore;

namespace Z.EntityFramework.Extensions
{
    public static class DbSetExtensions
    {
        public static void SingleInsert<T>(this DbSet<T> set, T entity) where T : class
        {
            var entry = set.Add(entity);
            entry.Context.SaveChanges();
            entry.State = EntityState.Detached;
        }

        public static void SingleUpdate<T>(this DbSet<T> set, T entity) where T : class
        {
            var entry = set.Update(entity);
            entry.Context.SaveChanges();
            entry.State = EntityState.Detached;
        }
    }
}

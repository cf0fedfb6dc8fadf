/*
 * Sets up the Entity Framework Core context over SQLite, with a command timeout for each instance
 * and optional no-tracking queries. When the model is built, reflection collects the entity type
 * of every DbSet property in all the partial files. Each writable public member of those types
 * that is not scalar, not NotMapped and not a relation to a stored type gets the JSON converter
 * and comparer defined below. The converter and comparer share one set of serializer options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace DbManager.DbOperatons
{
    /// <summary>
    /// The server's database (SQLite). Each area declares its sets in a partial file of its own.
    /// Scalar members are columns; a member of another set is a relation; every other member
    /// (lists, arrays, nested models) is stored as JSON text in its own column.
    /// </summary>
    public partial class DatabaseEntities : DbContext
    {
        /// <summary>
        /// OnConfiguring reads this when a context is configured, so an assignment affects only
        /// contexts configured after it. Without a DatabaseEntities entry in the configuration
        /// file, the database is server.db.
        /// </summary>
        public static string ConnectionString { get; set; } =
            ConfigurationManager.ConnectionStrings["DatabaseEntities"]?.ConnectionString ?? "Data Source=server.db";

        private readonly int _timeout;

        /// <summary>
        /// With noTracking, queries return entities this context does not watch, so SaveChanges on
        /// it writes nothing for them. The timeout is in seconds and goes to CommandTimeout.
        /// </summary>
        public DatabaseEntities(bool noTracking, int timeout = 30)
        {
            _timeout = timeout;
            if (noTracking)
                ChangeTracker.QueryTrackingBehavior = QueryTrackingBehavior.NoTracking;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite(ConnectionString, o => o.CommandTimeout(_timeout));
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            var stored = GetType().GetProperties()
                .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>))
                .Select(p => p.PropertyType.GetGenericArguments()[0]).ToHashSet();
            foreach (var type in stored)
            {
                var entity = modelBuilder.Entity(type);
                foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Example: a List<string> member is not scalar and string has no set, so it
                    // becomes a JSON column. A member whose type or element type has its own set
                    // is left to EF as a relation.
                    if (!p.CanWrite || p.GetCustomAttribute<NotMappedAttribute>() != null || isScalar(p.PropertyType) || stored.Contains(elementOf(p.PropertyType)))
                        continue;
                    entity.Property(p.PropertyType, p.Name).HasConversion(
                        typeof(JsonValueConverter<>).MakeGenericType(p.PropertyType),
                        typeof(JsonValueComparer<>).MakeGenericType(p.PropertyType));
                }
            }
        }

        private static bool isScalar(Type type)
        {
            // Nullable types are unwrapped, so int? counts like int. byte[] counts as scalar, so
            // it stays a binary column and is not stored as JSON.
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(byte[]);
        }

        private static Type elementOf(Type type)
        {
            var collection = type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            // string is excluded because it implements IEnumerable<char>. For a dictionary the
            // element is KeyValuePair, which has no set, so the dictionary is stored as JSON.
            return collection != null && type != typeof(string) ? collection.GetGenericArguments()[0] : type;
        }
    }

    public static class JsonColumn
    {
        /// <summary>
        /// AllowNamedFloatingPointLiterals writes NaN and Infinity as strings instead of failing.
        /// IgnoreCycles writes null for a reference already being serialized instead of throwing.
        /// </summary>
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            ReferenceHandler = ReferenceHandler.IgnoreCycles
        };
    }

    public class JsonValueConverter<T> : ValueConverter<T, string>
    {
        public JsonValueConverter()
            : base(v => JsonSerializer.Serialize(v, JsonColumn.Options), s => JsonSerializer.Deserialize<T>(s, JsonColumn.Options))
        {
        }
    }

    public class JsonValueComparer<T> : ValueComparer<T>
    {
        /// <summary>
        /// Comparing serialized text lets EF notice edits made inside a list. The snapshot is a
        /// deep copy made by a serialize-and-deserialize round trip.
        /// </summary>
        public JsonValueComparer()
            : base((a, b) => JsonSerializer.Serialize(a, JsonColumn.Options) == JsonSerializer.Serialize(b, JsonColumn.Options),
                   v => JsonSerializer.Serialize(v, JsonColumn.Options).GetHashCode(),
                   v => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(v, JsonColumn.Options), JsonColumn.Options))
        {
        }
    }
}

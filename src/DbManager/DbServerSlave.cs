/*
 * Manages server slave records and the rows that assign stored records of a given entity type to
 * them. Saving requires an address. Deleting first removes the slaves' assignment rows in a
 * context of its own and only then deletes the slaves. Assigning checks that every slave id
 * exists, then replaces the named records' old links in one SaveChanges.
 */
using System;
using System.Linq;
using Common.Enum;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    public class DbServerSlave : IDbServerSlave
    {
        public ServerSlaveModel GetServerSlave(long id) => EntityStore.Get<ServerSlaveModel>(id);

        public ServerSlaveModel[] GetServerSlaves(ServerSlavesFilter filter) => EntityStore.List<ServerSlaveModel>(q => where(q, filter), filter);

        public int GetCount(ServerSlavesFilter filter) => EntityStore.Count<ServerSlaveModel>(q => where(q, filter));

        public ServerSlaveModel AddOrUpdateServerSlave(ServerSlaveModel model)
        {
            // A null model reaches MasterData.Required as a null address, before EntityStore is
            // touched.
            MasterData.Required(model?.Address, "Indirizzo del server slave mancante.");
            return EntityStore.AddOrUpdate(model);
        }

        /// <summary>
        /// The records assigned to the deleted server slaves go with them.
        /// </summary>
        public bool DeleteServerSlaves(ServerSlaveModel[] models)
        {
            // A null array and null entries are dropped, so both the link cleanup and the delete
            // work only on the remaining ids.
            var ids = (models ?? new ServerSlaveModel[0]).Where(m => m != null).Select(m => m.ID).ToArray();
            using (var db = new DatabaseEntities(false))
            {
                db.ServerSlaveEntities.RemoveRange(db.ServerSlaveEntities.Where(w => ids.Contains(w.ServerSlaveId)));
                db.SaveChanges();
            }
            // This runs after the removed assignment rows are saved, so no link is left pointing
            // at a deleted slave id.
            return EntityStore.Delete<ServerSlaveModel>(ids);
        }

        /// <summary>
        /// The given records go to exactly the given server slaves from now on: their former
        /// assignments are replaced (no slave at all clears them).
        /// </summary>
        public bool AssignServerSlaves(ServerSlaveEntityType entityType, long?[] entityIds, long[] serverSlaveIds)
        {
            // Null and repeated record ids are dropped; {5, null, 5} yields the single id 5.
            var ids = (entityIds ?? new long?[0]).Where(i => i.HasValue).Select(i => i.Value).Distinct().ToArray();
            var slaves = (serverSlaveIds ?? new long[0]).Distinct().ToArray();
            using var db = new DatabaseEntities(false);
            // Every requested slave id missing from the database is collected and reported at
            // once. The exception comes before any assignment is removed.
            var missing = slaves.Except(db.ServerSlave.Where(w => slaves.Contains(w.ID)).Select(w => w.ID).ToArray()).ToArray();
            if (missing.Length > 0)
                throw new ArgumentException("Server slave inesistente: " + string.Join(", ", missing));
            // Only links of this entity type are cleared, so the same id under another type keeps
            // its links.
            db.ServerSlaveEntities.RemoveRange(db.ServerSlaveEntities.Where(w => w.EntityType == entityType && ids.Contains(w.EntityId)));
            // One row is added per record and slave pair, so 2 records and 3 slaves give 6 rows.
            // With no slaves nothing is added and the records end up unassigned.
            db.ServerSlaveEntities.AddRange(ids.SelectMany(id => slaves.Select(slave =>
                new ServerSlaveEntityModel { EntityType = entityType, EntityId = id, ServerSlaveId = slave })));
            // Removals and additions are saved together. An empty record list changes nothing and
            // still returns true.
            db.SaveChanges();
            return true;
        }

        private static IQueryable<ServerSlaveModel> where(IQueryable<ServerSlaveModel> query, ServerSlavesFilter filter)
        {
            if (filter?.Enabled != null)
                query = query.Where(w => w.Enabled == filter.Enabled);
            // When MasterData.Pattern returns null, the text search stays off; otherwise the
            // pattern is matched with LIKE on the description or the address.
            var s = MasterData.Pattern(filter);
            return s == null ? query : query.Where(w => EF.Functions.Like(w.Description, s) || EF.Functions.Like(w.Address, s));
        }
    }
}

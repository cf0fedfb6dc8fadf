/*
 * Manages register records, writes item variation files for registers and scales, and reads scale
 * bag files. BuildVariations takes a page of items ordered by ID and writes them as a register
 * file, and their PLUs as a scale file. Both files share one timestamped name and go to their
 * configured folders and to a per-day archive, and the items are then marked transmitted.
 * ClearVariationsArchive removes one day's archive folder. GetBag looks through a group's active
 * scales for a bag file and links its lines to items by PLU.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Common.Enum;
using Common.GlobalProperties;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    public class DbCashBarrier : IDbCashBarrier
    {
        /// <summary>
        /// Bag files are read with property names matched regardless of case.
        /// </summary>
        private static readonly JsonSerializerOptions _json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        public CashBarrierModel[] GetCashBarrierModels(CashBarrierFilter filter) => EntityStore.List<CashBarrierModel>(q => where(q, filter), filter);

        public int GetCount(CashBarrierFilter filter) => EntityStore.Count<CashBarrierModel>(q => where(q, filter));

        /// <summary>
        /// An electronic register needs the address of its database.
        /// </summary>
        public CashBarrierModel AddOrUpdateCashBarrier(CashBarrierModel model)
        {
            // Only an electronic register is required to have an address.
            if (model.CashType == CashType.Elettronica && string.IsNullOrWhiteSpace(model.Address))
                throw new ArgumentException("Indirizzo della cassa elettronica mancante.");
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteCashBarriers(CashBarrierModel[] models) => EntityStore.Delete(models);

        /// <summary>
        /// The register file holds the items (JSON array of ItemModel), the scale file the PLUs of
        /// those items with their item. Both are copied to the archive of the date.
        /// </summary>
        public bool BuildVariations(bool sendRemote, int start, int step, bool sync, DateTime? updateDatetime, long? listId, out bool syncRemote, out DateTime syncDateTime)
        {
            // The out values are set first, so they hold even when the method returns early or
            // throws.
            syncDateTime = updateDatetime ?? DateTime.Now;
            syncRemote = false;
            var config = new DbServerConfig().GetServerConfig();
            // At least one folder must be configured; write skips the one that is not.
            if (string.IsNullOrWhiteSpace(config.SendVariationCashPath) && string.IsNullOrWhiteSpace(config.SendVariationBalancePath))
                throw new InvalidOperationException("Cartelle di invio delle variazioni non configurate.");

            using var db = new DatabaseEntities(false);
            // With sync set, every item that is not deleted is sent; otherwise only the items not
            // yet transmitted. Ordering by ID keeps paging stable: start 100 with step 50 takes
            // the 101st to the 150th item.
            var query = db.Items.Where(w => !w.Deleted && (sync || !w.Trasmitted)).OrderBy(o => o.ID).Skip(start);
            // A step of 0 or less takes every item from start onward.
            var items = (step > 0 ? query.Take(step) : query).ToArray();
            if (items.Length == 0)
                return false;

            var ids = items.Select(s => s.ID).ToArray();
            // With listId null, the PLUs of all price groups are taken. ToArray runs before the
            // pairing with items, so that pairing happens in memory.
            var plus = db.PLUTable.Where(w => ids.Contains(w.ItemID) && (listId == null || w.PriceGroupID == listId)).ToArray()
                .Select(p => new { Plu = p, Item = items.First(i => i.ID == p.ItemID) }).ToArray();
            // The name carries the time down to ten-millionths of a second, and both files use it.
            var name = DateTime.Now.ToString("yyyyMMddHHmmssfffffff") + ".json";
            var archive = archiveOf(syncDateTime);
            write(config.SendVariationCashPath, name, archive, "cassa_", items);
            // The scale file is written only when at least one item has a PLU.
            if (plus.Length > 0)
                write(config.SendVariationBalancePath, name, archive, "bilancia_", plus);

            // Items are marked transmitted only after the files are written; if write throws, they
            // are not marked.
            foreach (var item in items)
                item.Trasmitted = true;
            db.SaveChanges();
            // syncRemote is true only when it was asked for and at least one slave server is
            // enabled.
            syncRemote = sendRemote && db.ServerSlave.Any(w => w.Enabled);
            return true;
        }

        public bool ClearVariationsArchive(DateTime date)
        {
            // The same per-day path that BuildVariations archives into.
            var archive = archiveOf(date);
            if (!Directory.Exists(archive))
                return false;
            // The deletion is recursive, so the day's folder goes with every file in it.
            Directory.Delete(archive, true);
            return true;
        }

        public BagModel GetBag(int balanceGroup, int bagNo)
        {
            // Scales with no address are skipped, and the first scale in ID order that has the bag
            // file wins.
            var balances = EntityStore.List<BalanceModel>(q => q.Where(w => w.Active && w.BalanceGroup == balanceGroup && w.Address != null).OrderBy(o => o.ID));
            foreach (var balance in balances)
            {
                var file = Path.Combine(balance.Address, bagNo + ".json");
                if (!File.Exists(file))
                    continue;
                var bag = JsonSerializer.Deserialize<BagModel>(File.ReadAllText(file), _json);
                var plus = EntityStore.List<PluModel>(q => q.Where(w => w.BalanceID == balance.ID));
                foreach (var line in bag.Lines ?? Array.Empty<BagLineModel>())
                    line.ItemID = plus.FirstOrDefault(p => p.PLU == line.PLU)?.ItemID;
                // These values overwrite whatever the file held.
                bag.BalanceGroup = balanceGroup;
                bag.BagNo = bagNo;
                bag.BalanceID = balance.ID;
                return bag;
            }
            return null;
        }

        /// <summary>
        /// One archive folder per day under the server base path, named yyyyMMdd.
        /// </summary>
        private static string archiveOf(DateTime date) => Path.Combine(GlobalServerProperty.Instance().ServerBasePath, "VariationsArchive", date.ToString("yyyyMMdd"));

        private static void write(string folder, string name, string archive, string prefix, object content)
        {
            if (string.IsNullOrWhiteSpace(folder))
                return;
            // Serialized once, so the copy in the folder and the copy in the archive are
            // identical.
            var text = JsonSerializer.Serialize(content, JsonColumn.Options);
            // Both folders are created when they are missing.
            Directory.CreateDirectory(folder);
            Directory.CreateDirectory(archive);
            File.WriteAllText(Path.Combine(folder, name), text);
            File.WriteAllText(Path.Combine(archive, prefix + name), text);
        }

        private static IQueryable<CashBarrierModel> where(IQueryable<CashBarrierModel> query, CashBarrierFilter filter)
        {
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.Description.Contains(filter.Search));
            if (filter?.Enabled != null)
                query = query.Where(w => w.Enabled == filter.Enabled);
            if (filter?.CashType != null)
                query = query.Where(w => w.CashType == filter.CashType);
            return query;
        }
    }
}

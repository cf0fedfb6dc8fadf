/*
 * Hands out progressive numbers for each numeration type and each prefix and suffix series, and
 * maintains the numeration rows. Every take and every save of a numeration runs under the single
 * static lock _take. Within this process, two takes therefore cannot read the same Value, and a
 * duplicate series cannot be saved between a check and its write. A take uses its own
 * DatabaseEntities, creates the series row when it is missing, and saves before releasing the
 * lock.
 */
using System;
using System.Linq;
using Common.Enum;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    /// <summary>
    /// One numeration per type, prefix and suffix; Value is the last number handed out.
    /// </summary>
    public class DbNumerations : IDbNumerations
    {
        /// <summary>
        /// The lock is static, so it is shared by every DbNumerations instance in the process.
        /// </summary>
        private static readonly object _take = new object();

        /// <summary>
        /// Without a prefix or suffix, this overload takes from the plain series whose prefix and
        /// suffix are empty or null.
        /// </summary>
        public NumerationsModel TakeValue(NumerationType numerationType, bool checkIfBusy)
            => TakeValue(numerationType, null, null, checkIfBusy);

        public NumerationsModel TakeValue(NumerationType numerationType, string prefix, string suffix, bool checkIfBusy)
            => take(numerationType, q => series(q, prefix, suffix).FirstOrDefault(), prefix, suffix, checkIfBusy);

        /// <summary>
        /// The numeration of the type marked Default; without one, the one with no prefix and suffix.
        /// </summary>
        public NumerationsModel TakeValueDefault(NumerationType numerationType, bool checkIfBusy)
            => take(numerationType, q => q.Where(w => w.Default).OrderBy(o => o.ID).FirstOrDefault() ?? series(q, null, null).FirstOrDefault(), null, null, checkIfBusy);

        public NumerationsModel[] GetNumerations(NumerationsFilter filter) => EntityStore.List<NumerationsModel>(q => where(q, filter), filter);

        public int GetCount(NumerationsFilter filter) => EntityStore.Count<NumerationsModel>(q => where(q, filter));

        public NumerationsModel AddOrUpdateNumeration(NumerationsModel model)
        {
            // Blank or null affixes are stored as empty strings, and series treats stored nulls as
            // empty too, so both forms count as the same series.
            model.Prefix = model.Prefix?.Trim() ?? "";
            model.Suffix = model.Suffix?.Trim() ?? "";
            lock (_take)
            {
                // A duplicate is another row of the same type with the same trimmed affixes.
                // Example: with an Order series of prefix "A" already stored, saving a new Order
                // with prefix " A " trims to "A" and is refused.
                var same = EntityStore.List<NumerationsModel>(q => series(q.Where(w => w.NumerationType == model.NumerationType && w.ID != model.ID), model.Prefix, model.Suffix));
                if (same.Length > 0)
                    throw new ArgumentException("Numerazione già presente: " + model.NumerationType + " " + model.Prefix + "…" + model.Suffix);
                return EntityStore.AddOrUpdate(model);
            }
        }

        public bool DeleteNumerations(NumerationsModel[] models) => EntityStore.Delete(models);

        /// <summary>
        /// Takes the next number and stores it in one locked step, so that no two takes get the same code.
        /// With checkIfBusy a number whose code a stored record already has is skipped.
        /// </summary>
        private static NumerationsModel take(NumerationType type, Func<IQueryable<NumerationsModel>, NumerationsModel> find, string prefix, string suffix, bool checkIfBusy)
        {
            lock (_take)
            {
                using var db = new DatabaseEntities(false);
                // When no series matches, a new row is added for it. For TakeValueDefault, that
                // happens only when there is neither a Default row nor a plain series.
                var numeration = find(db.Numerations.Where(w => w.NumerationType == type))
                    ?? db.Numerations.Add(new NumerationsModel { NumerationType = type, Prefix = prefix?.Trim() ?? "", Suffix = suffix?.Trim() ?? "" }).Entity;
                // The value always advances at least once. With checkIfBusy it keeps advancing
                // past taken codes: at Value 41, with codes for 42 and 43 already stored, the take
                // returns 44.
                do numeration.Value++;
                while (checkIfBusy && busy(db, numeration));
                // Only the final value is saved, and the numbers skipped as busy are never handed
                // out.
                db.SaveChanges();
                return numeration;
            }
        }

        private static bool busy(DatabaseEntities db, NumerationsModel numeration)
        {
            var code = numeration.GetNumerationCode();
            // Only Order codes are checked against orders, and RESTAURANT_ORDER codes against the
            // DocumentCode of receipts. Every other type is never busy, so checkIfBusy has no
            // effect on it.
            return numeration.NumerationType == NumerationType.Order ? db.Orders.Any(w => w.Code == code)
                : numeration.NumerationType == NumerationType.RESTAURANT_ORDER && db.Documents.Any(w => w.DocumentType == DocumentType.RECEIPT && w.DocumentCode == code);
        }

        private static IQueryable<NumerationsModel> series(IQueryable<NumerationsModel> query, string prefix, string suffix)
        {
            prefix = prefix?.Trim() ?? "";
            suffix = suffix?.Trim() ?? "";
            // A stored null prefix or suffix matches a requested empty or blank one.
            return query.Where(w => (w.Prefix ?? "") == prefix && (w.Suffix ?? "") == suffix);
        }

        private static IQueryable<NumerationsModel> where(IQueryable<NumerationsModel> query, NumerationsFilter filter)
        {
            // The type filter and the search combine by AND, and the search matches text in either
            // the prefix or the suffix.
            if (filter?.NumerationType != null)
                query = query.Where(w => w.NumerationType == filter.NumerationType);
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.Prefix.Contains(filter.Search) || w.Suffix.Contains(filter.Search));
            return query;
        }
    }
}

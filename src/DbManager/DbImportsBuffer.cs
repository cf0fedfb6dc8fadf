/*
 * Keeps the buffer of imported document rows: it lists, counts, saves and deletes them by ID or by
 * filter. It also gives a one-row-per-document view of the buffer. Every query goes through the
 * shared where filter. The distinct list and its count build on the same distinct query, so a
 * count always matches the rows that can be paged.
 */
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    public class DbImportsBuffer : IDbImportsBuffer
    {
        public ImportsBufferModel[] GetImportedBuffer(ImportsBufferFilter filter) => EntityStore.List<ImportsBufferModel>(q => where(q, filter), filter);

        public int GetImportedBufferCount(ImportsBufferFilter filter) => EntityStore.Count<ImportsBufferModel>(q => where(q, filter));

        public ImportsBufferModel[] UpdateImportedBuffer(ImportsBufferModel[] models)
            => (models ?? new ImportsBufferModel[0]).Select(m => EntityStore.AddOrUpdate(m)).ToArray();

        public bool DeleteImportedBuffer(long[] ids) => EntityStore.Delete<ImportsBufferModel>(ids);

        public bool DeleteImportedBufferFromFilter(ImportsBufferFilter filter)
        {
            using (var db = new DatabaseEntities(false))
                where(db.ImportsBuffer, filter).ExecuteDelete();
            return true;
        }

        /// <summary>
        /// One row per buffered document: import type, number, date and supplier.
        /// </summary>
        public ImportsBufferModel[] GetImportedBufferDistinct(ImportsBufferFilter filter)
        {
            using (var db = new DatabaseEntities(true))
            {
                // Sorting by date and number before Skip keeps pages stable. Paging applies only
                // when filter.All is false: with Skip 20 and Take 10, rows 21 to 30 are returned.
                // A null filter returns every document.
                var query = distinct(db, filter).OrderBy(o => o.DocumentDate).ThenBy(o => o.DocumentNumber).Skip(filter?.All == false ? filter.Skip : 0);
                // A Take of zero or less means no limit on the page size.
                return (filter?.All == false && filter.Take > 0 ? query.Take(filter.Take) : query).ToArray();
            }
        }

        public int GetImportedBufferDistinctCount(ImportsBufferFilter filter)
        {
            using (var db = new DatabaseEntities(true))
                return distinct(db, filter).Count();
        }

        /// <summary>
        /// Only the four columns that identify a document are projected before Distinct. This
        /// collapses the many buffered lines of one document into one row.
        /// </summary>
        private static IQueryable<ImportsBufferModel> distinct(DatabaseEntities db, ImportsBufferFilter filter)
            => where(db.ImportsBuffer, filter).Select(s => new ImportsBufferModel
            {
                ImportType = s.ImportType, DocumentNumber = s.DocumentNumber, DocumentDate = s.DocumentDate, SupplierId = s.SupplierId
            }).Distinct();

        private static IQueryable<ImportsBufferModel> where(IQueryable<ImportsBufferModel> query, ImportsBufferFilter f)
        {
            f ??= new ImportsBufferFilter();
            // Each condition drops out when its filter field is null or empty. Search matches a
            // substring of the description or of the document number.
            return query.Where(w => (f.ImportType == null || w.ImportType == f.ImportType) && (string.IsNullOrEmpty(f.DocumentNumber) || w.DocumentNumber == f.DocumentNumber)
                && (f.SupplierId == null || w.SupplierId == f.SupplierId) && (string.IsNullOrEmpty(f.Search) || w.Description.Contains(f.Search) || w.DocumentNumber.Contains(f.Search)));
        }
    }
}

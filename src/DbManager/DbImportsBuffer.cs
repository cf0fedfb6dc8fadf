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
                var query = distinct(db, filter).OrderBy(o => o.DocumentDate).ThenBy(o => o.DocumentNumber).AsQueryable();
                if (filter != null && !filter.All && (filter.Skip > 0 || filter.Take > 0))
                {
                    query = query.Skip(filter.Skip);
                    if (filter.Take > 0)
                        query = query.Take(filter.Take);
                }
                return query.ToArray();
            }
        }

        public int GetImportedBufferDistinctCount(ImportsBufferFilter filter)
        {
            using (var db = new DatabaseEntities(true))
                return distinct(db, filter).Count();
        }

        private static IQueryable<ImportsBufferModel> distinct(DatabaseEntities db, ImportsBufferFilter filter)
            => where(db.ImportsBuffer, filter).Select(s => new ImportsBufferModel
            {
                ImportType = s.ImportType, DocumentNumber = s.DocumentNumber, DocumentDate = s.DocumentDate, SupplierId = s.SupplierId
            }).Distinct();

        private static IQueryable<ImportsBufferModel> where(IQueryable<ImportsBufferModel> query, ImportsBufferFilter filter)
        {
            if (filter?.ImportType != null)
                query = query.Where(w => w.ImportType == filter.ImportType);
            if (!string.IsNullOrWhiteSpace(filter?.DocumentNumber))
                query = query.Where(w => w.DocumentNumber == filter.DocumentNumber);
            if (filter?.SupplierId != null)
                query = query.Where(w => w.SupplierId == filter.SupplierId);
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.Description.Contains(filter.Search) || w.DocumentNumber.Contains(filter.Search));
            return query;
        }
    }
}

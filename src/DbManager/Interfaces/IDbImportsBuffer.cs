/*
 * Declares the database operations on the import buffer: rows read by filter with their count, a
 * distinct read with its own count, rows updated as an array, and rows deleted either by ID array
 * or by filter.
 */
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbImportsBuffer
    {
        ImportsBufferModel[] GetImportedBuffer(ImportsBufferFilter filter);
        int GetImportedBufferCount(ImportsBufferFilter filter);
        ImportsBufferModel[] UpdateImportedBuffer(ImportsBufferModel[] models);
        bool DeleteImportedBuffer(long[] ids);
        bool DeleteImportedBufferFromFilter(ImportsBufferFilter filter);
        ImportsBufferModel[] GetImportedBufferDistinct(ImportsBufferFilter filter);
        int GetImportedBufferDistinctCount(ImportsBufferFilter filter);
    }
}

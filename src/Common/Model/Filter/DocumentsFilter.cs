/*
 * Filters for documents, document lines, statistics and the import buffer, all built on
 * FilterBase.
 */
using System;
using Common.Enum;

namespace Common.Model.Filter
{
    public class DocumentsFilter : FilterBase
    {
        public bool IncludeLines { get; set; }
        public DocumentType? DocType { get; set; }
        public long? TableId { get; set; }
        public bool? Closed { get; set; }
        public string ClientGuid { get; set; }
        /// <summary>
        /// DateFrom and DateTo are separate and both nullable, so either end of the date range can
        /// be left unset.
        /// </summary>
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public long? SupplierId { get; set; }
        public long? CustomerId { get; set; }
        public long? CashBarrierId { get; set; }

        public DocumentsFilter() { }

        /// <summary>
        /// Sets the four fields directly instead of chaining to a FilterBase constructor, so Search
        /// and OrderBy stay null; unlike the property, docType cannot be null here.
        /// </summary>
        public DocumentsFilter(bool includeLines, DocumentType docType, bool includeDeleted, bool all)
        {
            IncludeLines = includeLines;
            DocType = docType;
            IncludeDeleted = includeDeleted;
            All = all;
        }
    }

    public class DocumentLinesFilter : FilterBase
    {
        public long? DocumentId { get; set; }
        public long? ItemId { get; set; }
    }

    public class StatisticsFilter : FilterBase
    {
        public DocumentType? DocType { get; set; }
        public long? CashBarrierId { get; set; }
    }

    public class ImportsBufferFilter : FilterBase
    {
        /// <summary>
        /// The import type is given as a nullable int, not as an enum.
        /// </summary>
        public int? ImportType { get; set; }
        public string DocumentNumber { get; set; }
        public long? SupplierId { get; set; }
    }
}

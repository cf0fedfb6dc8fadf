using Common.Enum;

namespace Common.Model.Filter
{
    public partial class DocumentsFilter : FilterBase
    {
        public bool IncludeLines { get; set; }
        public DocumentType? DocType { get; set; }
        public long? TableId { get; set; }
        public bool? Closed { get; set; }
        public string ClientGuid { get; set; }

        public DocumentsFilter() { }

        public DocumentsFilter(bool includeLines, DocumentType docType, bool includeDeleted, bool all)
        {
            IncludeLines = includeLines;
            DocType = docType;
            IncludeDeleted = includeDeleted;
            All = all;
        }
    }
}

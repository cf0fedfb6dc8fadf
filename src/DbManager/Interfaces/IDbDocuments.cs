using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public partial interface IDbDocuments
    {
        DocumentsModel[] GetDocuments(DocumentsFilter filter);
        DocumentsModel GetDocument(long id, bool withLines = false);
        DocumentsModel AddOrUpdateDocument(DocumentsModel model, bool fromCashier);
    }
}

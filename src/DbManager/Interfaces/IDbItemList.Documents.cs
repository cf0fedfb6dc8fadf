using Common.Model;

namespace DbManager.Interfaces
{
    public partial interface IDbItemList
    {
        /// <summary>
        /// A new item list of the items ItemToList, named after the document documentNo.
        /// </summary>
        ItemListModel GenerateItemList(long[] itemToList, string user, string documentNo);
    }
}

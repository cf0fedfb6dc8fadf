using Common.Model;

namespace DbManager.Interfaces
{
    public partial interface IDbItemList
    {
        ItemListModel GenerateItemList(long[] itemToList, string user, string documentNo);
    }
}

/*
 * Declares three pricing contracts: item lists, price groups and sell promotions. Each has a
 * filtered read, a count, saving and deleting. Item lists also have a read by ID, changed prices
 * for a request, and two calls that return a list: one from a filter request and one from item IDs
 * with a user and document number.
 */
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.ItemLists;
using Common.Service.ServiceModel.ItemLists.Request;

namespace DbManager.Interfaces
{
    public interface IDbItemList
    {
        ItemListModel GetItemList(long id);
        ItemListModel[] GetItemLists(ItemListsFilter filter);
        int GetCount(ItemListsFilter filter);
        ItemListModel AddOrUpdateItemList(ItemListModel model);
        bool DeleteItemLists(ItemListModel[] models);
        ItemListItemModel[] GetChangedPrice(GetItemListPriceChangedRequest request);
        ItemListModel GenerateListFromFilter(GenerateListFromFilterRequest request);
        ItemListModel GenerateItemList(long[] itemToList, string user, string documentNo);
    }

    public interface IDbPriceGroups
    {
        PriceGroupsModel[] GetPriceGroupsModels(PriceGroupsFilter filter);
        int GetCount(PriceGroupsFilter filter);
        PriceGroupsModel AddOrUpdatePriceGroup(PriceGroupsModel model);
        bool DeletePriceGroups(PriceGroupsModel[] models);
    }

    /// <summary>
    /// Sell promotions are deleted by an ID array, while lists and price groups are deleted by
    /// model array.
    /// </summary>
    public interface IDbSellPromo
    {
        SellPromoModel[] GetSellPromos(SellPromoFilter filter);
        int GetCount(SellPromoFilter filter);
        SellPromoModel AddOrUpdateSellPromo(SellPromoModel model);
        bool DeleteSellPromos(long[] ids);
    }
}

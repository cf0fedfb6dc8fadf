/*
 * Declares three contracts: items, item variants and item categories. Variants and categories have
 * a filtered read, a count taking the same filter type, add-or-update and delete by model array.
 * The item contract adds price reads per optional price group, lookups by code, barcode or parsed
 * PLU, stock reads, catalog export, imports of items, barcodes, supplier references, prices and
 * PLUs, and lots with expiry.
 */
using System.Collections.Generic;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.Items;

namespace DbManager.Interfaces
{
    public interface IDbItems
    {
        ItemModel[] GetItems(ItemsFilter filter);
        ItemModel GetItem(long id, ItemsFilter filter);
        ItemModel GetItem(ItemsFilter filter);
        int GetCount(ItemsFilter filter);
        string[] GetBrands(FilterBase filter);
        /// <summary>
        /// Besides the returned bytes, a second result comes back through the out parameter, so
        /// callers need no further query for it.
        /// </summary>
        byte[] GetItemCatalogFile(out int itemsCount);
        /// <summary>
        /// The out parameter gives a second result alongside the returned slice of items.
        /// </summary>
        ItemModel[] GetItemCatalog(int page, int perPage, out int pageCount);
        /// <summary>
        /// Two overloads for price, one by item ID and one by a code-or-barcode string;
        /// priceGroupId is nullable, so a call may pass no group.
        /// </summary>
        decimal GetItemPrice(long id, long? priceGroupId);
        decimal GetItemPrice(string codeOrBarcode, long? priceGroupId);
        ItemModel GetItemPlu(ParseCodePluModel parseCode, long? priceGroupId);
        ItemModel GetItemCodeOrBarcode(string codeOrBarcode, ItemsFilter filter);
        ItemInfoModel GetItemInfo(long itemId);
        ItemStockModel[] GetItemsStock(GetItemsStockRequest request);
        ItemStockModel[] GetItemVariantStocks(long itemId, bool withStock, long? warehouseId);
        ItemModel AddOrUpdateItem(ItemModel model);
        ItemModel AddOrUpdatePriceTable(long itemId, decimal newPrice, string user);
        /// <summary>
        /// Returns an int rather than models, and takes the user beside the IDs and the bulk model.
        /// </summary>
        int BulkUpdateItems(long[] itemIds, ItemsBulkUpdateModel model, string user);
        bool DeleteItems(long[] itemIds);
        bool CheckItem(ItemModel model);
        ItemModel ImportItem(ItemModel model);
        BarcodeModel ImportBarcode(BarcodeImportModel model);
        SupplierReferenceModel ImportSuppRef(SupplierReferenceModel model);
        ItemModel ImportPrice(PriceImportModel model);
        ItemModel ImportPlu(PluImportModel model);
        ItemModel[] GetItemForExportDevice();
        SupplierReferenceModel[] GetItemsReferences(ItemsReferencesFilter filter);
        int GetItemRefCount(ItemsReferencesFilter filter);
        SupplierReferenceModel GetItemReference(long id);
        /// <summary>
        /// Second overload keyed by supplier ID and reference text instead of the reference's own
        /// ID.
        /// </summary>
        SupplierReferenceModel GetItemReference(long supplierId, string reference);
        SupplierReferenceModel[] GetSupplierRefernceModels(long supplierId);
        SupplierReferenceModel AddItemReference(SupplierReferenceModel model);
        ItemLotModel[] GetItemsLotsAndExp(ItemsLotsFilter filter);
        int GetItemsLotsAndExpCount(ItemsLotsFilter filter);
        /// <summary>
        /// Takes any IEnumerable of lots, unlike the array parameters used elsewhere in this
        /// interface.
        /// </summary>
        bool UpdateLotAndExp(IEnumerable<ItemLotModel> lots);
    }

    public interface IDbItemVariant
    {
        ItemVariantModel GetItemVariant(long id);
        ItemVariantModel[] GetItemVariants(ItemVariantsFilter filter);
        int GetCount(ItemVariantsFilter filter);
        ItemVariantModel AddOrUpdateItemVariant(ItemVariantModel model);
        bool DeleteItemVariants(ItemVariantModel[] models);
    }

    /// <summary>
    /// AddOrUpdateItemsCategory takes a bool beside the model, unlike the other add-or-update
    /// methods in this file.
    /// </summary>
    public interface IDbItemsCategories
    {
        ItemsCategoryModel[] GetItemsCategories(ItemsCategoriesFilter filter);
        int GetCount(ItemsCategoriesFilter filter);
        ItemsCategoryModel AddOrUpdateItemsCategory(ItemsCategoryModel model, bool updateImage);
        bool DeleteItemsCategories(ItemsCategoryModel[] models);
    }
}

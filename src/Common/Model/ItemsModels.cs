/*
 * Small item-related records: variants, per-warehouse stock, lots and costs, supplier codes, a
 * combined item view, bulk-update values and rows for importing barcodes, prices and PLUs. Stock,
 * lot, cost, variant and reference rows link to an item through ItemId. The import rows name the
 * item by ItemCode instead.
 */
using System;

namespace Common.Model
{
    public class ItemVariantModel
    {
        public long ID { get; set; }
        public long ItemId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }

    // The quantity of an item (or of one of its variants) in a warehouse.
    public class ItemStockModel
    {
        public long ID { get; set; }
        public long ItemId { get; set; }
        public long? ItemVariantId { get; set; }
        public long WarehouseId { get; set; }
        public decimal Quantity { get; set; }
    }

    /// <summary>
    /// One lot of an item in a warehouse, with its quantity and an optional expiration date.
    /// </summary>
    public class ItemLotModel
    {
        public long ID { get; set; }
        public long ItemId { get; set; }
        public long WarehouseId { get; set; }
        public string Lot { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public decimal Quantity { get; set; }
    }

    /// <summary>
    /// Last and average cost of an item, kept per warehouse.
    /// </summary>
    public class ItemCostModel
    {
        public long ID { get; set; }
        public long ItemId { get; set; }
        public long WarehouseId { get; set; }
        public decimal LastCost { get; set; }
        public decimal AvgCost { get; set; }
    }

    public class SupplierReferenceModel
    {
        public long ID { get; set; }
        public long ItemId { get; set; }
        public long SupplierId { get; set; }
        public string Reference { get; set; }
    }

    /// <summary>
    /// Bundles an item with its stock rows and supplier references so they travel together.
    /// </summary>
    public class ItemInfoModel
    {
        public ItemModel Item { get; set; }
        public ItemStockModel[] Stocks { get; set; }
        public SupplierReferenceModel[] References { get; set; }
    }

    // The fields that a bulk update sets on every item; null leaves the field as it is.
    public class ItemsBulkUpdateModel
    {
        public long? CategoryId { get; set; }
        public long? MenuCategoryId { get; set; }
        public string Brand { get; set; }
        public bool? Active { get; set; }
        public decimal? Price { get; set; }
    }

    /// <summary>
    /// Wraps only a PLU number.
    /// </summary>
    public class ParseCodePluModel
    {
        public int Plu { get; set; }
    }

    /// <summary>
    /// Links a barcode to an item named by its code rather than its ID.
    /// </summary>
    public class BarcodeImportModel
    {
        public string ItemCode { get; set; }
        public string Barcode { get; set; }
    }

    // Without PriceGroupId the price is the base price.
    public class PriceImportModel
    {
        public string ItemCode { get; set; }
        public long? PriceGroupId { get; set; }
        public decimal Price { get; set; }
    }

    public class PluImportModel
    {
        public string ItemCode { get; set; }
        public int Plu { get; set; }
    }
}

/*
 * Holds the request and response messages of the item services: lookups by ID, filter, code or
 * barcode and PLU, prices, stock, cost, supplier references, imports, deletion, bulk updates,
 * variant stock, device export, and lots with expirations. The classes are spread over four
 * namespaces. Many requests here return response types declared in ItemsResponses.cs, which the
 * Items.Response using brings into scope. Every request names its response type through
 * ServiceStack's IReturn. Every response declared in this file extends ResponseBase and has an
 * empty constructor, a constructor that passes an exception to ResponseBase, and a constructor
 * that takes the result.
 */
using System;
using Common.Enum;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.Items.Response;
using ServiceStack;

namespace Common.Service.ServiceModel.Items
{
    public class GetItemsRequest : IReturn<GetItemsResponse>
    {
        public ItemsFilter ItemsFilter { get; set; }
    }

    /// <summary>
    /// This returns the raw bytes rather than a ResponseBase subclass, so the reply has no response
    /// wrapper around the content, unlike GetItemForExportDeviceResponse.
    /// </summary>
    public class GetItemCatalogFileRequest : IReturn<byte[]>
    {
    }

    public class GetItemCatalogRequest : IReturn<GetItemCatalogResponse>
    {
        /// <summary>
        /// CurrentPage and ItemsPerPage pair with GetItemCatalogResponse.PageCount, which tells the
        /// caller how many pages the same page size yields.
        /// </summary>
        public int CurrentPage { get; set; }
        public int ItemsPerPage { get; set; }
    }

    public class GetItemRequest : IReturn<GetItemResponse>
    {
        /// <summary>
        /// Both ItemId and Filter can be left empty at the type level, so a request may carry
        /// either one or both.
        /// </summary>
        public long? ItemId { get; set; }
        public ItemsFilter Filter { get; set; }
    }

    public class GetItemPriceRequest : IReturn<GetItemPriceResponse>
    {
        /// <summary>
        /// The item can be named by ItemID or by ItemRef. PriceGroupId is nullable, so a request
        /// may name no price group at all.
        /// </summary>
        public long? ItemID { get; set; }
        public string ItemRef { get; set; }
        public long? PriceGroupId { get; set; }
    }

    public class GetItemPluRequest : IReturn<GetItemPluResponse>
    {
        public ParseCodePluModel ParseCodePluModel { get; set; }
        /// <summary>
        /// PriceGroup is nullable, so a PLU lookup can be sent without a price group.
        /// </summary>
        public long? PriceGroup { get; set; }
    }

    public class GetItemPluResponse : ResponseBase
    {
        public ItemModel ItemModel { get; set; }
        public GetItemPluResponse() { }
        /// <summary>
        /// The exception path leaves ItemModel null.
        /// </summary>
        public GetItemPluResponse(Exception ex) : base(ex) { }
        public GetItemPluResponse(ItemModel itemModel) { ItemModel = itemModel; }
    }

    public class GetItemCodeOrBarcodeRequest : IReturn<GetItemCodeOrBarcodeResponse>
    {
        public string ItemCodeOrBarcode { get; set; }
        public ItemsFilter Filter { get; set; }
    }

    public class GetItemsStockRequest : IReturn<GetItemsStockResponse>
    {
        /// <summary>
        /// Both keys are nullable, so a stock request can omit the item, the warehouse, or both.
        /// </summary>
        public long? ItemId { get; set; }
        public long? WarehouseId { get; set; }
    }

    public class GetItemsStockResponse : ResponseBase
    {
        public ItemStockModel[] ItemStockModels { get; set; }
        public GetItemsStockResponse() { }
        public GetItemsStockResponse(Exception ex) : base(ex) { }
        public GetItemsStockResponse(ItemStockModel[] itemStockModels) { ItemStockModels = itemStockModels; }
    }

    public class AddOrUpdatePriceTableRequest : IReturn<AddOrUpdatePriceTableResponse>
    {
        public long ItemId { get; set; }
        public decimal NewPrice { get; set; }
        /// <summary>
        /// User travels with the new price as plain text from the caller.
        /// </summary>
        public string User { get; set; }
    }

    public class AddOrUpdatePriceTableResponse : ResponseBase
    {
        public ItemModel ItemModel { get; set; }
        public AddOrUpdatePriceTableResponse() { }
        public AddOrUpdatePriceTableResponse(Exception ex) : base(ex) { }
        public AddOrUpdatePriceTableResponse(ItemModel itemModel) { ItemModel = itemModel; }
    }

    public class ImportItemPluRequest : IReturn<ImportItemPluResponse>
    {
        public PluImportModel PluImportModel { get; set; }
    }

    public class ImportItemPluResponse : ResponseBase
    {
        public ItemModel ItemModel { get; set; }
        public ImportItemPluResponse() { }
        public ImportItemPluResponse(Exception ex) : base(ex) { }
        public ImportItemPluResponse(ItemModel itemModel) { ItemModel = itemModel; }
    }

    public class DeleteItemsRequest : IReturn<DeleteItemsResponse>
    {
        /// <summary>
        /// Only IDs are sent for deletion, unlike the variant and category deletes, which send
        /// whole models.
        /// </summary>
        public long[] ItemIds { get; set; }
    }

    public class GetItemsReferencesRequest : IReturn<GetItemsReferencesResponse>
    {
        public ItemsReferencesFilter ItemsRefFilter { get; set; }
    }

    public class GetItemReferenceRequest : IReturn<GetItemReferenceResponse>
    {
        /// <summary>
        /// Three keys arrive together: a reference ID, a supplier ID and the reference text. The
        /// long fields default to 0 when they are not set.
        /// </summary>
        public long ReferenceId { get; set; }
        public long SuppId { get; set; }
        public string Reference { get; set; }
    }

    public class GetItemCostRequest : IReturn<GetItemCostResponse>
    {
        public long ItemId { get; set; }
        public long WarehouseId { get; set; }
    }

    public class GetItemCostResponse : ResponseBase
    {
        /// <summary>
        /// Cost is nullable, so a successful reply can carry no cost. The exception constructor
        /// also leaves it null.
        /// </summary>
        public decimal? Cost { get; set; }
        public GetItemCostResponse() { }
        public GetItemCostResponse(Exception ex) : base(ex) { }
        public GetItemCostResponse(decimal? cost) { Cost = cost; }
    }

    public class GetNextBalancePluRequest : IReturn<GetNextBalancePluResponse>
    {
        public long BalanceID { get; set; }
    }

    public class GetNextBalancePluResponse : ResponseBase
    {
        /// <summary>
        /// Plu stays 0 on the exception path, because int has no empty value.
        /// </summary>
        public int Plu { get; set; }
        public GetNextBalancePluResponse() { }
        public GetNextBalancePluResponse(Exception ex) : base(ex) { }
        public GetNextBalancePluResponse(int plu) { Plu = plu; }
    }

    public class BulkUpdateItemsRequest : IReturn<BulkUpdateItemsResponse>
    {
        /// <summary>
        /// The same ItemsBulkUpdateModel is paired with every ID in ItemIds, and User is plain text
        /// from the caller.
        /// </summary>
        public long[] ItemIds { get; set; }
        public ItemsBulkUpdateModel ItemsModel { get; set; }
        public string User { get; set; }
    }

    public class BulkUpdateItemsResponse : ResponseBase
    {
        /// <summary>
        /// Count is 0 both after a failure and when no item was changed.
        /// </summary>
        public int Count { get; set; }
        public BulkUpdateItemsResponse() { }
        public BulkUpdateItemsResponse(Exception ex) : base(ex) { }
        public BulkUpdateItemsResponse(int count) { Count = count; }
    }

    public class GetItemVariantStocksRequest : IReturn<GetItemVariantStocksResponse>
    {
        public long ItemId { get; set; }
        /// <summary>
        /// WithStock is a plain bool and defaults to false when the caller does not set it.
        /// WarehouseID is nullable, so the warehouse can be left out.
        /// </summary>
        public bool WithStock { get; set; }
        public long? WarehouseID { get; set; }
    }

    public class GetItemVariantStocksResponse : ResponseBase
    {
        public ItemStockModel[] ItemStockModels { get; set; }
        public GetItemVariantStocksResponse() { }
        public GetItemVariantStocksResponse(Exception ex) : base(ex) { }
        public GetItemVariantStocksResponse(ItemStockModel[] itemStockModels) { ItemStockModels = itemStockModels; }
    }

    public class GetItemForExportDeviceRequest : IReturn<GetItemForExportDeviceResponse>
    {
        public DeviceImportType DeviceImportType { get; set; }
    }

    public class GetItemForExportDeviceResponse : ResponseBase
    {
        /// <summary>
        /// Content is null when the response is built from an exception.
        /// </summary>
        public byte[] Content { get; set; }
        public GetItemForExportDeviceResponse() { }
        public GetItemForExportDeviceResponse(Exception ex) : base(ex) { }
        public GetItemForExportDeviceResponse(byte[] content) { Content = content; }
    }

    public class GetItemLotsAndExpirationsRequest : IReturn<GetItemLotsAndExpirationsResponse>
    {
        public ItemsLotsFilter Filter { get; set; }
    }

    public class GetItemLotsAndExpirationsResponse : ResponseBase
    {
        public ItemLotModel[] ItemLotModels { get; set; }
        public GetItemLotsAndExpirationsResponse() { }
        public GetItemLotsAndExpirationsResponse(Exception ex) : base(ex) { }
        public GetItemLotsAndExpirationsResponse(ItemLotModel[] itemLotModels) { ItemLotModels = itemLotModels; }
    }

    public class GetItemLotsAndExpirationsCountRequest : IReturn<GetItemLotsAndExpirationsCountResponse>
    {
        public ItemsLotsFilter Filter { get; set; }
    }

    public class GetItemLotsAndExpirationsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetItemLotsAndExpirationsCountResponse() { }
        public GetItemLotsAndExpirationsCountResponse(Exception ex) : base(ex) { }
        public GetItemLotsAndExpirationsCountResponse(int count) { Count = count; }
    }
}

namespace Common.Service.ServiceModel.Items.Request
{
    /// <summary>
    /// A second namespace in the same file. Its requests take their response types from
    /// Items.Response through the using at the top.
    /// </summary>
    public class GetBrandsRequest : IReturn<GetBrandsResponse>
    {
        /// <summary>
        /// This request uses the general FilterBase, where the other lists use their own filter
        /// classes.
        /// </summary>
        public FilterBase BrandFilter { get; set; }
    }

    public class GetItemInfoRequest : IReturn<GetItemInfoResponse>
    {
        public long ItemId { get; set; }
    }

    public class GetItemsCountRequest : IReturn<GetItemsCountResponse>
    {
        public ItemsFilter Filter { get; set; }
    }

    public class ImportItemRequest : IReturn<ImportItemResponse>
    {
        public ItemModel ItemModel { get; set; }
    }

    public class ImportBarcodesRequest : IReturn<ImportBarcodesResponse>
    {
        public BarcodeImportModel BarcodeImportModel { get; set; }
    }

    public class ImportSuppRefRequest : IReturn<ImportSuppRefResponse>
    {
        public SupplierReferenceModel SupplierReferenceModel { get; set; }
    }

    public class ImportItemPriceRequest : IReturn<ImportItemPriceResponse>
    {
        public PriceImportModel PriceImportModel { get; set; }
    }

    public class CheckItemRequest : IReturn<CheckItemResponse>
    {
        public ItemModel ItemModel { get; set; }
    }

    public class GetItemsReferencesCountRequest : IReturn<GetItemsReferencesCountResponse>
    {
        public ItemsReferencesFilter Filter { get; set; }
    }
}

namespace Common.Service.ServiceModel.Request.Items
{
    /// <summary>
    /// This request lives in its own namespace and returns AddOrUpdateItemsResponse from
    /// Items.Response, which the file-level using makes visible.
    /// </summary>
    public class AddOrUpdateItemRequest : IReturn<AddOrUpdateItemsResponse>
    {
        public ItemModel ItemModel { get; set; }
    }
}

namespace Common.Service.ServiceModel.ItemsLotsAndExpirations
{
    public class UpdateLotAndExpRequest : IReturn<UpdateLotAndExpResponse>
    {
        /// <summary>
        /// ListToUpd carries every lot in one request. The response reports one Updated flag for
        /// the whole batch.
        /// </summary>
        public ItemLotModel[] ListToUpd { get; set; }
    }

    public class UpdateLotAndExpResponse : ResponseBase
    {
        public bool Updated { get; set; }
        public UpdateLotAndExpResponse() { }
        public UpdateLotAndExpResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// Updated stays false on the exception path, the same value as an update that did not
        /// happen.
        /// </summary>
        public UpdateLotAndExpResponse(bool updated) { Updated = updated; }
    }
}

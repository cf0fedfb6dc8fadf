/*
 * Holds the result messages for the item requests in ItemsDtos.cs, one class per request type.
 * Every class extends ResponseBase and follows the same three constructors: an empty one for
 * building the object and setting properties, one that passes an exception to ResponseBase and
 * leaves the payload at its default, and one that stores the result. A caller therefore reads the
 * payload only after checking what ResponseBase reports, because null, 0 and false also appear
 * after failures.
 */
using System;
using Common.Model;

namespace Common.Service.ServiceModel.Items.Response
{
    public class GetBrandsResponse : ResponseBase
    {
        /// <summary>
        /// Brands is a plain string array, so each brand arrives as its name only.
        /// </summary>
        public string[] Brands { get; set; }
        public GetBrandsResponse() { }
        public GetBrandsResponse(Exception ex) : base(ex) { }
        public GetBrandsResponse(string[] brands) { Brands = brands; }
    }

    public class GetItemsResponse : ResponseBase
    {
        public ItemModel[] ItemModels { get; set; }
        public GetItemsResponse() { }
        public GetItemsResponse(Exception ex) : base(ex) { }
        public GetItemsResponse(ItemModel[] itemModels) { ItemModels = itemModels; }
    }

    public class GetItemCatalogResponse : ResponseBase
    {
        public ItemModel[] ItemModels { get; set; }
        /// <summary>
        /// PageCount arrives with the page of items. Both are set together by the result
        /// constructor, while the exception constructor leaves PageCount at 0.
        /// </summary>
        public int PageCount { get; set; }
        public GetItemCatalogResponse() { }
        public GetItemCatalogResponse(Exception ex) : base(ex) { }
        public GetItemCatalogResponse(ItemModel[] itemModels, int pageCount) { ItemModels = itemModels; PageCount = pageCount; }
    }

    public class GetItemResponse : ResponseBase
    {
        public ItemModel ItemModel { get; set; }
        public GetItemResponse() { }
        public GetItemResponse(Exception ex) : base(ex) { }
        public GetItemResponse(ItemModel itemModel) { ItemModel = itemModel; }
    }

    public class GetItemPriceResponse : ResponseBase
    {
        /// <summary>
        /// Price is a non-nullable decimal, so the exception path yields 0, which is
        /// indistinguishable from a zero price by this field alone. GetItemCostResponse uses a
        /// nullable decimal instead.
        /// </summary>
        public decimal Price { get; set; }
        public GetItemPriceResponse() { }
        public GetItemPriceResponse(Exception ex) : base(ex) { }
        public GetItemPriceResponse(decimal price) { Price = price; }
    }

    public class GetItemCodeOrBarcodeResponse : ResponseBase
    {
        public ItemModel ItemModel { get; set; }
        public GetItemCodeOrBarcodeResponse() { }
        public GetItemCodeOrBarcodeResponse(Exception ex) : base(ex) { }
        public GetItemCodeOrBarcodeResponse(ItemModel itemModel) { ItemModel = itemModel; }
    }

    public class GetItemInfoResponse : ResponseBase
    {
        public ItemInfoModel ItemInfoModel { get; set; }
        public GetItemInfoResponse() { }
        public GetItemInfoResponse(Exception ex) : base(ex) { }
        public GetItemInfoResponse(ItemInfoModel itemInfoModel) { ItemInfoModel = itemInfoModel; }
    }

    public class GetItemsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetItemsCountResponse() { }
        public GetItemsCountResponse(Exception ex) : base(ex) { }
        public GetItemsCountResponse(int count) { Count = count; }
    }

    /// <summary>
    /// This is the reply to AddOrUpdateItemRequest and returns the saved ItemModel.
    /// </summary>
    public class AddOrUpdateItemsResponse : ResponseBase
    {
        public ItemModel ItemModel { get; set; }
        public AddOrUpdateItemsResponse() { }
        public AddOrUpdateItemsResponse(Exception ex) : base(ex) { }
        public AddOrUpdateItemsResponse(ItemModel itemModel) { ItemModel = itemModel; }
    }

    public class ImportItemResponse : ResponseBase
    {
        public ItemModel ItemModel { get; set; }
        public ImportItemResponse() { }
        public ImportItemResponse(Exception ex) : base(ex) { }
        public ImportItemResponse(ItemModel itemModel) { ItemModel = itemModel; }
    }

    public class ImportBarcodesResponse : ResponseBase
    {
        /// <summary>
        /// An import of barcodes returns a single BarcodeModel, not an array.
        /// </summary>
        public BarcodeModel BarcodeModel { get; set; }
        public ImportBarcodesResponse() { }
        public ImportBarcodesResponse(Exception ex) : base(ex) { }
        public ImportBarcodesResponse(BarcodeModel barcodeModel) { BarcodeModel = barcodeModel; }
    }

    public class ImportSuppRefResponse : ResponseBase
    {
        public SupplierReferenceModel SupplierReferenceModel { get; set; }
        public ImportSuppRefResponse() { }
        public ImportSuppRefResponse(Exception ex) : base(ex) { }
        public ImportSuppRefResponse(SupplierReferenceModel supplierReferenceModel) { SupplierReferenceModel = supplierReferenceModel; }
    }

    public class ImportItemPriceResponse : ResponseBase
    {
        public ItemModel ItemModel { get; set; }
        public ImportItemPriceResponse() { }
        public ImportItemPriceResponse(Exception ex) : base(ex) { }
        public ImportItemPriceResponse(ItemModel itemModel) { ItemModel = itemModel; }
    }

    public class DeleteItemsResponse : ResponseBase
    {
        /// <summary>
        /// Deleted is false both after an exception and when nothing was deleted.
        /// </summary>
        public bool Deleted { get; set; }
        public DeleteItemsResponse() { }
        public DeleteItemsResponse(Exception ex) : base(ex) { }
        public DeleteItemsResponse(bool deleted) { Deleted = deleted; }
    }

    public class CheckItemResponse : ResponseBase
    {
        /// <summary>
        /// Valid defaults to false, so a failed check and an invalid item look the same here.
        /// </summary>
        public bool Valid { get; set; }
        public CheckItemResponse() { }
        public CheckItemResponse(Exception ex) : base(ex) { }
        public CheckItemResponse(bool valid) { Valid = valid; }
    }

    public class GetItemsReferencesResponse : ResponseBase
    {
        /// <summary>
        /// The array is null on the exception path, not empty.
        /// </summary>
        public SupplierReferenceModel[] SupplierReferenceModels { get; set; }
        public GetItemsReferencesResponse() { }
        public GetItemsReferencesResponse(Exception ex) : base(ex) { }
        public GetItemsReferencesResponse(SupplierReferenceModel[] supplierReferenceModels) { SupplierReferenceModels = supplierReferenceModels; }
    }

    public class GetItemReferenceResponse : ResponseBase
    {
        public SupplierReferenceModel SupplierReferenceModel { get; set; }
        public GetItemReferenceResponse() { }
        public GetItemReferenceResponse(Exception ex) : base(ex) { }
        public GetItemReferenceResponse(SupplierReferenceModel supplierReferenceModel) { SupplierReferenceModel = supplierReferenceModel; }
    }

    public class GetItemsReferencesCountResponse : ResponseBase
    {
        /// <summary>
        /// Count is 0 on the exception path as well as for an empty match.
        /// </summary>
        public int Count { get; set; }
        public GetItemsReferencesCountResponse() { }
        public GetItemsReferencesCountResponse(Exception ex) : base(ex) { }
        public GetItemsReferencesCountResponse(int count) { Count = count; }
    }
}

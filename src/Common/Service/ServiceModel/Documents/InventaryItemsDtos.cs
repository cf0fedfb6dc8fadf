/*
 * Returns a flat list of InventaryItems rows (id, barcode, description, item code). The request
 * has no fields, so every call asks for the same set.
 */
using System;
using ServiceStack;

namespace Common.Service.ServiceModel.Documents
{
    public class InventaryItems
    {
        public long ID { get; set; }
        public string Barcode { get; set; }
        public string Description { get; set; }
        public string ItemCode { get; set; }
    }

    /// <summary>
    /// Has an empty body. The request type alone selects the operation, through IReturn&lt;T&gt;.
    /// </summary>
    public class GetInventaryItemsRequest : IReturn<GetInventaryItemsResponse>
    {
    }

    public class GetInventaryItemsResponse : ResponseBase
    {
        public InventaryItems[] InventaryItems { get; set; }
        public GetInventaryItemsResponse() { }
        public GetInventaryItemsResponse(Exception ex) : base(ex) { }
        public GetInventaryItemsResponse(InventaryItems[] inventaryItems) { InventaryItems = inventaryItems; }
    }
}

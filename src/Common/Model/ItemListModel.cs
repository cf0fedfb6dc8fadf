using System;
using System.Collections.Generic;

namespace Common.Model
{
    /// <summary>
    /// A list of items with their prices for a price group (none: the base price).
    /// </summary>
    public class ItemListModel
    {
        public long ID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public long? PriceGroupId { get; set; }
        public string UpdateBy { get; set; }
        public DateTime? UpdateDate { get; set; }
        public List<ItemListItemModel> Items { get; set; }
    }

    public class ItemListItemModel
    {
        public long ItemId { get; set; }
        public string ItemCode { get; set; }
        public string Description { get; set; }
        public decimal Price { get; set; }
    }
}

/*
 * Sales promotion with an int type, an optional start and end date, an active flag and a promo
 * price for each item it covers.
 */
using System;
using System.Collections.Generic;

namespace Common.Model
{
    public class SellPromoModel
    {
        public long ID { get; set; }
        public string Description { get; set; }
        public bool Active { get; set; }
        public int SellPromoType { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public List<SellPromoItemModel> Items { get; set; }
    }

    public class SellPromoItemModel
    {
        public long ItemId { get; set; }
        public decimal PromoPrice { get; set; }
    }
}

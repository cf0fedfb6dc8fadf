/*
 * Gift card record holding its code and description, an Amount and a Balance as decimals, an
 * optional expiry date and an enabled flag.
 */
using System;

namespace Common.Model
{
    public class GiftCardsModel
    {
        public long ID { get; set; }
        public string CardCode { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
        public decimal Balance { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public bool Enabled { get; set; }
    }
}

/*
 * Gift card lists add an optional Enabled criterion to FilterBase.
 */
namespace Common.Model.Filter
{
    public class GiftCardsFilter : FilterBase
    {
        public bool? Enabled { get; set; }
        public GiftCardsFilter() { }
    }
}

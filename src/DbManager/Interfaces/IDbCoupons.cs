using Common.Model;

namespace DbManager.Interfaces
{
    public interface IDbCoupons
    {
        /// <summary>
        /// The gift card with this code if the till can take it now; throws why it cannot.
        /// </summary>
        GiftCardsModel GetCouponForCash(string code);
    }
}

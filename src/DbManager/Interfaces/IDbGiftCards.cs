using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbGiftCards
    {
        GiftCardsModel[] GetGiftCards(GiftCardsFilter filter);
        GiftCardsModel GetGiftCard(long id);
        int GetCount(GiftCardsFilter filter);

        /// <summary>
        /// With updateAll false a stored card keeps its Balance; with true every member is written.
        /// </summary>
        GiftCardsModel AddOrUpdateGiftCard(GiftCardsModel model, bool updateAll);

        bool DeleteGiftCards(GiftCardsModel[] models);

        /// <summary>
        /// The card with this CardCode, for a cash register to take payment with; null when none.
        /// </summary>
        GiftCardsModel GetGiftCardForCash(string cardCode);
    }
}

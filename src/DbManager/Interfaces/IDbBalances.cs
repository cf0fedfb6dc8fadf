/*
 * Declares balance storage (list, count, save and delete) plus PLU lists. A PLU list is read and
 * saved for one pair of balance id and price group id, and the save takes and returns a whole
 * list.
 */
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbBalances
    {
        BalanceModel[] GetBalanceModels(BalanceFilter filter);
        int GetCount(BalanceFilter filter);
        BalanceModel AddOrUpdateBalance(BalanceModel model);
        bool DeleteBalances(BalanceModel[] models);
        PluModel[] GetPluList(long balanceId, long priceGroupId);
        PluModel[] AddOrUpdatePluList(long balanceId, long priceGroupId, PluModel[] pluModels);
    }
}

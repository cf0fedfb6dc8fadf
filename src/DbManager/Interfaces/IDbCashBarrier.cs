using System;
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbCashBarrier
    {
        CashBarrierModel[] GetCashBarrierModels(CashBarrierFilter filter);
        int GetCount(CashBarrierFilter filter);
        CashBarrierModel AddOrUpdateCashBarrier(CashBarrierModel model);
        bool DeleteCashBarriers(CashBarrierModel[] models);

        /// <summary>
        /// Writes the variations for the registers and the scales; false when there is none.
        /// </summary>
        bool BuildVariations(bool sendRemote, int start, int step, bool sync, DateTime? updateDatetime, long? listId, out bool syncRemote, out DateTime syncDateTime);

        bool ClearVariationsArchive(DateTime date);

        /// <summary>
        /// The bag with that number on the active scales of the group; null when none has it.
        /// </summary>
        BagModel GetBag(int balanceGroup, int bagNo);
    }
}

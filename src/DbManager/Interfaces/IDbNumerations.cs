/*
 * Declares the numeration contract. Three TakeValue variants draw a value for a numeration type,
 * one of them also taking a prefix and suffix, and each takes a checkIfBusy flag. The usual read,
 * count, save and delete follow.
 */
using Common.Enum;
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbNumerations
    {
        NumerationsModel TakeValue(NumerationType numerationType, bool checkIfBusy);
        NumerationsModel TakeValue(NumerationType numerationType, string prefix, string suffix, bool checkIfBusy);
        NumerationsModel TakeValueDefault(NumerationType numerationType, bool checkIfBusy);
        NumerationsModel[] GetNumerations(NumerationsFilter filter);
        int GetCount(NumerationsFilter filter);
        NumerationsModel AddOrUpdateNumeration(NumerationsModel model);
        bool DeleteNumerations(NumerationsModel[] models);
    }
}

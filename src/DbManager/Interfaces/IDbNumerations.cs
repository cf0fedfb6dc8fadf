using Common.Enum;
using Common.Model;

namespace DbManager.Interfaces
{
    public partial interface IDbNumerations
    {
        NumerationsModel TakeValue(NumerationType numerationType, bool checkIfBusy);
    }
}

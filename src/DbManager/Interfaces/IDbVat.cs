/*
 * Declares VAT reads by filter, a count for the same filter, add-or-update and delete by model
 * array.
 */
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbVat
    {
        VatModel[] GetVats(VatsFilter filter);
        int GetCount(VatsFilter filter);
        VatModel AddOrUpdateVat(VatModel model);
        bool DeleteVats(VatModel[] models);
    }
}

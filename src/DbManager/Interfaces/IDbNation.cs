/*
 * Declares the nation contract: filtered reads, a count for the same filter, add-or-update and
 * delete by model array.
 */
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbNation
    {
        NationModel[] GetNations(NationsFilter filter);
        int GetCount(NationsFilter filter);
        NationModel AddOrUpdateNation(NationModel model);
        bool DeleteNations(NationModel[] models);
    }
}

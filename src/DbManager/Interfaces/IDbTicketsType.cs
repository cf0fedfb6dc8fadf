/*
 * Declares ticket type reads by filter, a count for the same filter type, add-or-update and delete
 * by model array.
 */
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbTicketsType
    {
        TicketsTypeModel[] GetTicketsTypes(TicketsTypesFilter filter);
        int GetCount(TicketsTypesFilter filter);
        TicketsTypeModel AddOrUpdateTicketsType(TicketsTypeModel model);
        bool DeleteTicketsTypes(TicketsTypeModel[] models);
    }
}

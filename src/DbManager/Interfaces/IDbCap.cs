using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbCap
    {
        CapModel[] GetCaps(CapsFilter filter);
        int GetCount(CapsFilter filter);
        CapModel AddOrUpdateCap(CapModel model);
        bool DeleteCaps(CapModel[] models);
    }
}

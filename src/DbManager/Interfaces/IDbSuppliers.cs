using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbSuppliers
    {
        SupplierModel[] GetSuppliers(SuppliersFilter filter);
        int GetCount(SuppliersFilter filter);
        SupplierModel AddOrUpdateSupplier(SupplierModel model);
        bool DeleteSuppliers(SupplierModel[] models);
    }
}

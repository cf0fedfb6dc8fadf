/*
 * Declares listing, counting, fetching by id, saving and deleting customers, with list and count
 * taking the same filter type.
 */
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbCustomers
    {
        CustomerModel[] GetCustomers(CustomersFilter filter);
        CustomerModel GetCustomer(long id);
        int GetCount(CustomersFilter filter);
        CustomerModel AddOrUpdateCustomer(CustomerModel model);
        bool DeleteCustomers(CustomerModel[] models);
    }
}

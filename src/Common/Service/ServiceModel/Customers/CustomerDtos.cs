/*
 * Declares the ServiceStack DTOs for customers: a filtered list, a single customer by id, a count,
 * add-or-update and batch delete. Requests come first, then their responses, each extending
 * ResponseBase with empty, exception and result constructors.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.Customers
{
    public class GetCustomersRequest : IReturn<GetCustomersResponse>
    {
        public CustomersFilter Filter { get; set; }
    }

    /// <summary>
    /// Fetches one customer by ID and returns a single model, unlike GetCustomersRequest, which
    /// filters and returns an array.
    /// </summary>
    public class GetCustomerRequest : IReturn<GetCustomerResponse>
    {
        public long ID { get; set; }
    }

    public class GetCustomerCountRequest : IReturn<GetCustomerCountResponse>
    {
        public CustomersFilter Filter { get; set; }
    }

    public class AddOrUpdateCustomerRequest : IReturn<AddOrUpdateCustomerResponse>
    {
        public CustomerModel CustomerModel { get; set; }
    }

    public class DeleteCustomersRequest : IReturn<DeleteCustomersResponse>
    {
        /// <summary>
        /// Named CustomersModel although it holds an array; the list response names its array
        /// CustomerModels.
        /// </summary>
        public CustomerModel[] CustomersModel { get; set; }
    }

    public class GetCustomersResponse : ResponseBase
    {
        public CustomerModel[] CustomerModels { get; set; }
        public GetCustomersResponse() { }
        public GetCustomersResponse(Exception ex) : base(ex) { }
        public GetCustomersResponse(CustomerModel[] customerModels) { CustomerModels = customerModels; }
    }

    public class GetCustomerResponse : ResponseBase
    {
        /// <summary>
        /// Null when built from the exception constructor or the parameterless one.
        /// </summary>
        public CustomerModel CustomerModel { get; set; }
        public GetCustomerResponse() { }
        public GetCustomerResponse(Exception ex) : base(ex) { }
        public GetCustomerResponse(CustomerModel customerModel) { CustomerModel = customerModel; }
    }

    public class GetCustomerCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetCustomerCountResponse() { }
        public GetCustomerCountResponse(Exception ex) : base(ex) { }
        public GetCustomerCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateCustomerResponse : ResponseBase
    {
        public CustomerModel CustomerModel { get; set; }
        public AddOrUpdateCustomerResponse() { }
        public AddOrUpdateCustomerResponse(Exception ex) : base(ex) { }
        public AddOrUpdateCustomerResponse(CustomerModel customerModel) { CustomerModel = customerModel; }
    }

    public class DeleteCustomersResponse : ResponseBase
    {
        /// <summary>
        /// Stays false on the exception path, since only the bool constructor sets it.
        /// </summary>
        public bool Deleted { get; set; }
        public DeleteCustomersResponse() { }
        public DeleteCustomersResponse(Exception ex) : base(ex) { }
        public DeleteCustomersResponse(bool deleted) { Deleted = deleted; }
    }
}

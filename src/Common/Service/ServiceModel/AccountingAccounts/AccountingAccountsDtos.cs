/*
 * Declares the ServiceStack request and response DTOs for accounting accounts: list, count,
 * add-or-update, delete, and fetching the main account. Each request names its response through
 * IReturn<T>, so a typed client call returns that type directly. The file-level using directive
 * reaches every namespace block, which is how the request classes can name the types in the
 * Response namespace. Each response extends ResponseBase and can be built empty, from an
 * exception, or from its result.
 */
using System;
using Common.Model;
using ServiceStack;
using Common.Model.Filter;
using Common.Service.ServiceModel.AccountingAccounts.Response;

namespace Common.Service.ServiceModel.AccountingAccounts
{
    /// <summary>
    /// The list request sits in the parent namespace, not in Request, so callers import a different
    /// namespace for it than for the count, save and delete requests.
    /// </summary>
    public class GetAccountingAccountsRequest : IReturn<GetAccountingAccountsResponse>
    {
        public AccountingAccountsFilter Filter { get; set; }
    }
}

namespace Common.Service.ServiceModel.AccountingAccounts.Request
{
    public class GetAccountingAccountsCountRequest : IReturn<GetAccountingAccountsCountResponse>
    {
        public AccountingAccountsFilter Filter { get; set; }
    }

    public class AddOrUpdateAccountingAccountsRequest : IReturn<AddOrUpdateAccountingAccountsResponse>
    {
        public AccountingAccountsModel AccountingAccountsModel { get; set; }
    }

    public class DeleteAccountingAccountsRequest : IReturn<DeleteAccountingAccountsResponse>
    {
        public AccountingAccountsModel AccountingAccountsModel { get; set; }
    }

    /// <summary>
    /// Has no fields to fill; its response carries one AccountingAccountsModel rather than an
    /// array.
    /// </summary>
    public class GetMainAccountingAccountsRequest : IReturn<GetMainAccountingAccountsResponse> { }
}

namespace Common.Service.ServiceModel.AccountingAccounts.Response
{
    public class GetAccountingAccountsResponse : ResponseBase
    {
        public AccountingAccountsModel[] AccountingAccountsModels { get; set; }
        public GetAccountingAccountsResponse() { }
        /// <summary>
        /// Hands the exception to ResponseBase and leaves AccountingAccountsModels null, so a
        /// caller reading the array of a failed response must allow for null.
        /// </summary>
        public GetAccountingAccountsResponse(Exception ex) : base(ex) { }
        public GetAccountingAccountsResponse(AccountingAccountsModel[] accountingAccountsModels) { AccountingAccountsModels = accountingAccountsModels; }
    }

    public class GetAccountingAccountsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetAccountingAccountsCountResponse() { }
        public GetAccountingAccountsCountResponse(Exception ex) : base(ex) { }
        public GetAccountingAccountsCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateAccountingAccountsResponse : ResponseBase
    {
        public AccountingAccountsModel AccountingAccountsModel { get; set; }
        public AddOrUpdateAccountingAccountsResponse() { }
        public AddOrUpdateAccountingAccountsResponse(Exception ex) : base(ex) { }
        public AddOrUpdateAccountingAccountsResponse(AccountingAccountsModel accountingAccountsModel) { AccountingAccountsModel = accountingAccountsModel; }
    }

    public class DeleteAccountingAccountsResponse : ResponseBase
    {
        /// <summary>
        /// Stays false when the response is built from an exception, because that constructor does
        /// not set it.
        /// </summary>
        public bool Deleted { get; set; }
        public DeleteAccountingAccountsResponse() { }
        public DeleteAccountingAccountsResponse(Exception ex) : base(ex) { }
        public DeleteAccountingAccountsResponse(bool deleted) { Deleted = deleted; }
    }

    public class GetMainAccountingAccountsResponse : ResponseBase
    {
        public AccountingAccountsModel AccountingAccountsModel { get; set; }
        public GetMainAccountingAccountsResponse() { }
        public GetMainAccountingAccountsResponse(Exception ex) : base(ex) { }
        public GetMainAccountingAccountsResponse(AccountingAccountsModel accountingAccountsModel) { AccountingAccountsModel = accountingAccountsModel; }
    }
}

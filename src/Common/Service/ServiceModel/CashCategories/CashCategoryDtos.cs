/*
 * Declares the ServiceStack DTOs for cash categories: a filtered list, a count with the same
 * filter type, add-or-update of one CashCategoryModel and batch delete. Each request names its
 * response through IReturn<T>, and each response extends ResponseBase with empty, exception and
 * result constructors.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.CashCategories
{
    public class GetCashCategoriesRequest : IReturn<GetCashCategoriesResponse>
    {
        public CashCategoriesFilter Filter { get; set; }
    }

    public class GetCashCategoriesResponse : ResponseBase
    {
        /// <summary>
        /// Null when the response is built from an exception.
        /// </summary>
        public CashCategoryModel[] CashCategoryModels { get; set; }
        public GetCashCategoriesResponse() { }
        public GetCashCategoriesResponse(Exception ex) : base(ex) { }
        public GetCashCategoriesResponse(CashCategoryModel[] cashCategoryModels) { CashCategoryModels = cashCategoryModels; }
    }

    public class GetCashCategoriesCountRequest : IReturn<GetCashCategoriesCountResponse>
    {
        public CashCategoriesFilter Filter { get; set; }
    }

    public class GetCashCategoriesCountResponse : ResponseBase
    {
        /// <summary>
        /// Stays 0 when built from an exception, so zero alone does not separate an empty result
        /// from a failure.
        /// </summary>
        public int Count { get; set; }
        public GetCashCategoriesCountResponse() { }
        public GetCashCategoriesCountResponse(Exception ex) : base(ex) { }
        public GetCashCategoriesCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateCashCategoryRequest : IReturn<AddOrUpdateCashCategoryResponse>
    {
        public CashCategoryModel CashCategoryModel { get; set; }
    }

    public class AddOrUpdateCashCategoryResponse : ResponseBase
    {
        public CashCategoryModel CashCategoryModel { get; set; }
        public AddOrUpdateCashCategoryResponse() { }
        public AddOrUpdateCashCategoryResponse(Exception ex) : base(ex) { }
        public AddOrUpdateCashCategoryResponse(CashCategoryModel cashCategoryModel) { CashCategoryModel = cashCategoryModel; }
    }

    public class DeleteCashCategoriesRequest : IReturn<DeleteCashCategoriesResponse>
    {
        /// <summary>
        /// Deletes a batch of whole models; the response carries one Deleted flag for all of them.
        /// </summary>
        public CashCategoryModel[] CashCategoryModels { get; set; }
    }

    public class DeleteCashCategoriesResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteCashCategoriesResponse() { }
        public DeleteCashCategoriesResponse(Exception ex) : base(ex) { }
        public DeleteCashCategoriesResponse(bool deleted) { Deleted = deleted; }
    }
}

/*
 * Request and response messages for listing, counting, saving and deleting departments through
 * ServiceStack. Each request names its reply type through IReturn<T>, so a typed client call on
 * the request comes back as that response. Each response derives from ResponseBase and has three
 * constructors: a parameterless one for serializers, one that hands an Exception to the base, and
 * one that fills the payload.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.Departments
{
    public class GetDepartmentsRequest : IReturn<GetDepartmentsResponse>
    {
        /// <summary>
        /// GetDepartmentsCountRequest takes the same filter type, so one filter value can ask for a
        /// page of departments and also for their total count.
        /// </summary>
        public DepartmentsFilter Filter { get; set; }
    }

    public class GetDepartmentsResponse : ResponseBase
    {
        public DepartmentModel[] DepartmentModels { get; set; }
        public GetDepartmentsResponse() { }
        public GetDepartmentsResponse(Exception ex) : base(ex) { }
        public GetDepartmentsResponse(DepartmentModel[] departmentModels) { DepartmentModels = departmentModels; }
    }

    public class GetDepartmentsCountRequest : IReturn<GetDepartmentsCountResponse>
    {
        public DepartmentsFilter Filter { get; set; }
    }

    public class GetDepartmentsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetDepartmentsCountResponse() { }
        public GetDepartmentsCountResponse(Exception ex) : base(ex) { }
        public GetDepartmentsCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateDepartmentRequest : IReturn<AddOrUpdateDepartmentResponse>
    {
        public DepartmentModel DepartmentModel { get; set; }
    }

    public class AddOrUpdateDepartmentResponse : ResponseBase
    {
        public DepartmentModel DepartmentModel { get; set; }
        public AddOrUpdateDepartmentResponse() { }
        public AddOrUpdateDepartmentResponse(Exception ex) : base(ex) { }
        public AddOrUpdateDepartmentResponse(DepartmentModel departmentModel) { DepartmentModel = departmentModel; }
    }

    public class DeleteDepartmentsRequest : IReturn<DeleteDepartmentsResponse>
    {
        /// <summary>
        /// Deletion takes whole models. The document, event and group deletes take arrays of ids
        /// instead.
        /// </summary>
        public DepartmentModel[] DepartmentModels { get; set; }
    }

    public class DeleteDepartmentsResponse : ResponseBase
    {
        /// <summary>
        /// Deleted is set only by the bool constructor. The exception constructor leaves it at its
        /// default of false, so false alone does not tell a refusal apart from a failed call.
        /// </summary>
        public bool Deleted { get; set; }
        public DeleteDepartmentsResponse() { }
        public DeleteDepartmentsResponse(Exception ex) : base(ex) { }
        public DeleteDepartmentsResponse(bool deleted) { Deleted = deleted; }
    }
}

/*
 * Declares the ServiceStack DTOs for caps: a filtered list, a count with the same filter type,
 * add-or-update of one CapModel and batch delete. Each response extends ResponseBase with empty,
 * exception and result constructors.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.Cap
{
    public class GetCapsRequest : IReturn<GetCapsResponse>
    {
        public CapsFilter Filter { get; set; }
    }

    public class GetCapsResponse : ResponseBase
    {
        public CapModel[] CapModels { get; set; }
        public GetCapsResponse() { }
        public GetCapsResponse(Exception ex) : base(ex) { }
        public GetCapsResponse(CapModel[] capModels) { CapModels = capModels; }
    }

    public class GetCapsCountRequest : IReturn<GetCapsCountResponse>
    {
        public CapsFilter Filter { get; set; }
    }

    public class GetCapsCountResponse : ResponseBase
    {
        /// <summary>
        /// Stays 0 when built from an exception, so zero alone does not separate an empty result
        /// from a failure.
        /// </summary>
        public int Count { get; set; }
        public GetCapsCountResponse() { }
        public GetCapsCountResponse(Exception ex) : base(ex) { }
        public GetCapsCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateCapRequest : IReturn<AddOrUpdateCapResponse>
    {
        public CapModel CapModel { get; set; }
    }

    public class AddOrUpdateCapResponse : ResponseBase
    {
        public CapModel CapModel { get; set; }
        public AddOrUpdateCapResponse() { }
        public AddOrUpdateCapResponse(Exception ex) : base(ex) { }
        public AddOrUpdateCapResponse(CapModel capModel) { CapModel = capModel; }
    }

    public class DeleteCapsRequest : IReturn<DeleteCapsResponse>
    {
        /// <summary>
        /// Deletes a batch of whole models; the response carries one Deleted flag for all of them.
        /// </summary>
        public CapModel[] CapModels { get; set; }
    }

    public class DeleteCapsResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteCapsResponse() { }
        public DeleteCapsResponse(Exception ex) : base(ex) { }
        public DeleteCapsResponse(bool deleted) { Deleted = deleted; }
    }
}

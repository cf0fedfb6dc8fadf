/*
 * Contracts for listing, counting, saving and deleting nations over ServiceStack. The list and
 * count requests take the same NationsFilter, so a paged view can send one filter to both calls to
 * get its rows and its total. Each response has an error constructor that sets Result false
 * through ResponseBase and a payload constructor that leaves Result true.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.Nation
{
    public class GetNationsRequest : IReturn<GetNationsResponse>
    {
        public NationsFilter Filter { get; set; }
    }

    public class GetNationsResponse : ResponseBase
    {
        public NationModel[] NationModels { get; set; }
        public GetNationsResponse() { }
        public GetNationsResponse(Exception ex) : base(ex) { }
        public GetNationsResponse(NationModel[] nationModels) { NationModels = nationModels; }
    }

    public class GetNationsCountRequest : IReturn<GetNationsCountResponse>
    {
        public NationsFilter Filter { get; set; }
    }

    public class GetNationsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetNationsCountResponse() { }
        public GetNationsCountResponse(Exception ex) : base(ex) { }
        public GetNationsCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateNationRequest : IReturn<AddOrUpdateNationResponse>
    {
        /// <summary>
        /// A single model is sent for both insert and update.
        /// </summary>
        public NationModel NationModel { get; set; }
    }

    public class AddOrUpdateNationResponse : ResponseBase
    {
        public NationModel NationModel { get; set; }
        public AddOrUpdateNationResponse() { }
        public AddOrUpdateNationResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// The model comes back in the response, so callers can use it in place of the one they
        /// sent.
        /// </summary>
        public AddOrUpdateNationResponse(NationModel nationModel) { NationModel = nationModel; }
    }

    public class DeleteNationsRequest : IReturn<DeleteNationsResponse>
    {
        /// <summary>
        /// Whole models are sent for deletion, not just their ids.
        /// </summary>
        public NationModel[] NationModels { get; set; }
    }

    public class DeleteNationsResponse : ResponseBase
    {
        /// <summary>
        /// One flag covers the whole batch; it does not say which of several nations were removed.
        /// </summary>
        public bool Deleted { get; set; }
        public DeleteNationsResponse() { }
        public DeleteNationsResponse(Exception ex) : base(ex) { }
        public DeleteNationsResponse(bool deleted) { Deleted = deleted; }
    }
}

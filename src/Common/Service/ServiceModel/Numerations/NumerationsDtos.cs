/*
 * Contracts for numeration records: listing and counting by filter, saving, deleting, taking a
 * number from a given numeration, and finding the default numeration for a NumerationType.
 * Requests sit in the Request namespace and responses in the Response namespace; the using of the
 * Response namespace lets each request name its return type in IReturn. The take and default calls
 * both carry a CheckIfBusy flag and both answer with a single NumerationsModel.
 */
using System;
using Common.Enum;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.Numerations.Response;
using ServiceStack;

namespace Common.Service.ServiceModel.Numerations.Request
{
    public class GetNumerationsRequest : IReturn<GetNumerationsResponse>
    {
        /// <summary>
        /// The same NumerationsFilter type is used by the count request, so one filter gives both
        /// rows and total.
        /// </summary>
        public NumerationsFilter Filter { get; set; }
    }

    public class GetNumerationsCountRequest : IReturn<GetNumerationsCountResponse>
    {
        public NumerationsFilter Filter { get; set; }
    }

    public class AddOrUpdateNumerationRequest : IReturn<AddOrUpdateNumerationResponse>
    {
        public NumerationsModel NumerationsModel { get; set; }
    }

    /// <summary>
    /// Pairs with DeleteNumerationResponse, whose name is singular; IReturn must name that exact
    /// type.
    /// </summary>
    public class DeleteNumerationsRequest : IReturn<DeleteNumerationResponse>
    {
        public NumerationsModel[] NumerationsModels { get; set; }
    }

    /// <summary>
    /// The numeration to take from is named by sending its whole model, not an id.
    /// </summary>
    public class TakeNumerationRequest : IReturn<TakeNumerationResponse>
    {
        public NumerationsModel NumerationsModel { get; set; }
        /// <summary>
        /// A bool, so it arrives as false when the client does not set it.
        /// </summary>
        public bool CheckIfBusy { get; set; }
    }

    /// <summary>
    /// Picks the numeration by NumerationType alone, without a model or id.
    /// </summary>
    public class GetDefaultNumerationDefaultRequest : IReturn<GetDefaultNumerationDefaultResponse>
    {
        public NumerationType NumerationType { get; set; }
        /// <summary>
        /// Same flag as on TakeNumerationRequest, also false when omitted.
        /// </summary>
        public bool CheckIfBusy { get; set; }
    }
}

namespace Common.Service.ServiceModel.Numerations.Response
{
    public class GetNumerationsResponse : ResponseBase
    {
        public NumerationsModel[] NumerationsModels { get; set; }
        public GetNumerationsResponse() { }
        public GetNumerationsResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// Payload constructor; Result stays true from ResponseBase.
        /// </summary>
        public GetNumerationsResponse(NumerationsModel[] numerationsModels) { NumerationsModels = numerationsModels; }
    }

    public class GetNumerationsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetNumerationsCountResponse() { }
        public GetNumerationsCountResponse(Exception ex) : base(ex) { }
        public GetNumerationsCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateNumerationResponse : ResponseBase
    {
        public NumerationsModel NumerationsModel { get; set; }
        public AddOrUpdateNumerationResponse() { }
        public AddOrUpdateNumerationResponse(Exception ex) : base(ex) { }
        public AddOrUpdateNumerationResponse(NumerationsModel numerationsModel) { NumerationsModel = numerationsModel; }
    }

    public class DeleteNumerationResponse : ResponseBase
    {
        /// <summary>
        /// A single flag for the whole batch of deleted models.
        /// </summary>
        public bool Deleted { get; set; }
        public DeleteNumerationResponse() { }
        public DeleteNumerationResponse(Exception ex) : base(ex) { }
        public DeleteNumerationResponse(bool deleted) { Deleted = deleted; }
    }

    public class TakeNumerationResponse : ResponseBase
    {
        public NumerationsModel NumerationsModel { get; set; }
        public TakeNumerationResponse() { }
        public TakeNumerationResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// Carries the numeration as the service returns it after the take.
        /// </summary>
        public TakeNumerationResponse(NumerationsModel numerationsModel) { NumerationsModel = numerationsModel; }
    }

    public class GetDefaultNumerationDefaultResponse : ResponseBase
    {
        public NumerationsModel NumerationsModel { get; set; }
        public GetDefaultNumerationDefaultResponse() { }
        public GetDefaultNumerationDefaultResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// On error this stays null, so callers check Result before reading it.
        /// </summary>
        public GetDefaultNumerationDefaultResponse(NumerationsModel numerationsModel) { NumerationsModel = numerationsModel; }
    }
}

/*
 * Request and response types for listing, counting, saving and deleting tickets types through
 * ServiceStack. Each request names its reply through IReturn<T>, and the list and count requests
 * take the same TicketsTypesFilter. Every response extends ResponseBase and has an empty
 * constructor, an exception constructor forwarded to ResponseBase, and a payload constructor that
 * sets its one property.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.TicketsType
{
    public class GetTicketsTypesRequest : IReturn<GetTicketsTypesResponse>
    {
        public TicketsTypesFilter Filter { get; set; }
    }

    public class GetTicketsTypesResponse : ResponseBase
    {
        public TicketsTypeModel[] TicketsTypeModels { get; set; }
        public GetTicketsTypesResponse() { }
        public GetTicketsTypesResponse(Exception ex) : base(ex) { }
        public GetTicketsTypesResponse(TicketsTypeModel[] ticketsTypeModels) { TicketsTypeModels = ticketsTypeModels; }
    }

    public class GetTicketsTypesCountRequest : IReturn<GetTicketsTypesCountResponse>
    {
        public TicketsTypesFilter Filter { get; set; }
    }

    public class GetTicketsTypesCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetTicketsTypesCountResponse() { }
        public GetTicketsTypesCountResponse(Exception ex) : base(ex) { }
        public GetTicketsTypesCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateTicketsTypeRequest : IReturn<AddOrUpdateTicketsTypeResponse>
    {
        /// <summary>
        /// The request calls the model Model, the response TicketsTypeModel.
        /// </summary>
        public TicketsTypeModel Model { get; set; }
    }

    public class AddOrUpdateTicketsTypeResponse : ResponseBase
    {
        public TicketsTypeModel TicketsTypeModel { get; set; }
        public AddOrUpdateTicketsTypeResponse() { }
        public AddOrUpdateTicketsTypeResponse(Exception ex) : base(ex) { }
        public AddOrUpdateTicketsTypeResponse(TicketsTypeModel ticketsTypeModel) { TicketsTypeModel = ticketsTypeModel; }
    }

    public class DeleteTicketsTypesRequest : IReturn<DeleteTicketsTypesResponse>
    {
        /// <summary>
        /// Deletion sends whole models; the response has one Deleted flag for the whole array.
        /// </summary>
        public TicketsTypeModel[] Models { get; set; }
    }

    public class DeleteTicketsTypesResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteTicketsTypesResponse() { }
        public DeleteTicketsTypesResponse(Exception ex) : base(ex) { }
        public DeleteTicketsTypesResponse(bool deleted) { Deleted = deleted; }
    }
}

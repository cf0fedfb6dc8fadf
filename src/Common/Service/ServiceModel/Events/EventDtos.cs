/*
 * Request and response messages for listing, saving and deleting events. The file also holds
 * SendDataToBoRequest, which carries a free-form string payload under a type tag. The array
 * constructor of GetEventsResponse fills only EventModels. Its counter fields must be assigned
 * after construction and otherwise stay 0.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.Events
{
    public class GetEventsRequest : IReturn<GetEventsResponse>
    {
        public EventsFilter Filter { get; set; }
    }

    /// <summary>
    /// The events of the filter, with the dashboard counters (which ignore the filter).
    /// </summary>
    public class GetEventsResponse : ResponseBase
    {
        public EventModel[] EventModels { get; set; }
        /// <summary>
        /// Each counter is a plain int that is set apart from EventModels. A value of 0 can mean
        /// either none or not filled in.
        /// </summary>
        public int ItemsToSend { get; set; }
        public int PromoToSend { get; set; }
        public int PriceToSend { get; set; }
        public int ActivePromo { get; set; }
        public int ActiveCash { get; set; }
        public int ErrorCash { get; set; }
        public int ActiveBalance { get; set; }
        public int ErrorBalance { get; set; }
        public int ActiveServer { get; set; }
        public int ErrorServer { get; set; }
        public GetEventsResponse() { }
        public GetEventsResponse(Exception ex) : base(ex) { }
        public GetEventsResponse(EventModel[] eventModels) { EventModels = eventModels; }
    }

    public class AddOrUpdateEventRequest : IReturn<AddOrUpdateEventResponse>
    {
        public EventModel EventModel { get; set; }
    }

    public class AddOrUpdateEventResponse : ResponseBase
    {
        public EventModel EventModel { get; set; }
        public AddOrUpdateEventResponse() { }
        public AddOrUpdateEventResponse(Exception ex) : base(ex) { }
        public AddOrUpdateEventResponse(EventModel eventModel) { EventModel = eventModel; }
    }

    public class DeleteEventsRequest : IReturn<DeleteEventsResponse>
    {
        /// <summary>
        /// Deletes by id, whereas AddOrUpdateEventRequest sends a whole EventModel.
        /// </summary>
        public long[] EventIDs { get; set; }
    }

    public class DeleteEventsResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteEventsResponse() { }
        public DeleteEventsResponse(Exception ex) : base(ex) { }
        public DeleteEventsResponse(bool deleted) { Deleted = deleted; }
    }

    /// <summary>
    /// Data that a mobile client sends to the back office, stored as it comes.
    /// </summary>
    public class SendDataToBoRequest : IReturn<SendDataToBoResponse>
    {
        /// <summary>
        /// Both fields are plain strings, so sender and receiver must agree on what Data holds for
        /// each DataType.
        /// </summary>
        public string DataType { get; set; }
        public string Data { get; set; }
    }

    public class SendDataToBoResponse : ResponseBase
    {
        /// <summary>
        /// Has no payload, so only the inherited ResponseBase members report the outcome.
        /// </summary>
        public SendDataToBoResponse() { }
        public SendDataToBoResponse(Exception ex) : base(ex) { }
    }
}

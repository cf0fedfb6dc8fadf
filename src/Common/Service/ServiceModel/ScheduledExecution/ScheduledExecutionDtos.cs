/*
 * Request and response types for reading, counting, saving and deleting scheduled executions
 * through ServiceStack. Each request names its reply type through IReturn<T>, which a typed
 * ServiceStack client uses to choose the type it deserializes the answer into. Every response
 * extends ResponseBase and has three constructors: an empty one, one that hands an exception to
 * ResponseBase, and one that sets the payload. A single read goes by a long ID, the list and count
 * requests share one filter type, and deletion sends whole models.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.ScheduledExecution
{
    public class GetScheduledExecutionRequest : IReturn<GetScheduledExecutionResponse>
    {
        public long ID { get; set; }
    }

    public class GetScheduledExecutionResponse : ResponseBase
    {
        public ScheduledExecutionModel ScheduledExecutionModel { get; set; }
        public GetScheduledExecutionResponse() { }
        /// <summary>
        /// Only ResponseBase receives the exception; ScheduledExecutionModel stays null on this
        /// path.
        /// </summary>
        public GetScheduledExecutionResponse(Exception ex) : base(ex) { }
        /// <summary>
        /// This constructor has no base(...) clause, so the parameterless ResponseBase constructor
        /// runs before the model is set.
        /// </summary>
        public GetScheduledExecutionResponse(ScheduledExecutionModel model) { ScheduledExecutionModel = model; }
    }

    public class GetScheduledExecutionsRequest : IReturn<GetScheduledExecutionsResponse>
    {
        /// <summary>
        /// The count request below takes the same filter type, so one filter object can ask for a
        /// list and for its total.
        /// </summary>
        public ScheduledExecutionsFilter Filter { get; set; }
    }

    public class GetScheduledExecutionsResponse : ResponseBase
    {
        public ScheduledExecutionModel[] ScheduledExecutionModels { get; set; }
        public GetScheduledExecutionsResponse() { }
        public GetScheduledExecutionsResponse(Exception ex) : base(ex) { }
        public GetScheduledExecutionsResponse(ScheduledExecutionModel[] models) { ScheduledExecutionModels = models; }
    }

    public class GetScheduledExecutionsCountRequest : IReturn<GetScheduledExecutionsCountResponse>
    {
        public ScheduledExecutionsFilter Filter { get; set; }
    }

    public class GetScheduledExecutionsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetScheduledExecutionsCountResponse() { }
        public GetScheduledExecutionsCountResponse(Exception ex) : base(ex) { }
        public GetScheduledExecutionsCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateScheduledExecutionRequest : IReturn<AddOrUpdateScheduledExecutionResponse>
    {
        public ScheduledExecutionModel Model { get; set; }
    }

    public class AddOrUpdateScheduledExecutionResponse : ResponseBase
    {
        public ScheduledExecutionModel ScheduledExecutionModel { get; set; }
        public AddOrUpdateScheduledExecutionResponse() { }
        public AddOrUpdateScheduledExecutionResponse(Exception ex) : base(ex) { }
        public AddOrUpdateScheduledExecutionResponse(ScheduledExecutionModel model) { ScheduledExecutionModel = model; }
    }

    public class DeleteScheduledExecutionsRequest : IReturn<DeleteScheduledExecutionsResponse>
    {
        /// <summary>
        /// Deletion carries full models, while the single read above goes by ID alone.
        /// </summary>
        public ScheduledExecutionModel[] Models { get; set; }
    }

    public class DeleteScheduledExecutionsResponse : ResponseBase
    {
        /// <summary>
        /// One flag answers for the whole array of models, not for each model.
        /// </summary>
        public bool Deleted { get; set; }
        public DeleteScheduledExecutionsResponse() { }
        public DeleteScheduledExecutionsResponse(Exception ex) : base(ex) { }
        public DeleteScheduledExecutionsResponse(bool deleted) { Deleted = deleted; }
    }
}

/*
 * Request and response types for server slaves: read one by long ID, list and count with a shared
 * ServerSlavesFilter, save one model, delete a batch of models, and an assignment call. Each
 * request fixes its reply type through ServiceStack's IReturn<T>. Every response extends
 * ResponseBase and has an empty constructor, an exception constructor forwarded to ResponseBase,
 * and a payload constructor that sets its single property. The Common.Enum using is there for
 * ServerSlaveEntityType, which only the assignment request uses.
 */
using System;
using Common.Enum;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.ServerSlave
{
    public class GetServerSlaveRequest : IReturn<GetServerSlaveResponse>
    {
        public long ID { get; set; }
    }

    public class GetServerSlaveResponse : ResponseBase
    {
        public ServerSlaveModel ServerSlaveModel { get; set; }
        public GetServerSlaveResponse() { }
        public GetServerSlaveResponse(Exception ex) : base(ex) { }
        public GetServerSlaveResponse(ServerSlaveModel serverSlaveModel) { ServerSlaveModel = serverSlaveModel; }
    }

    public class GetServerSlavesRequest : IReturn<GetServerSlavesResponse>
    {
        /// <summary>
        /// Shared with the count request below, so a page and its total can be asked for with one
        /// filter.
        /// </summary>
        public ServerSlavesFilter Filter { get; set; }
    }

    public class GetServerSlavesResponse : ResponseBase
    {
        public ServerSlaveModel[] ServerSlaveModels { get; set; }
        public GetServerSlavesResponse() { }
        public GetServerSlavesResponse(Exception ex) : base(ex) { }
        public GetServerSlavesResponse(ServerSlaveModel[] serverSlaveModels) { ServerSlaveModels = serverSlaveModels; }
    }

    public class GetServerSlavesCountRequest : IReturn<GetServerSlavesCountResponse>
    {
        public ServerSlavesFilter Filter { get; set; }
    }

    public class GetServerSlavesCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetServerSlavesCountResponse() { }
        public GetServerSlavesCountResponse(Exception ex) : base(ex) { }
        public GetServerSlavesCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateServerSlaveRequest : IReturn<AddOrUpdateServerSlaveResponse>
    {
        public ServerSlaveModel ServerSlaveModel { get; set; }
    }

    public class AddOrUpdateServerSlaveResponse : ResponseBase
    {
        public ServerSlaveModel ServerSlaveModel { get; set; }
        public AddOrUpdateServerSlaveResponse() { }
        public AddOrUpdateServerSlaveResponse(Exception ex) : base(ex) { }
        public AddOrUpdateServerSlaveResponse(ServerSlaveModel serverSlaveModel) { ServerSlaveModel = serverSlaveModel; }
    }

    public class DeleteServerSlavesRequest : IReturn<DeleteServerSlavesResponse>
    {
        /// <summary>
        /// Deletion sends whole models in an array; one Deleted flag answers for all of them.
        /// </summary>
        public ServerSlaveModel[] ServerSlaveModels { get; set; }
    }

    public class DeleteServerSlavesResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteServerSlavesResponse() { }
        public DeleteServerSlavesResponse(Exception ex) : base(ex) { }
        public DeleteServerSlavesResponse(bool deleted) { Deleted = deleted; }
    }

    /// <summary>
    /// Sends one entity kind, a set of entity ids of that kind and a set of server slave ids in a
    /// single call; how the two id sets are matched up is not fixed by this type.
    /// </summary>
    public class AssignServerSlavesRequest : IReturn<AssignServerSlavesResponse>
    {
        /// <summary>
        /// Tells the receiver which kind of entity the ids in EntityIds belong to.
        /// </summary>
        public ServerSlaveEntityType EntityType { get; set; }
        public long[] EntityIds { get; set; }
        public long[] ServerSlaveIds { get; set; }
    }

    public class AssignServerSlavesResponse : ResponseBase
    {
        /// <summary>
        /// A single flag for the whole call, however many ids either array holds.
        /// </summary>
        public bool Assigned { get; set; }
        public AssignServerSlavesResponse() { }
        public AssignServerSlavesResponse(Exception ex) : base(ex) { }
        public AssignServerSlavesResponse(bool assigned) { Assigned = assigned; }
    }
}

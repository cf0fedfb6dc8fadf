/*
 * Request and response messages for groups: fetching one by ID, listing and counting by
 * GroupsFilter, saving one GroupsModel, and deleting by an array of ids. Each request names its
 * reply through IReturn<T>. Each response derives from ResponseBase and has a parameterless
 * constructor, an Exception constructor handed to the base, and one that fills its payload.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.Groups
{
    public class GetGroupRequest : IReturn<GetGroupResponse>
    {
        /// <summary>
        /// A long, so an unset ID serializes as 0.
        /// </summary>
        public long ID { get; set; }
    }

    public class GetGroupResponse : ResponseBase
    {
        public GroupsModel GroupsModel { get; set; }
        public GetGroupResponse() { }
        public GetGroupResponse(Exception ex) : base(ex) { }
        public GetGroupResponse(GroupsModel groupsModel) { GroupsModel = groupsModel; }
    }

    public class GetGroupsRequest : IReturn<GetGroupsResponse>
    {
        /// <summary>
        /// GetGroupsCountRequest takes the same filter type, so a list and its count can come from
        /// one filter value.
        /// </summary>
        public GroupsFilter Filter { get; set; }
    }

    public class GetGroupsResponse : ResponseBase
    {
        public GroupsModel[] GroupsModels { get; set; }
        public GetGroupsResponse() { }
        public GetGroupsResponse(Exception ex) : base(ex) { }
        public GetGroupsResponse(GroupsModel[] groupsModels) { GroupsModels = groupsModels; }
    }

    public class GetGroupsCountRequest : IReturn<GetGroupsCountResponse>
    {
        public GroupsFilter Filter { get; set; }
    }

    public class GetGroupsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetGroupsCountResponse() { }
        public GetGroupsCountResponse(Exception ex) : base(ex) { }
        public GetGroupsCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateGroupsRequest : IReturn<AddOrUpdateGroupsResponse>
    {
        public GroupsModel GroupsModel { get; set; }
    }

    public class AddOrUpdateGroupsResponse : ResponseBase
    {
        /// <summary>
        /// Same GroupsModel type as the request, so the reply can carry the group as stored.
        /// </summary>
        public GroupsModel GroupsModel { get; set; }
        public AddOrUpdateGroupsResponse() { }
        public AddOrUpdateGroupsResponse(Exception ex) : base(ex) { }
        public AddOrUpdateGroupsResponse(GroupsModel groupsModel) { GroupsModel = groupsModel; }
    }

    public class DeleteGroupsRequest : IReturn<DeleteGroupsResponse>
    {
        /// <summary>
        /// Deletes by id, whereas departments and gift cards are deleted by whole model.
        /// </summary>
        public long[] GroupIDs { get; set; }
    }

    public class DeleteGroupsResponse : ResponseBase
    {
        /// <summary>
        /// Stays false when the response is built from an exception.
        /// </summary>
        public bool Deleted { get; set; }
        public DeleteGroupsResponse() { }
        public DeleteGroupsResponse(Exception ex) : base(ex) { }
        public DeleteGroupsResponse(bool deleted) { Deleted = deleted; }
    }
}

/*
 * Request and response types for listing, counting, saving and deleting users, with requests in a
 * Request namespace and replies in a Response namespace of the same file. The top-level using of
 * the Response namespace lets each request name its reply in IReturn<T>. Every response extends
 * ResponseBase with an empty constructor, an exception constructor forwarded to ResponseBase, and
 * a payload constructor.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.User.Response;
using ServiceStack;

namespace Common.Service.ServiceModel.User.Request
{
    public class GetUsersRequest : IReturn<GetUsersResponse>
    {
        /// <summary>
        /// GetUsersCountRequest takes the same UsersFilter, so a list and its total can use one
        /// filter object.
        /// </summary>
        public UsersFilter Filter { get; set; }
    }

    public class GetUsersCountRequest : IReturn<GetUsersCountResponse>
    {
        public UsersFilter Filter { get; set; }
    }

    public class AddOrUpdateUserRequest : IReturn<AddOrUpdateUserResponse>
    {
        public UserModel UserModel { get; set; }
    }

    public class DeleteUsersRequest : IReturn<DeleteUsersResponse>
    {
        /// <summary>
        /// Deletion sends whole user models; one Deleted flag answers for all of them.
        /// </summary>
        public UserModel[] UserModels { get; set; }
    }
}

namespace Common.Service.ServiceModel.User.Response
{
    public class GetUsersResponse : ResponseBase
    {
        public UserModel[] UserModels { get; set; }
        public GetUsersResponse() { }
        public GetUsersResponse(Exception ex) : base(ex) { }
        public GetUsersResponse(UserModel[] userModels) { UserModels = userModels; }
    }

    public class GetUsersCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetUsersCountResponse() { }
        public GetUsersCountResponse(Exception ex) : base(ex) { }
        public GetUsersCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateUserResponse : ResponseBase
    {
        public UserModel UserModel { get; set; }
        public AddOrUpdateUserResponse() { }
        public AddOrUpdateUserResponse(Exception ex) : base(ex) { }
        public AddOrUpdateUserResponse(UserModel userModel) { UserModel = userModel; }
    }

    public class DeleteUsersResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeleteUsersResponse() { }
        public DeleteUsersResponse(Exception ex) : base(ex) { }
        public DeleteUsersResponse(bool deleted) { Deleted = deleted; }
    }
}

/*
 * Request and response types for reading and saving the server configuration and for fetching the
 * default price group and the default warehouse. The three read requests have no fields, so a call
 * picks what it wants only by its request type, which fixes the reply through IReturn<T>. Every
 * response extends ResponseBase with an empty constructor, an exception constructor forwarded to
 * ResponseBase, and a payload constructor.
 */
using System;
using Common.Model;
using ServiceStack;

namespace Common.Service.ServiceModel.ServerConfig
{
    /// <summary>
    /// Carries no key: nothing in the request selects which configuration comes back.
    /// </summary>
    public class GetServerConfigRequest : IReturn<GetServerConfigResponse>
    {
    }

    public class GetServerConfigResponse : ResponseBase
    {
        public ServerConfigModel ServerConfigModel { get; set; }
        public GetServerConfigResponse() { }
        public GetServerConfigResponse(Exception ex) : base(ex) { }
        public GetServerConfigResponse(ServerConfigModel serverConfigModel) { ServerConfigModel = serverConfigModel; }
    }

    public class AddOrUpdateServerConfigRequest : IReturn<AddOrUpdateServerConfigResponse>
    {
        /// <summary>
        /// The request property is named ServerConfig, while both responses name theirs
        /// ServerConfigModel.
        /// </summary>
        public ServerConfigModel ServerConfig { get; set; }
    }

    public class AddOrUpdateServerConfigResponse : ResponseBase
    {
        public ServerConfigModel ServerConfigModel { get; set; }
        public AddOrUpdateServerConfigResponse() { }
        public AddOrUpdateServerConfigResponse(Exception ex) : base(ex) { }
        public AddOrUpdateServerConfigResponse(ServerConfigModel serverConfigModel) { ServerConfigModel = serverConfigModel; }
    }

    /// <summary>
    /// Empty request; which price group counts as the default is not decided by anything the caller
    /// sends.
    /// </summary>
    public class GetDefaultPriceGroupRequest : IReturn<GetDefaultPriceGroupResponse>
    {
    }

    public class GetDefaultPriceGroupResponse : ResponseBase
    {
        public PriceGroupsModel PriceGroupsModel { get; set; }
        public GetDefaultPriceGroupResponse() { }
        public GetDefaultPriceGroupResponse(Exception ex) : base(ex) { }
        public GetDefaultPriceGroupResponse(PriceGroupsModel priceGroupsModel) { PriceGroupsModel = priceGroupsModel; }
    }

    /// <summary>
    /// Empty request, like the price group one above; the reply holds one WarehouseModel.
    /// </summary>
    public class GetDefaultWarehouseRequest : IReturn<GetDefaultWarehouseResponse>
    {
    }

    public class GetDefaultWarehouseResponse : ResponseBase
    {
        public WarehouseModel WarehouseModel { get; set; }
        public GetDefaultWarehouseResponse() { }
        public GetDefaultWarehouseResponse(Exception ex) : base(ex) { }
        public GetDefaultWarehouseResponse(WarehouseModel warehouseModel) { WarehouseModel = warehouseModel; }
    }
}

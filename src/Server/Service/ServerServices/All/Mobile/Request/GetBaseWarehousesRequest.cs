/*
 * Empty ServiceStack request message; its IReturn marker binds it to GetBaseWarehousesResponse, so
 * typed clients receive that response type.
 */
using StandardHelper.Models.Services.Interfaces;
using StandardHelper.Models.Services.Response;
using ServiceStack;
using System;

namespace Server.Service.ServerServices.All.Mobile.Request
{
    [Serializable]
    public class GetBaseWarehousesRequest : IReturn<GetBaseWarehousesResponse>, IGetBaseWarehousesRequest
    {
    }
}

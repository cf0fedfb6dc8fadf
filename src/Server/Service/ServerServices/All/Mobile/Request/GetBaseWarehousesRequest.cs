using StandardHelper.Models.Services.Interfaces;
using StandardHelper.Models.Services.Response;
using ServiceStack;
using System;

namespace Server.Service.ServerServices.All.Mobile.Request
{
    /// <summary>
    /// Has no fields; IReturn alone tells ServiceStack clients the reply type.
    /// </summary>
    [Serializable]
    public class GetBaseWarehousesRequest : IReturn<GetBaseWarehousesResponse>, IGetBaseWarehousesRequest
    {
    }
}

/*
 * Declares the mobile data calls. Base warehouses and statistics each take a request interface and
 * return a response type, while SendDataToBo returns nothing.
 */
using Common.Service.ServiceModel.Events;
using StandardHelper.Models.Services.Interfaces;
using StandardHelper.Models.Services.Response;

namespace DbManager.Interfaces
{
    public interface IDbMobile
    {
        GetBaseWarehousesResponse GetBaseWarehouses(IGetBaseWarehousesRequest request);
        GetMobileStatiticsResponse GetMobileStatitics(IGetMobileStatiticsRequest request);
        void SendDataToBo(SendDataToBoRequest request);
    }
}

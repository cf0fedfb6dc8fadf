using System;
using System.Linq;
using Common.Model;
using Common.Service.ServiceModel.Events;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using StandardHelper.Models.Services.Interfaces;
using StandardHelper.Models.Services.Response;

namespace DbManager
{
    public class DbMobile : IDbMobile
    {
        /// <summary>
        /// The warehouses a mobile client can choose: the enabled ones.
        /// </summary>
        public GetBaseWarehousesResponse GetBaseWarehouses(IGetBaseWarehousesRequest request)
            => new GetBaseWarehousesResponse(EntityStore.List<WarehouseModel>(q => q.Where(w => w.Enabled)));

        public GetMobileStatiticsResponse GetMobileStatitics(IGetMobileStatiticsRequest request)
        {
            throw new NotImplementedException();
        }

        public void SendDataToBo(SendDataToBoRequest request)
        {
            MasterData.Required(request?.Data, "Nessun dato ricevuto.");
            EntityStore.AddOrUpdate(new MobileDataModel { Date = DateTime.Now, DataType = request.DataType, Data = request.Data });
        }
    }
}

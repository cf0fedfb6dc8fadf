using Common.Enum;
using Common.Model;
using Common.Service.ServiceModel.Restaurant.Response;
using ServiceStack;

namespace Common.Service.ServiceModel.Restaurant.Request
{
    public class SetRestaurantOrderRowsStatusRequest : IReturn<SetRestaurantOrderRowsStatusResponse>
    {
        public long OrderId { get; set; }
        public long[] RowIds { get; set; }
        public RestaurantOrderRowStatus Status { get; set; }
    }

    public class GetKitchenBoardRequest : IReturn<GetKitchenBoardResponse>
    {
    }

    public class GetMyRestaurantTableDeviceRequest : IReturn<GetMyRestaurantTableDeviceResponse>
    {
    }

    public class GetWaiterCatalogFileRequest : IReturn<byte[]>
    {
    }

    public class SyncRestaurantOrderLinesRequest : IReturn<SyncRestaurantOrderLinesResponse>
    {
        public long OrderId { get; set; }
        public RestaurantLineChangeModel[] Changes { get; set; }
        public int? Covers { get; set; }
        public string CreatedBy { get; set; }
    }

    public class OpenRestaurantTableOrderOfflineRequest : IReturn<OpenRestaurantTableOrderOfflineResponse>
    {
        public string ClientGuid { get; set; }
        public long? TableId { get; set; }
        public RestaurantNewTableModel NewTable { get; set; }
        public int? Covers { get; set; }
        public string CreatedBy { get; set; }
    }
}

using System;
using Common.Model;

namespace Common.Service.ServiceModel.Restaurant.Response
{
    public class SetRestaurantOrderRowsStatusResponse : ResponseBase
    {
        public long[] UpdatedRowIds { get; set; }
        public string[] Errors { get; set; }
        public SetRestaurantOrderRowsStatusResponse() { }
        public SetRestaurantOrderRowsStatusResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
    }

    public class GetKitchenBoardResponse : ResponseBase
    {
        public DocumentsModel[] Orders { get; set; }
        public GetKitchenBoardResponse() { }
        public GetKitchenBoardResponse(Exception ex) : base(ex) { }
        public GetKitchenBoardResponse(DocumentsModel[] orders) { Orders = orders; }
    }

    public class GetMyRestaurantTableDeviceResponse : ResponseBase
    {
        public RestaurantTableDeviceModel Device { get; set; }
        public GetMyRestaurantTableDeviceResponse() { }
        public GetMyRestaurantTableDeviceResponse(Exception ex) : base(ex) { }
        public GetMyRestaurantTableDeviceResponse(RestaurantTableDeviceModel device) { Device = device; }
    }

    public class SyncRestaurantOrderLinesResponse : ResponseBase
    {
        public DocumentsModel Order { get; set; }
        public string[] Warnings { get; set; }
        public string[] SoldOutWarnings { get; set; }
        public SyncRestaurantOrderLinesResponse() { }
        public SyncRestaurantOrderLinesResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        public SyncRestaurantOrderLinesResponse(DocumentsModel order, string[] warnings) { Order = order; Warnings = warnings; }
    }

    public class OpenRestaurantTableOrderOfflineResponse : ResponseBase
    {
        public DocumentsModel Order { get; set; }
        public RestaurantTableModel Table { get; set; }
        public bool BisUsed { get; set; }
        public string RequestedName { get; set; }
        public OpenRestaurantTableOrderOfflineResponse() { }
        public OpenRestaurantTableOrderOfflineResponse(Exception ex) : base(ex) { }
        public OpenRestaurantTableOrderOfflineResponse(string error) : base(error) { }

        public OpenRestaurantTableOrderOfflineResponse(DocumentsModel order, RestaurantTableModel table, bool bisUsed, string requestedName)
        {
            Order = order;
            Table = table;
            BisUsed = bisUsed;
            RequestedName = requestedName;
        }
    }
}

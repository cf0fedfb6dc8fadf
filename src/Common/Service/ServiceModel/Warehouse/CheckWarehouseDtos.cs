/*
 * A single request and response pair that sends one warehouse model and gets back a Valid flag;
 * the response extends ResponseBase with the usual empty, exception and payload constructors.
 */
using System;
using Common.Model;
using ServiceStack;

namespace Common.Service.ServiceModel.Warehouse
{
    public class CheckWarehouseRequest : IReturn<CheckWarehouseResponse>
    {
        public WarehouseModel WarehouseModel { get; set; }
    }

    public class CheckWarehouseResponse : ResponseBase
    {
        public bool Valid { get; set; }
        public CheckWarehouseResponse() { }
        public CheckWarehouseResponse(Exception ex) : base(ex) { }
        public CheckWarehouseResponse(bool valid) { Valid = valid; }
    }
}

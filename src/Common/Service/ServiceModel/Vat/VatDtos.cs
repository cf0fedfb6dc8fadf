/*
 * Request and response types for listing, counting, saving and deleting VAT entries through
 * ServiceStack. The list and count requests share VatsFilter, and deletion sends whole models.
 * Every response extends ResponseBase with an empty constructor, an exception constructor
 * forwarded to ResponseBase, and a payload constructor.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.Vat
{
    public class GetVatsRequest : IReturn<GetVatsResponse>
    {
        public VatsFilter Filter { get; set; }
    }

    public class GetVatsResponse : ResponseBase
    {
        public VatModel[] VatModels { get; set; }
        public GetVatsResponse() { }
        public GetVatsResponse(Exception ex) : base(ex) { }
        public GetVatsResponse(VatModel[] vatModels) { VatModels = vatModels; }
    }

    public class GetVatsCountRequest : IReturn<GetVatsCountResponse>
    {
        public VatsFilter Filter { get; set; }
    }

    public class GetVatsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetVatsCountResponse() { }
        public GetVatsCountResponse(Exception ex) : base(ex) { }
        public GetVatsCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdateVatRequest : IReturn<AddOrUpdateVatResponse>
    {
        /// <summary>
        /// The same property name, VatModel, is used in the request and in the response.
        /// </summary>
        public VatModel VatModel { get; set; }
    }

    public class AddOrUpdateVatResponse : ResponseBase
    {
        public VatModel VatModel { get; set; }
        public AddOrUpdateVatResponse() { }
        public AddOrUpdateVatResponse(Exception ex) : base(ex) { }
        public AddOrUpdateVatResponse(VatModel vatModel) { VatModel = vatModel; }
    }

    public class DeleteVatsRequest : IReturn<DeleteVatsResponse>
    {
        public VatModel[] VatModels { get; set; }
    }

    public class DeleteVatsResponse : ResponseBase
    {
        /// <summary>
        /// One flag for the whole VatModels array.
        /// </summary>
        public bool Deleted { get; set; }
        public DeleteVatsResponse() { }
        public DeleteVatsResponse(Exception ex) : base(ex) { }
        public DeleteVatsResponse(bool deleted) { Deleted = deleted; }
    }
}

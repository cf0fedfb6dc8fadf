using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.PaymentMethod
{
    public class GetPaymentMethodRequest : IReturn<GetPaymentMethodResponse>
    {
        public long ID { get; set; }
    }

    public class GetPaymentMethodResponse : ResponseBase
    {
        public PaymentMethodModel PaymentMethodModel { get; set; }
        public GetPaymentMethodResponse() { }
        public GetPaymentMethodResponse(Exception ex) : base(ex) { }
        public GetPaymentMethodResponse(PaymentMethodModel paymentMethodModel) { PaymentMethodModel = paymentMethodModel; }
    }

    public class GetPaymentMethodsRequest : IReturn<GetPaymentMethodsResponse>
    {
        public PaymentMethodsFilter Filter { get; set; }
    }

    public class GetPaymentMethodsResponse : ResponseBase
    {
        public PaymentMethodModel[] PaymentMethodModels { get; set; }
        public GetPaymentMethodsResponse() { }
        public GetPaymentMethodsResponse(Exception ex) : base(ex) { }
        public GetPaymentMethodsResponse(PaymentMethodModel[] paymentMethodModels) { PaymentMethodModels = paymentMethodModels; }
    }

    public class GetPaymentMethodsCountRequest : IReturn<GetPaymentMethodsCountResponse>
    {
        public PaymentMethodsFilter Filter { get; set; }
    }

    public class GetPaymentMethodsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetPaymentMethodsCountResponse() { }
        public GetPaymentMethodsCountResponse(Exception ex) : base(ex) { }
        public GetPaymentMethodsCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdatePaymentMethodRequest : IReturn<AddOrUpdatePaymentMethodResponse>
    {
        public PaymentMethodModel PaymentMethodModel { get; set; }
    }

    public class AddOrUpdatePaymentMethodResponse : ResponseBase
    {
        public PaymentMethodModel PaymentMethodModel { get; set; }
        public AddOrUpdatePaymentMethodResponse() { }
        public AddOrUpdatePaymentMethodResponse(Exception ex) : base(ex) { }
        public AddOrUpdatePaymentMethodResponse(PaymentMethodModel paymentMethodModel) { PaymentMethodModel = paymentMethodModel; }
    }

    public class DeletePaymentMethodsRequest : IReturn<DeletePaymentMethodsResponse>
    {
        public PaymentMethodModel[] PaymentMethodsModels { get; set; }
    }

    public class DeletePaymentMethodsResponse : ResponseBase
    {
        public bool Deleted { get; set; }
        public DeletePaymentMethodsResponse() { }
        public DeletePaymentMethodsResponse(Exception ex) : base(ex) { }
        public DeletePaymentMethodsResponse(bool deleted) { Deleted = deleted; }
    }
}

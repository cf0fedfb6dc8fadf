/*
 * Contracts for three related record kinds served over ServiceStack: payment methods, payments and
 * payment types. Each kind has the same calls, fetch by long ID, filtered list, filtered count,
 * add-or-update of one model and batch delete of models, and payments add a confirm call and a
 * summary call. List, count and summary share one filter type per kind, so a single filter yields
 * a page of rows, its total and matching totals. Error constructors set Result false with the
 * innermost exception message, and payload constructors keep Result true.
 */
using System;
using Common.Model;
using Common.Model.Filter;
using ServiceStack;

namespace Common.Service.ServiceModel.PaymentMethod
{
    public class GetPaymentMethodRequest : IReturn<GetPaymentMethodResponse>
    {
        /// <summary>
        /// A long, so 0 is sent when the client leaves it unset.
        /// </summary>
        public long ID { get; set; }
    }

    public class GetPaymentMethodResponse : ResponseBase
    {
        /// <summary>
        /// Null on the error constructor; check Result before use.
        /// </summary>
        public PaymentMethodModel PaymentMethodModel { get; set; }
        public GetPaymentMethodResponse() { }
        public GetPaymentMethodResponse(Exception ex) : base(ex) { }
        public GetPaymentMethodResponse(PaymentMethodModel paymentMethodModel) { PaymentMethodModel = paymentMethodModel; }
    }

    public class GetPaymentMethodsRequest : IReturn<GetPaymentMethodsResponse>
    {
        /// <summary>
        /// Same PaymentMethodsFilter as the count request below.
        /// </summary>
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
        /// <summary>
        /// One model covers both insert and update.
        /// </summary>
        public PaymentMethodModel PaymentMethodModel { get; set; }
    }

    public class AddOrUpdatePaymentMethodResponse : ResponseBase
    {
        /// <summary>
        /// The saved model is returned so the caller can replace its copy.
        /// </summary>
        public PaymentMethodModel PaymentMethodModel { get; set; }
        public AddOrUpdatePaymentMethodResponse() { }
        public AddOrUpdatePaymentMethodResponse(Exception ex) : base(ex) { }
        public AddOrUpdatePaymentMethodResponse(PaymentMethodModel paymentMethodModel) { PaymentMethodModel = paymentMethodModel; }
    }

    public class DeletePaymentMethodsRequest : IReturn<DeletePaymentMethodsResponse>
    {
        /// <summary>
        /// The property is named PaymentMethodsModels, so JSON sent by clients must use that exact
        /// name.
        /// </summary>
        public PaymentMethodModel[] PaymentMethodsModels { get; set; }
    }

    public class DeletePaymentMethodsResponse : ResponseBase
    {
        /// <summary>
        /// One flag for the whole batch; the outcome of each item is not reported.
        /// </summary>
        public bool Deleted { get; set; }
        public DeletePaymentMethodsResponse() { }
        public DeletePaymentMethodsResponse(Exception ex) : base(ex) { }
        public DeletePaymentMethodsResponse(bool deleted) { Deleted = deleted; }
    }

    public class GetPaymentRequest : IReturn<GetPaymentResponse>
    {
        /// <summary>
        /// Payments are fetched by a long ID, in the same way as payment methods and payment types.
        /// </summary>
        public long ID { get; set; }
    }

    public class GetPaymentResponse : ResponseBase
    {
        public PaymentsModel PaymentsModel { get; set; }
        public GetPaymentResponse() { }
        public GetPaymentResponse(Exception ex) : base(ex) { }
        public GetPaymentResponse(PaymentsModel paymentsModel) { PaymentsModel = paymentsModel; }
    }

    public class GetPaymentsRequest : IReturn<GetPaymentsResponse>
    {
        /// <summary>
        /// PaymentsFilter is shared by the list, count and summary calls.
        /// </summary>
        public PaymentsFilter Filter { get; set; }
    }

    public class GetPaymentsResponse : ResponseBase
    {
        public PaymentsModel[] PaymentsModels { get; set; }
        public GetPaymentsResponse() { }
        public GetPaymentsResponse(Exception ex) : base(ex) { }
        public GetPaymentsResponse(PaymentsModel[] paymentsModels) { PaymentsModels = paymentsModels; }
    }

    public class GetPaymentsCountRequest : IReturn<GetPaymentsCountResponse>
    {
        /// <summary>
        /// Same filter as GetPaymentsRequest, so the count matches the listed rows.
        /// </summary>
        public PaymentsFilter Filter { get; set; }
    }

    public class GetPaymentsCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetPaymentsCountResponse() { }
        public GetPaymentsCountResponse(Exception ex) : base(ex) { }
        public GetPaymentsCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdatePaymentRequest : IReturn<AddOrUpdatePaymentResponse>
    {
        /// <summary>
        /// A single model for both insert and update of a payment.
        /// </summary>
        public PaymentsModel PaymentsModel { get; set; }
    }

    public class AddOrUpdatePaymentResponse : ResponseBase
    {
        public PaymentsModel PaymentsModel { get; set; }
        public AddOrUpdatePaymentResponse() { }
        public AddOrUpdatePaymentResponse(Exception ex) : base(ex) { }
        public AddOrUpdatePaymentResponse(PaymentsModel paymentsModel) { PaymentsModel = paymentsModel; }
    }

    /// <summary>
    /// Takes the whole payment model and answers with ConfirmedPaymentResponse carrying a model.
    /// </summary>
    public class ConfirmedPaymentRequest : IReturn<ConfirmedPaymentResponse>
    {
        public PaymentsModel PaymentsModel { get; set; }
    }

    public class ConfirmedPaymentResponse : ResponseBase
    {
        /// <summary>
        /// Null when built with the error constructor.
        /// </summary>
        public PaymentsModel PaymentsModel { get; set; }
        public ConfirmedPaymentResponse() { }
        public ConfirmedPaymentResponse(Exception ex) : base(ex) { }
        public ConfirmedPaymentResponse(PaymentsModel paymentsModel) { PaymentsModel = paymentsModel; }
    }

    public class DeletePaymentsRequest : IReturn<DeletePaymentsResponse>
    {
        /// <summary>
        /// Whole payment models are sent for deletion.
        /// </summary>
        public PaymentsModel[] PaymentsModels { get; set; }
    }

    public class DeletePaymentsResponse : ResponseBase
    {
        /// <summary>
        /// One flag covers every payment in the batch.
        /// </summary>
        public bool Deleted { get; set; }
        public DeletePaymentsResponse() { }
        public DeletePaymentsResponse(Exception ex) : base(ex) { }
        public DeletePaymentsResponse(bool deleted) { Deleted = deleted; }
    }

    /// <summary>
    /// Uses the same PaymentsFilter as the list and count calls, so the totals can match the rows
    /// on screen.
    /// </summary>
    public class GetSummaryPaymentsRequest : IReturn<GetSummaryPaymentsResponse>
    {
        public PaymentsFilter Filter { get; set; }
    }

    /// <summary>
    /// Has no payload constructor: on success the service sets the three totals by property, and
    /// Result stays true from ResponseBase.
    /// </summary>
    public class GetSummaryPaymentsResponse : ResponseBase
    {
        /// <summary>
        /// Doubles default to 0, so an error response reads as all-zero totals; check Result first.
        /// </summary>
        public double Total { get; set; }
        public double Confirmed { get; set; }
        public double ToConfirm { get; set; }
        public GetSummaryPaymentsResponse() { }
        public GetSummaryPaymentsResponse(Exception ex) : base(ex) { }
    }

    public class GetPaymentTypeRequest : IReturn<GetPaymentTypeResponse>
    {
        /// <summary>
        /// Payment types are fetched by a long ID as well.
        /// </summary>
        public long ID { get; set; }
    }

    public class GetPaymentTypeResponse : ResponseBase
    {
        public PaymentTypesModel PaymentTypesModel { get; set; }
        public GetPaymentTypeResponse() { }
        public GetPaymentTypeResponse(Exception ex) : base(ex) { }
        public GetPaymentTypeResponse(PaymentTypesModel paymentTypesModel) { PaymentTypesModel = paymentTypesModel; }
    }

    public class GetPaymentTypesRequest : IReturn<GetPaymentTypesResponse>
    {
        /// <summary>
        /// PaymentTypesFilter is shared with the count request.
        /// </summary>
        public PaymentTypesFilter Filter { get; set; }
    }

    public class GetPaymentTypesResponse : ResponseBase
    {
        public PaymentTypesModel[] PaymentTypesModels { get; set; }
        public GetPaymentTypesResponse() { }
        public GetPaymentTypesResponse(Exception ex) : base(ex) { }
        public GetPaymentTypesResponse(PaymentTypesModel[] paymentTypesModels) { PaymentTypesModels = paymentTypesModels; }
    }

    public class GetPaymentTypesCountRequest : IReturn<GetPaymentTypesCountResponse>
    {
        /// <summary>
        /// Same filter as GetPaymentTypesRequest, giving the total for that list.
        /// </summary>
        public PaymentTypesFilter Filter { get; set; }
    }

    public class GetPaymentTypesCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetPaymentTypesCountResponse() { }
        public GetPaymentTypesCountResponse(Exception ex) : base(ex) { }
        public GetPaymentTypesCountResponse(int count) { Count = count; }
    }

    public class AddOrUpdatePaymentTypeRequest : IReturn<AddOrUpdatePaymentTypeResponse>
    {
        /// <summary>
        /// One model serves both insert and update of a payment type.
        /// </summary>
        public PaymentTypesModel PaymentTypesModel { get; set; }
    }

    public class AddOrUpdatePaymentTypeResponse : ResponseBase
    {
        public PaymentTypesModel PaymentTypesModel { get; set; }
        public AddOrUpdatePaymentTypeResponse() { }
        public AddOrUpdatePaymentTypeResponse(Exception ex) : base(ex) { }
        public AddOrUpdatePaymentTypeResponse(PaymentTypesModel paymentTypesModel) { PaymentTypesModel = paymentTypesModel; }
    }

    public class DeletePaymentTypesRequest : IReturn<DeletePaymentTypesResponse>
    {
        /// <summary>
        /// Whole payment type models are sent for deletion.
        /// </summary>
        public PaymentTypesModel[] PaymentTypesModels { get; set; }
    }

    public class DeletePaymentTypesResponse : ResponseBase
    {
        /// <summary>
        /// One flag for the whole batch.
        /// </summary>
        public bool Deleted { get; set; }
        public DeletePaymentTypesResponse() { }
        public DeletePaymentTypesResponse(Exception ex) : base(ex) { }
        public DeletePaymentTypesResponse(bool deleted) { Deleted = deleted; }
    }
}

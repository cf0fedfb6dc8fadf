/*
 * Contracts for rates: fetch by ID, filtered list and count, recording a payment against a rate,
 * and a totals summary. The payment call sends the rate together with payment info and a date, and
 * gets the rate back. The summary response has no payload constructor; its three totals are set by
 * property and stay 0 on error.
 */
using System;
using Common.Model;
using ServiceStack;
using Common.Model.Filter;

namespace Common.Service.ServiceModel.Rates
{
    public class GetRateRequest : IReturn<GetRateResponse>
    {
        public long ID { get; set; }
    }

    public class GetRateResponse : ResponseBase
    {
        public RatesModel RatesModel { get; set; }
        public GetRateResponse() { }
        public GetRateResponse(Exception ex) : base(ex) { }
        public GetRateResponse(RatesModel ratesModel) { RatesModel = ratesModel; }
    }

    public class GetRatesRequest : IReturn<GetRatesResponse>
    {
        /// <summary>
        /// RatesFilter is shared by the list, count and summary requests.
        /// </summary>
        public RatesFilter Filter { get; set; }
    }

    public class GetRatesResponse : ResponseBase
    {
        public RatesModel[] RatesModels { get; set; }
        public GetRatesResponse() { }
        public GetRatesResponse(Exception ex) : base(ex) { }
        public GetRatesResponse(RatesModel[] ratesModels) { RatesModels = ratesModels; }
    }

    public class GetRatesCountRequest : IReturn<GetRatesCountResponse>
    {
        /// <summary>
        /// Same filter as GetRatesRequest, so the count matches the listed rows.
        /// </summary>
        public RatesFilter Filter { get; set; }
    }

    public class GetRatesCountResponse : ResponseBase
    {
        public int Count { get; set; }
        public GetRatesCountResponse() { }
        public GetRatesCountResponse(Exception ex) : base(ex) { }
        public GetRatesCountResponse(int count) { Count = count; }
    }

    public class PaymentRateRequest : IReturn<PaymentRateResponse>
    {
        public RatesModel RatesModel { get; set; }
        /// <summary>
        /// Payment details travel beside the model rather than inside it.
        /// </summary>
        public string PaymentInfo { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so when omitted it arrives as DateTime.MinValue.
        /// </summary>
        public DateTime DatePayment { get; set; }
    }

    public class PaymentRateResponse : ResponseBase
    {
        /// <summary>
        /// The rate as returned after the payment is recorded; null on error.
        /// </summary>
        public RatesModel RatesModel { get; set; }
        public PaymentRateResponse() { }
        public PaymentRateResponse(Exception ex) : base(ex) { }
        public PaymentRateResponse(RatesModel ratesModel) { RatesModel = ratesModel; }
    }

    public class GetSummaryRatesRequest : IReturn<GetSummaryRatesResponse>
    {
        /// <summary>
        /// Same RatesFilter as list and count, so the totals can match the listed rates.
        /// </summary>
        public RatesFilter Filter { get; set; }
    }

    public class GetSummaryRatesResponse : ResponseBase
    {
        /// <summary>
        /// All three totals stay 0 when the error constructor is used, so check Result before
        /// showing them.
        /// </summary>
        public double Total { get; set; }
        public double Paid { get; set; }
        public double ToPay { get; set; }
        public GetSummaryRatesResponse() { }
        public GetSummaryRatesResponse(Exception ex) : base(ex) { }
    }
}

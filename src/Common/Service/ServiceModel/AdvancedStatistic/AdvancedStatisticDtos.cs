/*
 * Declares the ServiceStack request and response for advanced statistics, with their own filter of
 * two optional dates and a result row of description, quantity and amount.
 */
using System;
using ServiceStack;

namespace Common.Service.ServiceModel.AdvancedStatistic
{
    public class GetAdvancedStatisticRequest : IReturn<GetAdvancedStatisticResponse>
    {
        public AdvancedStatisticFilter Filter { get; set; }
    }

    public class GetAdvancedStatisticResponse : ResponseBase
    {
        public AdvancedStatisticModel[] AdvancedStatisticModels { get; set; }
        public GetAdvancedStatisticResponse() { }
        public GetAdvancedStatisticResponse(Exception ex) : base(ex) { }
        public GetAdvancedStatisticResponse(AdvancedStatisticModel[] advancedStatisticModels) { AdvancedStatisticModels = advancedStatisticModels; }
    }

    /// <summary>
    /// Defined alongside the DTOs rather than in Common.Model.Filter; both bounds are nullable, and
    /// the type itself enforces no order between them.
    /// </summary>
    public class AdvancedStatisticFilter
    {
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
    }

    public class AdvancedStatisticModel
    {
        public string Description { get; set; }
        public double Quantity { get; set; }
        public double Amount { get; set; }
    }
}

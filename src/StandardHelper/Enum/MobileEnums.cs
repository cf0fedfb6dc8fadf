/*
 * Lists the statistic kinds and the day, month or year aggregation levels that the mobile
 * statistics request carries.
 */
namespace StandardHelper.Enum
{
    public enum MobileStatisticType
    {
        Revenue,
        Receipts,
        Quantity
    }

    public enum AggregationType
    {
        Day,
        Month,
        Year
    }
}

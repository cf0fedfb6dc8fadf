/*
 * Declares the one call for advanced statistics: a filter goes in and an IEnumerable of
 * AdvancedStatisticModel comes out.
 */
using System.Collections.Generic;
using Common.Service.ServiceModel.AdvancedStatistic;

namespace DbManager.Interfaces
{
    public interface IDbAdvancedStatistics
    {
        IEnumerable<AdvancedStatisticModel> GetAdvancedStatistics(AdvancedStatisticFilter filter);
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Common.Enum;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.AdvancedStatistic;
using DbManager.Interfaces;

namespace DbManager
{
    public class DbAdvancedStatistics : IDbAdvancedStatistics
    {
        /// <summary>
        /// Quantity and amount sold of each item between the two days, best sellers first.
        /// </summary>
        public IEnumerable<AdvancedStatisticModel> GetAdvancedStatistics(AdvancedStatisticFilter filter)
            => Sales(filter?.FromDate, filter?.ToDate).SelectMany(d => d.DocLinesModel)
                .GroupBy(l => l.ItemId?.ToString() ?? l.Description)
                .Select(g => new AdvancedStatisticModel { Description = g.First().Description, Quantity = g.Sum(l => l.Quantity), Amount = Math.Round(g.Sum(l => l.TotalLineVat), 2) })
                .OrderByDescending(s => s.Amount).ToArray();

        /// <summary>
        /// The stored sales (receipts, with their lines) between the two days.
        /// </summary>
        internal static DocumentsModel[] Sales(DateTime? from, DateTime? to)
        {
            DbManager.Instance(out IDbDocuments documents);
            return documents.GetDocuments(new DocumentsFilter { DocType = DocumentType.RECEIPT, DateFrom = from, DateTo = to, IncludeLines = true, All = true });
        }
    }
}

/*
 * Serves requests from mobile clients out of stored data: the enabled warehouses, sales statistics
 * for a date range, and storing the data a client sends back. Statistics take the sales from
 * DbAdvancedStatistics.Sales and, when warehouses are given, narrow them to the registers of those
 * warehouses. They are then grouped and summed in memory by day, month or year.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Model;
using Common.Service.ServiceModel.Events;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using StandardHelper.Enum;
using StandardHelper.Models.Services.Interfaces;
using StandardHelper.Models.Services.Response;

namespace DbManager
{
    public class DbMobile : IDbMobile
    {
        /// <summary>
        /// The warehouses a mobile client can choose: the enabled ones.
        /// </summary>
        public GetBaseWarehousesResponse GetBaseWarehouses(IGetBaseWarehousesRequest request)
            => new GetBaseWarehousesResponse(EntityStore.List<WarehouseModel>(q => q.Where(w => w.Enabled)));

        /// <summary>
        /// The sales between the two days (of the registers of the given warehouses, when given),
        /// by day, month or year: revenue, number of receipts or quantity sold.
        /// </summary>
        public GetMobileStatiticsResponse GetMobileStatitics(IGetMobileStatiticsRequest request)
        {
            IEnumerable<DocumentsModel> sales = DbAdvancedStatistics.Sales(request.FromDate, request.ToDate);
            if (request.WarehousesIds?.Length > 0)
            {
                // These are the IDs of the registers that belong to the requested warehouses. A
                // register with no warehouse counts as warehouse 0, so it is kept only when 0 is
                // among the requested IDs.
                var registers = EntityStore.List<CashBarrierModel>(q => q.Where(w => request.WarehousesIds.Contains(w.WarehouseId ?? 0))).Select(w => w.ID).ToArray();
                // A sale without a register counts as register 0 and is dropped unless a listed
                // register has ID 0.
                sales = sales.Where(d => registers.Contains(d.CashBarrierId ?? 0));
            }
            var type = request.MobileStatisticType;
            // Periods come out in ascending order, and a period with no sales produces no entry.
            // Receipts counts the documents, Quantity sums the quantities of their lines, and any
            // other type sums the Total values rounded to two decimals.
            return new GetMobileStatiticsResponse(sales.GroupBy(d => period(d.DocumentDate, request.AggregationType)).OrderBy(g => g.Key)
                .Select(g => new MobileStatisticModel
                {
                    Period = g.Key,
                    Value = type == MobileStatisticType.Receipts ? g.Count() : type == MobileStatisticType.Quantity ? g.Sum(d => d.DocLinesModel.Sum(l => l.Quantity)) : Math.Round(g.Sum(d => d.Total), 2)
                }).ToArray());
        }

        /// <summary>
        /// Each date maps to the start of its period. A sale at 14:30 on the 15th of March becomes
        /// the 1st of January for Year, the 1st of March for Month, and midnight of the 15th
        /// otherwise.
        /// </summary>
        private static DateTime period(DateTime date, AggregationType aggregation)
            => aggregation == AggregationType.Year ? new DateTime(date.Year, 1, 1) : aggregation == AggregationType.Month ? new DateTime(date.Year, date.Month, 1) : date.Date;

        public void SendDataToBo(SendDataToBoRequest request)
        {
            // A null request or blank data is refused. Otherwise each call stores a new row
            // stamped with the local time.
            MasterData.Required(request?.Data, "Nessun dato ricevuto.");
            EntityStore.AddOrUpdate(new MobileDataModel { Date = DateTime.Now, DataType = request.DataType, Data = request.Data });
        }
    }
}

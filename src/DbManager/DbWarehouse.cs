using System;
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DbManager
{
    public class DbWarehouse : IDbWarehouse
    {
        public WarehouseModel[] GetWarehouses(WarehousesFilter filter) => EntityStore.List<WarehouseModel>(q => where(q, filter), filter);

        public int GetCount(WarehousesFilter filter) => EntityStore.Count<WarehouseModel>(q => where(q, filter));

        public WarehouseModel AddOrUpdateWarehouse(WarehouseModel model)
        {
            if (!CheckWarehouse(model))
                throw new ArgumentException("Codice magazzino mancante o già usato: " + model?.Code);
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteWarehouses(WarehouseModel[] models) => EntityStore.Delete(models);

        public bool CheckWarehouse(WarehouseModel model)
            => !string.IsNullOrWhiteSpace(model?.Code) && !MasterData.Taken<WarehouseModel>(model.ID, w => w.Code == model.Code);

        private static IQueryable<WarehouseModel> where(IQueryable<WarehouseModel> query, WarehousesFilter filter)
        {
            if (filter?.Enabled != null)
                query = query.Where(w => w.Enabled == filter.Enabled);
            var s = MasterData.Pattern(filter);
            return s == null ? query : query.Where(w => EF.Functions.Like(w.Code, s) || EF.Functions.Like(w.Description, s));
        }
    }
}

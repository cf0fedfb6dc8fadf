/*
 * Serves four kinds of restaurant device (waiter, kitchen, table and totem) through the same five
 * calls each: list, get by id, count, add or update, and delete, all handed to EntityStore. Lists
 * and counts of every kind build their predicate through one generic where, so a count covers the
 * same rows its list is drawn from. Only the list call also passes the filter itself on to
 * EntityStore.List.
 */
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    public class DbRestaurantDevices : IDbRestaurantDevices
    {
        /// <summary>
        /// Each kind's own filter is accepted here as the shared RestaurantDevicesFilter, so one
        /// predicate serves all four kinds.
        /// </summary>
        public RestaurantWaiterDeviceModel[] GetRestaurantWaiterDevices(RestaurantWaiterDevicesFilter filter) => list<RestaurantWaiterDeviceModel>(filter);
        public RestaurantWaiterDeviceModel GetRestaurantWaiterDevice(long id) => EntityStore.Get<RestaurantWaiterDeviceModel>(id);
        public int GetRestaurantWaiterDevicesCount(RestaurantWaiterDevicesFilter filter) => count<RestaurantWaiterDeviceModel>(filter);
        public RestaurantWaiterDeviceModel AddOrUpdateRestaurantWaiterDevice(RestaurantWaiterDeviceModel model) => EntityStore.AddOrUpdate(model);
        public bool DeleteRestaurantWaiterDevices(RestaurantWaiterDeviceModel[] models) => EntityStore.Delete(models);

        public RestaurantKitchenDeviceModel[] GetRestaurantKitchenDevices(RestaurantKitchenDevicesFilter filter) => list<RestaurantKitchenDeviceModel>(filter);
        public RestaurantKitchenDeviceModel GetRestaurantKitchenDevice(long id) => EntityStore.Get<RestaurantKitchenDeviceModel>(id);
        public int GetRestaurantKitchenDevicesCount(RestaurantKitchenDevicesFilter filter) => count<RestaurantKitchenDeviceModel>(filter);
        public RestaurantKitchenDeviceModel AddOrUpdateRestaurantKitchenDevice(RestaurantKitchenDeviceModel model) => EntityStore.AddOrUpdate(model);
        public bool DeleteRestaurantKitchenDevices(RestaurantKitchenDeviceModel[] models) => EntityStore.Delete(models);

        public RestaurantTableDeviceModel[] GetRestaurantTableDevices(RestaurantTableDevicesFilter filter) => list<RestaurantTableDeviceModel>(filter);
        public RestaurantTableDeviceModel GetRestaurantTableDevice(long id) => EntityStore.Get<RestaurantTableDeviceModel>(id);
        public int GetRestaurantTableDevicesCount(RestaurantTableDevicesFilter filter) => count<RestaurantTableDeviceModel>(filter);
        public RestaurantTableDeviceModel AddOrUpdateRestaurantTableDevice(RestaurantTableDeviceModel model) => EntityStore.AddOrUpdate(model);
        public bool DeleteRestaurantTableDevices(RestaurantTableDeviceModel[] models) => EntityStore.Delete(models);

        public RestaurantTotemDeviceModel[] GetRestaurantTotemDevices(RestaurantTotemDevicesFilter filter) => list<RestaurantTotemDeviceModel>(filter);
        public RestaurantTotemDeviceModel GetRestaurantTotemDevice(long id) => EntityStore.Get<RestaurantTotemDeviceModel>(id);
        public int GetRestaurantTotemDevicesCount(RestaurantTotemDevicesFilter filter) => count<RestaurantTotemDeviceModel>(filter);
        public RestaurantTotemDeviceModel AddOrUpdateRestaurantTotemDevice(RestaurantTotemDeviceModel model) => EntityStore.AddOrUpdate(model);
        public bool DeleteRestaurantTotemDevices(RestaurantTotemDeviceModel[] models) => EntityStore.Delete(models);

        /// <summary>
        /// The constraint to RestaurantDeviceModel is what lets where read Description, HardwareId
        /// and Enabled on any of the four model types.
        /// </summary>
        private static T[] list<T>(RestaurantDevicesFilter filter) where T : RestaurantDeviceModel => EntityStore.List<T>(q => where(q, filter), filter);

        private static int count<T>(RestaurantDevicesFilter filter) where T : RestaurantDeviceModel => EntityStore.Count<T>(q => where(q, filter));

        /// <summary>
        /// The hardware id matches whole, spaces around it aside.
        /// </summary>
        private static IQueryable<T> where<T>(IQueryable<T> query, RestaurantDevicesFilter filter) where T : RestaurantDeviceModel
        {
            // The filter's values are copied into locals first, so a null filter leaves all three
            // null and the query keeps every row. Search is used as given and is not trimmed. A
            // blank hardware id counts as no filter; " AB12 " becomes "AB12", which matches a
            // stored "AB12 " but not "AB123".
            string search = filter?.Search, hardwareId = string.IsNullOrWhiteSpace(filter?.HardwareId) ? null : filter.HardwareId.Trim();
            bool? enabled = filter?.Enabled;
            // Search looks inside both the description and the hardware id. A null Enabled keeps
            // enabled and disabled rows alike.
            return query.Where(w => (search == null || w.Description.Contains(search) || w.HardwareId.Contains(search))
                && (hardwareId == null || w.HardwareId.Trim() == hardwareId) && (enabled == null || w.Enabled == enabled));
        }
    }
}

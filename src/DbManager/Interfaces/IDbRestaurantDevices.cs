/*
 * Declares the same five operations for each of four restaurant device kinds, waiter, kitchen,
 * table and totem. The operations are a filtered read, a read by ID, a count for the same filter
 * type, add-or-update and delete by model array.
 */
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbRestaurantDevices
    {
        /// <summary>
        /// Each method name carries its device kind. Without that, the four reads by long ID would
        /// have the same signature and could not sit in one interface.
        /// </summary>
        RestaurantWaiterDeviceModel[] GetRestaurantWaiterDevices(RestaurantWaiterDevicesFilter filter);
        RestaurantWaiterDeviceModel GetRestaurantWaiterDevice(long id);
        int GetRestaurantWaiterDevicesCount(RestaurantWaiterDevicesFilter filter);
        RestaurantWaiterDeviceModel AddOrUpdateRestaurantWaiterDevice(RestaurantWaiterDeviceModel model);
        bool DeleteRestaurantWaiterDevices(RestaurantWaiterDeviceModel[] models);

        /// <summary>
        /// The kitchen group mirrors the waiter group. A change to one group's shape is usually
        /// copied to the other three.
        /// </summary>
        RestaurantKitchenDeviceModel[] GetRestaurantKitchenDevices(RestaurantKitchenDevicesFilter filter);
        RestaurantKitchenDeviceModel GetRestaurantKitchenDevice(long id);
        int GetRestaurantKitchenDevicesCount(RestaurantKitchenDevicesFilter filter);
        RestaurantKitchenDeviceModel AddOrUpdateRestaurantKitchenDevice(RestaurantKitchenDeviceModel model);
        bool DeleteRestaurantKitchenDevices(RestaurantKitchenDeviceModel[] models);

        RestaurantTableDeviceModel[] GetRestaurantTableDevices(RestaurantTableDevicesFilter filter);
        RestaurantTableDeviceModel GetRestaurantTableDevice(long id);
        int GetRestaurantTableDevicesCount(RestaurantTableDevicesFilter filter);
        RestaurantTableDeviceModel AddOrUpdateRestaurantTableDevice(RestaurantTableDeviceModel model);
        bool DeleteRestaurantTableDevices(RestaurantTableDeviceModel[] models);

        RestaurantTotemDeviceModel[] GetRestaurantTotemDevices(RestaurantTotemDevicesFilter filter);
        RestaurantTotemDeviceModel GetRestaurantTotemDevice(long id);
        int GetRestaurantTotemDevicesCount(RestaurantTotemDevicesFilter filter);
        RestaurantTotemDeviceModel AddOrUpdateRestaurantTotemDevice(RestaurantTotemDeviceModel model);
        bool DeleteRestaurantTotemDevices(RestaurantTotemDeviceModel[] models);
    }
}

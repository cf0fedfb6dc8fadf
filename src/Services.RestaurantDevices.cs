/*
 * Handles restaurant devices. A table device can fetch its own record, and waiter devices are
 * exposed through filtered list, lookup by ID and count endpoints backed by IDbRestaurantDevices.
 * Two private helpers return either an Italian error message or null, one for license limits and
 * one for hardware ID uniqueness. They receive the counts and the lookup function as arguments and
 * do not query the database themselves. Handlers log exceptions and return them inside the typed
 * response.
 */
using Common.Service.ServiceModel.Restaurant.Request;
using Common.Service.ServiceModel.Restaurant.Response;
using DbManager;
using DbManager.Interfaces;
using Server.SF_InvoiceManager;
using ServiceStack;
using System;
using System.Linq;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        /// <summary>
        /// Controllo licenza: vale solo per i nuovi modelli (ID 0), gli esistenti sono sempre ammessi.
        /// Restituisce null se ammesso, altrimenti il messaggio di errore.
        /// </summary>
        private string checkDeviceLicense(long modelId, int allowed, int current, string what)
        {
            // Example: modelId 0 with allowed 3 and current 3 fails the limit check below, while
            // modelId 12 passes whatever the counts are.
            if (modelId != 0)
                return null;
            // A non-positive allowance rejects new models even when current is 0.
            if (allowed <= 0)
                return "La licenza non prevede " + what;
            // A current value equal to allowed already counts as full, so with allowed 3 only
            // current values 0 to 2 pass.
            if (current >= allowed)
                return "Raggiunto il limite di licenza: " + allowed + " " + what;
            return null;
        }

        /// <summary>
        /// Controllo di unicita' dell'Hardware ID: non puo' essere gia' usato da un altro modello.
        /// </summary>
        private string checkDuplicateHardwareId(long modelId, string hardwareId, System.Func<string, long[]> idsWithHardwareId)
        {
            // Null becomes empty and surrounding spaces are dropped, so " AB1 " is looked up as
            // "AB1". Blank input skips the lookup entirely.
            string hw = (hardwareId ?? string.Empty).Trim();
            if (hw.Length == 0)
                return null;
            long[] ids = idsWithHardwareId(hw);
            // Only IDs other than modelId count as conflicts: ids {5} with modelId 5 passes, {5,
            // 7} fails, and a null array passes.
            if (ids != null && ids.Any(w => w != modelId))
                return "Identificativo hardware gia' censito: " + hw;
            return null;
        }

        /// <summary>
        /// Restituisce il dispositivo tavolo associato alla richiesta corrente.
        /// </summary>
        public GetMyRestaurantTableDeviceResponse Any(GetMyRestaurantTableDeviceRequest request)
        {
            try
            {
                // The device is resolved from the incoming ServiceStack Request rather than from
                // any field of the request DTO.
                var device = RestaurantDeviceGate.DeviceOf<Common.Model.RestaurantTableDeviceModel>(Request);
                // An unrecognized caller gets an error response built directly, without a thrown
                // exception, so this case is not logged.
                if (device == null)
                    return new GetMyRestaurantTableDeviceResponse(new Exception("Dispositivo non riconosciuto"));
                DbManager.DbManager.Instance(out IDbRestaurantDevices db);
                // The ID of the resolved device selects the record to return.
                return new GetMyRestaurantTableDeviceResponse(db.GetRestaurantTableDevice(device.ID));
            }
            catch (Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetMyRestaurantTableDeviceResponse(ex);
            }
        }

        public GetRestaurantWaiterDevicesResponse Any(GetRestaurantWaiterDevicesRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurantDevices db);
                // Filtering and the count endpoint below both take request.Filter, so a page of
                // waiter devices and its total can use the same criteria.
                return new GetRestaurantWaiterDevicesResponse(db.GetRestaurantWaiterDevices(request.Filter));
            }
            catch (Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetRestaurantWaiterDevicesResponse(ex);
            }
        }

        public GetRestaurantWaiterDeviceResponse Any(GetRestaurantWaiterDeviceRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurantDevices db);
                return new GetRestaurantWaiterDeviceResponse(db.GetRestaurantWaiterDevice(request.ID));
            }
            catch (Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetRestaurantWaiterDeviceResponse(ex);
            }
        }

        public GetRestaurantWaiterDevicesCountResponse Any(GetRestaurantWaiterDevicesCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbRestaurantDevices db);
                return new GetRestaurantWaiterDevicesCountResponse(db.GetRestaurantWaiterDevicesCount(request.Filter));
            }
            catch (Exception ex)
            {
                Common.Helper.Logger.Error(ex);
                return new GetRestaurantWaiterDevicesCountResponse(ex);
            }
        }
    }
}

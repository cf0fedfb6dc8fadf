/*
 * Exposes the dining-room device registry and the waiter order-line sync as service endpoints.
 * Each handler gets its own database interface from DbManager, runs inside try/catch, logs any
 * exception and returns it wrapped in the response. The four AddOrUpdate device handlers check the
 * license device limit first, then the hardware ID, and only then save. SyncRestaurantOrderLines
 * locks per order, loads the order, applies each change to its line list in request order, saves
 * once, and returns the saved order with warnings. Sold-out warnings are built afterwards by
 * matching the saved lines against the GUIDs added in that call.
 */
using Common.GlobalProperties;
using Common.Helper;
using Common.Model.Filter;
using Common.Service.ServiceModel.Restaurant.Request;
using Common.Service.ServiceModel.Restaurant.Response;
using DbManager;
using DbManager.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using _Service = ServiceStack.Service;

namespace Server.FenvoRia
{
    public partial class Services : _Service
    {
        #region sala: dispositivi (cameriere / cucina / tavoli / totem)
        /// <summary>
        /// Saves a waiter handheld only after two checks: checkDeviceLicense, then
        /// checkDuplicateHardwareId. A non-null string from either check is sent back as the error
        /// response, and nothing is written.
        /// </summary>
        public AddOrUpdateRestaurantWaiterDeviceResponse Any(AddOrUpdateRestaurantWaiterDeviceRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);

                // With no license model loaded, the limit falls back to 0 and is passed to
                // checkDeviceLicense unchanged.
                int maxFromLicense = GlobalServerProperty.Instance().LicenseModel?.MaxWaiterDevices ?? 0;
                // Count of waiter devices already stored, using the same fixed filter arguments as
                // the hardware lookup below, so both checks read the same device set.
                int registered = _db.GetRestaurantWaiterDevicesCount(new RestaurantWaiterDevicesFilter("", null, false, true));
                // A missing model or a model without an ID both give 0, so checkDeviceLicense
                // receives 0 for a device being added.
                long currentId = request.RestaurantWaiterDeviceModel?.ID ?? 0;

                // The last argument is the device-type label that checkDeviceLicense receives for
                // its message.
                string error = checkDeviceLicense(currentId, maxFromLicense, registered, "palmari cameriere");
                if (error != null)
                    return new AddOrUpdateRestaurantWaiterDeviceResponse(error);

                // The lambda is the lookup checkDuplicateHardwareId calls: it takes a hardware ID
                // and returns the IDs of waiter devices that carry it.
                error = checkDuplicateHardwareId(currentId, request.RestaurantWaiterDeviceModel?.HardwareId, hw =>
                {
                    var filter = new RestaurantWaiterDevicesFilter("", null, false, true);
                    filter.HardwareId = hw;
                    // A null result from the database is turned into an empty array, so the lookup
                    // returns an empty ID list instead of throwing.
                    return (_db.GetRestaurantWaiterDevices(filter) ?? new Common.Model.RestaurantWaiterDeviceModel[0])
                        .Select(w => w.ID).ToArray();
                });
                if (error != null)
                    return new AddOrUpdateRestaurantWaiterDeviceResponse(error);

                // Reached only when both checks returned null; the database result is passed
                // straight to the response.
                return new AddOrUpdateRestaurantWaiterDeviceResponse(_db.AddOrUpdateRestaurantWaiterDevice(request.RestaurantWaiterDeviceModel));
            }
            catch (Exception ex)
            {
                // Every handler here logs the exception and returns it inside the response instead
                // of rethrowing, so the caller always gets a typed response.
                Logger.Error(ex);
                return new AddOrUpdateRestaurantWaiterDeviceResponse(ex, 0);
            }
        }

        /// <summary>
        /// Deletes the given waiter devices without any license or hardware check.
        /// </summary>
        public DeleteRestaurantWaiterDevicesResponse Any(DeleteRestaurantWaiterDevicesRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);
                return new DeleteRestaurantWaiterDevicesResponse(_db.DeleteRestaurantWaiterDevices(request.RestaurantWaiterDeviceModels));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DeleteRestaurantWaiterDevicesResponse(ex, 0);
            }
        }

        /// <summary>
        /// Read-only kitchen endpoints forward the request filter or ID to the database unchanged.
        /// </summary>
        public GetRestaurantKitchenDevicesResponse Any(GetRestaurantKitchenDevicesRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);
                return new GetRestaurantKitchenDevicesResponse(_db.GetRestaurantKitchenDevices(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetRestaurantKitchenDevicesResponse(ex, 0);
            }
        }

        public GetRestaurantKitchenDeviceResponse Any(GetRestaurantKitchenDeviceRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);
                return new GetRestaurantKitchenDeviceResponse(_db.GetRestaurantKitchenDevice(request.ID));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetRestaurantKitchenDeviceResponse(ex, 0);
            }
        }

        public GetRestaurantKitchenDevicesCountResponse Any(GetRestaurantKitchenDevicesCountRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);
                return new GetRestaurantKitchenDevicesCountResponse(_db.GetRestaurantKitchenDevicesCount(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetRestaurantKitchenDevicesCountResponse(ex, 0);
            }
        }

        /// <summary>
        /// Same license-then-hardware sequence as the waiter handler, using the kitchen limit,
        /// count, filter and label.
        /// </summary>
        public AddOrUpdateRestaurantKitchenDeviceResponse Any(AddOrUpdateRestaurantKitchenDeviceRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);

                // The kitchen limit falls back to 0 when no license model is loaded.
                int maxFromLicense = GlobalServerProperty.Instance().LicenseModel?.MaxKitchenDevices ?? 0;
                int registered = _db.GetRestaurantKitchenDevicesCount(new RestaurantKitchenDevicesFilter("", null, false, true));
                long currentId = request.RestaurantKitchenDeviceModel?.ID ?? 0;

                string error = checkDeviceLicense(currentId, maxFromLicense, registered, "monitor di cucina");
                if (error != null)
                    return new AddOrUpdateRestaurantKitchenDeviceResponse(error);

                // The duplicate lookup searches only kitchen devices, so a hardware ID used by
                // another device type is not compared here.
                error = checkDuplicateHardwareId(currentId, request.RestaurantKitchenDeviceModel?.HardwareId, hw =>
                {
                    var filter = new RestaurantKitchenDevicesFilter("", null, false, true);
                    filter.HardwareId = hw;
                    return (_db.GetRestaurantKitchenDevices(filter) ?? new Common.Model.RestaurantKitchenDeviceModel[0])
                        .Select(w => w.ID).ToArray();
                });
                if (error != null)
                    return new AddOrUpdateRestaurantKitchenDeviceResponse(error);

                return new AddOrUpdateRestaurantKitchenDeviceResponse(_db.AddOrUpdateRestaurantKitchenDevice(request.RestaurantKitchenDeviceModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AddOrUpdateRestaurantKitchenDeviceResponse(ex, 0);
            }
        }

        /// <summary>
        /// Kitchen deletion has no checks; the models are passed to the database as sent.
        /// </summary>
        public DeleteRestaurantKitchenDevicesResponse Any(DeleteRestaurantKitchenDevicesRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);
                return new DeleteRestaurantKitchenDevicesResponse(_db.DeleteRestaurantKitchenDevices(request.RestaurantKitchenDeviceModels));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DeleteRestaurantKitchenDevicesResponse(ex, 0);
            }
        }

        /// <summary>
        /// Table-tablet reads forward the filter or ID unchanged, like the kitchen ones.
        /// </summary>
        public GetRestaurantTableDevicesResponse Any(GetRestaurantTableDevicesRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);
                return new GetRestaurantTableDevicesResponse(_db.GetRestaurantTableDevices(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetRestaurantTableDevicesResponse(ex, 0);
            }
        }

        public GetRestaurantTableDeviceResponse Any(GetRestaurantTableDeviceRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);
                return new GetRestaurantTableDeviceResponse(_db.GetRestaurantTableDevice(request.ID));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetRestaurantTableDeviceResponse(ex, 0);
            }
        }

        public GetRestaurantTableDevicesCountResponse Any(GetRestaurantTableDevicesCountRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);
                return new GetRestaurantTableDevicesCountResponse(_db.GetRestaurantTableDevicesCount(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetRestaurantTableDevicesCountResponse(ex, 0);
            }
        }

        /// <summary>
        /// Same license-then-hardware sequence, applied to table tablets.
        /// </summary>
        public AddOrUpdateRestaurantTableDeviceResponse Any(AddOrUpdateRestaurantTableDeviceRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);

                // The table limit comes from MaxTableDevices; 0 when no license model is loaded.
                int maxFromLicense = GlobalServerProperty.Instance().LicenseModel?.MaxTableDevices ?? 0;
                int registered = _db.GetRestaurantTableDevicesCount(new RestaurantTableDevicesFilter("", null, false, true));
                long currentId = request.RestaurantTableDeviceModel?.ID ?? 0;

                string error = checkDeviceLicense(currentId, maxFromLicense, registered, "tablet da tavolo");
                if (error != null)
                    return new AddOrUpdateRestaurantTableDeviceResponse(error);

                // Only table devices are searched for the same hardware ID.
                error = checkDuplicateHardwareId(currentId, request.RestaurantTableDeviceModel?.HardwareId, hw =>
                {
                    var filter = new RestaurantTableDevicesFilter("", null, false, true);
                    filter.HardwareId = hw;
                    return (_db.GetRestaurantTableDevices(filter) ?? new Common.Model.RestaurantTableDeviceModel[0])
                        .Select(w => w.ID).ToArray();
                });
                if (error != null)
                    return new AddOrUpdateRestaurantTableDeviceResponse(error);

                return new AddOrUpdateRestaurantTableDeviceResponse(_db.AddOrUpdateRestaurantTableDevice(request.RestaurantTableDeviceModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AddOrUpdateRestaurantTableDeviceResponse(ex, 0);
            }
        }

        /// <summary>
        /// Table device deletion runs without checks.
        /// </summary>
        public DeleteRestaurantTableDevicesResponse Any(DeleteRestaurantTableDevicesRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);
                return new DeleteRestaurantTableDevicesResponse(_db.DeleteRestaurantTableDevices(request.RestaurantTableDeviceModels));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DeleteRestaurantTableDevicesResponse(ex, 0);
            }
        }

        /// <summary>
        /// Totem reads follow the same pass-through pattern.
        /// </summary>
        public GetRestaurantTotemDevicesResponse Any(GetRestaurantTotemDevicesRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);
                return new GetRestaurantTotemDevicesResponse(_db.GetRestaurantTotemDevices(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetRestaurantTotemDevicesResponse(ex, 0);
            }
        }

        public GetRestaurantTotemDeviceResponse Any(GetRestaurantTotemDeviceRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);
                return new GetRestaurantTotemDeviceResponse(_db.GetRestaurantTotemDevice(request.ID));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetRestaurantTotemDeviceResponse(ex, 0);
            }
        }

        public GetRestaurantTotemDevicesCountResponse Any(GetRestaurantTotemDevicesCountRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);
                return new GetRestaurantTotemDevicesCountResponse(_db.GetRestaurantTotemDevicesCount(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetRestaurantTotemDevicesCountResponse(ex, 0);
            }
        }

        /// <summary>
        /// Same license-then-hardware sequence, applied to totems.
        /// </summary>
        public AddOrUpdateRestaurantTotemDeviceResponse Any(AddOrUpdateRestaurantTotemDeviceRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);

                // The totem limit comes from MaxTotemDevices; 0 when no license model is loaded.
                int maxFromLicense = GlobalServerProperty.Instance().LicenseModel?.MaxTotemDevices ?? 0;
                int registered = _db.GetRestaurantTotemDevicesCount(new RestaurantTotemDevicesFilter("", null, false, true));
                long currentId = request.RestaurantTotemDeviceModel?.ID ?? 0;

                string error = checkDeviceLicense(currentId, maxFromLicense, registered, "totem");
                if (error != null)
                    return new AddOrUpdateRestaurantTotemDeviceResponse(error);

                // Only totems are searched for the same hardware ID.
                error = checkDuplicateHardwareId(currentId, request.RestaurantTotemDeviceModel?.HardwareId, hw =>
                {
                    var filter = new RestaurantTotemDevicesFilter("", null, false, true);
                    filter.HardwareId = hw;
                    return (_db.GetRestaurantTotemDevices(filter) ?? new Common.Model.RestaurantTotemDeviceModel[0])
                        .Select(w => w.ID).ToArray();
                });
                if (error != null)
                    return new AddOrUpdateRestaurantTotemDeviceResponse(error);

                return new AddOrUpdateRestaurantTotemDeviceResponse(_db.AddOrUpdateRestaurantTotemDevice(request.RestaurantTotemDeviceModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AddOrUpdateRestaurantTotemDeviceResponse(ex, 0);
            }
        }

        /// <summary>
        /// Totem deletion runs without checks.
        /// </summary>
        public DeleteRestaurantTotemDevicesResponse Any(DeleteRestaurantTotemDevicesRequest request)
        {
            try
            {
                IDbRestaurantDevices _db;
                DbManager.DbManager.Instance(out _db);
                return new DeleteRestaurantTotemDevicesResponse(_db.DeleteRestaurantTotemDevices(request.RestaurantTotemDeviceModels));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DeleteRestaurantTotemDevicesResponse(ex, 0);
            }
        }
        #endregion

        #region sincronizzazione comande del cameriere (stile offline-first)
        /// <summary>
        /// Applica le modifiche righe della comanda inviate dal cameriere (ISynchronize): inserisce righe nuove
        /// (quelle offline, con LineGuid proposto dal cameriere), cancella quelle rimosse, aggiorna quelle non ancora in
        /// preparazione. Tutto solo se la comanda non e' gia' chiusa, con lock per-comanda contro le
        /// sincronizzazioni simultanee. Restituisce la comanda ricaricata con gli ID dei record appena creati.
        /// </summary>
        public SyncRestaurantOrderLinesResponse Any(SyncRestaurantOrderLinesRequest request)
        {
            try
            {
                IDbDocuments _db;
                DbManager.DbManager.Instance(out _db);

                // One lock object per OrderId comes from _orderLocks, so two syncs of the same
                // order run one after the other while different orders do not wait on each other.
                lock (_orderLocks.GetOrAdd(request.OrderId, id => new object()))
                {
                    // The order is read inside the lock, so each sync works on the state left by
                    // the previous one.
                    var order = _db.GetDocument(request.OrderId, true);
                    // A missing order is returned as an exception response; no change is applied.
                    if (order == null)
                        return new SyncRestaurantOrderLinesResponse(new Exception("Order not found"), 0);

                    // A closed order comes back as it is stored, with a single message and no
                    // changes applied.
                    if (order.Closed)
                        return new SyncRestaurantOrderLinesResponse(order, new[] { StandardHelper.MessageDictionary._LR_Message.LR_Message.RestaurantOrderAlreadyClosed });

                    // A null line list is replaced with an empty one; the assignment further down
                    // attaches that new list to the order.
                    var lines = order.DocLinesModel ?? new List<Common.Model.DocumentLinesModel>();
                    var warnings = new List<string>();
                    // New lines have no record ID until the save, so their GUIDs are kept here to
                    // find them again among the saved lines.
                    var addedGuids = new HashSet<string>();                  //LineGuid delle righe nuove (per i travasi sold-out)

                    // Changes are applied in the order sent; a null Changes array processes
                    // nothing but still saves the order.
                    foreach (var change in request.Changes ?? Array.Empty<Common.Model.RestaurantLineChangeModel>())
                    {
                        // The existing line is looked up by LineGuid first, then by LineId, before
                        // any branch is chosen.
                        var existing = findLine(lines, change);
                        // The warning text prefers the stored description, then the incoming one,
                        // then an empty string.
                        var desc = existing?.Description ?? change.Line?.Description ?? "";

                        // Deletes come first, because a delete may carry no Line payload.
                        if (change.Deleted)
                        {
                            if (existing != null)
                            {
                                // Deleting a line the server does not know is silently ignored; a
                                // known line is removed only while isEditableByWaiter holds,
                                // otherwise a warning is added.
                                if (isEditableByWaiter(existing))
                                    lines.Remove(existing);
                                else
                                    warnings.Add(string.Format(StandardHelper.MessageDictionary._LR_Message.LR_Message.RestaurantLineInPreparation, desc));
                            }
                            // A delete never falls through to the insert or update branches.
                            continue;
                        }

                        // A non-delete change without a Line payload has nothing to apply and is
                        // skipped.
                        if (change.Line == null)
                            continue;

                        // Example: LineId 15 with no LineGuid and no match gives a "removed
                        // elsewhere" warning; LineId 0 with a GUID, or no ids at all, is inserted
                        // as a new line.
                        if (existing == null)
                        {
                            //riga mai vista dal server: la proviamo come nuova (offline-first del cameriere)
                            if (change.LineId > 0 && string.IsNullOrWhiteSpace(change.LineGuid))
                                warnings.Add(string.Format(StandardHelper.MessageDictionary._LR_Message.LR_Message.RestaurantLineRemovedElsewhere, desc));
                            else
                            {
                                // newLineFromWaiter edits and returns the same object the request
                                // carried.
                                var added = newLineFromWaiter(change);
                                lines.Add(added);
                                // The GUID is recorded only for inserted lines, never for updates,
                                // so sold-out warnings cover only what this call added.
                                addedGuids.Add(added.LineGuid);
                            }
                        }
                        else if (!isEditableByWaiter(existing))
                            warnings.Add(string.Format(StandardHelper.MessageDictionary._LR_Message.LR_Message.RestaurantLineInPreparation, desc));
                        else
                            applyWaiterEdit(existing, change.Line);
                    }

                    // Assigning the list back is needed when the order came with no lines, since
                    // the list built above would not be attached otherwise.
                    order.DocLinesModel = lines;
                    // Covers change only when the request carries a value; null keeps the stored
                    // count.
                    if (request.Covers.HasValue)
                        order.Covers = request.Covers.Value;
                    // A null CreatedBy keeps the previous UpdateBy value.
                    order.UpdateBy = request.CreatedBy ?? order.UpdateBy;
                    order.UpdateDate = DateTime.Now;

                    // If the save returns null, the order is read again so the response still
                    // holds the current stored state.
                    var saved = _db.AddOrUpdateDocument(order, false) ?? _db.GetDocument(request.OrderId, true);
                    // Line warnings and sold-out warnings travel separately; the sold-out list is
                    // computed from the saved order so the new lines have their IDs.
                    return new SyncRestaurantOrderLinesResponse(saved, warnings.ToArray())
                    {
                        SoldOutWarnings = soldOutWarnings(saved, addedGuids)
                    };
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new SyncRestaurantOrderLinesResponse(ex, 0);
            }
        }

        /// <summary>
        /// Av.: il cameriere ha fortemente ordinato un articolo gia' esaurito (e've uno sfondamento a suo nome).
        /// Restituisce il messaggio per ogni riga appena inserita (addedGuids) che ricade in uno sfondamento.
        /// Best-effort: qualunque errore non deve bloccare la risposta della sincronizzazione.
        /// </summary>
        private static string[] soldOutWarnings(Common.Model.DocumentsModel saved, HashSet<string> addedGuids)
        {
            try
            {
                // Nothing is computed when the save gave no order or this call added no lines.
                if (saved == null || addedGuids.Count == 0) return Array.Empty<string>();
                // This is a second database read, done after the save so the sold-out line IDs can
                // include the just-inserted lines.
                var over = overSoldLineIds();
                if (over.Count == 0) return Array.Empty<string>();

                return (saved.DocLinesModel ?? new List<Common.Model.DocumentLinesModel>())
                    .Where(l => over.Contains(l.ID) && !string.IsNullOrEmpty(l.LineGuid) && addedGuids.Contains(l.LineGuid))
                    .Select(l => string.Format(StandardHelper.MessageDictionary._LR_Message.LR_Message.RestaurantSoldOutOrdered, l.Description))
                    .Distinct().ToArray();
            }
            catch (Exception ex) { Logger.Error(ex); return Array.Empty<string>(); }
        }

        /// <summary>Unione degli ID delle righe di tutti gli sfondamenti esauriti.</summary>
        private static HashSet<long> overSoldLineIds()
        {
            IDbRestaurant _db;
            DbManager.DbManager.Instance(out _db);
            // Lines from every sold-out item are merged into one set; a null item list or a null
            // OverLineIds counts as empty.
            return new HashSet<long>(
                (_db.GetRestaurantSoldOutItems() ?? new Common.Model.RestaurantSoldOutItemModel[0])
                .SelectMany(s => s.OverLineIds ?? Array.Empty<long>()));
        }

        /// <summary>Match per LineGuid; in alternativa per ID di record.</summary>
        private static Common.Model.DocumentLinesModel findLine(List<Common.Model.DocumentLinesModel> lines, Common.Model.RestaurantLineChangeModel change)
        {
            // A blank GUID skips the GUID search entirely.
            if (!string.IsNullOrWhiteSpace(change.LineGuid))
            {
                // If GUIDs repeat, the first line in list order wins.
                var byGuid = lines.FirstOrDefault(l => l.LineGuid == change.LineGuid);
                if (byGuid != null)
                    return byGuid;
            }
            // Fallback by record ID, also used when a GUID was given but not found; example: GUID
            // "a" absent, LineId 12 matches the line with ID 12. LineId 0 or below never matches.
            if (change.LineId > 0)
                return lines.FirstOrDefault(l => l.ID == change.LineId);
            return null;
        }

        /// <summary>recuperabile dal cameriere: finche' la riga non ha stato o e' ancora NonInviato.</summary>
        private static bool isEditableByWaiter(Common.Model.DocumentLinesModel line)
        {
            // Any other kitchen status blocks both delete and edit from the waiter.
            return !line.KitchenStatus.HasValue
                || line.KitchenStatus.Value == Common.Enum.RestaurantOrderRowStatus.NonInviato;
        }

        /// <summary>Nuova riga dal cameriere: nessun ID, LineGuid come proposto (o nuovo se assente); lo stato di
        /// preparazione, le date di invio/pronto/servito e il conto separato si azzerano.</summary>
        private static Common.Model.DocumentLinesModel newLineFromWaiter(Common.Model.RestaurantLineChangeModel change)
        {
            var line = change.Line;
            // The ID is forced to 0 so a record ID supplied by the client is never carried into
            // the inserted line.
            line.ID = 0;
            // Keeping the waiter's GUID lets later syncs from the same device find this line by
            // GUID once it is saved.
            line.LineGuid = string.IsNullOrWhiteSpace(change.LineGuid) ? Guid.NewGuid().ToString() : change.LineGuid;
            line.KitchenStatus = null;
            line.SentAt = null;
            line.ReadyAt = null;
            line.ServedAt = null;
            // Status, timestamps and split-payment link are cleared together, so the new line also
            // passes isEditableByWaiter until its status changes.
            line.SplitPaymentId = null;
            return line;
        }
        #endregion
    }
}

/*
 * Runs a self-hosted ServiceStack server and its request pipeline. AppHost makes an RSA pair at
 * construction, then Configure registers credential authentication, server-sent events, a global
 * device filter and encrypted messages that use that pair's private key. RestaurantDeviceGate
 * checks every request's device headers, looks up one enabled registered device in the database
 * and stores it in the request items, where DeviceOf later reads it; failures end the request with
 * 403. WaiterCatalogFile turns menu, item, ingredient, hall, table and format data into
 * gzip-compressed JSON. CustomCredentialsAuthProvider checks Base64-encoded credentials against a
 * fixed login, a time-window token or the database.
 */
using Common.Enum;
using Common.Helper;
using Common.Helper.Extention;
using Common.Model;
using DbManager.Interfaces;
using Funq;
using ServiceStack;
using ServiceStack.Auth;
using ServiceStack.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace Server.FenvoRia
{
    /// <summary>
    /// Each DataMember carries an explicit name equal to the property name, so the serialized field
    /// names stay fixed on the wire regardless of how the properties are named in code.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public sealed class EsitoAgenteIaHttps
    {
        [DataMember(Name = "Esito")]
        public bool Esito { get; set; }
        [DataMember(Name = "Motivo")]
        public string Motivo { get; set; }
        [DataMember(Name = "Blocchi")]
        public BloccoAgenteIaHttps[] Blocchi { get; set; }
        [DataMember(Name = "Fine")]
        public bool Fine { get; set; }
        [DataMember(Name = "Modello")]
        public string Modello { get; set; }
        [DataMember(Name = "Secondi")]
        public double Secondi { get; set; }
        [DataMember(Name = "CostoEuro")]
        public double CostoEuro { get; set; }
        [DataMember(Name = "Saldo")]
        public double Saldo { get; set; }
        [DataMember(Name = "LimiteNegativo")]
        public double LimiteNegativo { get; set; }
    }
    /// <summary>
    /// Request shape holding an activation key, a PC name and a list of section identifiers; its
    /// member names are pinned the same way.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public sealed class RichiestaManualeIaHttps
    {
        [DataMember(Name = "ActivationKey")]
        public string ActivationKey { get; set; }
        [DataMember(Name = "PcName")]
        public string PcName { get; set; }
        [DataMember(Name = "Sezioni")]
        public string[] Sezioni { get; set; }
    }
    /// <summary>
    /// Response shape pairing the sections found with the requested identifiers that were not
    /// found.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public sealed class EsitoManualeIaHttps
    {
        [DataMember(Name = "Motivo")]
        public string Motivo { get; set; }
        [DataMember(Name = "Sezioni")]
        public SezioneManualeIaHttps[] Sezioni { get; set; }
        [DataMember(Name = "NonTrovate")]
        public string[] NonTrovate { get; set; }
    }
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public sealed class SezioneManualeIaHttps
    {
        [DataMember(Name = "Id")]
        public string Id { get; set; }
        [DataMember(Name = "Percorso")]
        public string Percorso { get; set; }
        [DataMember(Name = "Testo")]
        public string Testo { get; set; }
    }
    /// <summary>
    /// Esito di un passo di strumento: testo pronto, fonti, analisi ed eventuale tabella.
    /// </summary>
    public sealed class RisultatoStrumentoIa
    {
        public string Testo { get; set; }
        public bool Errore { get; set; }
        public string[] Fonti { get; set; }
        public string Analisi { get; set; }
        public Common.Service.ServiceModel.LettureIa.TabellaIa Tabella { get; set; }
    }
    /// <summary>
    /// Pairs a subscription identifier with a timestamp; the constructor only copies both values
    /// in.
    /// </summary>
    public class SubscriptionInfo
    {
        public string SubscriptionId { get; set; }
        public DateTime Datetime { get; set; }


        public SubscriptionInfo(string subscriptionId, DateTime datetime)
        {
            SubscriptionId = subscriptionId;
            Datetime = datetime;
        }
    }

 

    public class AppHost : AppSelfHostBase
    {
        /// <summary>
        /// Created once per host instance, so each process start has a new 2048-bit pair and a
        /// message encrypted for a previous run's public key can't be decrypted by this run.
        /// </summary>
        private RsaKeyPair _rsaKeyPair;

        public AppHost()
            : base("ServerService", typeof(Services).Assembly)
        {
            // These ServicePointManager settings are process-wide and only affect outgoing HTTP:
            // bodies are sent without waiting for a 100-Continue reply, up to 1000 connections per
            // endpoint are allowed, and at most 10 ServicePoint objects are cached.
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.MaxServicePoints = 10;
            ServicePointManager.DefaultConnectionLimit = 1000;
            _rsaKeyPair = RsaUtils.CreatePublicAndPrivateKeyPair(RsaKeyLengths.Bit2048);
        }

        public override void Configure(Container container)
        {
            // Only the custom credentials provider is registered, so every login goes through its
            // Base64 decoding and checks; sessions are plain AuthUserSession objects.
            Plugins.Add(new AuthFeature(
                () => new AuthUserSession(),
                new IAuthProvider[] { new CustomCredentialsAuthProvider() }, null));

            // The 10-second heartbeat is well below the 180-second idle timeout, so a connected
            // client keeps its stream; the handlers do nothing, subscriptions aren't broadcast to
            // the channel, and unauthenticated clients may subscribe.
            Plugins.Add(new ServerEventsFeature
            {
                HeartbeatInterval = TimeSpan.FromSeconds(10), // evita disconnessione
                IdleTimeout = TimeSpan.FromSeconds(180),      // esplicita timeout
                OnSubscribe = e => { },
                OnUnsubscribe = e => { },
                OnError = (e, ex) => { },
                NotifyChannelOfSubscriptions = false,
                LimitToAuthenticatedUsers = false,
            });

            // Collegamento per-dispositivo: le intestazioni X-Nerp-Device-Type /
            // X-Nerp-Device-Id identificano il dispositivo della richiesta.
            GlobalRequestFilters.Add(RestaurantDeviceGate.Apply);

            // Decrypts incoming encrypted messages with the private key (XML form) of the pair
            // built in the constructor.
            Plugins.Add(new EncryptedMessagesFeature
            {
                PrivateKeyXml = _rsaKeyPair.PrivateKey
            });
        }
    }

    /// <summary>
    /// Collegamento per-dispositivo: il filtro legge le intestazioni X-Nerp-Device-Type /
    /// X-Nerp-Device-Id e, se puntano a un dispositivo registrato e abilitato, lo
    /// associa alla richiesta corrente; altrimenti la richiesta è rifiutata.
    /// </summary>
    public static class RestaurantDeviceGate
    {
        /// <summary>
        /// Richieste che richiedono un dispositivo registrato:
        /// senza prova l'azione è RIFIUTATA.
        /// </summary>
        private static readonly HashSet<Type> _deviceOnlyRequests = new HashSet<Type>
        {
            typeof(Common.Service.ServiceModel.Restaurant.Request.SetRestaurantOrderRowsStatusRequest),
            typeof(Common.Service.ServiceModel.Restaurant.Request.GetKitchenBoardRequest),
            typeof(Common.Service.ServiceModel.Restaurant.Request.GetMyRestaurantTableDeviceRequest),
            typeof(Common.Service.ServiceModel.Restaurant.Request.GetWaiterCatalogFileRequest),
            typeof(Common.Service.ServiceModel.Restaurant.Request.SyncRestaurantOrderLinesRequest),
            typeof(Common.Service.ServiceModel.Restaurant.Request.OpenRestaurantTableOrderOfflineRequest)
        };

        /// <summary>
        /// Runs as a global request filter before the service; when deny closes the response,
        /// ServiceStack stops and the service never runs. On success the device object is put in
        /// req.Items for DeviceOf to read in the same request.
        /// </summary>
        public static void Apply(IRequest req, IResponse res, object requestDto)
        {
            try
            {
                var type = req.GetHeader("X-Nerp-Device-Type");
                var id = req.GetHeader("X-Nerp-Device-Id");

                // Both headers are needed to identify a device; if either is missing or blank,
                // only the request types in _deviceOnlyRequests are refused, and any other request
                // continues with no device stored, so DeviceOf returns null for it.
                if (string.IsNullOrWhiteSpace(type) || string.IsNullOrWhiteSpace(id))
                {
                    // richiesta riservata ai dispositivi senza dispositivo: rifiutata qui.
                    if (requestDto != null && _deviceOnlyRequests.Contains(requestDto.GetType()))
                        deny(res, "Dispositivo non identificato");
                    return;
                }
                // solo tipi di dispositivo noti
                if (!int.TryParse(type, out var typeInt) || !Enum.IsDefined(typeof(Common.Enum.RestaurantDeviceType), typeInt))
                {
                    deny(res, "Tipo di dispositivo non valido");
                    return;
                }
                var deviceType = (Common.Enum.RestaurantDeviceType)typeInt;

                // Null here covers no match, more than one match, and enum values the switch in
                // resolve doesn't handle.
                var device = resolve(deviceType, id);

                if (device == null)
                {
                    deny(res, "Dispositivo non registrato o disabilitato");
                    return;
                }

                // Il dispositivo è PROVA D'IDENTITÀ per-richiesta.
                req.Items["NerpDevice"] = device;
            }
            catch (Exception ex)
            {
                // Any exception, including database errors during resolve, is logged and the
                // request is refused, so a failed check never lets the request pass.
                Common.Helper.Logger.Error(ex);
                deny(res, "Verifica del dispositivo non riuscita");
            }
        }

        /// <summary>
        /// Device per-RICHIESTA: resta attivo mentre l'host è dentro questa
        /// chiamata e sparisce col response cycle.
        /// </summary>
        public static T DeviceOf<T>(IRequest req) where T : class
        {
            // Returns null when the filter stored nothing or when the stored device isn't of type
            // T, because of the as cast.
            if (req == null || !req.Items.ContainsKey("NerpDevice"))
                return null;
            return req.Items["NerpDevice"] as T;
        }

        /// <summary>
        /// Each case queries only enabled devices with the given hardware id and needs exactly one
        /// hit; two enabled rows sharing a hardware id count as unregistered, just like zero.
        /// </summary>
        private static object resolve(Common.Enum.RestaurantDeviceType type, string hardwareId)
        {
            IDbRestaurantDevices dbDevices;
            // The database interface is resolved on every call through the out parameter.
            DbManager.DbManager.Instance<IDbRestaurantDevices>(out dbDevices);

            switch (type)
            {
                case RestaurantDeviceType.WaiterTerminal:
                    var waiters = dbDevices.GetRestaurantWaiterDevices(new Common.Model.Filter.RestaurantWaiterDevicesFilter("")
                    {
                        HardwareId = hardwareId,
                        Enabled = true
                    });
                    return waiters != null && waiters.Length == 1 ? waiters[0] : null;

                case RestaurantDeviceType.KitchenMonitor:
                    var kitchens = dbDevices.GetRestaurantKitchenDevices(new Common.Model.Filter.RestaurantKitchenDevicesFilter("")
                    {
                        HardwareId = hardwareId,
                        Enabled = true
                    });
                    return kitchens != null && kitchens.Length == 1 ? kitchens[0] : null;

                case RestaurantDeviceType.TableTablet:
                    var tables = dbDevices.GetRestaurantTableDevices(new Common.Model.Filter.RestaurantTableDevicesFilter("")
                    {
                        HardwareId = hardwareId,
                        Enabled = true
                    });
                    return tables != null && tables.Length == 1 ? tables[0] : null;

                case RestaurantDeviceType.Totem:
                    var totems = dbDevices.GetRestaurantTotemDevices(new Common.Model.Filter.RestaurantTotemDevicesFilter("")
                    {
                        HardwareId = hardwareId,
                        Enabled = true
                    });
                    return totems != null && totems.Length == 1 ? totems[0] : null;
            }
            // Device types without a case above resolve to null and are denied by Apply.
            return null;
        }

        /// <summary>
        /// Sets 403 with the reason as the status description, then closes the response so nothing
        /// more is written.
        /// </summary>
        private static void deny(IResponse res, string reason)
        {
            res.StatusCode = 403;
            res.StatusDescription = reason;
            res.Close();
        }
    }

    /// <summary>
    /// File del catalogo cameriere: categorie, articoli con prezzi e ingredienti,
    /// sale, tavoli e formati, costruito dal database anagrafico, serializzato
    /// in JSON e compresso con gzip.
    /// </summary>
    public static class WaiterCatalogFile
    {
        /// <summary>
        /// Read-only properties are skipped, a reference cycle is written as null, NaN and Infinity
        /// are written as named literals instead of throwing, and the safeGetters modifier guards
        /// every object property getter.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            IgnoreReadOnlyProperties = true,
            ReferenceHandler = ReferenceHandler.IgnoreCycles,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            // i getter che sollevano restituiscono il valore di default del tipo.
            TypeInfoResolver = new System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver
            {
                Modifiers = { safeGetters }
            }
        };

        /// <summary>
        /// Gathers the data from four database interfaces and builds one WaiterCatalogModel, then
        /// returns its UTF-8 JSON compressed with gzip. Each query result that comes back null is
        /// replaced by an empty array, so the file always has every collection.
        /// </summary>
        public static byte[] Build()
        {
            IDbItemsCategories dbCategories;
            DbManager.DbManager.Instance<IDbItemsCategories>(out dbCategories);
            IDbItems dbItems;
            DbManager.DbManager.Instance<IDbItems>(out dbItems);
            IDbRestaurantIngredients dbIngredients;
            DbManager.DbManager.Instance<IDbRestaurantIngredients>(out dbIngredients);
            IDbRestaurant dbRestaurant;
            DbManager.DbManager.Instance<IDbRestaurant>(out dbRestaurant);

            // All = true asks for the full menu tree; its top level is stored as Categories, while
            // flatten is used only to find the subcategories.
            var dbTree = dbCategories.GetItemsCategories(new Common.Model.Filter.ItemsCategoriesFilter(CategoryType.Menu)
            { All = true }) ?? Array.Empty<ItemsCategoryModel>();

            // Il menu è categorie → sottocategorie → articoli: gli articoli si
            // leggono per sottocategoria.
            var items = new List<ItemModel>();
            // flatten visits every level, but items are requested only for nodes marked as
            // subcategories, one query per subcategory, with pricing and restaurant ingredients
            // included.
            foreach (var sub in flatten(dbTree))
                if (sub.IsSubCategory)
                    items.AddRange(dbItems.GetItems(new Common.Model.Filter.ItemsFilter(false, true, false)
                    {
                        MenuCategoryId = sub.ID,
                        WithPricingInfo = true,
                        WithRestaurantIngredients = true
                    }) ?? Array.Empty<ItemModel>());

            // Sale abilitate e relativi tavoli.
            var halls = dbRestaurant.GetRestaurantHalls(new Common.Model.Filter.RestaurantHallsFilter("")
            { Enabled = true }) ?? Array.Empty<RestaurantHallModel>();

            // articoli coperto delle sale non ancora presenti nel catalogo
            var coverIds = halls.Where(h => h.CoverItemId.HasValue)
                .Select(h => h.CoverItemId.Value).Distinct();
            // Distinct stops one cover item shared by several halls from being fetched twice, and
            // items already read from the menu are not requested again.
            foreach (var coverId in coverIds)
                if (!items.Any(i => i.ID == coverId))
                    items.AddRange(dbItems.GetItems(new Common.Model.Filter.ItemsFilter(false, true, false)
                    {
                        ID = coverId,
                        WithPricingInfo = true
                    }) ?? Array.Empty<ItemModel>());

            // Grouping by ID keeps the first occurrence, so an item returned under two
            // subcategories (say ID 7 under A and B) appears once. Tables are read with one query
            // per enabled hall; BuiltAt is local server time.
            var model = new WaiterCatalogModel
            {
                BuiltAt = System.DateTime.Now,
                Categories = dbTree,
                Items = items.GroupBy(i => i.ID).Select(g => g.First()).ToArray(),
                Ingredients = dbIngredients.GetRestaurantIngredients(new Common.Model.Filter.RestaurantIngredientsFilter("")
                { Enabled = true }) ?? Array.Empty<RestaurantIngredientModel>(),
                Halls = halls,
                Tables = halls.SelectMany(h => dbRestaurant.GetRestaurantTables(
                    new Common.Model.Filter.RestaurantTablesFilter("") { HallId = h.ID, Enabled = true }) ?? Array.Empty<RestaurantTableModel>()).ToArray(),
                // Formati di porzione per il totem.
                Formats = dbRestaurant.GetRestaurantFormats(new Common.Model.Filter.RestaurantFormatsFilter(null, false))
                    ?? Array.Empty<RestaurantFormatModel>()
            };

            // The whole catalog is serialized in memory before compression, so the byte array size
            // grows with the menu.
            var data = System.Text.Encoding.UTF8.GetBytes(System.Text.Json.JsonSerializer.Serialize(model, JsonOptions));
            using (var output = new System.IO.MemoryStream())
            {
                // leaveOpen is true so the MemoryStream survives disposing the gzip stream; the
                // inner using must end first so gzip writes its final block before ToArray copies
                // the bytes.
                using (var gzip = new System.IO.Compression.GZipStream(output, System.IO.Compression.CompressionLevel.Optimal, true))
                    gzip.Write(data, 0, data.Length);
                return output.ToArray();
            }
        }

        /// <summary>
        /// Depth-first, parent before children: A, A's children (and theirs), then the next
        /// top-level category. A null level or null SubCategories yields nothing, and recursion
        /// depth equals tree depth.
        /// </summary>
        private static IEnumerable<ItemsCategoryModel> flatten(IEnumerable<ItemsCategoryModel> level)
        {
            if (level == null) yield break;
            foreach (var category in level)
            {
                yield return category;
                foreach (var child in flatten(category.SubCategories))
                    yield return child;
            }
        }

        /// <summary>
        /// Il getter che solleva non deve interrompere la serializzazione:
        /// fallback per tipo (oggetto null, tipo di valore al default)
        /// e le altre proprietà del tipo vengono scritte.
        /// </summary>
        private static void safeGetters(System.Text.Json.Serialization.Metadata.JsonTypeInfo typeInfo)
        {
            // Only object-kind type infos carry a property list; collections, dictionaries and
            // primitives are left as they are.
            if (typeInfo.Kind != System.Text.Json.Serialization.Metadata.JsonTypeInfoKind.Object)
                return;
            foreach (var p in typeInfo.Properties)
            {
                // Properties without a getter are left alone because there is nothing to wrap.
                var baseGet = p.Get;
                if (baseGet == null)
                    continue;
                // The fallback is made once per property: a boxed default for value types (0 for
                // int, false for bool) and null for reference types.
                var fallback = p.PropertyType.IsValueType ? System.Activator.CreateInstance(p.PropertyType) : null;
                // The wrapped getter returns the fallback when the original throws, so one failing
                // property doesn't stop the object or the rest of the catalog from being written.
                p.Get = owner =>
                {
                    try { return baseGet(owner); }
                    catch (Exception) { return fallback; }
                };
            }
        }
    }

    public class CustomCredentialsAuthProvider : CredentialsAuthProvider
    {
        /// <summary>
        /// Obtained once in the constructor and reused for every authentication call.
        /// </summary>
        private IDbLogin _dbLogin;

        public CustomCredentialsAuthProvider()
        {
            DbManager.DbManager.Instance<IDbLogin>(out _dbLogin);
        }

        /// <summary>
        /// Checks three paths in order: a fixed service login, a time-limited token built from the
        /// username, and finally _dbLogin.CheckUser. Any exception on the way is logged and returns
        /// false.
        /// </summary>
        public override async Task<bool> TryAuthenticateAsync(IServiceBase authService, string userName, string password, CancellationToken token = default)
        {
            try
            {
                bool result = false;

                // Both credentials arrive Base64-encoded, and every comparison below uses the
                // decoded text.
                var userDecode = userName.Base64Decode();
                var passwordDecode = password.Base64Decode();

                // Both decoded values are compared with fixed literals; on a match the other
                // checks are skipped.
                if (userDecode == "ServerBo".ToLower() && passwordDecode == "<SERVICE_PASSWORD>")
                    return true;

                var currentTime = DateTime.UtcNow;

                // Logica original
                if (userDecode.Length > 8)
                {
                    // The token path needs the password to have as many digits as the current UTC
                    // tick count, i.e. to look like a tick value.
                    if (passwordDecode.Length == currentTime.Ticks.ToString().Length)
                    {
                        // Logica aggiuntiva: controllo per username "mob" e password di tipo long con 10 secondi di tolleranza
                        try
                        {
                            // The username must be four fixed characters, the token, then four
                            // fixed characters: with an 18-digit password, a 26-character username
                            // gives a 4-char prefix, an 18-char middle and a 4-char suffix, and
                            // the middle must equal the password.
                            string userCheck = userDecode.Substring(0, 4) + userDecode.Substring(userDecode.Length - 4);
                            string tokenCheck = userDecode.Substring(4, userDecode.Length - 8);

                            // Duration makes the check symmetric, so the ticks may be up to 10
                            // seconds before or after now; the ticks are read as UTC because they
                            // are compared with UtcNow. Ticks outside DateTime's range throw,
                            // which the catch below logs.
                            bool isValidCombination = long.TryParse(passwordDecode, out long passwordTicks) && (currentTime - new DateTime(passwordTicks)).Duration().TotalSeconds < 10;

                            if (userCheck == "Mob__ile" && tokenCheck == passwordDecode && isValidCombination)
                            {
                                result = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                        }
                    }
                }

                // If the fixed login and the token path both fail, the database decides.
                if (!result)
                {
                    result = _dbLogin.CheckUser(userDecode, passwordDecode);
                }

                return result;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs the base authentication, then replaces the user name and display name in the
        /// response and session with the decoded user name, so they hold plain text instead of the
        /// Base64 form.
        /// </summary>
        public override async Task<object> AuthenticateAsync(IServiceBase authService, IAuthSession session, ServiceStack.Authenticate request, CancellationToken token = default)
        {
            try
            {
                var response = await base.AuthenticateAsync(authService, session, request, token) as AuthenticateResponse;

                var uSession = authService.GetSession();

                var userName = request.UserName.Base64Decode();
                
                if (response != null && uSession != null)
                {
                    response.DisplayName = userName;
                    response.UserName = userName;

                    uSession.UserName = userName;
                    uSession.DisplayName = userName;

                }
                return response;
            }
            catch (Exception ex)
            {
                // The error is logged as a warning and rethrown, so authentication still fails for
                // the caller.
                Logger.VerboseWarning(ex);
                throw;
            }
        }
    }
}

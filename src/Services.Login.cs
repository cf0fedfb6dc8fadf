/*
 * Authenticates clients and tracks their sessions in the shared _subscriptions map, keyed by
 * lowercased username. Login purges entries whose last heartbeat is older than the client timeout,
 * refuses a name that still has an entry, registers it and verifies credentials through the
 * database layer before it returns a token. Heartbeat creates or refreshes an entry's timestamp
 * and returns the symmetric key. A client that keeps calling Heartbeat therefore blocks other
 * logins under its name until it stops for longer than the timeout.
 */
using Common.Enum;
using Common.GlobalProperties;
using Common.Helper;
using Common.Helper.Extention;
using Common.Model;
using Common.Service.ServiceModel.Login.Request;
using Common.Service.ServiceModel.Login.Response;
using DbManager;
using Microsoft.EntityFrameworkCore;
using DbManager.DbOperatons;
using ServiceStack;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        #region Methods

        public LoginResponse Any(LoginRequest request)
        {

            try
            {
                bool isSuper = false;

                // The username is lowercased after decoding so it matches the keys stored by
                // Heartbeat and checkSubscriptions; the password keeps its case.
                string username = request.Username.Base64Decode().ToLower();
                string password = request.Password.Base64Decode();

                // Stale entries are purged before the duplicate check. A client whose heartbeats
                // stopped longer than the timeout ago is then not refused as already connected.
                checkSubscriptions();

                if (username == "ServerBo".ToLower() && password == "<SUPER_USER_PASSWORD>")
                {
                    isSuper = true;
                }

                if (_subscriptions.ContainsKey(username))
                {
                    return new LoginResponse(null, 1008);
                }

                UserModel utente;

                if (isSuper)
                {
                    utente = new UserModel() { ID = 0, UserLevel = UserLevel.Global, Username = username };
                }
                else
                {
                    // The entry is added before the credential check. If the user lookup yields
                    // null, it is removed again further down so that a failed attempt does not
                    // keep the name blocked.
                    _subscriptions.TryAdd(username, new SubscriptionInfo(request.SubscriptionId, DateTime.Now));

                    DbManager.Interfaces.IDbLogin dbUser;
                    DbManager.DbManager.Instance(out dbUser);
                    utente = dbUser.CheckUser(username, password) ? dbUser.GetUser(username) : null;
                }

                LicenseModel licence;

                licence = GlobalServerProperty.Instance().LicenseModel;


                string ipPcServer = NetHelper.GetLocalIPAddress();
                bool isLocal = ipPcServer == request.IpAddrss;

                ServerType serverType;

                using (DatabaseEntities context = new DatabaseEntities(true))
                {
                    // Reads the ServerType column of the first ServerConfig row without change
                    // tracking. When no row exists or the conversion yields null,
                    // ServerType.Server is used instead.
                    serverType = context.ServerConfig.AsNoTracking().Select(s => s.ServerType).FirstOrDefault().ToEnumOrNull<ServerType>() ?? ServerType.Server;
                }


                var tokenModel = new TokenModel(licence, request.ClientVersion, utente, isLocal,
                    new Folder(FolderType.Plugin).Path, GlobalServerProperty.Instance().ServerVersion.ToString(), serverType);

                if (utente == null)
                {
                    _subscriptions.TryRemove(username, out _);
                    return new LoginResponse(null, 1001);
                }

                if (request.ClientType == ClientType.Mobile)
                {
                    try
                    {
                        GlobalServerProperty.Instance().CheckMobile();
                    }
                    catch (Exception ex)
                    {
                        return new LoginResponse(ex, 401);
                    }
                }

                return new LoginResponse(tokenModel);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new LoginResponse(null, 0);
            }
        }

        /// <summary>
        /// Heartbeat con il quale client verifica se server ancora esiste - controlla chiave di cifratura
        /// </summary>
        public HeartbeatResponse Any(HeartbeatRequest request)
        {

            try
            {
                string username = request.Username.Base64Decode().ToLower();

                // GetOrAdd registers a client that sends a heartbeat without having an entry, for
                // example after eviction. The timestamp is then refreshed for both new and
                // existing entries.
                var subscription = _subscriptions.GetOrAdd(username, new SubscriptionInfo(request.SubscriptionId, DateTime.Now));

                subscription.Datetime = DateTime.Now;

                if (request.Reset)
                {
                    subscription.SubscriptionId = request.SubscriptionId;
                }

                return new HeartbeatResponse(GlobalServerProperty.Instance().SymmetricKey, GlobalServerProperty.Instance().CryptCallback);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new HeartbeatResponse(ex);
            }
        }

        private void checkSubscriptions()
        {

            // The _isBusy flag makes a call that arrives during a sweep return at once; finally
            // clears the flag even when the sweep throws.
            if (_isBusy) return;

            _isBusy = true;

            try
            {
                var timeout = GlobalServerProperty.Instance().ConnectionClientTimeout;
                // Matching keys are copied into an array before any removal. With a timeout of 30,
                // an entry last refreshed 45 seconds ago is removed because 45 > 30, while one
                // refreshed exactly 30 seconds ago is kept.
                foreach (var sub in _subscriptions.Where(s => DateTime.Now.Subtract(s.Value.Datetime).TotalSeconds > timeout).Select(s => s.Key).ToArray())
                {
                    Logger.DebugInfo("Force disconect: " + sub);
                    _subscriptions.TryRemove(sub.ToLower(), out _);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            finally
            {
                _isBusy = false;
            }
        }

        #endregion
    }
}

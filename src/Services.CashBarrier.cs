/*
 * Handles cash-barrier records, daily closing, sales re-import, variation sending and bag lookup.
 * Most handlers get an IDbCashBarrier or IDbServerConfig accessor from
 * DbManager.DbManager.Instance and wrap its result in the matching response. Daily closing and
 * re-import read the server configuration first, and that configuration decides which path runs.
 * Daily closing can also connect directly to each enabled electronic point of sale through
 * NerpCashEntities. In every handler an exception is sent to Logger.Error and returned inside the
 * response instead of being thrown.
 */
using System;
using System.IO;
using Common.Enum;
using Common.Helper;
using Common.Model;
using Common.Model.Filter;
using Common.Service.ServiceModel.CashBarrier;
using DbManager;
using Microsoft.EntityFrameworkCore;
using DbManager.Interfaces;
using DbCashManager;
using ServiceStack;
using System.Linq;
using Common.Service.ServiceModel.CashBarrier.Request;
using Common.Service.ServiceModel.CashBarrier.Response;
using Z.EntityFramework.Extensions;

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        public GetCashBarrierResponse Any(GetCashBarrierRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbCashBarrier>(out var db);
                return new GetCashBarrierResponse(db.GetCashBarrierModels(request.CashBarrierFilter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetCashBarrierResponse(e);
            }
        }

        public GetCashBarrierCountResponse Any(GetCashBarrierCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbCashBarrier>(out var db);
                return new GetCashBarrierCountResponse(db.GetCount(request.Filter));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetCashBarrierCountResponse(e);
            }
        }

        /// <summary>
        /// Any checks on the model happen in AddOrUpdateCashBarrier. This handler does no
        /// validation before forwarding it.
        /// </summary>
        public AddOrUpdateCashBarrierResponse Any(AddOrUpdateCashBarrierRequest addOrUpdate)
        {
            try
            {
                DbManager.DbManager.Instance<IDbCashBarrier>(out var db);
                return new AddOrUpdateCashBarrierResponse(db.AddOrUpdateCashBarrier(addOrUpdate.CashBarrierModel));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new AddOrUpdateCashBarrierResponse(e);
            }
        }

        public DeleteCashBarriersResponse Any(DeleteCashBarriersRequest delete)
        {
            try
            {
                DbManager.DbManager.Instance<IDbCashBarrier>(out var db);
                return new DeleteCashBarriersResponse(db.DeleteCashBarriers(delete.CashBarrierModels));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new DeleteCashBarriersResponse(e);
            }
        }

        /// <summary>
        /// Daily closing has two mutually exclusive paths. If the configured batch file exists, it
        /// is run. Otherwise a setting is written to every enabled electronic cash barrier. The
        /// configuration is read first because the file check depends on it.
        /// </summary>
        public DailyClosingResponse Any(DailyClosingRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbServerConfig>(out var server);
                var serverConfig = server.GetServerConfig();

                // When the file exists, the response carries the result of
                // ProcessHelper.ExecuteBatch. The per-terminal setting loop below is then skipped
                // completely.
                if (File.Exists(serverConfig.DailyClosingPath))
                {
                    return new DailyClosingResponse(ProcessHelper.ExecuteBatch(serverConfig.DailyClosingPath));
                }

                DbManager.DbManager.Instance<IDbCashBarrier>(out var db);
                // The filter is narrowed to enabled barriers of CashType.Elettronica. Only those
                // terminals are contacted, so disabled or non-electronic barriers never receive
                // the setting.
                var cashFilter = new CashBarrierFilter(false, false);
                cashFilter.Enabled = true;
                cashFilter.CashType = CashType.Elettronica;

                var totalPosEnabledToClosing = db.GetCashBarrierModels(cashFilter);


                foreach (var posToClosing in totalPosEnabledToClosing)
                {
                    // Each terminal gets its own context built from its Address with a 60
                    // argument. The using block disposes it before the next terminal is contacted.
                    // If one terminal fails, the exception leaves the loop and goes to the catch
                    // below. Terminals already handled keep their written setting, and the rest
                    // are not contacted.
                    using (var pdv = new NerpCashEntities(true, 60, posToClosing.Address))
                    {
                        var setting = new Settings() { SettingKey = 100, SettingValue = "1" };

                        // Key 100 with value "1" is upserted. The existence check uses
                        // AsNoTracking, so nothing is attached to the context. The write is then a
                        // Z.EntityFramework.Extensions SingleUpdate if the key is present, or
                        // SingleInsert if it is missing, so a repeated closing never inserts a
                        // duplicate key.
                        if (pdv.Settings.AsNoTracking().Any(s => s.SettingKey == setting.SettingKey))
                        {
                            pdv.Settings.SingleUpdate(setting);
                        }
                        else
                        {
                            pdv.Settings.SingleInsert(setting);
                        }
                    }
                }

                // This point is reached only after every selected terminal was written without an
                // exception.
                return new DailyClosingResponse(true);

            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new DailyClosingResponse(e);
            }

        }

        public ReImportDailySellResponse Any(ReImportDailySellRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbServerConfig>(out var db);
                var serverConfig = db.GetServerConfig();

                // Re-import is refused, with a false result, when sales come from the database or
                // when no import path is configured. Only a non-empty path with a non-Database
                // import type reaches PosRevHelper.
                if (serverConfig.SellImportType == SellImportType.Database || serverConfig.SellImportPath == null || serverConfig.SellImportPath == string.Empty)
                {
                    return new ReImportDailySellResponse(false);
                }

                // The requested date and the configured import path are passed to
                // PosRevHelper.ReImportDailySell, and its return value becomes the response
                // result.
                return new ReImportDailySellResponse(PosRevHelper.ReImportDailySell(serverConfig.SellImportPath, request.Date));
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return new ReImportDailySellResponse(e);
            }
        }

        public SendVariationsResponse Any(SendVariationsRequest request)
        {
            try
            {
                // A single Instance call supplies both the server-config accessor and the
                // cash-barrier accessor through two out parameters.
                DbManager.DbManager.Instance<IDbServerConfig, IDbCashBarrier>(out var dbServer, out var dbCash);
                var serverConfig = dbServer.GetServerConfig();

                // BuildVariations gets every request option and reports two things through out
                // parameters: whether remote sync happened and the sync timestamp. On success both
                // values are passed through, together with the configured cash and balance
                // variation paths.
                if (dbCash.BuildVariations(request.SendRemote, request.Start, request.Step, request.Sync, request.UpdateDatetime, request.ListID, out var syncRemote, out var syncDateTime))
                {
                    return new SendVariationsResponse(true,  serverConfig.SendVariationCashPath, serverConfig.SendVariationBalancePath, syncRemote, syncDateTime);
                }

                // On failure the remote-sync flag is forced to false. The sync timestamp that
                // BuildVariations produced is still returned, along with the same two configured
                // paths.
                return new SendVariationsResponse(false, serverConfig.SendVariationCashPath, serverConfig.SendVariationBalancePath, false, syncDateTime);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new SendVariationsResponse(e);
            }
        }

        public DeleteSendVariationsArchiveResponse Any(DeleteSendVariationsArchiveRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbCashBarrier>(out var db);
                // ClearVariationsArchive receives the update timestamp from the request. Which
                // archive entries it removes is decided inside that method.
                return new DeleteSendVariationsArchiveResponse(db.ClearVariationsArchive(request.UpdateDateTime));

            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new DeleteSendVariationsArchiveResponse(e);
            }

        }

        public GetBagResponse Any(GetBagRequest request)
        {
            try
            {
                DbManager.DbManager.Instance<IDbCashBarrier>(out var db);
                // A bag is looked up by the pair of balance group and bag number.
                return new GetBagResponse(db.GetBag(request.BalanceGroup, request.BagNo));
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new GetBagResponse(e);
            }
        }
    }
}

/*
 * Exposes master-data operations as ServiceStack handlers, each chosen by the request DTO type of
 * its Any overload: payment-method deletion, server slaves, gift cards, ticket types, view items
 * and references, meat-control views, VAT rates, nations and warehouses. Each handler asks
 * DbManager.DbManager.Instance for the accessor interface its out variable declares, forwards
 * request fields to one accessor call, and wraps the result in the matching response. An exception
 * raised anywhere in that path is logged and turned into a response built from the exception, so
 * no handler rethrows. The class also holds a server-events property, a constructor and two
 * private types for archived analysis answers.
 */
using System;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Serialization;
using Common.Helper;
using Common.Service.ServiceModel.GiftCard;
using Common.Service.ServiceModel.LettureIa;
using Common.Service.ServiceModel.Nation;
using Common.Service.ServiceModel.PaymentMethod;
using Common.Service.ServiceModel.ServerSlave;
using Common.Service.ServiceModel.TicketsType;
using Common.Service.ServiceModel.Vat;
using Common.Service.ServiceModel.Views.ViewMeatControl;
using Common.Service.ServiceModel.Warehouse;
using Common.Service.ServiceModel.Warehouse.Request;
using Common.Service.ServiceModel.Warehouse.Response;
using DbManager;
using DbManager.Interfaces;
using ServiceStack;

// ReSharper disable PossibleNullReferenceException

namespace Server.FenvoRia
{
    public partial class Services : ServiceStack.Service
    {
        /// <summary>
        /// Deletes the payment methods listed in PaymentMethodsModels in one accessor call. The
        /// list is forwarded as received, so DeletePaymentMethods decides what happens to an empty
        /// or null list or to entries already gone.
        /// </summary>
        public DeletePaymentMethodsResponse Any(DeletePaymentMethodsRequest deletePaymentMethods)
        {
            // The try wraps the whole body, including the accessor lookup, so a failure to obtain
            // IDbPaymentMethods is reported the same way as a failed delete.
            try
            {
                // The declared type of the out variable selects which accessor Instance hands
                // back, so changing that interface changes the accessor used here.
                DbManager.DbManager.Instance(out IDbPaymentMethods dbPaymentMethods);

                return new DeletePaymentMethodsResponse(dbPaymentMethods.DeletePaymentMethods(deletePaymentMethods.PaymentMethodsModels));
            }
            catch (Exception ex)
            {
                // The error is logged before the response is built, so it is recorded even when
                // the caller only inspects the response.
                Logger.Error(ex);
                // Built from the exception instead of a result, so the caller receives a response
                // object carrying the error rather than an exception thrown out of this method.
                return new DeletePaymentMethodsResponse(ex);
            }
        }

        /// <summary>
        /// Reads one server slave by request.ID. The ID reaches GetServerSlave unchecked, so the
        /// result for an unknown or default ID is whatever that call returns or throws.
        /// </summary>
        public GetServerSlaveResponse Any(GetServerSlaveRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbServerSlave dbServerSlave);

                return new GetServerSlaveResponse(dbServerSlave.GetServerSlave(request.ID));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetServerSlaveResponse(ex);
            }
        }

        /// <summary>
        /// Lists server slaves matching request.Filter. Paging, sorting and any handling of an
        /// empty or null filter happen inside GetServerSlaves.
        /// </summary>
        public GetServerSlavesResponse Any(GetServerSlavesRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbServerSlave dbServerSlave);

                return new GetServerSlavesResponse(dbServerSlave.GetServerSlaves(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetServerSlavesResponse(ex);
            }
        }

        /// <summary>
        /// Counts server slaves through GetCount instead of listing them. The parameter is named
        /// filter but holds the whole request, and only its Filter property is passed on.
        /// </summary>
        public GetServerSlavesCountResponse Any(GetServerSlavesCountRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbServerSlave dbServerSlave);

                return new GetServerSlavesCountResponse(dbServerSlave.GetCount(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetServerSlavesCountResponse(ex);
            }
        }

        /// <summary>
        /// Saves one ServerSlaveModel. AddOrUpdateServerSlave decides whether the model is inserted
        /// or updated, and the response carries whatever that call returns.
        /// </summary>
        public AddOrUpdateServerSlaveResponse Any(AddOrUpdateServerSlaveRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbServerSlave dbServerSlave);

                return new AddOrUpdateServerSlaveResponse(dbServerSlave.AddOrUpdateServerSlave(request.ServerSlaveModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AddOrUpdateServerSlaveResponse(ex);
            }
        }

        /// <summary>
        /// Deletes every model in ServerSlaveModels in a single call, so the handler logs and
        /// reports one error for the whole batch rather than one per model.
        /// </summary>
        public DeleteServerSlavesResponse Any(DeleteServerSlavesRequest deleteReq)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbServerSlave dbServerSlave);

                return new DeleteServerSlavesResponse(dbServerSlave.DeleteServerSlaves(deleteReq.ServerSlaveModels));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DeleteServerSlavesResponse(ex);
            }
        }

        /// <summary>
        /// Links the entities of request.EntityType, identified by EntityIds, to the server slaves
        /// listed in ServerSlaveIds.
        /// </summary>
        public AssignServerSlavesResponse Any(AssignServerSlavesRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbServerSlave dbServerSlave);

                // ConvertTo is ServiceStack's auto-mapping extension, and it turns EntityIds into
                // the long?[] that AssignServerSlaves takes. It runs inside the try, so a
                // conversion that throws is logged and returned like a database error.
                return new AssignServerSlavesResponse(dbServerSlave.AssignServerSlaves(request.EntityType, request.EntityIds.ConvertTo<long?[]>(), request.ServerSlaveIds));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AssignServerSlavesResponse(ex);
            }
        }

        /// <summary>
        /// Lists gift cards by filter.Filter. As in the other list handlers, the parameter is the
        /// whole request despite its name.
        /// </summary>
        public GetGiftCardsResponse Any(GetGiftCardsRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbGiftCards dbGiftCards);

                return new GetGiftCardsResponse(dbGiftCards.GetGiftCards(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetGiftCardsResponse(ex);
            }
        }

        /// <summary>
        /// Reads one gift card by request.ID, which is passed through unchanged.
        /// </summary>
        public GetGiftCardResponse Any(GetGiftCardRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbGiftCards dbGiftCards);

                return new GetGiftCardResponse(dbGiftCards.GetGiftCard(request.ID));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetGiftCardResponse(ex);
            }
        }

        /// <summary>
        /// Counts gift cards matching filter.Filter through IDbGiftCards.GetCount.
        /// </summary>
        public GetGiftCardsCountResponse Any(GetGiftCardsCountRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbGiftCards dbGiftCards);

                return new GetGiftCardsCountResponse(dbGiftCards.GetCount(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetGiftCardsCountResponse(ex);
            }
        }

        /// <summary>
        /// Saves GiftCardsModel through AddOrUpdateGiftCard. Unlike the single-argument save calls
        /// for VAT rates, nations and warehouses, this call takes a second argument besides the
        /// model.
        /// </summary>
        public AddOrUpdateGiftCardResponse Any(AddOrUpdateGiftCardRequest addOrUpdateGiftCard)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbGiftCards dbGiftCards);
                // UpdateAll is forwarded as received.
                return new AddOrUpdateGiftCardResponse(dbGiftCards.AddOrUpdateGiftCard(addOrUpdateGiftCard.GiftCardsModel, addOrUpdateGiftCard.UpdateAll));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AddOrUpdateGiftCardResponse(ex);
            }
        }

        /// <summary>
        /// Deletes the gift cards in GiftCardsModels with one accessor call.
        /// </summary>
        public DeleteGiftCardsResponse Any(DeleteGiftCardsRequest deleteGiftCards)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbGiftCards dbGiftCards);

                return new DeleteGiftCardsResponse(dbGiftCards.DeleteGiftCards(deleteGiftCards.GiftCardsModels));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DeleteGiftCardsResponse(ex);
            }
        }

        /// <summary>
        /// Looks up a card by CardCode rather than by ID or filter. The code string reaches
        /// GetGiftCardForCash as received, with no trimming or empty check here.
        /// </summary>
        public GetGiftCardForCashResponse Any(GetGiftCardForCashRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbGiftCards dbGiftCards);

                return new GetGiftCardForCashResponse(dbGiftCards.GetGiftCardForCash(filter.CardCode));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetGiftCardForCashResponse(ex);
            }
        }

        /// <summary>
        /// Lists ticket types matching filter.Filter.
        /// </summary>
        public GetTicketsTypesResponse Any(GetTicketsTypesRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbTicketsType dbTicketsType);

                return new GetTicketsTypesResponse(dbTicketsType.GetTicketsTypes(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetTicketsTypesResponse(ex);
            }
        }

        /// <summary>
        /// Counts ticket types through IDbTicketsType.GetCount using the request's Filter.
        /// </summary>
        public GetTicketsTypesCountResponse Any(GetTicketsTypesCountRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbTicketsType dbTicketsType);

                return new GetTicketsTypesCountResponse(dbTicketsType.GetCount(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetTicketsTypesCountResponse(ex);
            }
        }

        /// <summary>
        /// Saves request.Model through AddOrUpdateTicketsType, which decides between insert and
        /// update.
        /// </summary>
        public AddOrUpdateTicketsTypeResponse Any(AddOrUpdateTicketsTypeRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbTicketsType dbTicketsType);
                return new AddOrUpdateTicketsTypeResponse(dbTicketsType.AddOrUpdateTicketsType(request.Model));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AddOrUpdateTicketsTypeResponse(ex);
            }
        }

        /// <summary>
        /// Deletes all models in request.Models in one call, so one failure reports the whole batch
        /// as failed.
        /// </summary>
        public DeleteTicketsTypesResponse Any(DeleteTicketsTypesRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbTicketsType dbTicketsType);

                return new DeleteTicketsTypesResponse(dbTicketsType.DeleteTicketsTypes(request.Models));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DeleteTicketsTypesResponse(ex);
            }
        }

        /// <summary>
        /// Passes the entire request, not just an ID, to GetViewItemReferenceModel. Which request
        /// properties select the reference is therefore up to that method.
        /// </summary>
        public GetViewItemReferenceResponse Any(GetViewItemReferenceRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbViews dbViews);

                return new GetViewItemReferenceResponse(dbViews.GetViewItemReferenceModel(request));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetViewItemReferenceResponse(ex);
            }
        }

        /// <summary>
        /// Lists view item references matching filter.Filter.
        /// </summary>
        public GetViewItemReferencesResponse Any(GetViewItemReferencesRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbViews dbViews);

                return new GetViewItemReferencesResponse(dbViews.GetViewItemReferenceModels(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetViewItemReferencesResponse(ex);
            }
        }

        /// <summary>
        /// Counts view item references through IDbViews.
        /// </summary>
        public GetViewItemReferencesCountResponse Any(GetViewItemReferencesCountRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbViews dbViews);

                // IDbViews.GetCount is called by several handlers in this class. The compile-time
                // type of filter.Filter picks the overload, so changing that property's type can
                // bind this call to a different count.
                return new GetViewItemReferencesCountResponse(dbViews.GetCount(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetViewItemReferencesCountResponse(ex);
            }
        }

        /// <summary>
        /// Like the reference lookup above, this hands the whole request to GetViewItemModel rather
        /// than a single key.
        /// </summary>
        public GetViewItemResponse Any(GetViewItemRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbViews dbViews);

                return new GetViewItemResponse(dbViews.GetViewItemModel(request));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetViewItemResponse(ex);
            }
        }

        /// <summary>
        /// Lists view items matching filter.Filter.
        /// </summary>
        public GetViewItemsResponse Any(GetViewItemsRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbViews dbViews);

                return new GetViewItemsResponse(dbViews.GetViewItemModels(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetViewItemsResponse(ex);
            }
        }

        public GetViewItemsCountResponse Any(GetViewItemsCountRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbViews dbViews);

                // Resolves to whichever IDbViews.GetCount overload accepts the static type of
                // filter.Filter, as the reference count above does.
                return new GetViewItemsCountResponse(dbViews.GetCount(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetViewItemsCountResponse(ex);
            }
        }

        #region ViewMeatControl

        /// <summary>
        /// Lists meat-control view rows matching request.Filter through the same IDbViews accessor
        /// as the view items.
        /// </summary>
        public GetViewMeatControlsResponse Any(GetViewMeatControlsRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbViews dbViews);

                return new GetViewMeatControlsResponse(dbViews.GetViewMeatControls(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetViewMeatControlsResponse(ex);
            }
        }

        /// <summary>
        /// Counts the meat-control view rows selected by request.Filter.
        /// </summary>
        public GetViewMeatControlsCountResponse Any(GetViewMeatControlsCountRequest request)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbViews dbViews);
                // GetCount is overloaded on IDbViews: the type of request.Filter picks this count.
                return new GetViewMeatControlsCountResponse(dbViews.GetCount(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetViewMeatControlsCountResponse(ex);
            }
        }

        #endregion

        /// <summary>
        /// Lists VAT rates matching filter.Filter.
        /// </summary>
        public GetVatsResponse Any(GetVatsRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbVat dbVat);

                return new GetVatsResponse(dbVat.GetVats(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetVatsResponse(ex);
            }
        }

        /// <summary>
        /// Counts VAT rates through IDbVat.GetCount.
        /// </summary>
        public GetVatsCountResponse Any(GetVatsCountRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbVat dbVat);

                return new GetVatsCountResponse(dbVat.GetCount(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetVatsCountResponse(ex);
            }
        }

        /// <summary>
        /// Saves one VatModel. AddOrUpdateVat decides whether it is inserted or updated.
        /// </summary>
        public AddOrUpdateVatResponse Any(AddOrUpdateVatRequest addOrUpdateVat)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbVat dbVat);
                return new AddOrUpdateVatResponse(dbVat.AddOrUpdateVat(addOrUpdateVat.VatModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AddOrUpdateVatResponse(ex);
            }
        }

        /// <summary>
        /// Deletes the VatModels list in one call.
        /// </summary>
        public DeleteVatsResponse Any(DeleteVatsRequest deleteVats)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbVat dbVat);

                return new DeleteVatsResponse(dbVat.DeleteVats(deleteVats.VatModels));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DeleteVatsResponse(ex);
            }
        }

        /// <summary>
        /// Lists nations matching filter.Filter.
        /// </summary>
        public GetNationsResponse Any(GetNationsRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbNation dbNation);

                return new GetNationsResponse(dbNation.GetNations(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetNationsResponse(ex);
            }
        }

        /// <summary>
        /// Counts nations through IDbNation.GetCount.
        /// </summary>
        public GetNationsCountResponse Any(GetNationsCountRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbNation dbNation);

                return new GetNationsCountResponse(dbNation.GetCount(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetNationsCountResponse(ex);
            }
        }

        /// <summary>
        /// Saves one NationModel through AddOrUpdateNation.
        /// </summary>
        public AddOrUpdateNationResponse Any(AddOrUpdateNationRequest addOrUpdateNation)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbNation dbNation);
                return new AddOrUpdateNationResponse(dbNation.AddOrUpdateNation(addOrUpdateNation.NationModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AddOrUpdateNationResponse(ex);
            }
        }

        /// <summary>
        /// Deletes the NationModels list in one call.
        /// </summary>
        public DeleteNationsResponse Any(DeleteNationsRequest deleteNations)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbNation dbNation);

                return new DeleteNationsResponse(dbNation.DeleteNations(deleteNations.NationModels));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DeleteNationsResponse(ex);
            }
        }

        /// <summary>
        /// Lists warehouses matching filter.Filter.
        /// </summary>
        public GetWarehousesResponse Any(GetWarehousesRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbWarehouse dbWarehouse);

                return new GetWarehousesResponse(dbWarehouse.GetWarehouses(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetWarehousesResponse(ex);
            }
        }

        /// <summary>
        /// Counts warehouses through IDbWarehouse.GetCount.
        /// </summary>
        public GetWarehousesCountResponse Any(GetWarehousesCountRequest filter)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbWarehouse dbWarehouse);

                return new GetWarehousesCountResponse(dbWarehouse.GetCount(filter.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetWarehousesCountResponse(ex);
            }
        }

        /// <summary>
        /// Saves the request's Warehouse property through AddOrUpdateWarehouse.
        /// </summary>
        public AddOrUpdateWarehouseResponse Any(AddOrUpdateWarehouseRequest addOrUpdateWarehouse)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbWarehouse dbWarehouse);

                return new AddOrUpdateWarehouseResponse(dbWarehouse.AddOrUpdateWarehouse(addOrUpdateWarehouse.Warehouse));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new AddOrUpdateWarehouseResponse(ex);
            }
        }

        /// <summary>
        /// Deletes the warehouses in the Warehouses list with a single accessor call.
        /// </summary>
        public DeleteWarehousesResponse Any(DeleteWarehousesRequest deleteWarehouses)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbWarehouse dbWarehouse);

                return new DeleteWarehousesResponse(dbWarehouse.DeleteWarehouses(deleteWarehouses.Warehouses));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DeleteWarehousesResponse(ex);
            }
        }

        /// <summary>
        /// Runs CheckWarehouse on one WarehouseModel and returns its result unchanged. That method
        /// alone defines what is checked and what the result means.
        /// </summary>
        public CheckWarehouseResponse Any(CheckWarehouseRequest checkWarehouseRequest)
        {
            try
            {
                DbManager.DbManager.Instance(out IDbWarehouse dbWarehouse);
                return new CheckWarehouseResponse(dbWarehouse.CheckWarehouse(checkWarehouseRequest.WarehouseModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new CheckWarehouseResponse(ex);
            }
        }

        /// <summary>
        /// Public and settable so that ServiceStack's container can inject a registered
        /// IServerEvents into each service instance. If none is registered, it stays null.
        /// </summary>
        public IServerEvents ServerEvents { get; set; }

        /// <summary>
        /// By default ServiceStack builds a service instance per request, and these initial values
        /// apply to each instance built. _isBusy starts false; _subscriptions is static and keeps
        /// the connected clients across requests.
        /// </summary>
        public Services()
        {
            _isBusy = false;
        }

        /// <summary>
        /// An analysis made while answering, with the table it produced.
        /// </summary>
        private sealed class AnalisiFattaIa
        {
            /// <summary>
            /// Public fields with no constructor, so both start null until the code that creates
            /// the instance assigns them.
            /// </summary>
            public AnalisiIaModel Modello;
            /// <summary>
            /// The table produced alongside Modello. Nothing in the type ties the two together, so
            /// keeping them consistent is up to the code that fills them.
            /// </summary>
            public TabellaIa      Tabella;
        }

        /// <summary>
        /// JSON options of the answers' archive files.
        /// </summary>
        private static class JsonArchivioIa
        {
            /// <summary>
            /// Double values NaN and Infinity are written and read as the JSON strings "NaN",
            /// "Infinity" and "-Infinity".
            /// </summary>
            public static readonly JsonSerializerOptions Opzioni = new JsonSerializerOptions
            {
                NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
            };
        }
    }
}

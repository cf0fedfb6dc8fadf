/*
 * Serves order requests by delegating to the IDbOrder layer obtained from DbManager.Instance: list
 * and count by filter, fetch by id, save, delete, build a pre-order and merge. The order code
 * handler differs, drawing the next Order value from the numerations layer instead. Every handler
 * catches any exception, logs it and returns it wrapped in its own response type.
 */
using Common.Enum;
using Common.Helper;
using Common.Service.ServiceModel.Documents;
using Common.Service.ServiceModel.Orders;
using DbManager;
using DbManager.DbOperatons;
using System;

namespace Server.FenvoRia
{
    public partial class Services
    {
        public GetOrdersResponse Any(GetOrdersRequest request)
        {

            try
            {
                DbManager.Interfaces.IDbOrder dbOrder;
                DbManager.DbManager.Instance(out dbOrder);

                return new GetOrdersResponse(dbOrder.GetOrders(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetOrdersResponse(ex);
            }

        }

        public GetOrderResponse Any(GetOrderRequest request)
        {

            try
            {
                DbManager.Interfaces.IDbOrder dbOrder;
                DbManager.DbManager.Instance(out dbOrder);

                // Looks up a single order by OrderId. Whatever GetOrder returns for an unknown id
                // is passed on unchanged.
                return new GetOrderResponse(dbOrder.GetOrder(request.OrderId));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetOrderResponse(ex);
            }

        }

        public GetOrdersCountResponse Any(GetOrdersCountRequest request)
        {

            try
            {
                DbManager.Interfaces.IDbOrder dbOrder;
                DbManager.DbManager.Instance(out dbOrder);

                // Forwards Filter just as the list handler does, so a list and its total can be
                // requested with identical criteria.
                return new GetOrdersCountResponse(dbOrder.GetCount(request.Filter));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetOrdersCountResponse(ex);
            }
        }

        public AddOrUpdateOrderResponse Any(AddOrUpdateOrderRequest addOrUpdate)
        {

            try
            {
                DbManager.Interfaces.IDbOrder dbOrder;
                DbManager.DbManager.Instance(out dbOrder);

                // The whole OrderModel is passed on; choosing between insert and update is left to
                // AddOrUpdateOrder.
                return new AddOrUpdateOrderResponse(dbOrder.AddOrUpdateOrder(addOrUpdate.OrderModel));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new AddOrUpdateOrderResponse(ex);
            }
        }

        public DeleteOrdersResponse Any(DeleteOrdersRequest delete)
        {

            try
            {
                DbManager.Interfaces.IDbOrder dbOrder;
                DbManager.DbManager.Instance(out dbOrder);

                return new DeleteOrdersResponse(dbOrder.DeleteOrders(delete.OrderModels));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new DeleteOrdersResponse(ex);
            }
        }

        public GetOrderCodeResponse Any(GetOrderCodeRequest request)
        {

            try
            {
                DbManager.Interfaces.IDbNumerations dbNumerations;
                DbManager.DbManager.Instance(out dbNumerations);

                // TakeValue receives true as the flag that the numeration handlers fill from
                // CheckIfBusy. The returned numeration is turned into its code with
                // GetNumerationCode, and no field of the request is read.
                return new GetOrderCodeResponse(dbNumerations.TakeValue(NumerationType.Order, true).GetNumerationCode());
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetOrderCodeResponse(ex);
            }
        }

        public GetPreOrderResponse Any(GetPreOrderRequest request)
        {
            try
            {
                DbManager.Interfaces.IDbOrder dbOrder;
                DbManager.DbManager.Instance(out dbOrder);

                // SupplierId, WarehouseId, LoadPromo, LoadMrp and DepartmentId are passed in this
                // order, so GetPreOrder's parameter order must stay in step with this call.
                return new GetPreOrderResponse(dbOrder.GetPreOrder(request.SupplierId, request.WarehouseId, request.LoadPromo, request.LoadMrp, request.DepartmentId));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new GetPreOrderResponse(ex);
            }
        }
        public MargeOrdersResponse Any(MargeOrdersRequest mergeObject)
        {

            try
            {
                DbManager.Interfaces.IDbOrder dbOrder;
                DbManager.DbManager.Instance(out dbOrder);
                // Only ids from OrderModelsID are sent, unlike the delete handler, which passes
                // full order models.
                return new MargeOrdersResponse(dbOrder.MargeOrders(mergeObject.OrderModelsID));
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                return new MargeOrdersResponse(ex);
            }
        }
    }
}

using System;
using System.Linq;
using Common.Enum;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Query;

namespace DbManager
{
    /// <summary>
    /// The service of the restaurant: order payments, closing and the kitchen status of the lines.
    /// </summary>
    public partial class DbRestaurant
    {
        public RestaurantOrderPaymentModel AddRestaurantOrderPayment(RestaurantOrderPaymentModel model) => EntityStore.AddOrUpdate(model);

        public RestaurantOrderPaymentModel[] GetRestaurantOrderPayments(RestaurantOrderPaymentsFilter filter)
        {
            var orderId = filter?.OrderId ?? 0;
            return EntityStore.List<RestaurantOrderPaymentModel>(q => q.Where(w => w.OrderId == orderId), filter);
        }

        public void MarkDocumentLinesSplitPayment(long[] rowIds, long paymentId)
            => update(rowIds, s => s.SetProperty(l => l.SplitPaymentId, paymentId));

        /// <summary>
        /// The order becomes a closed, confirmed receipt of the register, to be paid less the additional discount;
        /// null when the order or the register is not stored.
        /// </summary>
        public DocumentsModel CloseRestaurantOrder(long orderId, long cashBarrierId, double additionalDiscount, string user)
        {
            DbManager.Instance(out IDbDocuments documents);
            var order = documents.GetDocument(orderId, true);
            if (order == null || EntityStore.Get<CashBarrierModel>(cashBarrierId) == null)
                return null;
            order.Closed = true;
            order.CashBarrierId = cashBarrierId;
            order.TotalToPaid = Math.Round(order.Total - additionalDiscount, 2);
            order.UpdateBy = user;
            order.UpdateDate = DateTime.Now;
            return documents.AddOrUpdateDocument(order, true);
        }

        /// <summary>
        /// Ready stamps ReadyAt, Served stamps ServedAt.
        /// </summary>
        public void MarkDocumentLinesKitchenStatus(long[] rowIds, RestaurantOrderRowStatus status)
        {
            var now = DateTime.Now;
            update(rowIds, s =>
            {
                s.SetProperty(l => l.KitchenStatus, status);
                if (status == RestaurantOrderRowStatus.Ready)
                    s.SetProperty(l => l.ReadyAt, now);
                if (status == RestaurantOrderRowStatus.Served)
                    s.SetProperty(l => l.ServedAt, now);
            });
        }

        /// <summary>
        /// A line sent to the kitchen waits there as Inviato until the kitchen starts it.
        /// </summary>
        public void MarkDocumentLinesSent(long[] rowIds, DateTime sentAt)
            => update(rowIds, s => s.SetProperty(l => l.KitchenStatus, RestaurantOrderRowStatus.Inviato).SetProperty(l => l.SentAt, sentAt));

        private static void update(long[] rowIds, Action<UpdateSettersBuilder<DocumentLinesModel>> set)
        {
            using var db = new DatabaseEntities(false);
            db.DocumentLines.Where(l => rowIds.Contains(l.ID)).ExecuteUpdate(set);
        }
    }
}

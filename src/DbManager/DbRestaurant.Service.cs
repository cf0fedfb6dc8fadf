using System;
using Common.Enum;
using Common.Model;
using Common.Model.Filter;

namespace DbManager;

/// <summary>
/// The service of the restaurant (payments, closing, kitchen status): issue 11.
/// </summary>
public partial class DbRestaurant
{
    public RestaurantOrderPaymentModel AddRestaurantOrderPayment(RestaurantOrderPaymentModel model) => throw new NotImplementedException();
    public RestaurantOrderPaymentModel[] GetRestaurantOrderPayments(RestaurantOrderPaymentsFilter filter) => throw new NotImplementedException();
    public void MarkDocumentLinesSplitPayment(long[] rowIds, long paymentId) => throw new NotImplementedException();
    public DocumentsModel CloseRestaurantOrder(long orderId, long cashBarrierId, double additionalDiscount, string user) => throw new NotImplementedException();
    public void MarkDocumentLinesKitchenStatus(long[] rowIds, RestaurantOrderRowStatus status) => throw new NotImplementedException();
    public void MarkDocumentLinesSent(long[] rowIds, DateTime sentAt) => throw new NotImplementedException();
}

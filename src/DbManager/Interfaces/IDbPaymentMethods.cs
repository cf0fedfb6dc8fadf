/*
 * Declares the payment method contract: a read by ID, a filtered read with the count for the same
 * filter type, add-or-update and delete by model array.
 */
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbPaymentMethods
    {
        PaymentMethodModel GetPaymentMethod(long id);
        PaymentMethodModel[] GetPaymentMethods(PaymentMethodsFilter filter);
        int GetCount(PaymentMethodsFilter filter);
        PaymentMethodModel AddOrUpdatePaymentMethod(PaymentMethodModel model);
        bool DeletePaymentMethods(PaymentMethodModel[] models);
    }
}

/*
 * Payment method lists add an optional Enabled criterion to FilterBase.
 */
namespace Common.Model.Filter
{
    public class PaymentMethodsFilter : FilterBase
    {
        public bool? Enabled { get; set; }
        public PaymentMethodsFilter() { }
    }
}

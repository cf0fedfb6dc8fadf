/*
 * Payment method that adds an Enabled flag to the fields of CodedModel.
 */
namespace Common.Model
{
    public class PaymentMethodModel : CodedModel
    {
        public bool Enabled { get; set; }
    }
}

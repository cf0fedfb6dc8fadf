/*
 * Customer lists are filtered only by what FilterBase offers.
 */
namespace Common.Model.Filter
{
    public class CustomersFilter : FilterBase
    {
    }
}

/*
 * Names the sequences a numeration can count, orders, item lists and restaurant orders, by fixed
 * number.
 */
namespace Common.Enum
{
    public enum NumerationType
    {
        Order = 0,
        ItemList = 1,
        RESTAURANT_ORDER = 2
    }
}

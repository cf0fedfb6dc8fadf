/*
 * Three enums, each with a single member whose value is zero.
 */
namespace DbManager.DbOperatons
{
    public enum SellPromoType
    {
        Main = 0
    }

    public enum CashBarrierState
    {
        Ok = 0
    }

    public enum BalanceState
    {
        None = 0
    }
}

namespace Common.Enums
{
    public enum DocumentLineTypeEnum
    {
        Expense = 0, // the goods or services: the default
        AdditionalCost = 1,
        ToTransfer = 2 // brings in the document of RefDocId
    }

    public enum StatisticType
    {
        Items = 0,
        Days = 1,
        CashBarriers = 2
    }
}

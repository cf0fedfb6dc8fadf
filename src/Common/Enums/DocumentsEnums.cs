namespace Common.Enums
{
    public enum DocumentLineTypeEnum
    {
        /// <summary>
        /// The goods or services of the document: the default.
        /// </summary>
        Expense = 0,
        AdditionalCost = 1,
        /// <summary>
        /// Brings in the document of RefDocId.
        /// </summary>
        ToTransfer = 2
    }

    public enum StatisticType
    {
        Items = 0,
        Days = 1,
        CashBarriers = 2
    }
}

namespace Common.Enum
{
    /// <summary>
    /// The kinds of records that can be assigned to other servers (AssignServerSlaves).
    /// </summary>
    public enum ServerSlaveEntityType
    {
        Items,
        Customers,
        Suppliers,
        Promotions
    }
}

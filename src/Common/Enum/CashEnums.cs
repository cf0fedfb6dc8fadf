namespace Common.Enum
{
    /// <summary>
    /// An electronic register has its own database at its Address; a traditional one has none.
    /// </summary>
    public enum CashType
    {
        Elettronica = 0,
        Tradizionale = 1
    }
}

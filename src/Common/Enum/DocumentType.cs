namespace Common.Enum
{
    public enum DocumentType
    {
        RECEIPT = 0
    }
}

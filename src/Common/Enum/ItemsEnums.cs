namespace Common.Enum
{
    /// <summary>
    /// The device that reads the exported item file, and so its format (see DeviceHelper).
    /// </summary>
    public enum DeviceImportType
    {
        Csv = 0,
        Scale = 1
    }
}

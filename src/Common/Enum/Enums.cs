/*
 * Holds small enums used across the server, each with explicit numbers, several of which have a
 * single member so far, plus the UserLevel constants and the SellImportType enum in a second
 * namespace block.
 */
namespace Common.Enum
{
    public enum CategoryType
    {
        ItemCategory = 0,
        Menu = 1
    }

    public enum ServerType
    {
        Server = 0
    }

    public enum ClientType
    {
        Desktop = 0,
        Mobile = 1
    }

    public enum FolderType
    {
        Plugin = 0
    }

    public enum MsgType
    {
        ServerWorker = 0
    }

    public enum MsgSubType
    {
        ServiceMessage = 0
    }

    /// <summary>
    /// User levels: a level of 100 or more is an administrator.
    /// </summary>
    public static class UserLevel
    {
        /// <summary>
        /// The top level, well above the administrator threshold of 100 given in the summary.
        /// </summary>
        public const int Global = 1000;
    }
}

namespace Common.Enum
{
    public enum SellImportType
    {
        Database = 0,
        File = 1
    }
}

using Common.Enum;
using Common.GlobalProperties;

namespace Common.Helper
{
    /// <summary>
    /// A folder of the server, under its base path.
    /// </summary>
    public class Folder
    {
        public string Path { get; }

        public Folder(FolderType type)
        {
            Path = System.IO.Path.Combine(GlobalServerProperty.Instance().ServerBasePath, type.ToString());
        }
    }
}

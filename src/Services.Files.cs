/*
 * Writes files to the server and reads them back. Both handlers treat a path that starts with "$"
 * as relative to GlobalServerProperty's ServerBasePath and use any other path as given. Each
 * resolved path then passes through insideServerBasePath, which throws UnauthorizedAccessException
 * for a location outside the base folder. That exception is logged like any IO error and returned
 * in the response.
 */
using Common.GlobalProperties;
using Common.Service.ServiceModel.File;
using Common.Helper;
using System;
using System.IO;

namespace Server.FenvoRia
{
    public partial class Services
    {
        public SendFileResponse Any(SendFileRequest request)
        {
            try
            {
                string directoryPath;
                // Example: "$\\reports" loses the "$" to give "\\reports" and then the backslash
                // to give "reports". It then becomes base\\reports; left rooted, the second
                // argument would make Path.Combine drop the base.
                if (request.DirectoryPath.StartsWith("$"))
                {
                    directoryPath = request.DirectoryPath.Substring(1);
                    if (directoryPath.StartsWith("\\")) directoryPath = directoryPath.Substring(1);
                    directoryPath = Path.Combine(GlobalServerProperty.Instance().ServerBasePath, directoryPath);
                }
                else directoryPath = request.DirectoryPath;

                // Checked before CreateDirectory, so no folder is created outside the base.
                directoryPath = insideServerBasePath(directoryPath);
                Directory.CreateDirectory(directoryPath);
                // The combined path is checked again because a FileName containing ".." segments,
                // or a rooted one that Path.Combine would keep on its own, could leave the checked
                // directory.
                File.WriteAllBytes(insideServerBasePath(Path.Combine(directoryPath, request.FileName)), request.Content);
                return new SendFileResponse();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new SendFileResponse(ex);
            }
        }

        public GetFileResponse Any(GetFileRequest request)
        {
            try
            {
                string filePath;
                // Same "$" handling as in SendFile: "$\\a.txt" resolves to the base folder plus
                // "a.txt".
                if (request.FileName.StartsWith("$"))
                {
                    filePath = request.FileName.Substring(1);
                    if (filePath.StartsWith("\\")) filePath = filePath.Substring(1);
                    filePath = Path.Combine(GlobalServerProperty.Instance().ServerBasePath, filePath);
                }
                else filePath = request.FileName;

                filePath = insideServerBasePath(filePath);

                // FileInfo is used only for Name, so the response carries the bare file name and
                // not its folder.
                FileInfo info = new FileInfo(filePath);
                return new GetFileResponse()
                {
                    FileName = info.Name,
                    Content = File.ReadAllBytes(filePath)
                };
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new GetFileResponse(ex);
            }
        }

        /// <summary>
        /// The full path, when it lies in the server's base folder; a path outside it is refused.
        /// </summary>
        private static string insideServerBasePath(string path)
        {
            // GetFullPath resolves ".." and relative paths, a relative one against the process's
            // current directory. With base C:\\srv, C:\\srv\\..\\x becomes C:\\x; its relative
            // form "..\\x" is refused. A path on another drive comes back rooted and is refused.
            // The base itself gives "." and is accepted.
            var fullPath = Path.GetFullPath(path);
            var relative = Path.GetRelativePath(Path.GetFullPath(GlobalServerProperty.Instance().ServerBasePath), fullPath);
            if (relative == ".." || relative.StartsWith(".." + Path.DirectorySeparatorChar) || Path.IsPathRooted(relative))
                throw new UnauthorizedAccessException("Percorso fuori dalla cartella del server: " + path);
            return fullPath;
        }
    }
}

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
                if (request.DirectoryPath.StartsWith("$"))
                {
                    directoryPath = request.DirectoryPath.Substring(1);
                    if (directoryPath.StartsWith("\\")) directoryPath = directoryPath.Substring(1);
                    directoryPath = Path.Combine(GlobalServerProperty.Instance().ServerBasePath, directoryPath);
                }
                else directoryPath = request.DirectoryPath;

                Directory.CreateDirectory(directoryPath);
                File.WriteAllBytes(Path.Combine(directoryPath, request.FileName), request.Content);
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
                if (request.FileName.StartsWith("$"))
                {
                    filePath = request.FileName.Substring(1);
                    if (filePath.StartsWith("\\")) filePath = filePath.Substring(1);
                    filePath = Path.Combine(GlobalServerProperty.Instance().ServerBasePath, filePath);
                }
                else filePath = request.FileName;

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
    }
}

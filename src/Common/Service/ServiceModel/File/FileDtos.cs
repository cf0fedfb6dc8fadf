/*
 * Messages for uploading a file as a byte array into a directory and for downloading one by name.
 * Neither response has a payload constructor, so GetFileResponse's FileName and Content are
 * assigned after construction.
 */
using System;
using ServiceStack;

namespace Common.Service.ServiceModel.File
{
    /// <summary>
    /// A path that starts with $ is under the server's base folder.
    /// </summary>
    public class SendFileRequest : IReturn<SendFileResponse>
    {
        public string DirectoryPath { get; set; }
        public string FileName { get; set; }
        public byte[] Content { get; set; }
    }

    public class SendFileResponse : ResponseBase
    {
        public SendFileResponse() { }
        public SendFileResponse(Exception ex) : base(ex) { }
    }

    public class GetFileRequest : IReturn<GetFileResponse>
    {
        /// <summary>
        /// Takes only a file name, with no directory, unlike SendFileRequest.
        /// </summary>
        public string FileName { get; set; }
    }

    public class GetFileResponse : ResponseBase
    {
        public string FileName { get; set; }
        public byte[] Content { get; set; }
        public GetFileResponse() { }
        public GetFileResponse(Exception ex) : base(ex) { }
    }
}

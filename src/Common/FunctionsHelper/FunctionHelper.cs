using System;
using System.IO;
using System.IO.Pipes;
using System.Text.Json;
using Common.Helper;
using Common.Model;

namespace Common.FunctionsHelper
{
    public static class FunctionHelper
    {
        /// <summary>
        /// The named pipe to the server worker, another program of the server: each message is
        /// one line of JSON.
        /// </summary>
        public class Pipe
        {
            public const string Name = "ServerWorker";
            private static readonly Pipe _instance = new Pipe();

            public static Pipe Instance() => _instance;

            /// <summary>
            /// Hands the message to the worker; false (and a log line) when no worker is listening.
            /// </summary>
            public bool Send(MsgModels message)
            {
                try
                {
                    using var pipe = new NamedPipeClientStream(".", Name, PipeDirection.Out);
                    pipe.Connect(1000);
                    using var writer = new StreamWriter(pipe);
                    writer.WriteLine(JsonSerializer.Serialize(message));
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return false;
                }
            }
        }
    }
}

/*
 * Login reply and pipe message types: TokenModel gathers license, user, versions, plugin path and
 * server type for a client, and MsgModels wraps one typed message together with its sender.
 */
using Common.Enum;

namespace Common.Model
{
    /// <summary>
    /// What a client receives when it logs in.
    /// </summary>
    public class TokenModel
    {
        public LicenseModel License { get; set; }
        public string ClientVersion { get; set; }
        public UserModel User { get; set; }
        public bool IsLocal { get; set; }
        public string PluginPath { get; set; }
        public string ServerVersion { get; set; }
        public ServerType ServerType { get; set; }

        public TokenModel() { }

        /// <summary>
        /// Sets each property from the argument of the same name; the empty constructor leaves all
        /// of them at their defaults.
        /// </summary>
        public TokenModel(LicenseModel license, string clientVersion, UserModel user, bool isLocal, string pluginPath, string serverVersion, ServerType serverType)
        {
            License = license;
            ClientVersion = clientVersion;
            User = user;
            IsLocal = isLocal;
            PluginPath = pluginPath;
            ServerVersion = serverVersion;
            ServerType = serverType;
        }
    }

    /// <summary>
    /// A message handed to another program of the server through the pipe.
    /// </summary>
    public class MsgModels
    {
        public string Sender { get; set; }
        public MsgType MsgType { get; set; }
        public MsgSubType MsgSubType { get; set; }
        public object Content { get; set; }

        /// <summary>
        /// This is the only constructor of MsgModels, so every message is built with all four
        /// values. Content is typed as object, so its runtime type is whatever the sender passed.
        /// </summary>
        public MsgModels(string sender, MsgType msgType, MsgSubType msgSubType, object content)
        {
            Sender = sender;
            MsgType = msgType;
            MsgSubType = msgSubType;
            Content = content;
        }
    }
}

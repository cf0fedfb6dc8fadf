/*
 * Request and response contracts for signing in and for the periodic heartbeat, sent through
 * ServiceStack. IReturn<T> on each request tells a typed client which response type to
 * deserialize. A failed login carries the exception text and a chosen error code, while a failed
 * heartbeat always reports error code 0.
 */
using System;
using Common.Enum;
using Common.Model;
using Common.Service.ServiceModel.Login.Response;
using ServiceStack;

namespace Common.Service.ServiceModel.Login.Request
{
    public class LoginRequest : IReturn<LoginResponse>
    {
        /// <summary>
        /// Base64 of the user name; the password too.
        /// </summary>
        public string Username { get; set; }
        public string Password { get; set; }
        public string SubscriptionId { get; set; }
        public string IpAddrss { get; set; }
        public string ClientVersion { get; set; }
        public ClientType ClientType { get; set; }
    }

    public class HeartbeatRequest : IReturn<HeartbeatResponse>
    {
        public string Username { get; set; }
        public string SubscriptionId { get; set; }
        public bool Reset { get; set; }
    }
}

namespace Common.Service.ServiceModel.Login.Response
{
    public class LoginResponse : ResponseBase
    {
        public TokenModel TokenModel { get; set; }
        public LoginResponse() { }
        /// <summary>
        /// Hands the code to ResponseBase, which sets Result false and Error to the innermost
        /// exception's message.
        /// </summary>
        public LoginResponse(Exception ex, int errorCode) : base(ex, errorCode) { }
        /// <summary>
        /// Success path: the implicit base() call leaves Result true, Error null and ErrorCode 0.
        /// </summary>
        public LoginResponse(TokenModel tokenModel) { TokenModel = tokenModel; }
    }

    public class HeartbeatResponse : ResponseBase
    {
        public string SymmetricKey { get; set; }
        public string CryptCallback { get; set; }
        public HeartbeatResponse() { }
        /// <summary>
        /// Uses the default error code of 0 from ResponseBase.
        /// </summary>
        public HeartbeatResponse(Exception ex) : base(ex) { }

        /// <summary>
        /// The base parameterless constructor runs first, so this success response keeps Result
        /// true.
        /// </summary>
        public HeartbeatResponse(string symmetricKey, string cryptCallback)
        {
            SymmetricKey = symmetricKey;
            CryptCallback = cryptCallback;
        }
    }
}

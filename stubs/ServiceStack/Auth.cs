// Stand-in for the ServiceStack framework (only the members this project uses).
using System;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using ServiceStack.Auth;
using ServiceStack.Web;

namespace ServiceStack.Auth
{
    public interface IAuthSession
    {
        string Id { get; set; }
        string UserAuthName { get; set; }
        string UserName { get; set; }
        string DisplayName { get; set; }
        bool IsAuthenticated { get; set; }
    }

    public class AuthUserSession : IAuthSession
    {
        public string Id { get; set; }
        public string UserAuthName { get; set; }
        public string UserName { get; set; }
        public string DisplayName { get; set; }
        public bool IsAuthenticated { get; set; }
    }

    public interface IAuthProvider { }

    public abstract class CredentialsAuthProvider : IAuthProvider
    {
        /// <summary>
        /// Always false in this stub, so a subclass must override it. In ServiceStack the base
        /// checks the credentials against the registered user auth repository.
        /// </summary>
        public virtual Task<bool> TryAuthenticateAsync(IServiceBase authService, string userName, string password, CancellationToken token = default)
        {
            return Task.FromResult(false);
        }

        public virtual async Task<object> AuthenticateAsync(IServiceBase authService, IAuthSession session, Authenticate request, CancellationToken token = default)
        {
            if (!await TryAuthenticateAsync(authService, request.UserName, request.Password, token))
                throw new UnauthorizedAccessException("Invalid UserName or Password");
            session.IsAuthenticated = true;
            session.UserAuthName = request.UserName;
            return new AuthenticateResponse { SessionId = session.Id, UserName = request.UserName };
        }
    }
}

namespace ServiceStack
{
    public class Authenticate : IReturn<AuthenticateResponse>
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public class AuthenticateResponse
    {
        public string SessionId { get; set; }
        public string UserName { get; set; }
        public string DisplayName { get; set; }
    }

    public interface IPlugin { }

    public class AuthFeature : IPlugin
    {
        public Func<IAuthSession> SessionFactory { get; }
        public IAuthProvider[] AuthProviders { get; }

        /// <summary>
        /// htmlRedirect is ignored here; in ServiceStack it is where unauthenticated HTML requests
        /// are redirected.
        /// </summary>
        public AuthFeature(Func<IAuthSession> sessionFactory, IAuthProvider[] authProviders, string htmlRedirect = null)
        {
            SessionFactory = sessionFactory;
            AuthProviders = authProviders ?? Array.Empty<IAuthProvider>();
        }
    }

    public interface IServerEvents { }

    /// <summary>
    /// Only holds settings: the stub host serves no event stream, whereas ServiceStack registers
    /// the /event-stream and /event-heartbeat routes.
    /// </summary>
    public class ServerEventsFeature : IPlugin
    {
        public TimeSpan HeartbeatInterval { get; set; }
        public TimeSpan IdleTimeout { get; set; }
        public Action<object> OnSubscribe { get; set; }
        public Action<object> OnUnsubscribe { get; set; }
        public Action<object, Exception> OnError { get; set; }
        public bool NotifyChannelOfSubscriptions { get; set; }
        public bool LimitToAuthenticatedUsers { get; set; }
    }

    public class EncryptedMessagesFeature : IPlugin
    {
        public string PrivateKeyXml { get; set; }
    }

    public enum RsaKeyLengths
    {
        Bit2048 = 2048
    }

    public class RsaKeyPair
    {
        public string PrivateKey { get; set; }
    }

    public static class RsaUtils
    {
        public static RsaKeyPair CreatePublicAndPrivateKeyPair(RsaKeyLengths length = RsaKeyLengths.Bit2048)
        {
            using (var rsa = RSA.Create((int)length))
                return new RsaKeyPair { PrivateKey = rsa.ToXmlString(true) };
        }
    }

    /// <summary>The service handed to the auth provider: the request and the session being authenticated.</summary>
    internal sealed class AuthServiceBase : IServiceBase
    {
        public AuthServiceBase(IRequest request, IAuthSession session)
        {
            Request = request;
            Session = session;
        }

        public IRequest Request { get; }
        public IAuthSession Session { get; }
    }
}

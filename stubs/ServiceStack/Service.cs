// Stand-in for the ServiceStack framework (only the members this project uses).
using System;
using ServiceStack.Auth;
using ServiceStack.Web;

namespace ServiceStack
{
    public interface IReturn<T> { }

    public interface IServiceBase
    {
        IRequest Request { get; }
    }

    public abstract class Service : IServiceBase
    {
        public IRequest Request { get; set; }

        public virtual IAuthSession GetSession(bool reload = false)
        {
            return (Request as HostRequest)?.GetSession() ?? new AuthUserSession();
        }
    }

    public static class ServiceExtensions
    {
        /// <summary>In an authentication the session being authenticated, otherwise the request's session.</summary>
        public static IAuthSession GetSession(this IServiceBase service, bool reload = false)
        {
            if (service is AuthServiceBase auth)
                return auth.Session;
            if (service is Service s)
                return s.GetSession(reload);
            return (service?.Request as HostRequest)?.GetSession() ?? new AuthUserSession();
        }
    }

    /// <summary>A raw body: the host writes the bytes as they are, with this content type.</summary>
    public class HttpResult
    {
        public byte[] Bytes { get; }
        public string ContentType { get; }

        public HttpResult(byte[] bytes, string contentType)
        {
            Bytes = bytes ?? Array.Empty<byte>();
            ContentType = contentType;
        }
    }

    /// <summary>The host gzips the body when the client accepts gzip.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class CompressResponseAttribute : Attribute { }
}

namespace Funq
{
    public class Container { }
}

// Stand-in for the ServiceStack framework (only the members this project uses).
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using ServiceStack.Auth;

namespace ServiceStack.Web
{
    public interface IRequest
    {
        Dictionary<string, object> Items { get; }
        string GetHeader(string name);
    }

    public interface IResponse
    {
        int StatusCode { get; set; }
        string StatusDescription { get; set; }
        bool IsClosed { get; }
        void Close();
    }
}

namespace ServiceStack
{
    using ServiceStack.Web;

    internal sealed class HostRequest : IRequest
    {
        private readonly HttpListenerRequest _request;
        private readonly ConcurrentDictionary<string, IAuthSession> _sessions;

        public HostRequest(HttpListenerRequest request, string sessionId, ConcurrentDictionary<string, IAuthSession> sessions)
        {
            _request = request;
            _sessions = sessions;
            SessionId = sessionId;
        }

        public string SessionId { get; }
        public Dictionary<string, object> Items { get; } = new Dictionary<string, object>();

        public string GetHeader(string name) => _request.Headers[name];

        public IAuthSession GetSession()
        {
            return _sessions.TryGetValue(SessionId, out var session) ? session : new AuthUserSession { Id = SessionId };
        }
    }

    internal sealed class HostResponse : IResponse
    {
        public int StatusCode { get; set; } = 200;
        public string StatusDescription { get; set; }
        public bool IsClosed { get; private set; }

        /// <summary>
        /// Close here only sets IsClosed, which HostResponse starts as false; in ServiceStack,
        /// closing a response also ends the output sent to the client.
        /// </summary>
        public void Close() => IsClosed = true;
    }
}

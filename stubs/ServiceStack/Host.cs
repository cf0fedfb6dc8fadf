// Stand-in for the ServiceStack framework (only the members this project uses).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Funq;
using ServiceStack.Auth;
using ServiceStack.Web;

namespace ServiceStack
{
    /// <summary>Serves /json/reply/{RequestTypeName} and /auth over HttpListener.</summary>
    public abstract class AppSelfHostBase
    {
        private const string JsonContentType = "application/json; charset=utf-8";

        private static readonly JsonSerializerOptions ReadOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
            Converters = { new JsonStringEnumConverter() }
        };

        /// <summary>
        /// Null properties are written as null and dates in ISO 8601. ServiceStack's own serializer
        /// leaves out null properties by default and writes dates as /Date(...)/.
        /// </summary>
        private static readonly JsonSerializerOptions WriteOptions = new JsonSerializerOptions
        {
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            ReferenceHandler = ReferenceHandler.IgnoreCycles,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        private sealed class Operation
        {
            public Type RequestType;
            public Type ServiceType;
            public MethodInfo Method;
        }

        private readonly Assembly[] _assemblies;
        private readonly Dictionary<string, Operation> _operations = new Dictionary<string, Operation>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, IAuthSession> _sessions = new ConcurrentDictionary<string, IAuthSession>();
        private HttpListener _listener;
        private string _basePath = "/";
        private bool _initialized;

        protected AppSelfHostBase(string serviceName, params Assembly[] assembliesWithServices)
        {
            _assemblies = assembliesWithServices ?? Array.Empty<Assembly>();
        }

        public List<IPlugin> Plugins { get; } = new List<IPlugin>();
        public List<Action<IRequest, IResponse, object>> GlobalRequestFilters { get; } = new List<Action<IRequest, IResponse, object>>();

        public abstract void Configure(Container container);

        public AppSelfHostBase Init()
        {
            _initialized = true;
            // The container is new and nothing keeps it, and services are later made through their
            // parameterless constructor with nothing injected. ServiceStack instead resolves
            // services from the app's container with its registrations.
            Configure(new Container());
            foreach (var type in _assemblies.SelectMany(loadableTypes))
            {
                if (type.IsAbstract || type.IsGenericTypeDefinition || !typeof(Service).IsAssignableFrom(type))
                    continue;
                foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    var parameters = method.GetParameters();
                    // Only public instance methods named Any with one parameter become operations,
                    // keyed by the request type's short name. ServiceStack also maps Get, Post,
                    // Put, Delete and the other verb methods.
                    if (method.Name != "Any" || parameters.Length != 1)
                        continue;
                    var requestType = parameters[0].ParameterType;
                    _operations[requestType.Name] = new Operation { RequestType = requestType, ServiceType = type, Method = method };
                }
            }
            return this;
        }

        public AppSelfHostBase Start(string urlBase)
        {
            if (!_initialized)
                Init();
            var listener = new HttpListener();
            listener.Prefixes.Add(urlBase);
            listener.Start();
            _listener = listener;
            var path = new Uri(urlBase).AbsolutePath;
            _basePath = path.EndsWith("/") ? path : path + "/";
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch { break; }
                    _ = Task.Run(() => handleAsync(context));
                }
            });
            return this;
        }

        public void Stop()
        {
            var listener = _listener;
            _listener = null;
            if (listener == null)
                return;
            try { listener.Stop(); listener.Close(); }
            catch { }
        }

        private static IEnumerable<Type> loadableTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null); }
        }

        private async Task handleAsync(HttpListenerContext context)
        {
            try
            {
                var path = context.Request.Url.AbsolutePath;
                var pathInfo = path.StartsWith(_basePath, StringComparison.OrdinalIgnoreCase) ? "/" + path.Substring(_basePath.Length) : path;
                var sessionId = context.Request.Headers["X-ss-id"];
                if (string.IsNullOrEmpty(sessionId))
                    sessionId = context.Request.Cookies["ss-id"]?.Value;
                if (string.IsNullOrEmpty(sessionId))
                {
                    sessionId = Guid.NewGuid().ToString("N");
                    context.Response.AppendHeader("Set-Cookie", "ss-id=" + sessionId + "; path=/");
                }
                var request = new HostRequest(context.Request, sessionId, _sessions);
                var auth = Plugins.OfType<AuthFeature>().FirstOrDefault();

                if (pathInfo.StartsWith("/json/reply/", StringComparison.OrdinalIgnoreCase))
                    await replyAsync(context, request, pathInfo.Substring("/json/reply/".Length).Trim('/'));
                else if (auth != null && new[] { "/auth", "/auth/", "/auth/credentials" }.Contains(pathInfo.ToLowerInvariant()))
                    await authenticateAsync(context, request, auth);
                else
                    await writeErrorAsync(context, 404, "NotFound", "Handler for " + context.Request.HttpMethod + " " + pathInfo + " not found");
            }
            catch (Exception ex)
            {
                try { await writeErrorAsync(context, 500, ex.GetType().Name, ex.Message); }
                catch { }
            }
            finally
            {
                try { context.Response.Close(); }
                catch { }
            }
        }

        private async Task replyAsync(HttpListenerContext context, HostRequest request, string requestName)
        {
            if (!_operations.TryGetValue(requestName, out var op))
            {
                await writeErrorAsync(context, 404, "NotFound", "Unknown request type " + requestName);
                return;
            }

            object dto;
            try { dto = await readDtoAsync(context.Request, op.RequestType); }
            catch (Exception ex)
            {
                await writeErrorAsync(context, 400, ex.GetType().Name, ex.Message);
                return;
            }

            var response = new HostResponse();
            object result;
            try
            {
                var service = (Service)Activator.CreateInstance(op.ServiceType);
                service.Request = request;
                foreach (var filter in GlobalRequestFilters.ToArray())
                {
                    filter(request, response, dto);
                    if (response.IsClosed)
                        break;
                }
                if (response.IsClosed)
                {
                    await writeAsync(context, response.StatusCode, response.StatusDescription, null, null, false);
                    return;
                }
                result = op.Method.Invoke(service, BindingFlags.DoNotWrapExceptions, null, new[] { dto }, null);
                if (result == null)
                {
                    await writeAsync(context, 204, null, null, null, false);
                    return;
                }
                var httpResult = result as HttpResult;
                var body = httpResult != null ? httpResult.Bytes : JsonSerializer.SerializeToUtf8Bytes(result, result.GetType(), WriteOptions);
                // Only gzip is offered; ServiceStack also compresses with deflate when the client
                // accepts it.
                var compress = (op.Method.IsDefined(typeof(CompressResponseAttribute), true) || op.ServiceType.IsDefined(typeof(CompressResponseAttribute), true))
                    && (context.Request.Headers["Accept-Encoding"] ?? "").IndexOf("gzip", StringComparison.OrdinalIgnoreCase) >= 0;
                await writeAsync(context, response.StatusCode, response.StatusDescription, httpResult != null ? httpResult.ContentType : JsonContentType, body, compress);
            }
            catch (Exception ex)
            {
                // Every exception from a filter or service gives a 500 here, while ServiceStack
                // maps some exception types to other codes, such as ArgumentException to 400.
                await writeErrorAsync(context, 500, ex.GetType().Name, ex.Message);
            }
        }

        private async Task authenticateAsync(HttpListenerContext context, HostRequest request, AuthFeature feature)
        {
            var provider = feature.AuthProviders.OfType<CredentialsAuthProvider>().FirstOrDefault();
            if (provider == null)
            {
                await writeErrorAsync(context, 404, "NotFound", "No credentials auth provider");
                return;
            }
            Authenticate dto;
            try { dto = (Authenticate)await readDtoAsync(context.Request, typeof(Authenticate)); }
            catch (Exception ex)
            {
                await writeErrorAsync(context, 400, ex.GetType().Name, ex.Message);
                return;
            }

            var session = feature.SessionFactory?.Invoke() ?? new AuthUserSession();
            session.Id = request.SessionId;
            object result;
            try { result = await provider.AuthenticateAsync(new AuthServiceBase(request, session), session, dto); }
            catch (Exception ex)
            {
                await writeErrorAsync(context, 401, "Unauthorized", ex.Message);
                return;
            }
            if (result == null)
            {
                await writeAsync(context, 204, null, null, null, false);
                return;
            }
            _sessions[request.SessionId] = session;
            await writeAsync(context, 200, null, JsonContentType, JsonSerializer.SerializeToUtf8Bytes(result, result.GetType(), WriteOptions), false);
        }

        /// <summary>The JSON body (an empty body gives a new instance), then each query string key on the property of that name.</summary>
        private static async Task<object> readDtoAsync(HttpListenerRequest request, Type type)
        {
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = await reader.ReadToEndAsync();
            // A form-encoded body is not read as fields, unlike in ServiceStack. It is parsed as
            // JSON, throws, and the caller answers 400.
            var dto = string.IsNullOrWhiteSpace(body) ? null : JsonSerializer.Deserialize(body, type, ReadOptions);
            dto ??= Activator.CreateInstance(type, true);
            foreach (var key in request.QueryString.AllKeys)
            {
                var property = key == null ? null : type.GetProperty(key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property != null && property.CanWrite)
                    property.SetValue(dto, fromString(request.QueryString[key], property.PropertyType));
            }
            return dto;
        }

        /// <summary>Enums by number or name, bools also as 1/0, lists also comma-separated; the rest through JSON.</summary>
        private static object fromString(string value, Type type)
        {
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (t == typeof(string))
                return value;
            if (string.IsNullOrEmpty(value))
                return t == type && type.IsValueType ? Activator.CreateInstance(type) : null;
            if (t.IsEnum)
                return Enum.Parse(t, value, true);
            if (t == typeof(bool))
                return value == "1" || (value != "0" && bool.Parse(value));
            var text = value.TrimStart();
            if (!text.StartsWith("[") && !text.StartsWith("{"))
                value = t != typeof(object) && typeof(IEnumerable).IsAssignableFrom(t)
                    ? "[" + string.Join(",", value.Split(',').Select(part => JsonSerializer.Serialize(part.Trim()))) + "]"
                    : JsonSerializer.Serialize(value);
            return JsonSerializer.Deserialize(value, type, ReadOptions);
        }

        private static Task writeErrorAsync(HttpListenerContext context, int status, string errorCode, string message)
        {
            // The ResponseStatus carries only ErrorCode and Message, without the field Errors list
            // that ServiceStack includes.
            var body = JsonSerializer.SerializeToUtf8Bytes(new { ResponseStatus = new { ErrorCode = errorCode, Message = message } }, WriteOptions);
            return writeAsync(context, status, null, JsonContentType, body, false);
        }

        private static async Task writeAsync(HttpListenerContext context, int status, string description, string contentType, byte[] body, bool gzip)
        {
            var response = context.Response;
            response.StatusCode = status;
            if (!string.IsNullOrEmpty(description))
            {
                // the status line is ASCII: accents are dropped
                var ascii = new string(description.Normalize(NormalizationForm.FormD).Where(c => c >= ' ' && c < 127).ToArray());
                try { response.StatusDescription = ascii; }
                catch { }
            }
            if (body == null || body.Length == 0)
            {
                if (status != 204)
                    response.ContentLength64 = 0;
                return;
            }
            if (gzip)
            {
                using (var output = new MemoryStream())
                {
                    using (var zip = new GZipStream(output, CompressionLevel.Fastest, true))
                        zip.Write(body, 0, body.Length);
                    body = output.ToArray();
                }
                response.AddHeader("Content-Encoding", "gzip");
            }
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            await response.OutputStream.WriteAsync(body, 0, body.Length);
        }
    }
}

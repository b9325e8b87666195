// Stand-in for the ASP.NET SignalR 2 server (Microsoft.AspNet.SignalR.Core, hosted by Microsoft.Owin.Host.HttpListener):
// an HttpListener speaking the protocol the SignalR 2 client uses at /signalr: negotiate, connect / reconnect /
// poll over serverSentEvents and longPolling (no WebSockets: TryWebSockets=false), start, send, ping, abort.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Hubs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.AspNet.SignalR
{
    internal class ServerConnection
    {
        public string Id;
        public HashSet<string> Hubs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public IRequest Request;
        public long MessageId;
        public int Transports, Generation;
        public DateTime LastSeen = DateTime.UtcNow;
        public bool Ended;
        private readonly List<JToken> _pending = new List<JToken>();

        public void Add(JToken message)
        {
            lock (this) { _pending.Add(message); Monitor.PulseAll(this); }
        }

        /// <summary>A new request of the transport ends the former one (a poll or stream of a client that went away)</summary>
        public int NewTransport()
        {
            lock (this) { Monitor.PulseAll(this); return ++Generation; }
        }

        /// <summary>Waits for messages, returns the message frame ({"C","M"}), or null when none came in time</summary>
        public JObject Take(int milliseconds, int generation)
        {
            lock (this)
            {
                if (_pending.Count == 0 && !Ended && Generation == generation)
                    Monitor.Wait(this, milliseconds);
                if (_pending.Count == 0 || Generation != generation)
                    return null;
                var frame = new JObject { ["C"] = (++MessageId).ToString(), ["M"] = new JArray(_pending) };
                _pending.Clear();
                return frame;
            }
        }

        public void End()
        {
            lock (this) { Ended = true; Monitor.PulseAll(this); }
        }
    }

    internal class SignalRServer : IDisposable
    {
        private const int KeepAlive = 10, KeepAliveTimeout = 20, DisconnectTimeout = 30, ConnectionTimeout = 110;
        private readonly HttpListener _listener = new HttpListener();
        private readonly bool _signalR, _cors;
        private readonly Lazy<Dictionary<string, HubDescriptor>> _hubs;
        private readonly ConcurrentDictionary<string, ServerConnection> _connections = new ConcurrentDictionary<string, ServerConnection>();
        private readonly Timer _sweeper;
        private volatile bool _stopped;

        public SignalRServer(IEnumerable<string> urls, bool signalR, bool cors, Assembly startup = null)
        {
            _hubs = new Lazy<Dictionary<string, HubDescriptor>>(() => FindHubs(startup));
            _signalR = signalR;
            _cors = cors;
            foreach (var url in urls)
                _listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
            _sweeper = new Timer(_ => Sweep(), null, 1000, 1000);
        }

        public void Dispose()
        {
            _stopped = true;
            _sweeper.Dispose();
            _listener.Close();
            foreach (var c in _connections.Values)
                c.End();
        }

        private void Listen()
        {
            while (!_stopped)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                new Thread(() => Process(context)) { IsBackground = true }.Start();
            }
        }

        // Hubs: every concrete Hub of the loaded assemblies that use this one, by HubName or class name
        // (two hubs of one name, as when a test process loads two services: the Startup's assembly's wins)
        private static Dictionary<string, HubDescriptor> FindHubs(Assembly startup)
        {
            var me = typeof(Hub).Assembly;
            var hubs = new Dictionary<string, HubDescriptor>(StringComparer.OrdinalIgnoreCase);
            // SignalR itself refuses two hubs of one name with an InvalidOperationException. Here
            // the later one replaces the earlier in the dictionary, and ordering by a == startup
            // puts the startup assembly last, since false sorts before true.
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && (a == me || a.GetReferencedAssemblies().Any(n => n.Name == me.GetName().Name))).OrderBy(a => a == startup))
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types.Where(t => t != null && !t.IsAbstract && typeof(Hub).IsAssignableFrom(t)))
                {
                    var name = t.GetCustomAttribute<HubNameAttribute>()?.HubName ?? t.Name;
                    hubs[name] = new HubDescriptor { Name = name, HubType = t };
                }
            }
            return hubs;
        }

        private HubDescriptor Descriptor(string name) =>
            _hubs.Value.TryGetValue(name ?? "", out var d) ? d : throw new InvalidOperationException(string.Format("'{0}' Hub could not be resolved.", name));

        private static IEnumerable<AuthorizeAttribute> Authorizations(HubDescriptor d) => d.HubType.GetCustomAttributes<AuthorizeAttribute>(true);

        private static JsonSerializer Serializer => GlobalHost.DependencyResolver.GetService(typeof(JsonSerializer)) as JsonSerializer ?? new JsonSerializer();

        private static JToken ToJson(object value) => value == null ? JValue.CreateNull() : JToken.FromObject(value, Serializer);

        private class Request : IRequest
        {
            public Uri Url { get; set; }
            public INameValueCollection Headers { get; set; }
            public IDictionary<string, object> Environment { get; set; }
        }

        private void Process(HttpListenerContext context)
        {
            var req = context.Request;
            var resp = context.Response;
            try
            {
                if (_cors && req.Headers["Origin"] != null)
                {
                    resp.AddHeader("Access-Control-Allow-Origin", req.Headers["Origin"]);
                    resp.AddHeader("Access-Control-Allow-Credentials", "true");
                    if (req.HttpMethod == "OPTIONS")
                    {
                        resp.AddHeader("Access-Control-Allow-Methods", req.Headers["Access-Control-Request-Method"] ?? "GET, POST");
                        resp.AddHeader("Access-Control-Allow-Headers", req.Headers["Access-Control-Request-Headers"] ?? "");
                        resp.StatusCode = 204;
                        return;
                    }
                }
                string path = req.Url.AbsolutePath.TrimEnd('/');
                if (!_signalR || !path.StartsWith("/signalr/", StringComparison.OrdinalIgnoreCase))
                {
                    resp.StatusCode = 404;
                    return;
                }
                string action = path.Substring(path.LastIndexOf('/') + 1).ToLowerInvariant();
                var request = new Request
                {
                    Url = req.Url,
                    Headers = new NameValues(req.Headers),
                    Environment = new Dictionary<string, object> { ["server.RemoteIpAddress"] = req.RemoteEndPoint?.Address.ToString() }
                };

                // Every request is authorized for each hub named in connectionData
                string data = req.QueryString["connectionData"];
                var hubs = string.IsNullOrEmpty(data) ? new List<HubDescriptor>() : JArray.Parse(data).Select(h => Descriptor((string)h["Name"] ?? (string)h["name"])).ToList();
                if (hubs.Any(h => Authorizations(h).Any(a => !a.AuthorizeHubConnection(h, request))))
                {
                    resp.StatusCode = 401;
                    return;
                }

                if (action == "negotiate")
                {
                    string id = Guid.NewGuid().ToString();
                    // SignalR's ConnectionToken is a protected value that carries the connection
                    // id, not the id itself. Here both are the same GUID, so connect and reconnect
                    // accept any token and create a connection for one not seen before.
                    Json(resp, new JObject
                    {
                        ["Url"] = "/signalr", ["ConnectionToken"] = id, ["ConnectionId"] = id,
                        ["KeepAliveTimeout"] = (double)KeepAliveTimeout, ["DisconnectTimeout"] = (double)DisconnectTimeout,
                        ["ConnectionTimeout"] = (double)ConnectionTimeout, ["TryWebSockets"] = false,
                        ["ProtocolVersion"] = req.QueryString["clientProtocol"] ?? "1.2", ["TransportConnectTimeout"] = 5.0, ["LongPollDelay"] = 0.0
                    });
                    return;
                }
                if (action == "ping")
                {
                    Json(resp, new JObject { ["Response"] = "pong" });
                    return;
                }

                // SignalR also serves a generated JavaScript proxy at /signalr/hubs. Here that
                // path has no connection token, so it gets the 400 below.
                string token = req.QueryString["connectionToken"];
                string transport = req.QueryString["transport"];
                if (string.IsNullOrEmpty(token) || (transport != "serverSentEvents" && transport != "longPolling"))
                {
                    Fail(resp, 400, "Protocol error: missing connection token or unknown transport.");
                    return;
                }
                ServerConnection c;
                if (action == "connect" || action == "reconnect")
                {
                    c = _connections.GetOrAdd(token, id => new ServerConnection { Id = id });
                    c.Request = request;
                    foreach (var h in hubs)
                    {
                        c.Hubs.Add(h.Name);
                        if (action == "connect")
                            NewHub(h, request, c.Id).OnConnected().GetAwaiter().GetResult();
                        else
                            NewHub(h, request, c.Id).OnReconnected().GetAwaiter().GetResult();
                    }
                    if (transport == "serverSentEvents")
                        Stream(c, resp, action == "connect");
                    else if (action == "connect")
                        Json(resp, new JObject { ["C"] = c.MessageId.ToString(), ["S"] = 1, ["M"] = new JArray() });
                    else
                        Poll(c, resp, 0);
                    return;
                }
                if (!_connections.TryGetValue(token, out c))
                {
                    if (action == "abort")
                        return;
                    Fail(resp, 400, "Protocol error: unknown connection.");
                    return;
                }
                switch (action)
                {
                    case "start":
                        Json(resp, new JObject { ["Response"] = "started" });
                        break;
                    case "poll":
                        Poll(c, resp, ConnectionTimeout * 1000);
                        break;
                    case "send":
                        string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
                        string form = body.Split('&').FirstOrDefault(p => p.StartsWith("data="));
                        Json(resp, Invoke(JObject.Parse(WebUtility.UrlDecode(form.Substring(5))), request, c.Id));
                        break;
                    case "abort":
                        Disconnect(c, request, true);
                        break;
                    default:
                        resp.StatusCode = 404;
                        break;
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("SignalR: " + e);
                try { Fail(resp, 500, e.Message); } catch (Exception) { }
            }
            finally
            {
                try { resp.Close(); } catch (Exception) { }
            }
        }

        private Hub NewHub(HubDescriptor d, IRequest request, string connectionId)
        {
            var hub = (Hub)Activator.CreateInstance(d.HubType);
            hub.Context = new HubCallerContext(request, connectionId);
            hub.Clients = new HubConnectionContext(this, d.Name, connectionId);
            return hub;
        }

        // {"H","M","A","I"} -> the hub's public method of that name (any case) and argument count; {"I","R"} or {"I","E"}
        private JObject Invoke(JObject call, IRequest request, string connectionId)
        {
            var answer = new JObject { ["I"] = call["I"] };
            var d = Descriptor((string)call["H"]);
            string name = (string)call["M"];
            var args = call["A"] as JArray ?? new JArray();
            var methods = d.HubType.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => !m.IsSpecialName && !m.GetBaseDefinition().DeclaringType.IsAssignableFrom(typeof(Hub))
                    && string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == args.Count).ToList();
            if (methods.Count != 1)
            {
                answer["E"] = string.Format("'{0}' method could not be resolved.", name);
                return answer;
            }
            var method = methods[0];
            var hub = NewHub(d, request, connectionId);
            // Only the attributes on the hub class are asked here, each with an empty context and
            // appliesToMethod false. SignalR also asks the Authorize attributes on the method
            // itself and passes true for those. Because the base AuthorizeAttribute in this stub
            // always refuses, a hub carrying it, or a subclass that does not override this method,
            // has every call rejected.
            if (Authorizations(d).Any(a => !a.AuthorizeHubMethodInvocation(new InvokerContext(), false)))
            {
                answer["E"] = string.Format("Caller is not authorized to invoke the {0} method on {1}.", method.Name, d.Name);
                return answer;
            }
            try
            {
                var values = method.GetParameters().Select((p, i) => args[i].ToObject(p.ParameterType, Serializer)).ToArray();
                object result = method.Invoke(hub, values);
                if (result is Task task)
                {
                    task.GetAwaiter().GetResult();
                    result = method.ReturnType.IsGenericType ? method.ReturnType.GetProperty("Result").GetValue(task) : null;
                }
                if (method.ReturnType != typeof(void) && method.ReturnType != typeof(Task))
                    answer["R"] = ToJson(result);
            }
            catch (Exception e)
            {
                Trace.TraceError("SignalR: " + e);
                answer["E"] = string.Format("There was an error invoking Hub method '{0}.{1}'.", d.Name, name);
            }
            return answer;
        }

        private class InvokerContext : IHubIncomingInvokerContext { }

        /// <summary>Server-to-client call {"H","M","A"} queued for the matching connections</summary>
        internal void Post(Func<ServerConnection, bool> to, string hub, string method, object[] args)
        {
            var message = new JObject { ["H"] = hub, ["M"] = method, ["A"] = new JArray(args.Select(ToJson)) };
            foreach (var c in _connections.Values.Where(to))
                c.Add(message);
        }

        private void Stream(ServerConnection c, HttpListenerResponse resp, bool initialize)
        {
            resp.ContentType = "text/event-stream";
            resp.SendChunked = true;
            Interlocked.Increment(ref c.Transports);
            int generation = c.NewTransport();
            try
            {
                Write(resp, "data: initialized\n\n");
                if (initialize)
                    Write(resp, "data: " + new JObject { ["C"] = c.MessageId.ToString(), ["S"] = 1, ["M"] = new JArray() }.ToString(Formatting.None) + "\n\n");
                while (!_stopped && !c.Ended && c.Generation == generation)
                {
                    var frame = c.Take(KeepAlive * 1000, generation);
                    Write(resp, "data: " + (frame?.ToString(Formatting.None) ?? "{}") + "\n\n");
                }
            }
            catch (Exception) { }
            finally
            {
                c.LastSeen = DateTime.UtcNow;
                Interlocked.Decrement(ref c.Transports);
            }
        }

        private void Poll(ServerConnection c, HttpListenerResponse resp, int milliseconds)
        {
            Interlocked.Increment(ref c.Transports);
            try
            {
                Json(resp, c.Take(milliseconds, c.NewTransport()) ?? new JObject { ["C"] = c.MessageId.ToString(), ["M"] = new JArray() });
            }
            finally
            {
                c.LastSeen = DateTime.UtcNow;
                Interlocked.Decrement(ref c.Transports);
            }
        }

        // A connection without transport for DisconnectTimeout is gone: OnDisconnected(false)
        private void Sweep()
        {
            foreach (var c in _connections.Values.Where(c => c.Transports == 0 && (DateTime.UtcNow - c.LastSeen).TotalSeconds > DisconnectTimeout))
            {
                try { Disconnect(c, c.Request, false); }
                catch (Exception e) { Trace.TraceError("SignalR: " + e); }
            }
        }

        private void Disconnect(ServerConnection c, IRequest request, bool stopCalled)
        {
            if (!_connections.TryRemove(c.Id, out _))
                return;
            c.End();
            foreach (var h in c.Hubs)
                NewHub(Descriptor(h), request, c.Id).OnDisconnected(stopCalled).GetAwaiter().GetResult();
        }

        private static void Write(HttpListenerResponse resp, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            resp.OutputStream.Write(bytes, 0, bytes.Length);
            resp.OutputStream.Flush();
        }

        private static void Json(HttpListenerResponse resp, JObject value)
        {
            resp.ContentType = "application/json; charset=UTF-8";
            var bytes = Encoding.UTF8.GetBytes(value.ToString(Formatting.None));
            resp.ContentLength64 = bytes.Length;
            resp.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static void Fail(HttpListenerResponse resp, int status, string message)
        {
            resp.StatusCode = status;
            var bytes = Encoding.UTF8.GetBytes(message);
            resp.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}

// Stand-in for the hub API of the ASP.NET SignalR 2 server (Microsoft.AspNet.SignalR.Core: Hub, GlobalHost,
// AuthorizeAttribute, IRequest, Microsoft.AspNet.SignalR.Hubs): only the members PowerWeight's hubs use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Hubs;

namespace Microsoft.AspNet.SignalR
{
    /// <summary>A hub: a new instance serves each call (connection events and client invocations)</summary>
    public abstract class Hub
    {
        public HubConnectionContext Clients { get; set; }
        public HubCallerContext Context { get; set; }

        public virtual Task OnConnected() => Task.FromResult(0);
        public virtual Task OnDisconnected(bool stopCalled) => Task.FromResult(0);
        public virtual Task OnReconnected() => Task.FromResult(0);
    }

    public static class GlobalHost
    {
        public static DefaultDependencyResolver DependencyResolver { get; } = new DefaultDependencyResolver();
    }

    /// <summary>
    /// Unlike SignalR's resolver, which registers its default services when it is created, this one
    /// starts empty, so GetService gives null for any type not registered through Register.
    /// </summary>
    public class DefaultDependencyResolver
    {
        private readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();

        public void Register(Type serviceType, Func<object> activator)
        {
            lock (_factories)
                _factories[serviceType] = activator;
        }

        internal object GetService(Type serviceType)
        {
            lock (_factories)
                return _factories.TryGetValue(serviceType, out var f) ? f() : null;
        }
    }

    /// <summary>Checked on the hub class: AuthorizeHubConnection on every request, AuthorizeHubMethodInvocation on every call</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class AuthorizeAttribute : Attribute
    {
        // No caller is ever authenticated by this host: the base refuses, as SignalR's does for anonymous callers.
        public virtual bool AuthorizeHubConnection(HubDescriptor hubDescriptor, IRequest request) => false;

        public virtual bool AuthorizeHubMethodInvocation(IHubIncomingInvokerContext hubIncomingInvokerContext, bool appliesToMethod) => false;
    }

    public interface INameValueCollection : IEnumerable<KeyValuePair<string, string>>
    {
        string this[string key] { get; }
    }

    public interface IRequest
    {
        Uri Url { get; }
        INameValueCollection Headers { get; }
        /// <summary>OWIN environment ("server.RemoteIpAddress")</summary>
        IDictionary<string, object> Environment { get; }
    }

    internal class NameValues : INameValueCollection
    {
        private readonly NameValueCollection _values;
        public NameValues(NameValueCollection values) { _values = values; }
        public string this[string key] => _values[key];
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() =>
            _values.AllKeys.Select(k => new KeyValuePair<string, string>(k, _values[k])).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Microsoft.AspNet.SignalR.Hubs
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class HubNameAttribute : Attribute
    {
        public HubNameAttribute(string hubName) { HubName = hubName; }
        public string HubName { get; }
    }

    public class HubDescriptor
    {
        public string Name { get; set; }
        public Type HubType { get; set; }
    }

    public interface IHubIncomingInvokerContext { }

    public class HubCallerContext
    {
        public HubCallerContext(IRequest request, string connectionId)
        {
            Request = request;
            ConnectionId = connectionId;
        }

        public string ConnectionId { get; }
        public IRequest Request { get; }
        public INameValueCollection Headers => Request.Headers;
    }

    /// <summary>Clients of a hub: any method called on them is a call on the clients' hub proxies</summary>
    public class HubConnectionContext
    {
        private readonly SignalRServer _server;
        private readonly string _hub;
        private readonly string _caller;

        internal HubConnectionContext(SignalRServer server, string hub, string caller)
        {
            _server = server;
            _hub = hub;
            _caller = caller;
        }

        /// <summary>
        /// Only All, Others, Caller and Client exist here, whereas SignalR's connection context
        /// also offers members such as AllExcept, Group, Groups and Users.
        /// </summary>
        public dynamic All => new ClientProxy(_server, _hub, c => c.Hubs.Contains(_hub));
        public dynamic Others => new ClientProxy(_server, _hub, c => c.Hubs.Contains(_hub) && c.Id != _caller);
        public dynamic Caller => new ClientProxy(_server, _hub, c => c.Id == _caller);
        public dynamic Client(string connectionId) => new ClientProxy(_server, _hub, c => c.Id == connectionId);
    }

    internal class ClientProxy : DynamicObject
    {
        private readonly SignalRServer _server;
        private readonly string _hub;
        private readonly Func<ServerConnection, bool> _to;

        public ClientProxy(SignalRServer server, string hub, Func<ServerConnection, bool> to)
        {
            _server = server;
            _hub = hub;
            _to = to;
        }

        /// <summary>
        /// SignalR's proxy gives a task that follows the sending of the message; the task given
        /// here is already complete once the message is queued on the matching connections, so
        /// awaiting it never waits.
        /// </summary>
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            _server.Post(_to, _hub, binder.Name, args);
            result = Task.FromResult(0);
            return true;
        }
    }
}

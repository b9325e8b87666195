/*
 * Wraps an ASP.NET SignalR client hub connection: the constructor creates the connection and a
 * proxy for the named hub, copies optional headers and subscribes to every connection event.
 * Connected is the shared state: state-change, error and close events, Connect and Disconnect all
 * set it, and each set raises ConnectionChanged with the new value and the client. Callers
 * register server callbacks with SetOn, start with Connect, then call hub methods through the
 * Invoke variants.
 */
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvbeRel.SignalR
{
    public class PWBaseHubClient : EvbeRel.MVVM.Notify
    {
            internal delegate void ConnectionChangedEvent(bool connection, PWBaseHubClient baseHub);
            internal event ConnectionChangedEvent ConnectionChanged;
            /// <summary>
            /// Passes the current Connected value; with no subscriber nothing happens.
            /// </summary>
            public void RaiseConnectionChagend()
            {
                if(ConnectionChanged != null)
                    ConnectionChanged.Invoke(Connected, this);
            }
            protected IHubProxy _BaseHub;
            protected HubConnection Connection;

            private bool _Connected = false;
            public bool Connected
            {
                get { return _Connected; }
                // Every assignment raises ConnectionChanged, even when the value is unchanged, so
                // subscribers may see the same state twice, for example when a successful Connect
                // and the Connected state change both set true.
                set { 
                    _Connected = value;
                    RaiseConnectionChagend();
                }
            }

            public string urlConnection { get; private set; }
            public string hubProxyName { get; private set; }
            public Dictionary<string, string> headers { get; private set; }
            /// <summary>
            /// Holds the exception from the last failed Connect and is cleared by the next
            /// successful one.
            /// </summary>
            public AggregateException connectError { get; private set; } = null;

            public PWBaseHubClient(string url, string proxyName, Dictionary<string, string> headers)
            {
                urlConnection = url;

                hubProxyName = proxyName;

                this.headers = headers;

                Connection = new HubConnection(urlConnection);

                _BaseHub = Connection.CreateHubProxy(hubProxyName);

                // Circular references in objects sent through the proxy are skipped during JSON
                // serialization instead of raising an error.
                _BaseHub.JsonSerializer.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                
                if (headers != null)
                {
                    // Headers are added before the connection starts, so they accompany the
                    // requests that open it.
                    foreach (var header in headers)
                    {
                        ((ICollection<KeyValuePair<string, string>>)Connection.Headers).Add(header);
                    }
                }

                this.Connection.Closed += Connection_Closed;
                this.Connection.StateChanged += Connection_StateChanged;
                this.Connection.Error += Connection_Error;
                this.Connection.Received += Connection_Received;
                this.Connection.Reconnected += Connection_Reconnected;
                this.Connection.Reconnecting += Connection_Reconnecting;
                this.Connection.ConnectionSlow += Connection_ConnectionSlow;
            }

            private void Connection_ConnectionSlow()
            {
                Console.WriteLine("Connection_ConnectionSlow New State:" + Connection.State.ToString() + " " + Connection.ConnectionId);
            }

            private void Connection_Reconnecting()
            {
                Console.WriteLine("Connection_Reconnecting New State:" + Connection.State.ToString() + " " + Connection.ConnectionId);
            }

            private void Connection_Reconnected()
            {
                Console.WriteLine("Connection_Reconnected New State:" + Connection.State.ToString() + " " + Connection.ConnectionId);
            }

            private void Connection_Received(string obj)
            {
                Console.WriteLine("Connection_Received New State:" + Connection.State.ToString() + " " + Connection.ConnectionId);
            }

            private void Connection_Error(Exception obj)
            {
                this.Connected = false;
               Console.WriteLine("Connection_Error New State:" + Connection.State.ToString() + " " + Connection.ConnectionId);
            }

            private void Connection_StateChanged(StateChange obj)
            {
                // Reads Connection.State rather than the event argument; only Connected maps to
                // true, and Connecting, Reconnecting and Disconnected all report false.
                switch (Connection.State)
                {
                    case Microsoft.AspNet.SignalR.Client.ConnectionState.Connected:
                        this.Connected = true;
                        break;
                    case Microsoft.AspNet.SignalR.Client.ConnectionState.Disconnected:
                    case Microsoft.AspNet.SignalR.Client.ConnectionState.Connecting:
                    default:
                        this.Connected = false;
                        break;
                }
                Console.WriteLine("Connection_StateChanged New State:" + Connection.State.ToString() + " " + Connection.ConnectionId);
            }

            private void Connection_Closed()
            {
                this.Connected = false;
                Console.WriteLine("Connection_Closed New State:" + Connection.State.ToString() + " " + Connection.ConnectionId);
            }

            public void Connect()
            {
                // Returns at once, and the continuation runs after Start completes. A failure only
                // records connectError and logs it, leaving Connected untouched, while success
                // clears the error and sets Connected.
                Connection.Start().ContinueWith(task =>
                {
                    if (task.IsFaulted)
                    {
                        if (task.Exception != null) connectError = task.Exception;
                        Console.WriteLine(String.Format("Is in error: {0}; {1};", task.IsFaulted, task.Exception));
                    }
                    else
                    {
                        connectError = null;
                        this.Connected = true;
                    }
                });
            }

            public void Disconnect()
            {
                // Connected is set false here directly, in addition to whatever the Closed and
                // StateChanged handlers do.
                this.Connection.Stop();
                this.Connected = false;
            }

            /// <summary>
            /// Binds a handler to a hub method name; with the SignalR 2 client, handlers should be
            /// registered before Connect for the hub to be subscribed.
            /// </summary>
            public void SetOn<T>(string tag, Action<T> action)
            {
                this._BaseHub.On(tag, action);
            }

            /// <summary>
            /// Sends the call and returns without waiting; the task from the proxy is not kept, so
            /// results and errors are not seen here.
            /// </summary>
            public void Invoke(string tag, params object[] args)
            {
                      _BaseHub.Invoke(tag, args);
            }

            public void Invoke<T>(string tag, params object[] args)
            {
                      _BaseHub.Invoke<T>(tag, args);
            }

            /// <summary>
            /// Unlike the Invoke overloads, returns the proxy task so the caller can wait for or
            /// await the typed result.
            /// </summary>
            public Task<T> InvokeSync<T>(string tag, params object[] args){
                return _BaseHub.Invoke<T>(tag, args);
            }
    }
}

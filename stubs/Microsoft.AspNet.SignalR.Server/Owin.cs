// Stand-in for Owin (IAppBuilder), Microsoft.Owin.Cors (UseCors, CorsOptions) and Microsoft.Owin.Hosting
// (WebApp, StartOptions): the OWIN self-host the services start. It serves SignalR through SignalRServer.
using System;
using System.Collections.Generic;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin.Cors;

namespace Owin
{
    public interface IAppBuilder { }

    internal class AppBuilder : IAppBuilder
    {
        internal CorsOptions Cors;
        internal bool SignalR;
    }

    public static class CorsExtensions
    {
        /// <summary>
        /// Unlike Microsoft.Owin.Cors, which adds CORS middleware, this only records the options;
        /// Start passes on only whether any were set.
        /// </summary>
        public static IAppBuilder UseCors(this IAppBuilder app, CorsOptions options)
        {
            ((AppBuilder)app).Cors = options;
            return app;
        }
    }

    public static class OwinExtensions
    {
        /// <summary>Serves the hubs at /signalr</summary>
        public static IAppBuilder MapSignalR(this IAppBuilder app)
        {
            ((AppBuilder)app).SignalR = true;
            return app;
        }
    }
}

namespace Microsoft.Owin.Cors
{
    public class CorsOptions
    {
        /// <summary>Any origin, header and method</summary>
        public static readonly CorsOptions AllowAll = new CorsOptions();
    }
}

namespace Microsoft.Owin.Hosting
{
    public class StartOptions
    {
        public StartOptions(string url)
        {
            Urls.Add(url);
        }

        public IList<string> Urls { get; } = new List<string>();

        /// <summary>Only the HttpListener server exists here</summary>
        public string ServerFactory { get; set; }
    }

    public static class WebApp
    {
        public static IDisposable Start<TStartup>(string url) => Start<TStartup>(new StartOptions(url));

        /// <summary>Calls TStartup.Configuration(IAppBuilder), then listens on the urls ("http://*:port" as given)</summary>
        public static IDisposable Start<TStartup>(StartOptions options)
        {
            var app = new global::Owin.AppBuilder();
            typeof(TStartup).GetMethod("Configuration", new[] { typeof(global::Owin.IAppBuilder) })
                .Invoke(Activator.CreateInstance(typeof(TStartup), true), new object[] { app });
            return new SignalRServer(options.Urls, app.SignalR, app.Cors != null, typeof(TStartup).Assembly);
        }
    }
}

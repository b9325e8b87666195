/*
 * Sets up the OWIN pipeline. It registers one shared Json.NET serializer for SignalR, allows
 * cross-origin requests from any origin, and maps SignalR hubs at their default path.
 */
using Microsoft.AspNet.SignalR;
using Microsoft.Owin.Cors;
using Newtonsoft.Json;
using Owin;


namespace PWLicenceService
{
    class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            var settings = new JsonSerializerSettings();
            settings.ReferenceLoopHandling = ReferenceLoopHandling.Serialize;
            // References are kept through $id and $ref, so an object that is reached twice is
            // written once and a cycle does not throw.
            settings.PreserveReferencesHandling = PreserveReferencesHandling.Objects;

            var serializer = JsonSerializer.Create(settings);

            GlobalHost.DependencyResolver.Register(typeof(JsonSerializer), () => serializer);

            app.UseCors(CorsOptions.AllowAll);

            app.MapSignalR();
        }

    }
}

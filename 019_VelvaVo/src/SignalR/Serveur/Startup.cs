using Owin;
using Newtonsoft.Json;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using Microsoft.Owin.Cors;
using VelvaVo.Donnees;


namespace VelvaVo.SignalR.Serveur
{
    /// <summary>
    /// Classe qui configure le serveur SignalR
    /// </summary>
    public class Startup
    {
        /// <summary>
        /// Configuration du sérialiseur JSON, du cross-domain et du mapping SignalR
        /// </summary>
        /// <param name="app">Application OWIN</param>
        public void Configuration(IAppBuilder app)
        {
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
            jsonSettings.ReferenceLoopHandling = ReferenceLoopHandling.Serialize;
            jsonSettings.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
            jsonSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;

            var serializer = JsonSerializer.Create(jsonSettings);
            GlobalHost.DependencyResolver.Register(
                typeof(JsonSerializer),
                () => serializer);

            // https://stackoverflow.com/questions/13519337/cors-on-signalr-invoking-exception-when-connecting
            // Problème cross-domain
            app.UseCors(CorsOptions.AllowAll);

            app.MapSignalR();

        }
    }
}

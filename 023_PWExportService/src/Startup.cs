/*
 * Configures the OWIN pipeline that PWService starts: it registers a shared JSON serializer for
 * SignalR, allows cross-origin calls from any origin, maps SignalR, then initialises the
 * application. InitApp reads the executable's configuration, prepares the two named connection
 * strings, decrypts them into the static workEntities and paramsEntities settings, and only
 * afterwards calls TaskGenerator.Get and PWExportSpeApi.Get.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using EvbeRel.API;
using EvbeRel.Param;
using EvbeRel.Work;
using Utils;
using Utils.API;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin.Cors;
using Newtonsoft.Json;
using Owin;
using PWExportService.Apis;
using static Utils.API.CryptageApi;

namespace PWExportService
{
    class Startup
    {
        public void Configuration(IAppBuilder app)
        {


            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.ReferenceLoopHandling = ReferenceLoopHandling.Serialize;
            settings.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
            // This later assignment replaces the Serialize value above, so loops are ignored,
            // while PreserveReferencesHandling.Objects still writes $id/$ref for repeated objects.
            settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            JsonSerializer serializer = JsonSerializer.Create(settings);

            // SignalR resolves its JsonSerializer through GlobalHost, so hub messages use these
            // settings.
            GlobalHost.DependencyResolver.Register(typeof(JsonSerializer), () => serializer);
            app.UseCors(CorsOptions.AllowAll);
            app.MapSignalR();

            InitApp();
        }

        public void InitApp()
        {
            string userConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
            string fieldAppExe = Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            string appExe = Path.GetFileName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);

            getConfig(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);

            string[] connections = new string[] { "workEntities", "paramEntities" };
            // When CryptConfig returns false, InitApp returns before any connection is set or
            // TaskGenerator and PWExportSpeApi are called.
            if (CryptConfig(connections))
                configurationBuild(connections, CryptoEnum.Aes);
            else
            {
                return;
            }
            ConnectionStringSettings wCs = getConnectionString(connections[0]);
            // A missing entry leaves that context's connection string and provider as they were.
            if (wCs != null)
            {
                workEntities.ConnectionString = Decrypt(wCs.ConnectionString);
                workEntities.Provider = getProvider(wCs.ProviderName);
            }

            ConnectionStringSettings pCs = getConnectionString(connections[1]);
            if (pCs != null)
            {
                paramsEntities.ConnectionString = Decrypt(pCs.ConnectionString);
                paramsEntities.Provider = getProvider(pCs.ProviderName);
            }

            TaskGenerator.Get();
            PWExportSpeApi.Get();
        }


    }

}

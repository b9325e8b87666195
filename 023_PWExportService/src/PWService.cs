/*
 * Runs the OWIN web app built by Startup as a Windows service. OnStart waits DelaiLancement
 * seconds, builds a listen address from PortTCP and starts the app on HttpListener, keeping the
 * returned handle in SignalRApp; OnStop disposes that handle. Start failures go to the event log
 * and are not rethrown, so OnStart still returns normally.
 */
using System;
using System.ServiceProcess;
using Microsoft.Owin.Hosting;
using PWExportService.Apis;

namespace PWExportService
{
    public partial class PWService : ServiceBase
    {
        public PWService()
        {
            InitializeComponent();
            // AutoLog makes ServiceBase write its own start and stop entries to the event log.
            this.AutoLog = true;
        }

        protected override void OnStart(string[] args)
        {
            // Sleeps one second per unit of DelaiLancement, so 3 delays startup about three
            // seconds, and zero or less skips the wait.
            for (int i = 0; i < Properties.Settings.Default.DelaiLancement; i++)
            {
                System.Threading.Thread.Sleep(1000);
            }

            int portTcp = Properties.Settings.Default.PortTCP;
            bool https = false;
            string address = string.Format("{0}:{1}", https ? "https://+" : "http://*", portTcp);

            EventLog.WriteEntry(string.Format("Server running on {0}", address));
            StartOptions options = new StartOptions(address) { ServerFactory = "Microsoft.Owin.Host.HttpListener" };
            try
            {
                SignalRApp = WebApp.Start<Startup>(options);
            }
            catch (System.Exception err)
            {
                // Logs the outer message and up to three nested inner exception messages, one
                // entry each.
                EventLog.WriteEntry(err.Message);
                if (err.InnerException != null)
                {
                    EventLog.WriteEntry(err.InnerException.Message);
                    if (err.InnerException.InnerException != null)
                    {
                        EventLog.WriteEntry(err.InnerException.InnerException.Message);
                        if (err.InnerException.InnerException.InnerException != null)
                            EventLog.WriteEntry(err.InnerException.InnerException.InnerException.Message);
                    }
                }
            }
        }

        protected override void OnStop()
        {
            try
            {
                // SignalRApp stays null if WebApp.Start threw, so there is nothing to dispose.
                if (SignalRApp != null)
                    SignalRApp.Dispose();
            }
            catch (System.Exception err)
            {
                ExceptionApi.Log("On stop service", err, "OnStop");
            }
            base.OnStop();
        }

        internal void TestStartup(string[] args)
        {
            OnStart(args);
        }
    }
}

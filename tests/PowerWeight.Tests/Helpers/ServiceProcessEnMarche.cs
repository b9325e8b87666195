using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Transactions;
using AldaBex;
using Microsoft.Owin.Hosting;
using PWLicenceService.Hubs;
using Utils.API;
using VelvaVo;

namespace PowerWeight.Tests.Helpers
{
    /// <summary>
    /// Le service de licences puis VelvaVo démarrés comme au OnStart, sur 127.0.0.1 ; le client WCF de Power-Weight ouvert sur
    /// leur point de terminaison (PowerWeightWcfTests, PowerWeightEcransPesageTests)
    /// </summary>
    public sealed class ServiceProcessEnMarche : IDisposable
    {
        private IDisposable licence;
        private ServiceVelvaVo service;
        public PW.ServiceProcess.VelvaVoServiceCommunicationClient Client { get; private set; }

        public ServiceProcessEnMarche()
        {
            // These settings are written before the service is created, which reads them.
            Reglage("PortGestionProcessAutonomes", PairTcpScript.PortLibre());
            Reglage("UrlLicence", "127.0.0.1");
            // The licence service's own TaskUserPassword is copied, so both services hold the same
            // value.
            Reglage("TaskUserPassword", ((ApplicationSettingsBase)typeof(PWHub).Assembly.GetType("PWLicenceService.Properties.Settings").GetProperty("Default").GetValue(null))["TaskUserPassword"]);
            Reglage("PrefixeHTTPApport", "");
            Reglage("PrefixeHTTPQuaiTransfert", "");
        }

        public void Dispose()
        {
            // Abort does not wait on the channel or throw if it is faulted, unlike Close.
            Client?.Abort();
            service?.debugStop();
            // une licence sans mode coupe le pesage automatique pour tout le processus (le service réel démarre une fois)
            VelvaVo.GroupesPeripheriques.GestionGroupesPeripheriques.pesageAutomatiqueAutorise = true;
            // The licence host is stopped last, after the service that depends on it.
            licence?.Dispose();
        }

        public static void Reglage(string nom, object valeur)
        {
            ((ApplicationSettingsBase)typeof(ServiceVelvaVo).Assembly.GetType("VelvaVo.Properties.Settings").GetProperty("Default").GetValue(null))[nom] = valeur;
        }

        /// <summary>Un pont et son indicateur de démonstration, du même numéro, en base</summary>
        public static void PontDemo(int id)
        {
            using (var db = new EvbeRel.Work.workEntities())
            {
                var indicateur = new EvbeRel.Work.PMIndicateur { Id = id, Designation = "IND " + id, Type = 0 };
                indicateur.PMPont.Add(new EvbeRel.Work.PMPont { Id = id, Designation = "PONT " + id, Actif = true, SensPassage = 0 });
                db.PMIndicateur.Add(indicateur);
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Polls every 100 ms. A last check after the deadline lets a condition that turns true at
        /// the very end still count.
        /// </summary>
        public static bool Attendre(Func<bool> condition, int secondes = 30)
        {
            for (DateTime fin = DateTime.Now.AddSeconds(secondes); DateTime.Now < fin; Thread.Sleep(100))
                if (condition()) return true;
            return condition();
        }

        /// <summary>
        /// Le service de licences (une licence du mode donné) puis VelvaVo en marche ; le client de Power-Weight ouvert
        /// </summary>
        public void Demarre(ModeApplication mode)
        {
            // The licence service comes first, because PortLicence must be set before VelvaVo
            // starts.
            licence = ServiceLicences.Demarrer(out int portLicence, mode);
            int portWCF = PairTcpScript.PortLibre();
            Reglage("PortLicence", portLicence);
            Reglage("UrlProcessPrincipal", "127.0.0.1:" + portWCF);
            service = new ServiceVelvaVo();
            string update = Path.Combine(Path.GetDirectoryName(typeof(ServiceVelvaVo).Assembly.Location), "UPDATE");
            // The UPDATE directory is hidden during startup and always restored, even when startup
            // throws. If it is absent, Move throws and the service is never started.
            Directory.Move(update, update + ".tests");
            try { service.lancementService(false); }
            finally { Directory.Move(update + ".tests", update); }

            // The ambient transaction is saved so it can be put back after Open, leaving the test
            // with the one it had.
            Transaction ambiante = Transaction.Current;
            // The address uses the same port as UrlProcessPrincipal above.
            Client = new PW.ServiceProcess.VelvaVoServiceCommunicationClient(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://127.0.0.1:" + portWCF + "/VelvaVoServiceCommunication/ServiceVelvaVo"));
            Client.Open();
            Transaction.Current = ambiante;
        }
    }
}

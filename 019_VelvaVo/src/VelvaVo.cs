/*
 * Runs as a Windows service that starts the application's background tasks, a WCF endpoint and,
 * when this is the main process, the licence connection and SignalR. OnStart first waits for the
 * database server process and a configured delay, then loads both connection strings: it decrypts
 * them unless they point to a LocalDb instance. It then calls lancementService, either directly or
 * from a polling thread that first swaps each LocalDb data source for its named-pipe address
 * obtained through GetInfo. lancementService runs its stages in a fixed order and carries a
 * startErreur flag; once the flag is set, the later stages are skipped and the service stops
 * itself. The tasks live in static fields so that OnStop, RedemarrerService and the start/stop
 * helpers can dispose them through StopToutesLesTaches.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using EvbeRel;
using EvbeRel.API;
using EvbeRel.Extended;
using EvbeRel.MultiSite;
using EvbeRel.Param;
using EvbeRel.Work;
using EvbeRel.ViewModels;
using VelvaVo.Api;
using VelvaVo.Donnees;
using VelvaVo.Evenements;
using VelvaVo.Gestion;
using VelvaVo.Messages;
using VelvaVo.ModeAutonome;
using VelvaVo.Properties;
using VelvaVo.RegistresDechets;
using VelvaVo.SignalR.Client;
using VelvaVo.SignalR.Serveur;
using VelvaVo.WCF;
using Utils.API;
using System.Security.Principal;
using Newtonsoft.Json;
using System.Linq;
using ZennoTor;
using Process = System.Diagnostics.Process;

namespace VelvaVo
{
    /// <summary>
    /// Service host whose static state is shared by every instance and by the static helpers.
    /// OnStart must have run before any of the task fields hold values.
    /// </summary>
    public class ServiceVelvaVo : ServiceBase
    {


        public static Type Provider { get; set; }

        /// <summary>
        /// Raw value of the workEntities setting, stored before any decryption or LocalDb pipe
        /// substitution. The connection string actually used is kept separately in
        /// workEntities.ConnectionString.
        /// </summary>
        public static string ConnectionString { get; private set; }

        /// <summary>
        /// Raw value of the paramEntities setting, stored before processing, as for
        /// ConnectionString.
        /// </summary>
        public static string PConnectionString { get; private set; }




        /// <summary>
        /// Set only on the main process by lancementService, or by startTacheGestionProcess. It is
        /// null while stopped, and DemandeInitialisationParametres relies on that to report
        /// failure.
        /// </summary>
        public static TacheGestionProcess TacheGestionProcess { get; private set; }

       

        /// <summary>
        /// Created only when GestionModeAutonome.ProcessGeneral is true, and disposed and cleared
        /// by StopToutesLesTaches.
        /// </summary>
        public static TacheReconstructionPesees TacheReconstructionPesees { get; private set; }



        /// <summary>
        /// WCF host opened at the end of the lancementService checks and closed by
        /// StopToutesLesTaches. LectureInfosHoteServiceWCF reads its state and address.
        /// </summary>
        private static ServiceHost hoteServiceWCF;

        /// <summary>
        /// Created in both modes once licence setup succeeded, and disposed on stop.
        /// </summary>
        private static TachesGestionQueuesProcess TachesGestionQueuesProcess;

        /// <summary>
        /// Created only on a non-main process (ProcessGeneral false), in place of
        /// TacheGestionProcess and SignalR.
        /// </summary>
        private static TacheBasculementModeAutonome TacheBasculementModeAutonome;

        /// <summary>
        /// Created in both modes after the licence step, and disposed on stop.
        /// </summary>
        private static TacheGestionAlarmeDefaut TacheGestionAlarmeDefaut;


        /// <summary>
        /// Singletons obtained at the very end of lancementService. StopToutesLesTaches disposes
        /// them but leaves these fields set.
        /// </summary>
        private static GestionApport GestionApport;
        private static GestionQuaiTransfert GestionQuaiTransfert;
        
        /// <summary>
        /// Loop condition of the LocalDb polling thread started in OnStart. OnStop and
        /// RedemarrerService set it to true, and so does the thread itself just before it calls
        /// lancementService, so the thread runs the startup only once.
        /// </summary>
        private static bool stopTaskLocalDb = false;

        

        /// <summary>
        /// Created in both modes after the licence step, and disposed first by StopToutesLesTaches.
        /// </summary>
        private static TacheRNDTS TacheRNDTS;


        public static bool demandeRedemarrageDEBUG = false;



        /// <summary>
        /// InitializeComponent sets ServiceName, then the application type is registered as SERVICE
        /// before any start logic runs.
        /// </summary>
        public ServiceVelvaVo()
        {
            InitializeComponent();
            AppTypeApi.New(AppType.SERVICE);
        }


        // seule méthode qui nomme l'image WPF : sous Mono, lancementService se compile sans elle
        private static void setImageTable(string refTable, byte[] icone)
        {
            PRessourceAPI.setImage(refTable, TypeRessource.PDicoTable, PRessourceAPI.getImage(icone));
        }

        /// <summary>
        /// Performs the ordered startup: schema update, messages, autonomous mode, synchro,
        /// licence, tasks, WCF host, printers, export hub, singletons. sErreur carries the error
        /// state from OnStart. When it is true, the first four steps still run, but the licence,
        /// task and WCF stages are skipped and the service stops.
        /// </summary>
        public void lancementService(bool sErreur)
        {
            bool startErreur = sErreur;
            String startMessageErreur = "";

            try
            {
                // The schema update comes first so the parameter and message queries below run
                // against an updated database. Its failure is swallowed and startup continues.
                GestionMajBDD.majBDD();
            }
            catch (Exception e)
            {
            }

            try
            {
                // Falls back to "FR" when there is no Z_Parametre row, or when its Langue_Id is
                // null or empty.
                String langue = "FR";
                Z_Parametre parametre = Repository<Z_Parametre>.GetFirstOrDefault();
                if (parametre != null && parametre.Langue_Id != null && parametre.Langue_Id.Length > 0)
                {
                    langue = parametre.Langue_Id;
                }
                // Messages are initialised before PRessources and before the table loop, because
                // the loop reads them through getMessage.
                EvbeRel.API.Messages.initMessages(langue);
                PRessourceAPI.InitPRessources();
                try
                {
                    List<PDicoTable> dicoTables = PRepository<PDicoTable>.Get();
                    List<Z_PersoTable> personnalisationTables = Repository<Z_PersoTable>.Get();
                    // For each parameter dictionary table, the matching Z_PersoTable row (if any)
                    // overrides the label resource, sets the icon from its bytes, and renames the
                    // table message when the current message text differs from the customised
                    // label. A failure here ends only this loop, not the outer language setup.
                    foreach (PDicoTable dico in dicoTables)
                    {
                        Z_PersoTable perso = personnalisationTables.FirstOrDefault(w => w.Table == dico.RefTable);
                        if (perso != null && perso.Libelle != null)
                        {
                            PRessourceAPI.setMessage(dico.RefTable, TypeRessource.PDicoTable, perso.Libelle);
                        }
                        if (perso != null && perso.Icone != null)
                        {
                            setImageTable(dico.RefTable, perso.Icone);
                        }
                        if (perso != null && EvbeRel.API.Messages.getMessage(dico.PMessage_Id, false) != perso.Libelle)
                        {
                            EvbeRel.API.Messages.personnalisationMessageTable(perso.Table, EvbeRel.API.Messages.getMessage(dico.PMessage_Id, false), perso.Libelle);
                        }
                    }
                }
                catch (Exception e)
                {
                }

            }
            catch (Exception e)
            {
            }

            try
            {
                // Runs before the first read of GestionModeAutonome.ProcessGeneral below, which
                // picks the licence mode, the tasks and the WCF address.
                GestionModeAutonome.Initialisation();
            }
            catch (Exception e)
            {
            }


            try
            {
                // Passes the synchro URL and port from the settings. A failure is ignored, so
                // startup still proceeds without them.
                SiteApi.InitParamsService(Settings.Default.UrlSynchro, Settings.Default.PortSynchro);
            }
            catch (Exception e)
            {
            }



            if (!startErreur)
            {

                // On the main process the licence API connects as TaskUser, retrying on failure.
                if (GestionModeAutonome.ProcessGeneral)
                {
                    try
                    {
                        int po = Settings.Default.PortLicence;
                        String ut = Settings.Default.UrlLicence;
                        bool p = Settings.Default.HttpsLicence;

                        PWLicenceApi<PWLicenceApiExt>.New(ut, po, p);
                        bool b = false;
                        // Allows at most 5 attempts. After each failed or throwing Connect the
                        // loop sleeps 5 s and decrements maxTry: 5→4→3→2→1→0. At 0 it sets the
                        // "2-" error and breaks, so a dead licence server costs about 25 s before
                        // the service stops.
                        int maxTry = 5;
                        do
                        {
                            try
                            {
                                //on se connecte
                                if (PWLicenceApi.Connect("TaskUser", Settings.Default.TaskUserPassword, true))
                                {
                                    b = true;
                                }
                            }
                            catch (Exception e)
                            {
                            }
                            if (!b)
                            {
                                System.Threading.Thread.Sleep(5000);
                                maxTry = maxTry - 1;
                                if (maxTry <= 0)
                                {
                                    startErreur = true;
                                    startMessageErreur = "2-PWLicenceApiExt.Connect error";
                                    break;
                                }
                            }
                        } while (!b);
                    }
                    catch (Exception e)
                    {
                        // Reached only if creating the licence API itself throws, because Connect
                        // exceptions are caught inside the loop. The "3-" prefix marks this stage.
                        startErreur = true;
                        startMessageErreur = "3-" + e.Message;
                    }
                }
                else
                {
                    // A non-main process builds the licence API with no URL and port 443 and
                    // applies autonomous-mode properties instead of connecting.
                    PWLicenceApi<PWLicenceApiExt>.New(null, 443, true);
                    (PWLicenceApi.Get() as PWLicenceApiExt).SetPropertiesModeAutonome();
                }
            }




            if (!startErreur)
            {
                // Takes the allowed number of peripheral communication error frames from the
                // settings.
                ProcessGeneral.nbErreurCommunicationAutorise = Settings.Default.PeripheriqueNbTramesErreurComMax;

                // The source field is built as "DeclaringClass.Method" from the current stack
                // frame. The same pattern is used for every event logged in this class.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, GestionMessages.getMessage(91001, true, "FR"), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);



                if (GestionModeAutonome.ProcessGeneral)
                {
                    // Only the main process creates the process task, starts SignalR (failures
                    // ignored) and starts weighing reconstruction. The other mode starts only the
                    // autonomous switch task.
                    TacheGestionProcess = new TacheGestionProcess();

                    try
                    {
                        SignalRApp.Start();
                    }
                    catch (Exception e)
                    {
                    }

                    TacheReconstructionPesees = new TacheReconstructionPesees();
                    
                }
                else
                {
                    TacheBasculementModeAutonome = new TacheBasculementModeAutonome();
                }



                // These three tasks are created in both modes.
                TachesGestionQueuesProcess = new TachesGestionQueuesProcess();


                TacheGestionAlarmeDefaut = new TacheGestionAlarmeDefaut();


                TacheRNDTS = new TacheRNDTS();
            }



            if (!startErreur)
            {
                try
                {
                    Uri baseAddress = null;
                    try
                    {
                        String tbase = "net.tcp://ADRESSE:8808/VelvaVoServiceCommunication/ServiceVelvaVo";
                        if (GestionModeAutonome.ProcessGeneral)
                        {
                            if (Settings.Default.UrlProcessPrincipal.Contains(":"))
                            {
                                baseAddress = new Uri(tbase.Replace("ADRESSE:8808", Settings.Default.UrlProcessPrincipal));
                            }
                            else
                            {
                                baseAddress = new Uri(tbase.Replace("ADRESSE", Settings.Default.UrlProcessPrincipal));
                            }
                        }
                        else
                        {
                            // On a non-main process the address starts as the machine host name,
                            // then is replaced by the first IPv4 address whose Uri builds. Any
                            // exception while resolving leaves baseAddress as last set, possibly
                            // null.
                            IPHostEntry ipHostInfo = Dns.GetHostEntry(Dns.GetHostName());

                            baseAddress = new Uri(tbase.Replace("ADRESSE", Dns.GetHostName()));
                            foreach (IPAddress ip in ipHostInfo.AddressList)
                            {
                                if (ip.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    try
                                    {
                                        baseAddress = new Uri(tbase.Replace("ADRESSE", ip.ToString()));
                                        break;
                                    }
                                    catch (Exception eee)
                                    {

                                    }

                                }
                            }
                        }
                    }
                    catch (Exception ee)
                    {

                    }


                    //activation/paramétrage WCF
                    bool wbase = false;
                    // wbase becomes true as soon as any service in the exe configuration declares
                    // at least one base address. In that case the host is built from the
                    // configuration alone and the computed baseAddress is ignored.
                    try
                    {
                        Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                        ServiceModelSectionGroup serviceModel = ServiceModelSectionGroup.GetSectionGroup(config);

                        foreach (ServiceElement element in serviceModel.Services.Services)
                        {
                            foreach (BaseAddressElement baseAddressElement in element.Host.BaseAddresses)
                            {
                                wbase = true;
                            }                            
                        }
                    }
                    catch (Exception ee)
                    {

                    }



                    if (wbase)
                        hoteServiceWCF = new ServiceHost(typeof(VelvaVoServiceCommunication));
                    else
                    {
                        // un point d'accès net.tcp explicite (Mono n'a pas net.pipe ; son net.tcp veut la sécurité None des deux côtés)
                        hoteServiceWCF = new ServiceHost(typeof(VelvaVoServiceCommunication), baseAddress);
                        // The contract endpoint uses an empty relative address, so it listens on
                        // baseAddress itself with transport security turned off.
                        hoteServiceWCF.AddServiceEndpoint(typeof(IVelvaVoServiceCommunication), new NetTcpBinding(SecurityMode.None), "");
                    }
                    // sous Mono, l'ouverture net.tcp laisse sa propre transaction comme transaction ambiante du thread
                    System.Transactions.Transaction ambiante = System.Transactions.Transaction.Current;
                    hoteServiceWCF.Open();
                    // Writing back the value captured before Open restores whatever ambient
                    // transaction the thread had, including none.
                    System.Transactions.Transaction.Current = ambiante;


                    // Logs the open or closed state and the first base address, as built by
                    // LectureInfosHoteServiceWCF.
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, LectureInfosHoteServiceWCF(), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                }
                catch (Exception e)
                {
                    // A host creation or Open failure is logged as an exception event and flagged
                    // with the "4-" prefix. The numeric prefixes 1- to 4- identify which startup
                    // stage failed.
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

                    startErreur = true;
                    startMessageErreur = "4-" + e.Message;
                }
            }


            // On any start error, the error message is written to the log file and to the service
            // event log. Stop() then ends the service through OnStop, and the return keeps the
            // printer, export and singleton steps from running.
            if (startErreur)
            {
                try
                {
                    FichierLog.ecrireMessageFichierLog("startErreur", startMessageErreur);
                    EventLog.WriteEntry(startMessageErreur, EventLogEntryType.Error);
                }
                catch (Exception el)
                {
                }

                Stop();
                return;
            }


            //Liste des imprimantes
            try
            {
                // Logs the installed printers under message 91059 and rebuilds the Z_Liste choices
                // for the printing activity's printer field.
                List<string> lIAmobile = new List<string>();
                String ei = GestionMessages.getMessage(91059, true, "FR") + " ";

                foreach (String iamPrinter in PrinterSettings.InstalledPrinters)
                {
                    ei += iamPrinter + ";";
                    lIAmobile.Add(iamPrinter);
                }
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, ei, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

                // Existing rows are deleted first, so the list mirrors only the printers installed
                // now. NoParam is 0-based and Ordre is 1-based: printers A and B give (0,1,A) and
                // (1,2,B).
                Repository<Z_Liste>.Delete(w => w.RefTable == "PAActivite_Impression" && w.RefChamp == "Imprimante");
                int i = 0;
                foreach (String iamPrinter in lIAmobile)
                {
                    Repository<Z_Liste>.Add(new Z_Liste() { RefTable = "PAActivite_Impression", RefChamp = "Imprimante", NoParam = (int)i, Ordre = (int)(i + 1), Description = iamPrinter });
                    i = i + 1;
                }

                try
                {
                    // Connects to the export hub and polls Connected every 25 ms against a 5000 ms
                    // budget. The budget falls 5000→4975→…→0, so after at most 200 sleeps, about 5
                    // s, the loop ends whether or not the hub is connected.
                    if (Settings.Default.ExportAutomatiqueActif)
                    {
                        PWExportHubClient ce = PWExportHubClient.Get();
                        String te = Settings.Default.URLServiceExport;
                        ce.Connect();
                        bool fin = false;
                        int attente = 5000;
                        do
                        {
                            if (ce.Connected || attente <= 0)
                            {
                                fin = true;
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(25);
                            }
                            attente = attente - 25;
                        } while (!fin);

                        if (ce.Connected)
                        {
                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, "Service d'export : Connexion réussie. (" + te + ")", new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                        }
                        else
                        {
                            // The failure text joins each inner exception message and its own
                            // inner message, ending each with ';', for example "refused
                            // inner;timeout;".
                            String e = "";
                            if (ce.connectError != null)
                            {
                                foreach (Exception es in ce.connectError.InnerExceptions)
                                {
                                    e = e + es.Message;
                                    if (es.InnerException != null)
                                    {
                                        e = e + " " + es.InnerException.Message;
                                    }
                                    e = e + ";";
                                }
                            }
                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, "Service d'export : Echec connexion. (" + te + ") Exception=" + e, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                        }

                    }
                }
                catch (Exception eexport)
                {

                }

            }
            catch (Exception e)
            {
            }
            try
            {
                // Reached only after a successful start, because an error returns earlier. Export
                // failures do not prevent it.
                GestionApport = GestionApport.GetInstance();
                GestionQuaiTransfert = GestionQuaiTransfert.GetInstance();
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Does the blocking prerequisites on the service's start thread: waits for the database
        /// server process, waits the launch delay, tries the export hub, then loads connection
        /// strings. After that it calls lancementService directly, or through a polling thread when
        /// LocalDb is used.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            bool startErreur = false;
            String startMessageErreur = "";

            #region init process

            //test WMI/Processus 
            bool ptequipe = false;
            // When TestProcessusSQLServer is on, this loop polls every second with no limit until
            // at least one process named NomProcessusSQLServer exists. When it is off, the loop
            // exits at once.
            while (!ptequipe)
            {
                if (Properties.Settings.Default.TestProcessusSQLServer)
                {
                    Process[] pmssqlserverise = System.Diagnostics.Process.GetProcessesByName(Properties.Settings.Default.NomProcessusSQLServer);
                    if (pmssqlserverise.Length == 0)
                    {
                        ptequipe = false;
                        System.Threading.Thread.Sleep(1000);
                    }
                    else
                    {
                        ptequipe = true;
                    }
                }
                else
                {
                    ptequipe = true;
                }
            }

            // Then waits DelaiLancement seconds, one second per iteration. A value of 0 or less
            // gives no wait.
            for (int attente = 0; attente < Settings.Default.DelaiLancement; attente++)
            {
                System.Threading.Thread.Sleep(1000);
            }


            try
            {
                // Runs the same 5 s export-hub connection wait that lancementService repeats
                // later, here before any connection string is loaded.
                if (Settings.Default.ExportAutomatiqueActif)
                {
                    PWExportHubClient ce = PWExportHubClient.Get();
                    String te = Settings.Default.URLServiceExport;
                    ce.Connect();
                    bool fin = false;
                    int attente = 5000;
                    do
                    {
                        if (ce.Connected || attente <= 0)
                        {
                            fin = true;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(25);
                        }
                        attente = attente - 25;
                    } while (!fin);

                    if (ce.Connected)
                    {
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, "Service d'export : Connexion réussie. (" + te + ")", new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                    }
                    else
                    {
                        String e = "";
                        if (ce.connectError != null)
                        {
                            foreach (Exception es in ce.connectError.InnerExceptions)
                            {
                                e = e + es.Message;
                                if (es.InnerException != null)
                                {
                                    e = e + " " + es.InnerException.Message;
                                }
                                e = e + ";";
                            }
                        }
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, "Service d'export : Echec connexion. (" + te + ") Exception=" + e, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                    }
                
                }
            }
            catch (Exception eexport)
            {

            }


            // The raw settings are stored before any decryption or LocalDb handling.
            ConnectionString = Settings.Default.workEntities;
            PConnectionString = Settings.Default.paramEntities;
            string[] connectionStringsName = new string[] { "workEntities", "paramEntities" };
            try
            {
                string appPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                string exeName = Path.GetFileName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                // The executable's local path is used to locate its configuration file for the
                // SQLite path fix and for CryptageApi.
                string exeFileNameLocalPath = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;


                // Turns relative SQLite paths in both named connection strings into absolute paths
                // based on the executable's location.
                ConfigurationApi.DirectoryRelativeToAbsoluteForSQLiteConnectionStrings(exeFileNameLocalPath, connectionStringsName);

                CryptageApi.getConfig(exeFileNameLocalPath);
                List<bool> toujoursCrypte = new List<bool>();

                ConnectionStringSettings cs_workEntities = CryptageApi.getConnectionString(connectionStringsName[0]);
                ConnectionStringSettings cs_paramEntities = CryptageApi.getConnectionString(connectionStringsName[1]);

                // If either configured string targets a "(LocalDb)\" instance, both strings are
                // used exactly as read, without decryption. Otherwise the configuration is
                // encrypted when needed and both strings are decrypted.
                if ((cs_workEntities != null && cs_workEntities.ConnectionString.Contains(@"(LocalDb)\")) || (cs_paramEntities != null && cs_paramEntities.ConnectionString.Contains(@"(LocalDb)\")))
                {
                    if (cs_workEntities != null)
                    {
                        workEntities.ConnectionString = cs_workEntities.ConnectionString;                            
                        workEntities.Provider = CryptageApi.getProvider(cs_workEntities.ProviderName);
                        workEntities.ConnectionString = cs_workEntities.ConnectionString;
                        workEntities.Provider = CryptageApi.getProvider(cs_workEntities.ProviderName);
                    }
                    if (cs_paramEntities != null)
                    {
                        paramsEntities.ConnectionString = cs_paramEntities.ConnectionString;
                        paramsEntities.Provider = CryptageApi.getProvider(cs_paramEntities.ProviderName);
                        paramsEntities.ConnectionString = cs_paramEntities.ConnectionString;
                        paramsEntities.Provider = CryptageApi.getProvider(cs_paramEntities.ProviderName);
                    }
                }
                else
                {

                    // When CryptConfig returns true, configurationBuild runs before the strings
                    // are read back.
                    if (CryptageApi.CryptConfig(connectionStringsName))
                    {
                        CryptageApi.configurationBuild(connectionStringsName);
                    }

                    ConnectionStringSettings connectionStringSettings_workEntities = CryptageApi.getConnectionString(connectionStringsName[0]);
                    if (connectionStringSettings_workEntities != null)
                    {
                        workEntities.ConnectionString = CryptageApi.Decrypt(connectionStringSettings_workEntities.ConnectionString);                            
                        workEntities.Provider = CryptageApi.getProvider(connectionStringSettings_workEntities.ProviderName);
                        workEntities.ConnectionString = CryptageApi.Decrypt(connectionStringSettings_workEntities.ConnectionString);
                        workEntities.Provider = CryptageApi.getProvider(connectionStringSettings_workEntities.ProviderName);
                    }
                    ConnectionStringSettings connectionStringSettings_paramEntities = CryptageApi.getConnectionString(connectionStringsName[1]);
                    if (connectionStringSettings_paramEntities != null)
                    {
                        paramsEntities.ConnectionString = CryptageApi.Decrypt(connectionStringSettings_paramEntities.ConnectionString);
                        paramsEntities.Provider = CryptageApi.getProvider(connectionStringSettings_paramEntities.ProviderName);
                        paramsEntities.ConnectionString = CryptageApi.Decrypt(connectionStringSettings_paramEntities.ConnectionString);
                        paramsEntities.Provider = CryptageApi.getProvider(connectionStringSettings_paramEntities.ProviderName);
                    }

                }
            }
            catch (Exception e)
            {
                // A configuration failure is flagged "1-", but lancementService is still called
                // later with startErreur true, so it stops the service after its early steps.
                startErreur = true;
                startMessageErreur = "1-" + e.Message;
            }


            try
            {
                // Pushes the loaded settings into SettingsPropertiesApi. Errors here are ignored.
                SettingsPropertiesApi.setProperties(Settings.Default);
            }
            catch(Exception e)
            {
            }


            FichierLog.ecrireMessageFichierLog("startErreur", startErreur.ToString());
            if (!String.IsNullOrEmpty(startMessageErreur))
            {
                FichierLog.ecrireMessageFichierLog("startMessageErreur", startMessageErreur);
            }
            // Logged strings go through MasquerMotDePasse, so password values appear as *****.
            FichierLog.ecrireMessageFichierLog("paramsEntities.ConnectionString", MasquerMotDePasse(paramsEntities.ConnectionString));
            FichierLog.ecrireMessageFichierLog("workEntities.ConnectionString", MasquerMotDePasse(workEntities.ConnectionString));


            #endregion


            // With no earlier error and a LocalDb data source, startup moves to a background
            // thread. That thread retries every 5 s until both databases answer, and only then
            // calls lancementService.
            if (!startErreur && (paramsEntities.ConnectionString.Contains(@"(LocalDb)\") || workEntities.ConnectionString.Contains(@"(LocalDb)\")))
            {
                stopTaskLocalDb = false;
                Thread taskLocalDb = new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        while (!stopTaskLocalDb)
                        {
                            try
                            {
                                bool wwork = false;
                                bool wparam = false;

                                if (workEntities.ConnectionString.Contains(@"(LocalDb)\"))
                                {
                                    // Takes the data source value up to the next ';'. For "Data
                                    // Source=(LocalDb)\INST;Initial Catalog=X", vsource is
                                    // "(LocalDb)\INST" and vins is "INST". The index is found on
                                    // the lowercased copy, which has the same length as the
                                    // original, so it applies to the original.
                                    String vsource = workEntities.ConnectionString.Substring(workEntities.ConnectionString.ToLower().IndexOf("data source=") + "data source=".Length).Split(';')[0];
                                    String vins = vsource.Substring(vsource.IndexOf(@"(LocalDb)\") + @"(LocalDb)\".Length);
                                    String result = null;
                                    try
                                    {
                                        // Looks for the English label first, then the French label
                                        // (with a no-break space before the colon) when the tool's
                                        // output is in French.
                                        result = GetInfo(@"SqlLocalDB.exe", vins, @"Instance pipe name:");
                                        if (result == null)
                                        {
                                            result = GetInfo(@"SqlLocalDB.exe", vins, "Nom de canal de l'instance\u00A0:");
                                        }
                                    }
                                    catch (Exception exInfo)
                                    {
                                        FichierLog.ecrireMessageFichierLog("LocalDb Exception GetInfo", exInfo.Message);
                                    }

                                    if (result != null && result.Length > 0)
                                    {
                                        // Replaces the whole "(LocalDb)\INST" source with the pipe
                                        // name. The string then no longer contains "(LocalDb)\",
                                        // so later iterations count this database as resolved.
                                        workEntities.ConnectionString = workEntities.ConnectionString.Replace(vsource, result);
                                        workEntities.ConnectionString = workEntities.ConnectionString.Replace(vsource, result);
                                        wwork = true;
                                        FichierLog.ecrireMessageFichierLog("taskLocalDb", "work OK !!!");
                                    }

                                }
                                else
                                {
                                    // A database that does not use LocalDb counts as resolved at
                                    // once.
                                    wwork = true;
                                }
                                if (paramsEntities.ConnectionString.Contains(@"(LocalDb)\"))
                                {
                                    String vsource = paramsEntities.ConnectionString.Substring(paramsEntities.ConnectionString.ToLower().IndexOf("data source=") + "data source=".Length).Split(';')[0];
                                    String vins = vsource.Substring(vsource.IndexOf(@"(LocalDb)\") + @"(LocalDb)\".Length);
                                    String result = null;
                                    try
                                    {
                                        result = GetInfo(@"SqlLocalDB.exe", vins, @"Instance pipe name:");
                                        if (result == null)
                                        {
                                            result = GetInfo(@"SqlLocalDB.exe", vins, "Nom de canal de l'instance\u00A0:");
                                        }
                                    }
                                    catch (Exception exInfo)
                                    {
                                        FichierLog.ecrireMessageFichierLog("LocalDb Exception GetInfo", exInfo.Message);
                                    }

                                    if (result != null && result.Length > 0)
                                    {
                                        paramsEntities.ConnectionString = paramsEntities.ConnectionString.Replace(vsource, result);
                                        paramsEntities.ConnectionString = paramsEntities.ConnectionString.Replace(vsource, result);
                                        wparam = true;
                                        FichierLog.ecrireMessageFichierLog("taskLocalDb", "param OK !!!");
                                    }
                                }
                                else
                                {
                                    wparam = true;
                                }

                                // Only when both are resolved: a cheap query on each database
                                // whose configured string uses LocalDb confirms the connection
                                // works before startup continues.
                                if (wparam & wwork)
                                {
                                    //Masterk/work
                                    try
                                    {
                                        if (CryptageApi.getConnectionString(connectionStringsName[0]).ConnectionString.Contains(@"(LocalDb)\"))
                                        {
                                            Repository<Z_Utilisateur>.Count();
                                        }
                                        //Param
                                        if (CryptageApi.getConnectionString(connectionStringsName[1]).ConnectionString.Contains(@"(LocalDb)\"))
                                        {
                                            PRepository<PMessage>.GetFirstOrDefault();
                                        }

                                        // The flag is set before lancementService, so the loop
                                        // ends after this pass even if lancementService throws.
                                        // Such an exception is then logged by the catch below.
                                        stopTaskLocalDb = true;
                                        lancementService(startErreur);
                                    }
                                    catch (Exception lls)
                                    {
                                        // After a failed test query, the strings come back from
                                        // the configuration with the "(LocalDb)\" source, so the
                                        // next pass resolves the pipe name again.
                                        if (CryptageApi.getConnectionString(connectionStringsName[0]).ConnectionString.Contains(@"(LocalDb)\"))
                                        {
                                            workEntities.ConnectionString = CryptageApi.getConnectionString(connectionStringsName[0]).ConnectionString;
                                        }
                                        //Param
                                        if (CryptageApi.getConnectionString(connectionStringsName[1]).ConnectionString.Contains(@"(LocalDb)\"))
                                        {
                                            paramsEntities.ConnectionString = CryptageApi.getConnectionString(connectionStringsName[1]).ConnectionString;
                                        }
                                        FichierLog.ecrireMessageFichierLog("taskLocalDb Exception", lls.Message);


                                    }


                                }
                                
                            }
                            catch (Exception nnb)
                            {
                                FichierLog.ecrireMessageFichierLog("taskLocalDb Exception1", nnb.Message);
                            }

                            // Every pass, including the one that completes startup, waits 5 s
                            // before the loop condition is checked again.
                            System.Threading.Thread.Sleep(5000);
                        }
                    }
                    catch (Exception ex)
                    {
                        FichierLog.ecrireMessageFichierLog("taskLocalDb Exception2", ex.Message);
                    }
                }));
                taskLocalDb.Start();                
                
            }
            else
            {
                // Without LocalDb, or after a configuration error, startup continues synchronously
                // on the start thread.
                lancementService(startErreur);
            }
        }


        /// <summary>
        /// Replaces each password or pwd value (case-insensitive, spaces allowed around '=') with
        /// *****, up to the next ';' or double quote, and keeps the key's original case.
        /// "Server=x;Password=abc;User Id=u" becomes "Server=x;Password=*****;User Id=u". Null or
        /// empty input is returned unchanged.
        /// </summary>
        private static String MasquerMotDePasse(String chaineConnexion)
        {
            if (String.IsNullOrEmpty(chaineConnexion))
                return chaineConnexion;
            return Regex.Replace(chaineConnexion, @"(password|pwd)\s*=\s*[^;""]*", "$1=*****", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Overwrites the field without disposing any current instance. stopTacheGestionProcess is
        /// the method that disposes and clears it.
        /// </summary>
        public static void startTacheGestionProcess()
        {
            TacheGestionProcess = new TacheGestionProcess();
        }

        /// <summary>
        /// Disposes and clears the process task. A second call finds null and does nothing.
        /// </summary>
        public static void stopTacheGestionProcess()
        {
            if (TacheGestionProcess != null)
            {
                TacheGestionProcess.Dispose();
                TacheGestionProcess = null;
            }
        }

        /// <summary>
        /// Public entry point to the protected OnStop, so the stop sequence can be called directly.
        /// </summary>
        public void debugStop()
        {
            OnStop();
        }

        /// <summary>
        /// Ends the LocalDb polling thread first, so it cannot launch startup while the tasks are
        /// being torn down. It then disposes every task and logs message 91002.
        /// </summary>
        protected override void OnStop()
        {
            stopTaskLocalDb = true;
            StopToutesLesTaches();
            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, GestionMessages.getMessage(91002, true, "FR"), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
        }

        /// <summary>
        /// Disposes in this order: RNDTS, the two singletons, SignalR (main process only),
        /// reconstruction, autonomous switch, WCF host, process task, queues, alarm. The null
        /// checks let it run after a partial start or a second time. Disposed task fields are
        /// cleared, but GestionApport and GestionQuaiTransfert keep their references.
        /// </summary>
        private static void StopToutesLesTaches()
        {
            if (TacheRNDTS != null)
            {
                TacheRNDTS.Dispose();
                TacheRNDTS = null;
            }
            try
            {
                if (GestionApport != null)
                {
                    GestionApport.Dispose();
                }
                if (GestionQuaiTransfert != null)
                {
                    GestionQuaiTransfert.Dispose();
                }
            }
            catch (Exception e)
            {

            }

            if (GestionModeAutonome.ProcessGeneral)
            {
                try
                {
                    SignalRApp.Stop();
                }
                catch (Exception e)
                {

                }
            }
          
            if (TacheReconstructionPesees != null)
            {
                TacheReconstructionPesees.Dispose();
                TacheReconstructionPesees = null;
            }
            if (TacheBasculementModeAutonome != null)
            {
                TacheBasculementModeAutonome.Dispose();
                TacheBasculementModeAutonome = null;
            }
            if (hoteServiceWCF != null)
            {
                try
                {
                    hoteServiceWCF.Close();
                }
                catch (Exception e)
                {

                }
                hoteServiceWCF = null;
            }

            if (TacheGestionProcess != null)
            {
                TacheGestionProcess.Dispose();
                TacheGestionProcess = null;
            }
            if (TachesGestionQueuesProcess != null)
            {
                TachesGestionQueuesProcess.Dispose();
                TachesGestionQueuesProcess = null;
            }
            if (TacheGestionAlarmeDefaut != null)
            {
                TacheGestionAlarmeDefaut.Dispose();
                TacheGestionAlarmeDefaut = null;
            }
        }



        /// <summary>
        /// Returns message 91005 when no host exists, 91003 when the host is open and 91004
        /// otherwise. When a base address exists, the first one is appended in single quotes.
        /// </summary>
        public static String LectureInfosHoteServiceWCF()
        {
            String vmsg = GestionMessages.getMessage(91005, true, "FR");
            if (hoteServiceWCF != null)
            {
                if (hoteServiceWCF.State == CommunicationState.Opened)
                {
                    vmsg = GestionMessages.getMessage(91003, true, "FR");
                }
                else
                {
                    vmsg = GestionMessages.getMessage(91004, true, "FR");
                }
                if (hoteServiceWCF.BaseAddresses != null && hoteServiceWCF.BaseAddresses.Count > 0)
                {
                    vmsg = vmsg + "'" + hoteServiceWCF.BaseAddresses.FirstOrDefault().ToString() + "'";
                }
            }
            return vmsg;

        }

        /// <summary>
        /// Le signal vers le process secondaire se fait via SignalR
        /// </summary>
        /// <returns></returns>
        public static bool DemandeInitialisationParametres()
        {
            // Sets a flag on the running process task and returns true. It returns false when that
            // task is absent: on a non-main process, after a failed start, or after
            // stopTacheGestionProcess.
            if (TacheGestionProcess != null)
            {
                TacheGestionProcess.demandeInitialisationParametres = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Redemarre le service
        /// </summary>
        /// <returns></returns>
        public static bool RedemarrerService()
        {
            try
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, GestionMessages.getMessage(91058, true, "FR"), new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);

                // new Task with an async lambda lets the method return true as soon as the task is
                // started. Three seconds later the lambda ends the polling thread, disposes all
                // tasks, and launches cmd to stop the "VelvaVo" service, wait 30 s and start it
                // again. That name matches ServiceName set in InitializeComponent.
                Task Start = new Task(async () =>
                {
                    await Task.Delay(3000);
                    stopTaskLocalDb = true;
                    StopToutesLesTaches();
                    Process p = new Process();
                    ProcessStartInfo srt = new ProcessStartInfo();
                    srt.CreateNoWindow = true;
                    srt.FileName = "cmd.exe";
                    srt.Arguments = @"/C net stop VelvaVo && timeout /T 30 /NOBREAK && net start VelvaVo ";
                    srt.LoadUserProfile = false;
                    srt.UseShellExecute = false;
                    srt.WindowStyle = ProcessWindowStyle.Hidden;
                    p.StartInfo = srt;
                    p.Start();

                });
                Start.Start();
                return true;
            }
            catch (Exception e)
            {
                // Only a failure to log the event or to create or start the task ends here. Errors
                // inside the delayed work are not reported to the caller.
                return false;
            }
        }

        /// <summary>
        /// Runs "SqlLocalDB.exe info &lt;instance&gt;" with double quotes removed from the instance
        /// name, or an empty name if null, and reads its standard output. "All" returns the full
        /// output. Any other itemName returns the first line starting with that label, with the
        /// label removed and trimmed: "Instance pipe name: X" gives "X". It returns null when no
        /// line matches, and throws ApplicationException with the error output when standard output
        /// is empty.
        /// </summary>
        public static String GetInfo(string pathToSqlLocalDB = @"SqlLocalDB.exe", string instanceName = @"GALNEVIA_MASTERK", string itemName = "All")
        {
            Process p = new Process();
            p.StartInfo = new ProcessStartInfo(
                String.Format("\"{0}\" info \"{1}\"", pathToSqlLocalDB, (instanceName ?? "").Replace("\"", ""))
                );
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.Start();
            p.WaitForExit();

            string output_string = null;
            // Standard output is read only after the process has exited, and it is empty when the
            // tool reports an error, which selects the throwing branch below.
            using (StreamReader reader = p.StandardOutput)
            {
                output_string = reader.ReadToEnd();
                reader.Close();
            }

            if (output_string != null && output_string.Length>0)
            {
                
                if ("All" == itemName)
                {
                    return output_string;
                }

                output_string = output_string.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Where(line => line.StartsWith(itemName))
                    .Select(line => line.Replace(itemName, "").Trim())
                    .FirstOrDefault();
                if (output_string != null)
                    return output_string;
                return null;
            }
            else
            {
                using (StreamReader reader = p.StandardError)
                {
                    output_string = reader.ReadToEnd();
                    reader.Close();
                }

                throw new ApplicationException(output_string);
            }
    }

        /// <summary>
        /// Release the resources of the service
        /// </summary>
        /// <param name="disposing">dispose or not dispose</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit dispose, then lets ServiceBase
            // release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Sets ServiceName to "VelvaVo", the same name the net stop and net start commands in
        /// RedemarrerService use.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "VelvaVo";
        }
        #endregion
    }
}

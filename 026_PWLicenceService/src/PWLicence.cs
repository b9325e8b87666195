/*
 * Runs a Windows service that loads a database connection setting from the service's own config
 * file, resolves it for a LocalDB instance when needed, and then hosts a SignalR web app over OWIN
 * on a configured port. For a connection string that does not point at LocalDB, OnStart calls the
 * CryptageApi steps with AES, decrypts the string and calls Licence.New. When the resulting string
 * points at LocalDB, a background thread asks SqlLocalDB.exe for the instance pipe name every five
 * seconds, swaps it into the static connection string, tests a query, and only then calls
 * lancementService. Otherwise OnStart calls lancementService directly. The static stopTaskLocalDb
 * flag is shared by the polling thread and OnStop.
 */
using AldaBex;
using EvbeRel.Work;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin.Hosting;
using Newtonsoft.Json;
using PWLicenceService.Apis;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Utils.API;
using WorkEntities;

namespace PWLicenceService
{
    public partial class PWLicence : ServiceBase
    {
        /// <summary>
        /// Handle returned by WebApp.Start; OnStop disposes it to shut the web host down, and it
        /// stays null if the start failed or was never reached.
        /// </summary>
        IDisposable SignalRApp;
        /// <summary>
        /// Ends the LocalDB polling loop; the thread sets it once the database answers, and OnStop
        /// sets it as well.
        /// </summary>
        static bool stopTaskLocalDb = false;

        public PWLicence()
        {
            InitializeComponent();

        }

        protected override void OnStart(string[] args)
        {
            // Set when any encryption, decryption or licence step fails; on the non-LocalDB path
            // it is passed to lancementService, where it triggers a restart.
            bool erreurCryptageAPI = false;

            eventLog.Source = "PWLicence";
            eventLog.Log = "PWServices";

            // The event log is registered before any other SetLog call, so every later entry goes
            // to this source and log.
            EventLogApi.Set(eventLog);

            EventLogApi.SetLog("OnStart", EventLogEntryType.Information);

            this.AutoLog = true;

            // CodeBase is a URI, so Uri.LocalPath turns it into the file path of the service
            // executable, whose config is then loaded.
            CryptageApi.getConfig(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            string[] connectionStringsName = { "workEntities" };
            var wSetting = CryptageApi.getConnectionString(connectionStringsName[0]);

            if (wSetting != null)
            {
                EventLogApi.SetLog("wSetting.ProviderName=" + wSetting.ProviderName, EventLogEntryType.Information);
            }

            // A LocalDB connection string is used as read, without the encryption steps; the
            // "(LocalDb)\" test is case-sensitive as written.
            if (wSetting != null && wSetting.ConnectionString.Contains(@"(LocalDb)\"))
            {
                    if (wSetting != null)
                    {
                        workEntities.ConnectionString = wSetting.ConnectionString;
                        workEntities.Provider = CryptageApi.getProvider(wSetting.ProviderName);
                    }
            }
            else
            { 

                // CryptConfig reports success as a bool; a false result or an exception sets the
                // error flag, and the decryption block below is then skipped.
                try
                {
                    foreach (var s in connectionStringsName)
                    {
                        EventLogApi.SetLog("connectionStringsName=" + s, EventLogEntryType.Information);
                    }

                    if (CryptageApi.CryptConfig(connectionStringsName))
                    {

                        CryptageApi.configurationBuild(connectionStringsName, CryptageApi.CryptoEnum.Aes);

                    }
                    else
                    {
                        EventLogApi.SetLog("Erreur CryptConfig", EventLogEntryType.Error);

                        erreurCryptageAPI = true;
                }
                                
                }

                catch (Exception ex)
                {
                    erreurCryptageAPI = true;
                }

                // Decryption and Licence.New run only if the previous stage succeeded; a failure
                // here also sets the flag.
                if (!erreurCryptageAPI)
                    try
                    {
                        var wSettings = CryptageApi.getConnectionString(connectionStringsName[0]);

                        if (wSettings != null)
                        {
                            // The stored string is decrypted before use, so
                            // workEntities.ConnectionString holds plain text from here on.
                            workEntities.ConnectionString = CryptageApi.Decrypt(wSettings.ConnectionString);
                            workEntities.Provider = CryptageApi.getProvider(wSettings.ProviderName);
                        }

                        Licence.New("0112");

                    }
                    catch (Exception e)
                    {
                        erreurCryptageAPI = true;
                    }


            }


            // This is checked after decryption, so a decrypted string that names a LocalDB
            // instance also takes the polling path.
            if (workEntities.ConnectionString.Contains(@"(LocalDb)\"))
            {

                stopTaskLocalDb = false;

                // Polling runs on its own thread so OnStart can return while the LocalDB instance
                // may still be starting; lancementService is then called from this thread.
                Thread TaskLocalDb = new Thread(delegate ()
                  {

                      try
                      {
                          // Takes the value after "data source=" up to the next semicolon. For
                          // example, "Data Source=(LocalDb)\Inst;..." gives source
                          // "(LocalDb)\Inst" and updateableSource "Inst".
                          string source = workEntities.ConnectionString.Substring(workEntities.ConnectionString.ToLower().IndexOf("data source=") + "data source=".Length).Split(';')[0];
                          string updateableSource = source.Substring(source.IndexOf(@"(LocalDb)\") + @"(LocalDb)\".Length);

                          while (!stopTaskLocalDb)
                          {

                              try
                              {

                                  string data = null;

                                  try
                                  {
                                      // Tries the English label first, then the French one, which
                                      // has a non-breaking space before its colon; null means
                                      // neither label was found in the output.
                                      data = GetInfo("SqlLocalDB.exe", updateableSource, "Instance pipe name:");

                                      if (data == null)
                                          data = GetInfo("SqlLocalDB.exe", updateableSource, "Nom de canal de l'instance\u00A0:");

                                  }
                                  catch (Exception aee)
                                  {
                                      EventLogApi.SetLog("LocalDb Exception GetInfo" + aee.Message, EventLogEntryType.Error);
                                  }

                                  if (data != null && data.Length > 0)
                                  {
                                      // The whole data source value is replaced by the pipe name,
                                      // so the connection goes straight to the named pipe.
                                      workEntities.ConnectionString = workEntities.ConnectionString.Replace(source, data);


                                      try
                                      {

                                          using (workEntities ctx = new workEntities())
                                          {
                                              // Counting rows forces a real query, so reaching the
                                              // next line shows the pipe-based connection works.
                                              ctx.Z_Utilisateur.Count();


                                          }

                                          // The flag is set before the licence call and the
                                          // launch, so the loop ends after this pass; the
                                          // five-second sleep still runs once.
                                          stopTaskLocalDb = true;

                                          EventLogApi.SetLog("taskLocalDb OK !!!", EventLogEntryType.Information);

                                          Licence.New("0112");

                                          lancementService(false);
                                      }
                                      catch (Exception ee)
                                      {
                                          // Puts back the string from config so the next pass
                                          // again finds the original data source text to replace.
                                          workEntities.ConnectionString = CryptageApi.getConnectionString(connectionStringsName[0]).ConnectionString;

                                          EventLogApi.SetLog("taskLocalDb Exception : " + ee.Message, EventLogEntryType.Error);
                                      }

                                  }
                              }
                              catch (Exception ee)
                              {
                                  EventLogApi.SetLog("taskLocalDb Exception1 : " + ee.Message, EventLogEntryType.Error);

                              }

                              // Waits five seconds between attempts; this also runs after success,
                              // before the loop reads the flag.
                              System.Threading.Thread.Sleep(5000);

                          }
                      }
                      catch (Exception ee)
                      {
                          EventLogApi.SetLog("taskLocalDb Exception2 : " + ee.Message, EventLogEntryType.Error);
                      }
                  }
                );

                TaskLocalDb.Start();

            }
            else
            {
                lancementService(erreurCryptageAPI);
            }

            base.OnStart(args);
        }

        /// <summary>
        /// Runs `SqlLocalDB info "&lt;instance&gt;"` with any quotes stripped from the name, waits
        /// for the process to exit and reads stdout. With "All" it returns the whole output.
        /// Otherwise it returns the first line that starts with itemName, with the label removed
        /// and trimmed, or null if no line matches. If stdout is empty, it reads stderr and throws
        /// an ApplicationException that carries that text.
        /// </summary>
        public static string GetInfo(string pathToSqlLocalDB = "SqlLocalDB.exe", string instanceName = "GALNEVIA_ELNEVEX", string itemName = "All")
        {
            var proc = new Process();
            proc.StartInfo = new ProcessStartInfo(pathToSqlLocalDB, string.Format("info \"{0}\"", (instanceName ?? "").Replace("\"", "")));
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = true;
            proc.Start();
            proc.WaitForExit();

            string output = null;
            using (var stream = proc.StandardOutput)
            {
                output = stream.ReadToEnd();
                stream.Close();

                EventLogApi.SetLog(string.Format("\"{0}\" info \"{1}\"", pathToSqlLocalDB, instanceName) + "=" + output, EventLogEntryType.Information);
            }
            if (!string.IsNullOrEmpty(output))
            {
                if (itemName == "All")
                {
                    return output;
                }

                // Example: with itemName "Instance pipe name:", the line "Instance pipe name: X"
                // yields "X". Replace removes every occurrence of the label in the line.
                output = output
                    .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Where(line => line.StartsWith(itemName))
                    .Select(line => line.Replace(itemName, "").Trim())
                    .FirstOrDefault();

                if (output != null)
                {
                    EventLogApi.SetLog("Output=" + output, EventLogEntryType.Information);

                    return output;
                }

                return null;
            }

            using (var stream = proc.StandardError)
            {
                output = stream.ReadToEnd();
                stream.Close();
            }

            // Reached only when stdout was empty; the stderr text becomes the exception message.
            throw new ApplicationException(output);
        }

        private void lancementService(bool ErreurCryptageAPI)
        {

            if (ErreurCryptageAPI)
            {

                // Starts a separate cmd process that waits 10 seconds and then runs net start for
                // this service, then throws so the current start fails and a fresh start is
                // requested afterwards.
                Task a = new Task(() =>
                {
                    Process p = new Process();
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.CreateNoWindow = true;           // Ne pas créer de fenêtre 
                    psi.FileName = "cmd.exe";            // Utiliser la console 
                    psi.Arguments = "/C timeout /T 10 /NOBREAK && net start PWLicenceService ";
                    psi.LoadUserProfile = false;         // Ne pas charger le profil
                    psi.UseShellExecute = false;         // Ne pas utiliser d'éléments du Shell
                    psi.WindowStyle = ProcessWindowStyle.Hidden;  // Cacher la fenêtre de commande

                    p.StartInfo = psi;
                    p.Start();

                    EventLogApi.SetLog("Restart query", EventLogEntryType.Information);
                });
                a.Start();

                // On the non-LocalDB path this exception leaves OnStart, so the service control
                // manager records a failed start.
                throw new Exception("OnStart Error CryptConfig");
            }

            bool https = Properties.Settings.Default.Https;
            int port = Properties.Settings.Default.Port;

            EventLogApi.SetLog("In OnStart.", EventLogEntryType.Information);

            StartOptions options = new StartOptions(string.Format("{0}:{1}", https ? "https://+" : "http://*", port))
            {
                ServerFactory = "Microsoft.Owin.Host.HttpListener",
            };

            try
            {
                SignalRApp = WebApp.Start<Startup>(options);
                EventLogApi.SetLog(String.Format("SetServer at : {0}", string.Join(", ", options.Urls)), EventLogEntryType.Information);
            }

            catch (Exception exception)
            {
                // A failed web start is only logged; the timer and the check on the other service
                // still run.
                EventLogApi.SetLog(String.Format("Error connection, server at : {0}. {1}", string.Join(", ", options.Urls), ExceptionApi.ExceptionMessage(exception)), EventLogEntryType.Error);
            }

            // Fires every 60000 ms, that is once a minute, and each tick writes a "Loop" entry.
            System.Timers.Timer timer = new System.Timers.Timer(60000);
            timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
            timer.Start();
            try
            {
                // If the named service is stopped, a task waits 3 seconds and then runs cmd, which
                // waits 10 more seconds before net start. ServiceController.Status throws if the
                // service does not exist, and the empty catch ignores that.
                ServiceController service = new ServiceController("VelvaVo");
                if (service.Status == ServiceControllerStatus.Stopped)
                {
                    Task a = new Task(async () =>
                    {
                        await Task.Delay(3000);
                        Process p = new Process();
                        ProcessStartInfo psi = new ProcessStartInfo();
                        psi.CreateNoWindow = true;           // Ne pas créer de fenêtre 
                        psi.FileName = "cmd.exe";            // Utiliser la console 
                        psi.Arguments = "/C timeout /T 10 /NOBREAK && net start VelvaVo ";
                        psi.LoadUserProfile = false;         // Ne pas charger le profil
                        psi.UseShellExecute = false;         // Ne pas utiliser d'éléments du Shell
                        psi.WindowStyle = ProcessWindowStyle.Hidden;  // Cacher la fenêtre de commande

                        p.StartInfo = psi;
                        p.Start();
                    });
                    a.Start();
                }

            }
            catch (Exception)
            {
            }
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            EventLogApi.SetLog("Loop", EventLogEntryType.Information);
        }

        /// <summary>
        /// Lets internal callers run the protected OnStart outside the service control manager.
        /// </summary>
        internal void TestStartup(string[] args)
        {
            EventLogApi.SetLog("In TestStartUp.", EventLogEntryType.Information);

            this.OnStart(args);
        }

        protected override void OnStop()
        {
            EventLogApi.SetLog("In OnStop.", EventLogEntryType.Information);
            // The polling thread stops at its next flag check; it may first finish its current
            // pass and its sleep.
            stopTaskLocalDb = true;
            try
            {
                // Disposing the handle stops the OWIN web app; a logging failure is swallowed so
                // base.OnStop is still reached.
                if (SignalRApp != null)
                    SignalRApp.Dispose();
            }
            catch (Exception exception)
            {
                try
                {
                    EventLogApi.SetLog(ExceptionApi.ExceptionMessage(exception), EventLogEntryType.Error);
                }
                catch (Exception ee) { }
            }
            base.OnStop();
        }

        protected override void OnContinue()
        {
            EventLogApi.SetLog("In OnContinue.", EventLogEntryType.Information);
            base.OnContinue();
        }

        protected override void OnPause()
        {
            EventLogApi.SetLog("In OnPause.", EventLogEntryType.Information);
            base.OnPause();
        }
    }
}

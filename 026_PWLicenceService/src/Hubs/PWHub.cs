/*
 * SignalR hub that gives connected clients the machine serial number, licence reading and
 * properties, weighing checks, post waypoint configuration, user-to-user messages, entity lookup
 * by key, a service restart and a list of connected users. Most methods first check IsConnected()
 * from BaseHub and find the caller with UserFromId(Context.ConnectionId), whose Z_Utilisateur.Id
 * is sent as the sender of each message. Licence state is read through the static Licence class
 * and post configuration through JSONPostWayPointApi.Get(). SetKey ends by calling setLicence,
 * which pushes the full property set to every client.
 */
using AldaBex;
using Microsoft.AspNet.SignalR;
using Newtonsoft.Json;
using DravoNia.Apis;
using DravoNia.Models;
using PWLicenceService.Apis;
using PWLicenceService.Hubs;
using PWLicenceService.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using Utils;
using Utils.API;

namespace PWLicenceService.Hubs
{
    public class PWHub : BaseHub
    {

        public PWHub()
        {
            // Calls JSONPostWayPointApi.Get() once per hub instance and discards the result; the
            // post-configuration methods call Get() again themselves.
            JSONPostWayPointApi.Get();
        }

        /// <summary>
        /// Get Seriall Number of Server
        /// </summary>
        /// <returns></returns>
        public string SerialNumber()
        {
            if (IsConnected())
                return Licence.lectureNumeroSerieOrdinateur();

            // A caller that is not connected gets null rather than the serial number.
            return null;
        }

        /// <summary>
        /// Read Licence Key and save results in file
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool SetKey(string key)
        {
            bool isModified = false;

            // Short-circuit order means ReadLicence is never called with a null key or for a
            // caller that is not connected.
            if (IsConnected() && key != null && Licence.ReadLicence(key))
            {
                isModified = true;
            }

            // Runs whether or not the key was accepted, so every client gets a property broadcast
            // even after a rejected key.
            setLicence();

            return isModified;
        }

        /// <summary>
        /// Get List of Licence properties
        /// </summary>
        /// <param name="propertiesName"></param>
        /// <returns></returns>
        public Dictionary<string, object> LicenceProperties(List<string> propertiesName)
        {
            Dictionary<string, Object> propertiesValues = new Dictionary<string, Object>();

            if (IsConnected())
            {
                Licence licence = Licence.Get();

                // A null or empty list selects every public property name of Proprietes through
                // reflection; a duplicate name in the given list makes Dictionary.Add throw.
                foreach (var name in (propertiesName != null && propertiesName.Count > 0) ? propertiesName : typeof(Proprietes).GetProperties().Select(w => w.Name).ToList())
                    propertiesValues.Add(name, licence.GetValue(name));
            }

            return propertiesValues;
        }

        /// <summary>
        /// Send message to All clients when licence file is changed
        /// </summary>
        internal override void setLicence()
        {
            base.setLicence();

            // The empty list asks for all properties; LicenceProperties still checks IsConnected()
            // for the current context, so a caller that is not connected gives every client an
            // empty dictionary.
            Clients.All.setProperties(LicenceProperties(new List<string>()));
        }

        /// <summary>
        /// Send Message to the UsersServices list
        /// </summary>
        /// <param name="users"></param>
        /// <param name="message"></param>
        public void SendMessageToUsers(string[] users, string message)
        {
            if (IsConnected())
            {
                var user = UserFromId(Context.ConnectionId);

                if (user != null && users != null)
                {
                    if (users.Where(w => !string.IsNullOrWhiteSpace(w)).Count() > 0)
                    {
                        // Blank names are skipped, and one user name can match several
                        // connections, each of which receives the message.
                        foreach (var userName in users.Where(w => !string.IsNullOrWhiteSpace(w)))
                        {
                            var userClients = UsersFromUserName(userName);

                            foreach (var userClient in userClients)
                            {
                                Clients.Client(userClient.UserContext.ConnectionId).recieveMessage(user.Z_Utilisateur.Id, message);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Read Post Configuration
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public PostWayPoint GetPostConfig(int? key)
        {
            return JSONPostWayPointApi.Get().GetPostWayPoint(key);
        }


        /// <summary>
        /// Read Post Configuration
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public PostWayPoint WayPoints(int? key)
        {
            return JSONPostWayPointApi.Get().WayPoints(key);
        }


        /// <summary>
        /// Save Post Configuration
        /// </summary>
        /// <param name="postWayPoint"></param>
        /// <returns></returns>
        public bool SetPostConfig(PostWayPoint postWayPoint)
        {
            return JSONPostWayPointApi.Get().SetPostWayPoint(postWayPoint);
        }


        /// <summary>
        /// Send Message to User
        /// </summary>
        /// <param name="user"></param>
        /// <param name="message"></param>
        public void SendMessageToUser(string user, string message)
        {
            if (IsConnected())
            {
                var client = UserFromId(Context.ConnectionId);
                if (client != null)
                {
                    // Unlike SendTo, every connection matching the user name is reached, and the
                    // name is not checked for blank values.
                    foreach (var c in UsersFromUserName(user))
                        Clients.Client(c.UserContext.ConnectionId).recieveMessage(client.Z_Utilisateur.Id, message);
                }
            }
        }

        /// <summary>
        /// Send Message To All Users
        /// </summary>
        /// <param name="message"></param>
        public void SendMessage(string message)
        {
            if (IsConnected())
            {
                var user = UserFromId(Context.ConnectionId);

                if (user != null)
                {
                    Clients.All.recieveMessage(user.Z_Utilisateur.Id, message);
                }
            }
        }

        /// <summary>
        /// Send Message To User
        /// </summary>
        /// <param name="id"></param>
        /// <param name="message"></param>
        public void SendTo(string id, string message)
        {
            if (IsConnected())
            {
                // The id argument is looked up as a user name, and only the single connection
                // UserFromUserName returns gets the message.
                var user = UserFromUserName(id);
                var cUser = UserFromId(Context.ConnectionId);
                if (user != null && cUser != null)
                {
                    Clients.Client(user.UserContext.ConnectionId).recieveMessage(cUser.Z_Utilisateur.Id, message);
                }
            }
        }

        /// <summary>
        /// Check if can use SetWeight
        /// </summary>
        /// <returns></returns>
        public bool CanWeigh()
        {
            return Licence.CanWeigh();
        }

        /// <summary>
        /// Reset the flux counter when a new month has started
        /// </summary>
        public void CheckDay()
        {
            Licence.CheckDay();
        }

        /// <summary>
        /// Verify if can weigh, if can, increase the flux
        /// </summary>
        /// <returns></returns>
        public bool CanSetWeight()
        {
            return Licence.CanSetWeight();
        }

        /// <summary>
        /// Find a specific row from DB
        /// </summary>
        /// <param name="dbSetName"></param>
        /// <param name="Keys"></param>
        /// <returns></returns>
        public Model Find(string dbSetName, params Object[] Keys)
        {
            Object result = null;
            Model resultModel = null;
            try
            {
                // The context is created before the connection check, so a failure while building
                // it is caught and returned as a Model message.
                var context = new EvbeRel.Work.workEntities();

                if (IsConnected() && Keys != null)
                {
                    // les clés entières arrivent du JSON en long
                    Keys = Keys.Select(k => k is long l ? (object)(int)l : k).ToArray();

                    // One key is passed as a single object, several as the whole array; an empty
                    // array leaves result null.
                    if (Keys.Count() == 1)
                    {
                        result = context.Find(dbSetName, Keys.FirstOrDefault());
                    }

                    else if (Keys.Count() > 1)
                    {
                        result = context.Find(dbSetName, Keys);
                    }
                }

                // A null result, from a caller that is not connected, null or empty keys or no
                // matching row, gives an empty Model instead of null.
                if (result != null)
                {
                    resultModel = Model.EntityModel(result);
                }
                else
                {
                    resultModel = new Model();
                }
            }
            catch (Exception ex)
            {
                // The error is written to the event log and returned inside the Model, so the
                // client gets a message rather than a hub exception.
                EventLogApi.SetLog(ExceptionApi.ExceptionMessage(ex), EventLogEntryType.Error);
                resultModel = new Model(message: ExceptionApi.ExceptionMessage(ex));
            }

            return resultModel;
        }

        public bool RestartService()
        {
            try
            {
                // The delay lets the method return true to the caller before the stop command
                // runs; the async lambda means the task counts as finished at its first await.
                var task = new Task(async () =>
                {
                    await Task.Delay(3000);
                    EventLogApi.SetLog("Restart", EventLogEntryType.Information);

                    Process p = new Process();

                    ProcessStartInfo ps = new ProcessStartInfo();
                    ps.CreateNoWindow = true;
                    ps.FileName = "cmd.exe";
                    // With /C and &&, cmd runs net start only if net stop succeeded, and the
                    // separate cmd process is what issues the start after the service has stopped.
                    ps.Arguments = @"/C net stop PWLicenceService && net start PWLicenceService ";
                    ps.LoadUserProfile = false;
                    ps.UseShellExecute = false;
                    ps.WindowStyle = ProcessWindowStyle.Hidden;

                    p.StartInfo = ps;
                    p.Start();
                });

                task.Start();

                return true;
            }
            catch (Exception ex)
            {
                // Only failures while creating or starting the task reach this catch; exceptions
                // thrown after the delay are never seen here.
                return false;
            }
        }

        public List<string> GetUsers()
        {
            List<string> users = new List<string>();

            foreach (var user in Users)
            {
                var time = "";

                // Tocken times LoopTime is treated as milliseconds: with LoopTime 1000 and Tocken
                // 5000 that is 5000 s, above 3600 but not 86400, so it is shown in minutes as
                // 5000000 / 60000, about 83 mn.
                if (user.Tocken * BaseHub.LoopTime / 1000 > 86400)
                {
                    time = ((user.Tocken * BaseHub.LoopTime) / 3600000).ToString() + " h";
                }
                else if (user.Tocken * BaseHub.LoopTime / 1000 > 3600)
                {
                    time = ((user.Tocken * BaseHub.LoopTime) / 60000).ToString() + " mn";
                }
                else
                {
                    time = ((user.Tocken * BaseHub.LoopTime) / 1000).ToString() + " s";
                }

                // Task users are left out of the list even though their time is computed; a
                // missing Z_Utilisateur shows as an empty id.
                if (!user.IsTaskUser)
                    users.Add(string.Format(@"User : {0}, IP Adress : {1}, Time : {2}", user.Z_Utilisateur?.Id ?? "", user.ClientAdresseIP, time));
            }

            return users;
        }
    }
}

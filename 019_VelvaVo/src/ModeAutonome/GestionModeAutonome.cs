using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using EvbeRel.Work;
using VelvaVo.Donnees;
using VelvaVo.Evenements;
using VelvaVo.Properties;
using VelvaVo.SignalR.Serveur;

namespace VelvaVo.ModeAutonome
{
    /// <summary>
    /// Mode autonome : un process secondaire par point de passage (PMPointPassage.UrlServiceAutonome) continue à peser
    /// quand le process principal (Settings.UrlProcessPrincipal) est injoignable
    /// </summary>
    public static class GestionModeAutonome
    {
        /// <summary>
        /// Process principal (vrai tant que le démarrage ne désigne pas ce poste comme process secondaire d'un point de passage)
        /// </summary>
        public static bool ProcessGeneral { get; private set; } = true;

        /// <summary>
        /// Mode autonome en cours (process secondaire)
        /// </summary>
        public static bool Actif { get; private set; } = false;

        /// <summary>
        /// Un seul pont sur le site : les pesées autonomes n'ont pas à être reconstruites
        /// </summary>
        public static bool PointPassageUnique { get; private set; } = false;

        /// <summary>
        /// Point de passage du process secondaire (-1 pour le process principal)
        /// </summary>
        public static int PointPassageId { get; private set; } = -1;

        /// <summary>
        /// Mode autonome demandé par le process principal (ou PMPointPassage.ModeAutonomeActif) : la connexion retrouvée ne le quitte pas
        /// </summary>
        public static bool ModeManuel { get; private set; } = false;

        private static readonly object verrou = new object();

        #region Initialisation

        /// <summary>
        /// Lecture du rôle du process : secondaire si un point de passage à mode autonome désigne ce poste, autre que celui du process principal
        /// </summary>
        public static void Initialisation()
        {
            // Reset first so that a repeated call, or a call where no point of passage matches,
            // leaves this post as the principal process, inactive and not in forced mode.
            ProcessGeneral = true;
            PointPassageId = -1;
            Actif = false;
            ModeManuel = false;
            try
            {
                // Zero or one active bridge gives true. This is computed before the loop, so a
                // later exception in the loop still keeps it, but PointPassageUnique is not reset
                // in the catch.
                PointPassageUnique = Repository<PMPont>.Count(w => w.Actif) <= 1;

                string hotePrincipal = Hote(Settings.Default.UrlProcessPrincipal);
                foreach (PMPointPassage pointPassage in Repository<PMPointPassage>.Get(w => w.ModeAutonomeDisponible && w.UrlServiceAutonome != null && w.UrlServiceAutonome != ""))
                {
                    string hote = Hote(pointPassage.UrlServiceAutonome);
                    if (!String.Equals(hote, hotePrincipal, StringComparison.OrdinalIgnoreCase) && HoteLocal(hote))
                    {
                        ProcessGeneral = false;
                        PointPassageId = pointPassage.Id;
                        ModeManuel = pointPassage.ModeAutonomeActif;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure falls back to the principal role. Actif and ModeManuel are already
                // false from the reset.
                ProcessGeneral = true;
                PointPassageId = -1;
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }
        }

        private static string Hote(string url)
        {
            if (String.IsNullOrEmpty(url))
            {
                return "";
            }
            string hote = url.Contains("://") ? url.Substring(url.IndexOf("://") + 3) : url;
            return hote.Split(':', '/')[0].Trim();
        }

        private static bool HoteLocal(string hote)
        {
            try
            {
                if (String.Equals(hote, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                List<IPAddress> locales = Dns.GetHostAddresses(Dns.GetHostName()).ToList();
                // Local if any resolved address is loopback or belongs to this machine. A
                // resolution error gives false, so an unreachable host never makes this post a
                // secondary.
                return Dns.GetHostAddresses(hote).Any(ip => IPAddress.IsLoopback(ip) || locales.Contains(ip));
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Points de passage

        /// <summary>
        /// Le process gère ce point de passage : le principal tous, le secondaire le sien
        /// </summary>
        public static bool GestionPointPassage(int id)
        {
            return ProcessGeneral || id == PointPassageId;
        }

        /// <summary>
        /// Process principal : un point de passage à mode autonome n'a pas son process secondaire connecté hors mode autonome
        /// (ses pesées pourront être à reconstruire)
        /// </summary>
        public static bool processAutonomesConnectesInsuffisants()
        {
            // A secondary process always answers false.
            if (!ProcessGeneral)
            {
                return false;
            }
            List<int> attendus = Repository<PMPointPassage>.Get(w => w.Actif && w.ModeAutonomeDisponible && w.UrlServiceAutonome != null && w.UrlServiceAutonome != "").Select(w => w.Id).ToList();
            // The client list is copied under the hub's lock so that connections changing during
            // enumeration do not break it.
            lock (BaseHub._verrouListe)
            {
            // A secondary already in autonomous mode counts as missing, so its weighings may have
            // to be rebuilt.
            List<int> connectes = BaseHub.ListSignalRClient.ToList().OfType<SignalRClientProcessAutonome>().Where(w => !w.ModeAutonomeActif).Select(w => w.PontId).ToList();
            return attendus.Any(id => !connectes.Contains(id));
            }
        }

        #endregion

        #region Activation

        /// <summary>
        /// Ordre du process principal : mode autonome forcé
        /// </summary>
        public static void ActivationManuelle()
        {
            // Set before Activation, so the forced flag is recorded even when autonomous mode is
            // already active.
            ModeManuel = true;
            Activation();
        }

        /// <summary>
        /// Ordre du process principal : fin du mode autonome forcé
        /// </summary>
        public static void DesactivationManuelle()
        {
            ModeManuel = false;
            Desactivation();
        }

        /// <summary>
        /// Passage en mode autonome : le process secondaire gère son point de passage (TacheGestionProcess)
        /// </summary>
        public static void Activation()
        {
            lock (verrou)
            {
                // The check sits inside the lock. The task is started or stopped only once per
                // transition, and the principal never switches.
                if (ProcessGeneral || Actif)
                {
                    return;
                }
                Actif = true;
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, "Mode autonome : activation (PointPassageId=" + PointPassageId + ")", new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                ServiceVelvaVo.startTacheGestionProcess();
            }
        }

        /// <summary>
        /// Fin du mode autonome : le point de passage revient au process principal
        /// </summary>
        public static void Desactivation()
        {
            lock (verrou)
            {
                if (ProcessGeneral || !Actif)
                {
                    return;
                }
                Actif = false;
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, "Mode autonome : désactivation (PointPassageId=" + PointPassageId + ")", new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                ServiceVelvaVo.stopTacheGestionProcess();
            }
        }

        #endregion
    }
}

/*
 * Builds the in-memory set of peripheral groups (ponts and points d'accès) from the repository,
 * capped by counts read from the licence, and offers lookups over those groups and the peripherals
 * they contain. Initialisation reads the licence counts, creates the groups, creates the
 * radioactivité service instance and starts a background planning loop. Roughly once a minute,
 * that loop drives the SortieAuto relay of each ValmeTia.Borne from the site opening state and
 * each group's planning. ArretService disposes the process monitors, stops that loop, then
 * disposes the groups' processes, the radioactivité service and the peripherals, and empties the
 * shared list. MoniteurProcessGeneral is a watchdog that polls one process's motDeVie counter
 * about every 30 seconds and requests a parameter reinitialisation when the counter stops moving.
 */
using EvbeNex;
using TelneTec;
using ZennoTor;
using PellaBex;
using EvbeRel;
using VelvaVo.Api;
using VelvaVo.Evenements;
using VelvaVo.Gestion;
using VelvaVo.Messages;
using VelvaVo.ModeAutonome;
using VelvaVo.Peripheriques;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace VelvaVo.GroupesPeripheriques
{
    /// <summary>
    /// Holds all state statically, so there is a single set of groups per process, shared by the
    /// planning task and every caller of the lookup methods.
    /// </summary>
    public static class GestionGroupesPeripheriques
    {
        #region Variables privees
        /// <summary>
        /// Liste des groupes peripheriques
        /// </summary>
        static List<GroupePeripherique> ListeGroupesPeripheriques = new List<GroupePeripherique>();
        /// <summary>
        /// Nombre de Portique Radioactivite possible (Licence)
        /// </summary>
        public static int nbPortiquesRadioactivite = 0;
        /// <summary>
        /// Nombre de Caméras possible  (Licence)
        /// </summary>
        public static int nbCameras = 0;
        /// <summary>
        /// Nombre de Caméras LAPI possible  (Licence)
        /// </summary>
        public static int nbCamerasLAPI = 0;
        /// <summary>
        /// Nombre de ponts possibles  (Licence)
        /// </summary>
        public static int nbPonts = 0;
        /// <summary>
        /// Nombre de Points d'acces possibles  (Licence)
        /// </summary>
        public static int nbPointsAcces = 0;
        /// <summary>
        /// Nombre de Tags RFID possible  (Licence)
        /// </summary>
        public static int nbTagRFIDs = 0;
        /// <summary>
        /// Nombre de Modules ES possible  (Licence)
        /// </summary>
        public static int nbModulesES = 0;
        /// <summary>
        /// Nombre de barrieres connectees en IP  (Licence)
        /// </summary>
        public static int nbBarrieres = 0;
        /// <summary>
        /// Nombre d'Afficheur LCD  (Licence)
        /// </summary>
        public static int nbAfficheurs = 0;
        /// <summary>
        /// Starts true; Initialisation only ever sets it to false, when the licence application
        /// mode is Inconnu.
        /// </summary>
        public static bool pesageAutomatiqueAutorise = true;

        /// <summary>
        /// Tache Planning
        /// </summary>
        static Task taskPlanning = null;
        /// <summary>
        /// Stop flag polled by TaskPlanning at the top of each pass and after each one-second
        /// pause; ArretService sets it, waits for the task, then puts it back to false.
        /// </summary>
        static bool finTaskPlanning = false;
        #endregion

        #region Initialisation / Desinitialisation
        /// <summary>
        /// Methode assurant l'initialisation du service et des périphériques 
        /// </summary>
        public static void Initialisation()
        {

            ////////////////////////////////////////////////////////////////////////
            // Recuperation du nombre de ponts possibles defini dans la licence.
            ////////////////////////////////////////////////////////////////////////
            PWLicenceApiExt valeurs = (EvbeRel.API.PWLicenceApi.Get() as PWLicenceApiExt);
            // These counters are the licence quotas that the creation loops below consume, one
            // unit per repository row.
            nbPonts = valeurs.NombrePonts;
            nbPointsAcces = valeurs.NombreGroupesAcces;
            nbPortiquesRadioactivite = valeurs.NombrePortiquesRadioactivite;
            nbCameras = valeurs.NombreCameras;
            nbCamerasLAPI = valeurs.NombreCamerasLAPI;
            // Modules ES, barrières and afficheurs are not read from the licence; int.MaxValue
            // makes their count effectively unbounded.
            nbModulesES = int.MaxValue;
            nbBarrieres = int.MaxValue;
            nbTagRFIDs = valeurs.NombreTagRFID;
            nbAfficheurs = int.MaxValue;

            // If reading the application mode throws, the exception is swallowed and the flag
            // keeps whatever value it already had.
            try
            {

                if (valeurs.ModeApplication == Utils.API.ModeApplication.Inconnu)
                {
                    pesageAutomatiqueAutorise = false;
                }
            }
            catch (Exception)
            {
            }



            ////////////////////////////////////////////////////////////////////////
            // Recreation des ponts  (Si licence le permet)
            ////////////////////////////////////////////////////////////////////////
            try
            {
                // Repository read failures land in the outer catch and are logged as ExceptionBDD;
                // failures for a single row are caught inside the loop so the remaining rows are
                // still processed.
                List<EvbeRel.Work.PMPont> lp = Donnees.Repository<EvbeRel.Work.PMPont>.Get();
                if (lp != null)
                {
                    foreach (EvbeRel.Work.PMPont p in lp)
                    {
                        try
                        {

                            // The quota is checked before GestionModeAutonome decides whether this
                            // passage point is handled here. A row that is refused by that check
                            // still uses up one unit of quota.
                            if (nbPonts > 0)
                            {
                                if (GestionModeAutonome.GestionPointPassage(p.Id))
                                {
                                    // Groups are appended in repository order, ponts before points
                                    // d'accès, and that is the order every lookup below scans.
                                    ListeGroupesPeripheriques.Add(new Pont(p));
                                }
                            }
                            else
                            {
                                // The warning names the row by its CalcReference between two fixed
                                // texts from GestionMessages, so an operator can see which pont
                                // exceeded the licence.
                                string message = GestionMessages.getMessage(91060) + ": " + p.CalcReference + " " + GestionMessages.getMessage(91061);
                                // The source text is built from the current stack frame as
                                // declaring type name plus method name, for example
                                // GestionGroupesPeripheriques.Initialisation. Every log call in
                                // this file uses the same pattern.
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, message, new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." + new System.Diagnostics.StackFrame().GetMethod().Name);
                            }
                            // The counter is decremented for every row, created or not. With a
                            // licence of 2 and 3 rows, the rows see 2, 1 and 0, so only the third
                            // logs the warning, and nbPonts ends at -1. If the Pont constructor
                            // throws, the decrement is skipped.
                            nbPonts--;

                        }
                            catch (Exception Exp)
                        {
                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, Exp.Message, new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." + new System.Diagnostics.StackFrame().GetMethod().Name);
                        }
                    }
                }
            }
            catch (Exception Exp)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Exp.Message, new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." + new System.Diagnostics.StackFrame().GetMethod().Name);
            }

            ////////////////////////////////////////////////////////////////////////
            // Recreation des Acces (Si licence le permet)
            ////////////////////////////////////////////////////////////////////////
            try
            {
                List<EvbeRel.Work.PMPointAcces> lp = Donnees.Repository<EvbeRel.Work.PMPointAcces>.Get();
                if (lp != null)
                {
                    foreach (EvbeRel.Work.PMPointAcces p in lp)
                    {
                        try
                        {

                            // Same quota rule as for ponts, using nbPointsAcces. A point d'accès
                            // is created only while the remaining count is positive and
                            // GestionPointPassage accepts its Id.
                            if (nbPointsAcces > 0)
                            {
                                if (GestionModeAutonome.GestionPointPassage(p.Id))
                                {
                                    ListeGroupesPeripheriques.Add(new PointAcces(p));
                                }
                            }
                            else
                            {
                                string message = GestionMessages.getMessage(91060) + ": " + p.CalcReference + " " + GestionMessages.getMessage(91061);
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Avertissement, message, new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." + new System.Diagnostics.StackFrame().GetMethod().Name);
                            }
                            // Decremented for every row, including rows refused by the licence or
                            // by GestionPointPassage.
                            nbPointsAcces--;
                        }
                        catch (Exception Exp)
                        {
                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, Exp.Message, new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." + new System.Diagnostics.StackFrame().GetMethod().Name);
                        }
                    }
                }
            }
            catch (Exception Exp)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Exp.Message, new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." + new System.Diagnostics.StackFrame().GetMethod().Name);
            }

            // Creation de l'instance du Service portique radioactivite
            GestionRadioactivite.GetInstance();

            // The task is created and then started on the thread pool. It loops until
            // finTaskPlanning is set, so ArretService must run before Initialisation is called
            // again.
            taskPlanning = new Task(TaskPlanning);
            taskPlanning.Start();

        }

        /// <summary>
        /// Methode assurant l'arret du service et des périphériques 
        /// </summary>
        public static void ArretService()
        {
            // The process monitors are disposed before anything else, so that their watchdog tasks
            // begin shutting down first.
            GestionMoniteursProcess.GetInstance().Dispose();

            if (taskPlanning != null)
            {
                // The planning loop reads each group's process step and each Borne's RalroTix, so
                // it is stopped and awaited before those objects are disposed below. Wait returns
                // within about a second of setting the flag, plus the time of any pass already in
                // progress.
                finTaskPlanning = true;
                taskPlanning.Wait();
            }

            if (ListeGroupesPeripheriques != null)
            {
                foreach (GroupePeripherique gp in ListeGroupesPeripheriques)
                {
                    // Groups without a general process are skipped; the others have that process
                    // disposed.
                    if (gp.AMKProcessGeneral != null)
                    {
                        gp.AMKProcessGeneral.Dispose();
                    }
                }
            }
            // Errors while disposing the radioactivité service are swallowed so peripheral
            // disposal still runs.
            try
            {
                if (GestionRadioactivite.GetInstance() != null)
                {
                    GestionRadioactivite.GetInstance().Dispose();
                }

            }
            catch (Exception)
            {
            }
            try
            {
                foreach (GroupePeripherique gp in ListeGroupesPeripheriques)
                {
                    if (gp.ListePeripheriques != null)
                    {
                        foreach (Peripherique p in gp.ListePeripheriques)
                        {

                            // Only RalroTix objects that implement IDisposable are disposed; any
                            // exception stops this loop silently for all remaining peripherals.
                            if (p.RalroTix != null)
                            {
                                if (p.RalroTix is IDisposable)
                                {
                                    (p.RalroTix as IDisposable).Dispose();
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Emptying the list and resetting the flag lets a later Initialisation rebuild the
            // groups and start a fresh planning task that does not exit immediately.
            ListeGroupesPeripheriques.Clear();
            finTaskPlanning = false;
        }
        #endregion

        #region TaskPlanning
        /// <summary>
        /// One pass sets every Borne's SortieAuto relay, then the task sleeps about 60 seconds in
        /// one-second steps so a stop request is seen quickly. The relay number carries its
        /// polarity: a negative value means the relay at its absolute value is driven with the
        /// inverted state.
        /// </summary>
        static private void TaskPlanning()
        {
            while (!finTaskPlanning)
            {
                // When the site is open, each group's own planning decides the relay state; when
                // it is closed, every group takes the closed state.
                if (GestionPlanningBadge.SiteOuvert())
                {
                    foreach (GroupePeripherique gp in ListeGroupesPeripheriques)
                    {
                        // The planning is checked against the current local time on each pass, so
                        // a change of planning slot takes effect within about a minute.
                        if (GestionPlanningBadge.AccesAutorise(gp.PBPlanning, DateTime.Now))
                        {
                            // While authorised, groups whose general process is at
                            // EtapeHorsService are left untouched, and their relays keep their
                            // previous state.
                            if (!(gp.AMKProcessGeneral.EtapeEnCours is EtapeHorsService))
                            {
                                foreach (Peripherique p in gp.ListePeripheriques)
                                {
                                    // Stays null for any peripheral that is not a Borne, and then
                                    // nothing is written for it.
                                    int? noRelais = null;
                                    if (p is Borne)
                                    {
                                        noRelais = (p as Borne).RalroTix.LectureNoRelaisPourUnTypeAction(RalroTix.ETypeActionRelais.SortieAuto);
                                    }
                                    if (noRelais.HasValue)
                                    {
                                        // Example while authorised: a value of -3 writes false to
                                        // relay 3, and a value of 3 writes true to relay 3. The
                                        // unauthorised and closed-site branches write the opposite
                                        // values.
                                        if (noRelais.Value < 0)
                                        {
                                            // Only a Borne whose RalroTix is a ValmeTia.Borne can
                                            // receive the write; other Borne types are read but
                                            // not driven.
                                            if (p is Borne && (p as Borne).RalroTix is ValmeTia.Borne)
                                            {
                                                ((p as Borne).RalroTix as ValmeTia.Borne).EcritureRelaisSortie(Math.Abs(noRelais.Value), false);
                                            }
                                        }
                                        else
                                        {
                                            if (p is Borne && (p as Borne).RalroTix is ValmeTia.Borne)
                                            {
                                                ((p as Borne).RalroTix as ValmeTia.Borne).EcritureRelaisSortie(noRelais.Value, true);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The group is outside its planning: relays take the closed state,
                            // even when the group's process is at EtapeHorsService.
                            foreach (Peripherique p in gp.ListePeripheriques)
                            {
                                int? noRelais = null;
                                if (p is Borne)
                                {
                                    noRelais = (p as Borne).RalroTix.LectureNoRelaisPourUnTypeAction(RalroTix.ETypeActionRelais.SortieAuto);
                                }
                                if (noRelais.HasValue)
                                {
                                    if (noRelais.Value < 0)
                                    {
                                        if (p is Borne && (p as Borne).RalroTix is ValmeTia.Borne)
                                        {
                                            ((p as Borne).RalroTix as ValmeTia.Borne).EcritureRelaisSortie(Math.Abs(noRelais.Value), true);
                                        }
                                    }
                                    else
                                    {
                                        if (p is Borne && (p as Borne).RalroTix is ValmeTia.Borne)
                                        {
                                            ((p as Borne).RalroTix as ValmeTia.Borne).EcritureRelaisSortie(noRelais.Value, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Mettre toutes les bornes en mode sortie
                    foreach (GroupePeripherique gp in ListeGroupesPeripheriques)
                    {
                        // Site closed: every Borne of every group gets the same state as in the
                        // unauthorised branch, whatever its planning.
                        foreach (Peripherique p in gp.ListePeripheriques)
                        {
                            int? noRelais = null;
                            if (p is Borne)
                            {
                                noRelais = (p as Borne).RalroTix.LectureNoRelaisPourUnTypeAction(RalroTix.ETypeActionRelais.SortieAuto);
                            }
                            if (noRelais.HasValue)
                            {
                                if (noRelais.Value < 0)
                                {
                                    if (p is Borne && (p as Borne).RalroTix is ValmeTia.Borne)
                                    {
                                        ((p as Borne).RalroTix as ValmeTia.Borne).EcritureRelaisSortie(Math.Abs(noRelais.Value), true);
                                    }
                                }
                                else
                                {
                                    if (p is Borne && (p as Borne).RalroTix is ValmeTia.Borne)
                                    {
                                        ((p as Borne).RalroTix as ValmeTia.Borne).EcritureRelaisSortie(noRelais.Value, false);
                                    }
                                }
                            }
                        }
                    }
                }
                // Sixty one-second sleeps, checking the stop flag after each, give a period of
                // about a minute plus the time of the pass itself.
                for (int i = 0; i < 60; i++)
                {
                    Thread.Sleep(1000);
                    if (finTaskPlanning)
                    {
                        break;
                    }
                }

            }
        }
        #endregion

        #region Methodes publiques
        /// <summary>
        /// Methode permettant de savoir si aucun groupe peripherique n'a de processus en cours.
        /// </summary>
        /// <returns></returns>
        public static bool AucunProcessusEnCours()
        {
            // An empty list yields true; the scan stops at the first group that reports a process
            // in progress.
            bool bRt = true;

            foreach (GroupePeripherique gp in ListeGroupesPeripheriques)
            {
                if (!gp.AucunProcessusEnCours())
                {
                    bRt = false;
                    break;
                }
            }
            return bRt;
        }

        /// <summary>
        /// Méthode permettant de recuperer le premier GroupePeripherique de type T dont l'id est passe en parametre.
        /// </summary>
        /// <typeparam name="T">Type du GroupePériphérique Pont,PointAcces,</typeparam>
        /// <param name="Id">Id du groupePeripherique. //GroupePeripherique.Id</param>
        /// <returns>Un GroupePeripherique ou null si non trouve</returns>
        public static GroupePeripherique getGroupePeripherique<T>(int Id)
        {
            GroupePeripherique gp = null;

            if (ListeGroupesPeripheriques != null)
            {

                try
                {
                    // T is unconstrained, so the type test is a runtime "is" check. With no group
                    // of type T carrying this Id, the result is null, and it is also null after a
                    // logged exception.
                    gp = ListeGroupesPeripheriques.FirstOrDefault(w => w is T && w.Id == Id);
                }
                catch (Exception Exp)
                {
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, Exp.Message, new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." + new System.Diagnostics.StackFrame().GetMethod().Name);
                }
            }

            return gp;
        }

        /// <summary>
        /// Méthode permettant de recuperer une liste de GroupePeripherique de type T selon un prédicat.
        /// </summary>
        /// <typeparam name="T">Type du GroupePériphérique Pont,PointAcces,</typeparam>
        /// <param name="predicate">Prédicat de recherche.</param>
        /// <returns>Liste de GroupePeripheriques, vide si aucun.</returns>
        public static List<GroupePeripherique> getGroupesPeripheriques<T>(Func<GroupePeripherique, bool> predicate)
        {
            List<GroupePeripherique> lgp = new List<GroupePeripherique>();

            if (ListeGroupesPeripheriques != null)
            {
                try
                {
                    // The type filter runs first, so the predicate only ever sees groups of type
                    // T. If the predicate throws, the exception is logged and the empty list
                    // created above is returned.
                    lgp = ListeGroupesPeripheriques.Where(w => w is T).Where(predicate).ToList();
                }
                catch (Exception Exp)
                {
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, Exp.Message, new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." + new System.Diagnostics.StackFrame().GetMethod().Name);
                }
            }

            return lgp;
        }

        /// <summary>
        /// Méthode permettant de recuperer la liste des GroupePeripherique de type T.
        /// </summary>
        /// <typeparam name="T">Type du GroupePériphérique Pont,PointAcces,</typeparam>
        /// <returns>Liste de GroupePeripheriques, vide si aucun</returns>
        public static List<GroupePeripherique> getGroupesPeripheriques<T>()
        {
            List<GroupePeripherique> lgp = new List<GroupePeripherique>();

            if (ListeGroupesPeripheriques != null)
            {
                try
                {
                    // Returns a new list, so callers can change it without touching the shared
                    // list; the group objects themselves are shared.
                    lgp = ListeGroupesPeripheriques.Where(w => w is T).ToList();
                }
                catch (Exception Exp)
                {
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, Exp.Message, new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." + new System.Diagnostics.StackFrame().GetMethod().Name);
                }
            }

            return lgp;
        }

        /// <summary>
        /// Méthode permettant de recuperer un GroupePeripherique selon l'Id d'un de ses Peripheriques
        /// </summary>
        /// <typeparam name="T">Type du Peripherique recherche</typeparam>
        /// <param name="IdPeripherique">Id du peripherique</param>
        /// <returns>Un GroupePeripherique ou null si non trouve</returns>
        public static GroupePeripherique getGroupePeripheriqueSelonPeripherique<T>(int IdPeripherique)
        {
            try
            {
                if (ListeGroupesPeripheriques != null)
                {
                    foreach (GroupePeripherique gp in ListeGroupesPeripheriques)
                    {
                        if (gp.ListePeripheriques != null)
                        {
                            // Returns the first group, in list order, that holds a peripheral of
                            // type T with this Id. Peripheral Ids are matched across all groups,
                            // so a duplicate Id in a later group is never reached.
                            if (gp.ListePeripheriques.FirstOrDefault(w => w is T && w.Id == IdPeripherique) != null)
                            {
                                return gp;
                            }
                        }
                    }
                }
            }
            catch (Exception Exp)
            {
                // A failure is logged and the method falls through to return null, the same result
                // as no match.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, Exp.Message, new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." + new System.Diagnostics.StackFrame().GetMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Méthode permettant de recuperer le premier Peripherique de type T dont l'id est passe en parametre.
        /// </summary>
        /// <typeparam name="T">Type du Peripherique Afficheur, Borne,Camera,GestionStateLeds,Lecteur,Radioactivite,Rfid</typeparam>
        /// <param name="Id">Id du Peripherique //Peripherique.Id</param>
        /// <returns>Un Peripherique ou null si non trouve</returns>
        public static T getPeripherique<T>(int Id) where T : Peripherique
        {
            Peripherique p = null;

            try
            {
                if (ListeGroupesPeripheriques != null)
                {
                    foreach (GroupePeripherique gp in ListeGroupesPeripheriques)
                    {
                        if (gp.ListePeripheriques != null)
                        {
                            // The first match across groups ends the search; the "is T" test
                            // guarantees that the final "as T" cast succeeds.
                            p = gp.ListePeripheriques.FirstOrDefault(w => w is T && w.Id == Id);
                            if (p != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception Exp)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, Exp.Message, new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." + new System.Diagnostics.StackFrame().GetMethod().Name);
            }

            // This is null when nothing matched or when an exception was logged.
            return p as T;
        }

        /// <summary>
        /// Méthode permettant de recuperer une liste de Peripherique de type T.
        /// </summary>
        /// <typeparam name="T">Type du Peripherique Afficheur, Borne,Camera,GestionStateLeds,Lecteur,Radioactivite,Rfid</typeparam>
        /// <returns>Liste de Peripherique, vide si aucun</returns>
        public static List<Peripherique> getPeripheriques<T>()
        {
            List<Peripherique> lp = new List<Peripherique>();

            try
            {
                if (ListeGroupesPeripheriques != null)
                {
                    foreach (GroupePeripherique gp in ListeGroupesPeripheriques)
                    {
                        if (gp.ListePeripheriques != null)
                        {
                            // Matches from each group are appended in list order. An exception
                            // partway through returns the peripherals already gathered from
                            // earlier groups.
                            lp.AddRange(gp.ListePeripheriques.Where(w => w is T));

                        }
                    }
                }
            }
            catch (Exception Exp)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, Exp.Message, new System.Diagnostics.StackFrame().GetMethod().ReflectedType.Name + "." + new System.Diagnostics.StackFrame().GetMethod().Name);
            }
            return lp;
        }
        #endregion

    }

    /// <summary>
    /// Watchdog for one ProcessGeneral. A background task compares the process's motDeVie counter
    /// with the value it saw on the previous check and escalates when the counter stops changing.
    /// </summary>
    public class MoniteurProcessGeneral : IDisposable
    {
        public ProcessGeneral processGeneral { get; private set; }

        private Task task;
        private bool endTask;

        /// <summary>
        /// Starts at -1, so the first check normally just records the process's current counter.
        /// </summary>
        private int motDeVie = -1;
        /// <summary>
        /// Set when one check found the counter unchanged; the next unchanged check then asks for a
        /// reinitialisation.
        /// </summary>
        private bool erreurEnCours;
        /// <summary>
        /// Limits the reinitialisation request to one per stall, until the counter moves again.
        /// </summary>
        private bool demandeInitialisationDemande;

        public MoniteurProcessGeneral(ProcessGeneral processGeneral)
        {
            this.processGeneral = processGeneral;

            task = new Task(() =>
            {
                while (!endTask)
                {
                    if (this.processGeneral != null)
                    {
                        // Example: the counter reads 5 on the first check, so 5 is stored. Still 5
                        // about 30 s later logs an error with MDV=5. Still 5 at 60 s requests a
                        // reinitialisation. Still 5 at 90 s does nothing more. Reading 6 clears
                        // both flags.
                        if (motDeVie == this.processGeneral.motDeVie)
                        {
                            if (erreurEnCours)
                            {
                                if (!demandeInitialisationDemande)
                                {
                                    // Lancer une demande d'initialisation des parametres
                                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Erreur, "PROBLEME TACHE PROCESS GENERAL: " + processGeneral.GroupePeripherique.Libelle + " - Demande réinit", "");
                                    // Asks the service to reload its parameters; the log line
                                    // above records which group's process stalled.
                                    ServiceVelvaVo.DemandeInitialisationParametres();

                                    demandeInitialisationDemande = true;
                                }
                            }
                            else
                            {
                                erreurEnCours = true;
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Erreur, "PROBLEME TACHE PROCESS GENERAL: " + processGeneral.GroupePeripherique.Libelle + " - MDV=" + this.processGeneral.motDeVie.ToString(), "");
                            }
                        }
                        else
                        {
                            // SI OK => Reset les variables d'erreurs
                            demandeInitialisationDemande = false;
                            erreurEnCours = false;
                            // The counter just read becomes the reference for the next check.
                            motDeVie = processGeneral.motDeVie;
                        }
                    }
                    // Thirty waits of up to one second each, checking endTask between them, so
                    // Dispose is noticed within about a second.
                    for (int i = 0; i < 30; i++)
                    {
                        if (endTask)
                        {
                            break;
                        }
                        // Waiting on the task from inside its own body cannot complete early, so
                        // each call returns only after its one-second timeout.
                        task.Wait(1000);
                    }
                }
            });
            // Started in the constructor, so monitoring begins as soon as the object exists.
            task.Start();
        }

        public void Dispose()
        {
            // Only signals the loop to end. Dispose does not wait for the task, and the monitored
            // process is not disposed here.
            endTask = true;
        }
    }
}

/*
 * Records process alarms as FHAlarmeProcess rows through the generic Repository, and later
 * acknowledges or queries them by matching text. AjoutAlarme builds a row, cuts the two
 * designation strings to lengths read once by the static constructor, then hands it to
 * InsertionEvenement, which stores it only when its level reaches the configured minimum.
 * AjoutAlarmeSiInexistante and AlarmeAcquittee look rows up by a substring of Description, and
 * AcquittementAlarme marks matching open rows as acknowledged. Errors go to
 * GestionEvenement.AjoutEvenement as Exception events, except in AcquittementAlarme and the static
 * constructor, which ignore them.
 */
using EvbeRel.Work;
using VelvaVo.Donnees;
using VelvaVo.GroupesPeripheriques;
using VelvaVo.Messages;
using VelvaVo.Peripheriques;
using VelvaVo.Properties;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using VelvaVo.Extensions;
using static VelvaVo.Evenements.GestionEvenement;

namespace VelvaVo.Evenements
{
    public static class GestionAlarme
    {
        #region Definitions

        /// <summary>
        /// Each level is stored as its integer value in Niveau, so declaration order sets the rank:
        /// Information is 0 and AcquittementProcess is 4. Reordering members changes both the
        /// stored data and the minimum-level filter.
        /// </summary>
        public enum ENiveauAlarme
        {
            Information,
            ErreurPesage,
            DefautMateriel,
            Defaut,
            AcquittementProcess
        }

        #endregion
        #region Variables

        /// <summary>
        /// Niveau minimum necessaire pour ajouter un évènement
        /// </summary>
        public static int niveauMinimumAlarme { get; private set; } = 0;

        /// <summary>
        /// Maximum stored length of Designation. The value 50 is kept if the static constructor
        /// cannot read a length from the FHAlarmeProcess property.
        /// </summary>
        private static int DesignationStringLength = 50;
        private static int GroupePeripheriqueDesignationStringLength = 50;

        #endregion
        #region Handlers

        /// <summary>
        /// Runs once before the first use of the class. The two try blocks are separate, so a
        /// failed settings read leaves the minimum at 0, which lets every level through, and the
        /// lengths are still read.
        /// </summary>
        static GestionAlarme()
        {
            try
            {
                niveauMinimumAlarme = Settings.Default.NiveauEvenementAlarme;
            }
            catch (Exception)
            {
            }

            try
            {
                // The current default is passed in as the fallback value, so each length starts
                // from 50.
                DesignationStringLength = typeof(FHAlarmeProcess).GetProperty("Designation").GetMaximumLengthOfStringLengthAttribute(DesignationStringLength);
                GroupePeripheriqueDesignationStringLength = typeof(FHAlarmeProcess).GetProperty("GroupePeripherique_Designation").GetMaximumLengthOfStringLengthAttribute(GroupePeripheriqueDesignationStringLength);
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region fonctions internes

        private static void InsertionEvenement(FHAlarmeProcess FHAlarmeProcess)
        {
            bool resultat = false;

            try
            {
                // Example: with a minimum of 2, Information (0) and ErreurPesage (1) are dropped
                // without any event, and DefautMateriel (2) is stored.
                if (FHAlarmeProcess.Niveau >= niveauMinimumAlarme)
                {
                    resultat = Repository<FHAlarmeProcess>.Add(FHAlarmeProcess);
                }
            }
            catch (Exception x)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, x.Message, nameof(InsertionEvenement));
            }
        }
        #endregion
        #region fonctions publiques

        public static void AcquittementAlarme(ENiveauAlarme NiveauAlarme, string Designation, string GroupePeripherique_Designation, string Description)
        {
            try
            {
                // The lookup and the updates use the same context, so the entities returned by Get
                // are the ones passed to Update. The context is disposed when the block ends.
                using (workEntities pwdbe = new workEntities())
                {
                    // Only unacknowledged alarms of the same level, device group and designation
                    // qualify. The description only has to contain the given text, not equal it.
                    var FHAlarmeProcess = Repository<FHAlarmeProcess>.Get(pwdbe, w => w.Acquittement == false && w.Niveau == (int)NiveauAlarme && w.Description.Contains(Description) && w.GroupePeripherique_Designation == GroupePeripherique_Designation && w.Designation == Designation);
                    if (FHAlarmeProcess != null)
                    {
                        foreach (FHAlarmeProcess alarme in FHAlarmeProcess)
                        {
                            // DateTime.Now is read inside the loop, so each matched alarm gets its
                            // own current time, and each alarm is updated one at a time.
                            alarme.DateHeureAcquittement = DateTime.Now;
                            alarme.Acquittement = true;
                            Repository<FHAlarmeProcess>.Update(pwdbe, alarme);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Ajoute une alarme
        /// </summary>
        public static void AjoutAlarme(ENiveauAlarme NiveauAlarme, string Designation, string GroupePeripherique_Designation, string Description)
        {
            try
            {
                FHAlarmeProcess FHAlarmeProcess = new FHAlarmeProcess();

                FHAlarmeProcess.DateHeure = DateTime.Now;

                // A null Designation leaves the property unset instead of failing on Length.
                if (Designation != null)
                {
                    // Example: with the limit at 50, a 60-character designation keeps only
                    // characters 0 to 49.
                    if (Designation.Length > DesignationStringLength)
                    {
                        FHAlarmeProcess.Designation = Designation.Substring(0, DesignationStringLength);
                    }
                    else
                    {
                        FHAlarmeProcess.Designation = Designation;
                    }
                }

                if (GroupePeripherique_Designation != null)
                {
                    if (GroupePeripherique_Designation.Length > GroupePeripheriqueDesignationStringLength)
                    {
                        FHAlarmeProcess.GroupePeripherique_Designation = GroupePeripherique_Designation.Substring(0, GroupePeripheriqueDesignationStringLength);
                    }
                    else
                    {
                        FHAlarmeProcess.GroupePeripherique_Designation = GroupePeripherique_Designation;
                    }
                }

                FHAlarmeProcess.Description = Description;

                FHAlarmeProcess.Niveau = (int)NiveauAlarme;
                // New alarms always start unacknowledged, which is the state that
                // AcquittementAlarme and AjoutAlarmeSiInexistante search for.
                FHAlarmeProcess.Acquittement = false;

                InsertionEvenement(FHAlarmeProcess);
            }
            catch (Exception x)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, x.Message, nameof(AjoutAlarme));
            }
        }


        public static void AjoutAlarmeSiInexistante(ENiveauAlarme NiveauAlarme, string Designation, string GroupePeripherique_Designation, string Description)
        {
            try
            {
                using (workEntities pwdbe = new workEntities())
                {
                    // Any open alarm whose description contains this text prevents the insert,
                    // whatever its level or designations.
                    var alarme = Repository<FHAlarmeProcess>.GetFirstOrDefault(pwdbe, w => w.Acquittement == false && w.Description.Contains(Description));
                    if (alarme == null)
                    {
                        AjoutAlarme(NiveauAlarme, Designation, GroupePeripherique_Designation, Description);
                    }
                }
            }
            catch (Exception x)
            {
                // The message of the inner exception is logged when there is one; otherwise the
                // outer message is logged.
                if (x.InnerException != null)
                {
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, x.InnerException.Message, nameof(AjoutAlarmeSiInexistante));
                }
                else
                {
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, x.Message, nameof(AjoutAlarmeSiInexistante));
                }
            }
        }

        public static bool AlarmeAcquittee(string Description)
        {
            try
            {
                using (workEntities pwdbe = new workEntities())
                {
                    // Both acknowledged and open alarms match here, so the result depends on which
                    // matching row the repository returns first.
                    var alarme = Repository<FHAlarmeProcess>.GetFirstOrDefault(pwdbe, w => w.Description.Contains(Description));
                    if (alarme != null)
                        {
                        return alarme.Acquittement;
                    }
                }
            }
            catch (Exception x)
            {
                if (x.InnerException != null)
                {
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, x.InnerException.Message, nameof(AjoutAlarmeSiInexistante));
                }
                else
                {
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, x.Message, nameof(AjoutAlarmeSiInexistante));
                }
            }

            // This line is reached when no alarm matches or the lookup fails, so callers get the
            // same value for a missing alarm as for an unacknowledged one.
            return false;
        }
        #endregion
    }
}

/*
 * Records process events into the store through a static entry point. Callers pass a type, a text,
 * a function name and, optionally, a step, a device group and a device. The six-argument overload
 * fills a FHEvenementProcess, cutting each text to the maximum length found on that entity's
 * properties, and hands it to InsertionEvenement. InsertionEvenement stores it only when its type
 * reaches the minimum level. The static constructor sets the minimum level and the lengths once
 * before first use, and failures along the way are swallowed rather than thrown to the caller.
 */
using ZennoTor;
using EvbeRel;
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

namespace VelvaVo.Evenements
{
    public static class GestionEvenement
    {
        #region Definitions

        /// <summary>
        /// Definit le type d'évènement créé
        /// </summary>
        public enum ETypeEvenement
        {
            /// <summary>
            /// The order matters because the values are stored as the integers 0 to 5 and compared
            /// with niveauMinimumEvenement. With the default level of 1, an Information event (0)
            /// is dropped, while Action (1) and above are kept.
            /// </summary>
            Information,
            Action,
            Avertissement,
            Erreur,
            ExceptionBDD,
            Exception
        }

        #endregion;
        #region Variables

        /// <summary>
        /// Niveau minimum necessaire pour ajouter un évènement
        /// </summary>
        public static int niveauMinimumEvenement { get; private set; } = 1;

        /// <summary>
        /// These are the maximum lengths used to truncate the stored texts. They start at 300, 100
        /// and 100, and may be replaced by lengths read from the entity's properties.
        /// </summary>
        private static int DesignationStringLength;
        private static int NomFonctionInterneStringLength;
        private static int EtapeStringLength;
        #endregion
        #region Handlers.

        /// <summary>
        /// Each step has its own try block, so a failure keeps the value set by the step before it:
        /// first the fixed defaults, then the configured minimum level, then the lengths from the
        /// entity's properties.
        /// </summary>
        static GestionEvenement()
        {
            DesignationStringLength = 300;
            NomFonctionInterneStringLength = 100;
            EtapeStringLength = 100;

            try
            {
                niveauMinimumEvenement = Settings.Default.NiveauEvenementJournal;
            }
            catch (Exception)
            {
            }

            try
            {
                // Each length is read through the property's string length attribute, and the
                // current default is handed to the lookup. A failure on one property leaves that
                // length and the ones after it at their current values.
                DesignationStringLength = typeof(FHEvenementProcess).GetProperty("Designation").GetMaximumLengthOfStringLengthAttribute(DesignationStringLength);
                NomFonctionInterneStringLength = typeof(FHEvenementProcess).GetProperty("NomFonctionInterne").GetMaximumLengthOfStringLengthAttribute(NomFonctionInterneStringLength);
                EtapeStringLength = typeof(FHEvenementProcess).GetProperty("Etape").GetMaximumLengthOfStringLengthAttribute(EtapeStringLength);
            }
            catch (Exception)
            {
            }

        }
        #endregion
        #region fonctions internes

        /// <summary>
        /// The result of Add is not used and any exception is swallowed, so an event that fails to
        /// store is lost without notice.
        /// </summary>
        private static void InsertionEvenement(FHEvenementProcess Evenement)
        {
            if (Evenement.Type >= niveauMinimumEvenement)
            {
                bool resultat = false;

                try
                {
                    resultat = Repository<FHEvenementProcess>.Add(Evenement);
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion
        #region fonctions publiques

        /// <summary>
        /// Ajoute un évènement
        /// </summary>

        public static void AjoutEvenement(ETypeEvenement TypeEvenement, string Designation, string NomFonctionInterne)
        {
            // The short overloads pass an empty step rather than null, because the full overload
            // reads Etape.Length. If a caller of the four-argument form passes a null step, the
            // exception is swallowed and nothing is stored.
            AjoutEvenement(TypeEvenement, Designation, NomFonctionInterne, "", null, null);
        }


        public static void AjoutEvenement(ETypeEvenement TypeEvenement, string Designation, string NomFonctionInterne, string Etape)
        {
            AjoutEvenement(TypeEvenement, Designation, NomFonctionInterne, Etape, null, null);
        }


        public static void AjoutEvenement(ETypeEvenement TypeEvenement, string Designation, string NomFonctionInterne, GroupePeripherique GroupePeripherique)
        {
            AjoutEvenement(TypeEvenement, Designation, NomFonctionInterne, "", GroupePeripherique, null);
        }

        public static void AjoutEvenement(ETypeEvenement TypeEvenement, string Designation, string NomFonctionInterne, Peripherique Peripherique)
        {
            AjoutEvenement(TypeEvenement, Designation, NomFonctionInterne, "", null, Peripherique);
        }

        public static void AjoutEvenement(ETypeEvenement TypeEvenement, string Designation, string NomFonctionInterne, string Etape, GroupePeripherique GroupePeripherique, Peripherique Peripherique)
        {
            try
            {
                FHEvenementProcess evenementProcess = new FHEvenementProcess();;

                evenementProcess.Date = DateTime.Now;

                // An empty designation stores nothing. A null designation throws on Length and is
                // also dropped by the catch below.
                if (Designation.Length == 0)
                {
                    return;
                }

                // Example: with a limit of 300, a 350-character designation keeps characters 0 to
                // 299, while one of 300 or fewer characters is kept whole.
                if (Designation.Length > DesignationStringLength)
                {
                    evenementProcess.Designation = Designation.Substring(0, DesignationStringLength);
                }
                else
                {
                    evenementProcess.Designation = Designation;
                }
 
                if (Etape.Length > EtapeStringLength)
                {
                    evenementProcess.Etape = Etape.Substring(0, EtapeStringLength);
                }
                else
                {
                    evenementProcess.Etape = Etape;
                } 

                // The runtime type name is stored, so a subclass of GroupePeripherique is recorded
                // under its own name. Without a group, the text fields become empty strings and
                // the id becomes null.
                if (GroupePeripherique != null)
                {
                    evenementProcess.GroupePeripheriqueType = GroupePeripherique.GetType().Name;
                    evenementProcess.GroupePeripherique_Designation = GroupePeripherique.Designation;
                    evenementProcess.GroupePeripherique_Id = GroupePeripherique.Id;
                }
                else
                {
                    evenementProcess.GroupePeripheriqueType = "";
                    evenementProcess.GroupePeripherique_Designation = "";
                    evenementProcess.GroupePeripherique_Id = null;
                }

                if (Peripherique != null)
                {
                    evenementProcess.PeripheriqueType = Peripherique.GetType().Name;
                    evenementProcess.Peripherique_Designation = Peripherique.Designation;
                    evenementProcess.Peripherique_Id = Peripherique.Id;
                }
                else
                {
                    evenementProcess.PeripheriqueType = "";
                    evenementProcess.Peripherique_Designation = "";
                    evenementProcess.Peripherique_Id = null;
                }

                if (NomFonctionInterne.Length > NomFonctionInterneStringLength)
                {
                    evenementProcess.NomFonctionInterne = NomFonctionInterne.Substring(0,NomFonctionInterneStringLength);
                }
                else
                {
                    evenementProcess.NomFonctionInterne = NomFonctionInterne;

                }
                // InsertionEvenement compares this integer value of the enum with the minimum
                // level.
                evenementProcess.Type = (int)TypeEvenement;
                InsertionEvenement(evenementProcess);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}

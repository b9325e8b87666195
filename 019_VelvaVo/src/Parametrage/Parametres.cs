/*
 * Holds the application settings as static properties with built-in defaults, filled from the
 * first PGParametre row by Initialisation, the only code allowed to set them. When no row exists
 * or the read fails, the defaults stay, and the failure is logged as a database exception.
 * GestionActivites.Initialisation copies ActiviteParDefautId, so this method must run before it
 * for a configured default activity to be seen.
 */
using EvbeRel.Work;
using VelvaVo.Donnees;
using VelvaVo.Evenements;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace VelvaVo.Parametrage
{
    public static class Parametres
    {
        public static bool AutorisationSaisiePoidsParOperateur { get; private set; } = false;
        /// <summary>
        ///  0-Activité identifié depuis le badge
        ///  1-Activité identifiée depuis le produit
        ///  2-Activité identifiée depuis le tiers
        /// </summary>
        public static int ModeFonctionnementActivite { get; private set; } = 0;
        public static string ActiviteParDefautId { get; private set; } = null;
        public static int ModeCalculPoidsNet { get; private set; } = 0;
        public static bool GestionCodeSiteSurBadge { get; private set; } = false;
        public static int LongueurCodeBadge { get; private set; } = 5;
        public static bool ForcerPeseesBorneEnDoublePesee { get; private set; } = false;
        private static Decimal? ptac = null;
        public static Decimal? PTACParDefaut
        {
            get { return ptac; }
            private set { ptac = value; }
        }

        public static bool IdentificationParQRCode { get; private set;  } = false;

        /// <summary>
        /// Les codes site des badges pour la gestion du multi-site
        /// </summary>
        public static List<string> codeSiteBadge { get; private set; } = new List<string>();
        public static string V_SiteId { get; private set; } = null;
        public static string V_SiteDesignation { get; private set; } = null;
        /// <summary>
        /// Longueur du code aléatoire
        /// </summary>
        public static int LongueurCodeAleatoire { get; private set; } = 4;
        /// <summary>
        /// valeur minimum du code généré
        /// </summary>
        public static int minCodeAleatoire { get; private set; } = 1000;
        /// <summary>
        /// Valeur maximum du code généré
        /// </summary>
        public static int maxCodeAleatoire { get; private set; } = 9999;
        public static bool EnregistrementDesNouveauxVehicules { get; private set; } = false;
        public static bool EnregistrementMouvementRadioactif { get; private set; } = false;
        public static PBPlanning PBPlanning { get; private set; } = null;

        public static void Initialisation()
        {
            try
            {
                // Récupération du paramétrage
                PGParametre parametre = Repository<PGParametre>.GetFirstOrDefault();

                // With no parameter row, every property keeps its initializer value.
                if (parametre != null)
                {
                    AutorisationSaisiePoidsParOperateur = parametre.AutorisationSaisiePoidsParOperateur;
                    ModeFonctionnementActivite = parametre.ModeFonctionnementActivite;
                    // Only assigned when the row references an activity, so a row without one
                    // keeps the null default.
                    if (parametre.PAActivite != null)
                    {
                        ActiviteParDefautId = parametre.PAActivite.Id;
                    }
                    ModeCalculPoidsNet = parametre.ModeCalculPoidsNet;
                    GestionCodeSiteSurBadge = parametre.GestionCodeSiteSurBadge;
                    LongueurCodeBadge = parametre.LongueurCodeBadge;
                    ForcerPeseesBorneEnDoublePesee = parametre.ForcerPeseesBorneEnDoublePesee;
                    // Copied as is, null included, whereas the nullable flags below override their
                    // defaults only when they hold a value.
                    PTACParDefaut = parametre.PTACParDefaut;
                    if (parametre.IdentificationParQRCode != null)
                        IdentificationParQRCode = parametre.IdentificationParQRCode.Value;

                    if (parametre.V_Site != null)
                    {
                        V_SiteId = parametre.V_Site.Id;
                        V_SiteDesignation = parametre.V_Site.Designation;
                    }

                    // Récupération du code site badge
                    try
                    {
                        // Read in its own try so that a failure here is ignored without logging
                        // and the remaining settings are still applied.
                        List<PGCodeSiteBadge> lstCodeBadges = Repository<PGCodeSiteBadge>.Get(w => w.PGParametre.Id == parametre.Id);
                        if(lstCodeBadges!=null)
                        { 
                            // Each code entity's Id is what gets stored. Codes are appended
                            // without clearing, so a second call to Initialisation adds the same
                            // codes again.
                            foreach (PGCodeSiteBadge code in lstCodeBadges)
                            {
                                codeSiteBadge.Add(code.Id);
                            }
                        }
                     }
                    catch (Exception) { }

                    // Récupération des paramètres du code aléatoire
                    if (parametre.LongueurCodeAleatoire != null)
                    {
                        LongueurCodeAleatoire = parametre.LongueurCodeAleatoire.Value;
                        // Lengths outside 1 to 9 fall back to 4. With nine digits maxCodeAleatoire
                        // is 999 999 999, which still fits in an int.
                        if (LongueurCodeAleatoire<1 || LongueurCodeAleatoire>9)
                        {
                            LongueurCodeAleatoire = 4;
                        }


                        // Calcul des valeurs min et max du code généré
                        minCodeAleatoire = 1;
                        maxCodeAleatoire = 10;
                        // Computes minCodeAleatoire as 10^(n-1) and maxCodeAleatoire as 10^n - 1.
                        // For n = 4 the loop runs three times, giving 1000 and 10000, and the
                        // decrement turns the maximum into 9999. When the row has no length, the
                        // initial values 4, 1000 and 9999 stay.
                        for (int intIndex=1; intIndex< LongueurCodeAleatoire;intIndex++)
                        {
                            minCodeAleatoire *= 10;
                            maxCodeAleatoire *= 10;
                       }
                        maxCodeAleatoire--;
                    }

                    if (parametre.EnregistrementNouveauVehicule != null)
                    {
                        EnregistrementDesNouveauxVehicules = parametre.EnregistrementNouveauVehicule.Value;
                    }

                    if(parametre.EnregistrementMouvementRadioactif!=null)
                    {
                        EnregistrementMouvementRadioactif = parametre.EnregistrementMouvementRadioactif.Value;
                    }

                    //planning activités
                    PBPlanning = parametre.PBPlanning;

                }
            }
            catch (Exception Ex)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }
        }
    }
}

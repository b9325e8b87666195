/*
 * Decides which activity (PAActivite) applies to a movement and answers per-activity configuration
 * questions from the repository. Initialisation copies the default activity id from Parametres, so
 * Parametres.Initialisation has to run first for a configured default to be seen. For a movement,
 * the source of the activity is chosen by Parametres.ModeFonctionnementActivite: 0 reads the
 * badge, 1 the product's type, 2 the third party's type. The lookups fall back on the default id.
 * Repository failures are mostly caught and logged through GestionEvenement, so callers usually
 * get a default result rather than an exception.
 */
using EvbeRel.Work;
using VelvaVo.Donnees;
using VelvaVo.Evenements;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace VelvaVo.Parametrage
{
    public static class GestionActivites
    {
        /// <summary>
        /// Stays null when no default is configured and the count of active activities is not
        /// exactly one, or when the query failed; the getActivite fallbacks then look up a null id.
        /// </summary>
        public static string ActiviteParDefautId { get; private set; }

        public static void Initialisation()
        {
            List<PAActivite> lstActivite = null;
            try
            {
                // A query failure leaves the list null, which only removes the single-activity
                // fallback below.
                lstActivite = Repository<PAActivite>.Get(w => w.Actif == true);
            }
            catch (Exception Ex)
            {
                // The logged source is the current frame's class and method name, for example
                // 'GestionActivites.Initialisation'.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }

            // A configured default always takes precedence. Otherwise a single active activity
            // becomes the default; with two active activities the id stays unset.
            if (Parametres.ActiviteParDefautId != null)
            {
                ActiviteParDefautId = Parametres.ActiviteParDefautId;
            }
            else
            {
                if (lstActivite != null && lstActivite.Count == 1)
                {
                    ActiviteParDefautId = lstActivite.FirstOrDefault().Id;
                }
            }

        }

        /// <summary>
        /// Returns true when the movement's activity cannot be resolved. Access movements are never
        /// unknown. Otherwise the result starts true and becomes false only when the mode's chain
        /// (badge, product type or tiers type) reaches an activity id found in the repository; an
        /// unrecognised mode leaves it true. A single active activity then clears it anyway.
        /// </summary>
        public static bool activiteInconnue(Historiques.Mouvement Mouvement)
        {
            bool bRetour = true;

            try
            {
                if (Mouvement is Historiques.Acces)
                {
                    return false;
                }

                switch (Parametres.ModeFonctionnementActivite)
                {
                    case 0:
                        // Mode 0: a missing badge or a badge with no activity reference leaves the
                        // result true.
                        if (Mouvement.FGBadge != null)
                        {
                            if (Mouvement.FGBadge.PAActivite != null)
                            {
                                try
                                {
                                    bRetour = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == Mouvement.FGBadge.PAActivite.Id) == null;
                                }
                                catch (Exception Ex)
                                {
                                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                }
                            }
                        }
                        break;
                    case 1:
                        if (Mouvement.FGProduit != null)
                        {
                            try
                            {
                                // Replaces the product's type with the repository copy, which
                                // changes the caller's movement object. A failed query is ignored
                                // without logging; if the query returns null, the type becomes
                                // null and the activity stays unknown.
                                Mouvement.FGProduit.FGTypeProduit = Repository<FGTypeProduit>.GetFirstOrDefault(w => w.Id == Mouvement.FGProduit.FGTypeProduit.Id);
                            }
                            catch (Exception) { }

                            if (Mouvement.FGProduit.FGTypeProduit != null)
                            {
                                if (Mouvement.FGProduit.FGTypeProduit.PAActivite != null)
                                {
                                    try
                                    {
                                        bRetour = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == Mouvement.FGProduit.FGTypeProduit.PAActivite.Id) == null;
                                    }
                                    catch (Exception Ex)
                                    {
                                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                    }
                                }
                            }
                        }
                        break;
                    case 2:
                        if (Mouvement.FGTiers != null)
                        {
                            try
                            {
                                // Same as mode 1, applied to the third party's type; the caller's
                                // movement is modified here too.
                                Mouvement.FGTiers.FGTypeTiers = Repository<FGTypeTiers>.GetFirstOrDefault(w => w.Id == Mouvement.FGTiers.FGTypeTiers.Id);
                            }
                            catch (Exception) { }

                            if (Mouvement.FGTiers.FGTypeTiers != null)
                            {
                                if (Mouvement.FGTiers.FGTypeTiers.PAActivite != null)
                                {
                                    try
                                    {
                                        bRetour = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == Mouvement.FGTiers.FGTypeTiers.PAActivite.Id) == null;
                                    }
                                    catch (Exception Ex)
                                    {
                                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                    }
                                }
                            }
                        }
                        break;
                }

                //Si aucune activité n'est déterminée et qu'une seule activité est active, alors l'activité n'est pas inconnue
                if (bRetour)
                {
                    // This Count query sits outside the inner catches, so its failure goes to the
                    // outer handler, which logs a general Exception and returns true.
                    if (Repository<PAActivite>.Count(w => w.Actif) == 1)
                    {
                        bRetour = false;
                    }
                }
            }
            catch (Exception ex)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }

            return bRetour;
        }

        /// <summary>
        /// Returns the activity for the movement, or null when none is found or a lookup fails.
        /// Unlike activiteInconnue it does not modify the movement's references, and it falls back
        /// on ActiviteParDefautId when the mode's first-level reference is missing.
        /// </summary>
        public static PAActivite getActivite(Historiques.Mouvement Mouvement)
        {
            PAActivite activite = null;

            try
            {
                if (Mouvement is Historiques.Acces)
                {
                    //La demande d'accès n'oblige pas à utiliser un badge, donc le mouvement créé n'a pas de référence au badge ni donc à l'activité
                    //on met dans ce cas l'activité par défaut, c'est à partir de cette activité que le comportement du poste PWP par défaut seront déterminé
                    //comme la liste de fichiers à vérifier ou l'identification du produit code guichet
                    try
                    {
                        activite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == ActiviteParDefautId);
                    }
                    catch (Exception Ex)
                    {
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                    }
                }
       
                // The switch runs for access movements too, after the default was loaded above. A
                // branch with nothing to look up keeps that value, while a branch that queries
                // replaces it, even with null.
                switch (Parametres.ModeFonctionnementActivite)
                {
                    case 0:
                        //Activité identifié depuis le badge
                        if (Mouvement.FGBadge != null && Mouvement.FGBadge.PAActivite != null)
                        {
                            try
                            {
                                activite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == Mouvement.FGBadge.PAActivite.Id);
                            }
                            catch (Exception Ex)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }
                        }
                        else
                        {                            
                            try
                            {
                                activite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == ActiviteParDefautId);
                            }
                            catch (Exception Ex)
                            {
                                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                            }
                        }
                        break;
                    // Mode 1: with no product at all, activite is left unchanged, which means null
                    // except for access movements. A product whose type is null falls back on the
                    // default.
                    case 1:
                        //Activité identifiée depuis le produit
                        if (Mouvement.FGProduit != null)
                        {
                            if (Mouvement.FGProduit.FGTypeProduit != null)
                            {
                                // This read is outside the inner try, so its failure is logged by
                                // the outer handler as a general Exception and the method returns
                                // what it had.
                                FGTypeProduit typeProduit = Repository<FGTypeProduit>.GetFirstOrDefault(w => w.Id == Mouvement.FGProduit.FGTypeProduit.Id);
                                try
                                {
                                    // If the type was not found or has no activity, evaluating
                                    // typeProduit.PAActivite.Id can throw. That is logged as a
                                    // database exception and activite keeps its previous value.
                                    activite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == typeProduit.PAActivite.Id);
                                }
                                catch (Exception Ex)
                                {
                                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                }
                            }
                            else
                            {
                                try
                                {
                                    activite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == ActiviteParDefautId);
                                }
                                catch (Exception Ex)
                                {
                                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                }
                            }
                        }
                        break;
                    // Mode 2 mirrors mode 1, using the third party and its type.
                    case 2:
                        //Activité identifiée depuis le tiers
                        if (Mouvement.FGTiers != null)
                        {
                            if (Mouvement.FGTiers.FGTypeTiers != null)
                            {
                                FGTypeTiers typeTiers = Repository<FGTypeTiers>.GetFirstOrDefault(w => w.Id == Mouvement.FGTiers.FGTypeTiers.Id);
                                try
                                {
                                    activite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == typeTiers.PAActivite.Id);
                                }
                                catch (Exception Ex)
                                {
                                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                }
                            }
                            else
                            {
                                try
                                {
                                    activite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == ActiviteParDefautId);
                                }
                                catch (Exception Ex)
                                {
                                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                                }
                            }
                        }
                        break;
                    // Any mode other than 0, 1 or 2 uses the default activity.
                    default:
                        try
                        {
                            activite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == ActiviteParDefautId);
                        }
                        catch (Exception Ex)
                        {
                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                        }
                       break;
                }
               
            }
            catch (Exception Ex)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }

            return activite;
        }

        /// <summary>
        /// True when the activity has a link row whose PGFichier.Table equals the given table name,
        /// using ordinal string equality. A failed query leaves the list null and yields true,
        /// while an activity with no links gives false.
        /// </summary>
        public static bool FichierActif(string PAActiviteId, string PGFichierTable)
        {
            bool bRetour = false;

            List<PAActivite_Fichier> lstActiviteFichier = null;
            try
            {
                lstActiviteFichier = Repository<PAActivite_Fichier>.Get(w => w.PAActivite.Id == PAActiviteId);
            }
            catch (Exception Ex)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }

            if (lstActiviteFichier != null)
            {
                // Runs outside the try, so an exception here, such as a link with a null
                // PGFichier, reaches the caller.
                bRetour = lstActiviteFichier.FirstOrDefault(w => w.PGFichier.Table == PGFichierTable) != null;
            }
            else
            {
                bRetour = true;
            }

            return bRetour;
        }

        /// <summary>
        /// No try here, so a repository failure propagates to the caller. A missing activity or an
        /// unset GestionBL both give false.
        /// </summary>
        public static bool GestionBLActif(string PAActiviteId)
        {
            PAActivite activite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id==PAActiviteId);

            if (activite != null)
            {
                if (activite.GestionBL.HasValue == false)
                {
                        return false;
                }
                else
                {
                    return activite.GestionBL.Value;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Unlike FichierActif, a failed query gives false. The result is true only when a link for
        /// that table exists and its nullable Impression2Lignes flag holds true.
        /// </summary>
        public static bool Impression2Lignes(string PAActiviteId, string PGFichierTable)
        {
            bool bRetour = false;

            List<PAActivite_Fichier> lstActiviteFichier = null;
            try
            {
                lstActiviteFichier = Repository<PAActivite_Fichier>.Get(w => w.PAActivite.Id == PAActiviteId);
            }
            catch (Exception Ex)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }

            if (lstActiviteFichier != null)
            {
                PAActivite_Fichier activiteFichier = lstActiviteFichier.FirstOrDefault(w => w.PGFichier.Table == PGFichierTable);
                if (activiteFichier != null)
                {
                    if (activiteFichier.Impression2Lignes.HasValue)
                    {
                        bRetour = activiteFichier.Impression2Lignes.Value;
                    }
                }
            }
            else
            {
                bRetour =false;
            }

            return bRetour;
        }

        /// <summary>
        /// Follows Impression2Lignes but reads the Impression flag. As in FichierActif, a failed
        /// query yields true. A missing link for that table or an unset flag yields false; for
        /// example, links that exist for other tables only give false.
        /// </summary>
        public static bool FichierActifEtImpressionActive(string PAActiviteId, string PGFichierTable)
        {
            bool bRetour = false;

            List<PAActivite_Fichier> lstActiviteFichier = null;
            try
            {
                lstActiviteFichier = Repository<PAActivite_Fichier>.Get(w => w.PAActivite.Id == PAActiviteId);
            }
            catch (Exception Ex)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, Ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }

            if (lstActiviteFichier != null)
            {
                PAActivite_Fichier activiteFichier = lstActiviteFichier.FirstOrDefault(w => w.PGFichier.Table == PGFichierTable);
                if (activiteFichier != null)
                {
                    if (activiteFichier.Impression.HasValue)
                    {
                        bRetour = activiteFichier.Impression.Value;
                    }
                }
            }
            else
            {
                bRetour =true;
            }

            return bRetour;
        }

    }
}

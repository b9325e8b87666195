/*
 * Models an access through a gate as a passage record with two points, where the access type picks
 * which point each event writes: Sortie fills the second slot, every other type the first. An
 * instance is built from a stored FHAcces, a badge or a vehicle, then filled by setAcces, setBorne
 * and the radioactivity or plate setters. EnregistrementEnBaseDeDonnees either inserts a new
 * record or, for an existing Id, reloads and updates it, refusing a Sortie whose stored first
 * access is not an open Entree. Before saving, the fields are copied onto the entity along with a
 * summary date and, for a Sortie, the duration.
 */
using RalroTix;
using RalroTix.GroupesPeripheriques;
using EvbeRel.Work;
using VelvaVo.Donnees;
using VelvaVo.Evenements;
using VelvaVo.Parametrage;
using System;
using System.Diagnostics;

namespace VelvaVo.Historiques
{
    /// <summary>
    /// Entrée : Passage borne 1 seul 
    /// Sortie : Second passage borne 2
    /// Simple : Passage borne 1 seul 
    /// Dépotage : Passage borne 1 seul pour accompagnateur dans un véhciule de transport
    /// </summary>
    public class Acces : Passage
    {
        public enum ETypeAcces
        {
            Inconnu,
            Entree,
            Sortie,
            Simple,
            Depotage
        }

        /// <summary>
        /// Public backing field, so outside code can change the type even though the property
        /// setter is private.
        /// </summary>
        public ETypeAcces _TypeAcces;
        public ETypeAcces TypeAcces
        {
            get { return _TypeAcces; }
            private set { _TypeAcces = value; }
        }

        /// <summary>
        /// Historique manuel
        /// </summary>
        /// <param name="FHAcces"></param>
        public Acces(ETypeAcces TypeAcces, FHAcces FHAcces, bool AccesManuel = false, string PAActivite_Id = "")
        {
            // Reset first; AffectationDonneesGestion below receives AccesManuel as its own
            // MouvementManuel argument.
            MouvementManuel = false;
            if (FHAcces != null)
            {
                if (AccesManuel)
                {
                    #region saisie manuelle

                    //L'activité proposée est déterminée au niveau de l'interface en fonction de
                    //- utilisation du PowerWeight avec ou sans pont bascule
                    //- au type d'accés sélectionné dans l'interface(simple, depotage, entree, sortie)

                    try { this.TypeAcces = (Acces.ETypeAcces)FHAcces.Type; } catch (Exception) { }

                    #region PAActivité

                    // Ne pas utiliser GestionActivite.Activite car on peut-être en édition manuelle

                    try
                    {
                        // An empty or unknown activity id falls back to the default activity; any
                        // lookup exception leaves PAActivite as it was.
                        PAActivite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == PAActivite_Id);

                        if (PAActivite == null)
                        {
                            PAActivite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == GestionActivites.ActiviteParDefautId);
                        }
                    }
                    catch (Exception) { }

                    #endregion PAActivité
                    #endregion saisie manuelle
                }
                else
                {
                    // TypeAcces est sortie car le premier accès façonne un identifiant pour faire correspondre les deux accès
                    this.TypeAcces = ETypeAcces.Sortie;
                }
                #region Chargement de la base de donnees

                // Reloads both passage slots as stored, so a Sortie built from an Entree record
                // keeps its first-point data and only its second slot is filled later.
                Id = FHAcces.Id;
                DateHeure1 = FHAcces.DateHeure1;
                PMPointPassage1_Id = FHAcces.PMPointPassage1_Id;
                PMPointPassage1_Designation = FHAcces.PMPointPassage1_Designation;

                PMBorne1_Id = FHAcces.PMBorne1_Id;
                PMBorne1_Designation = FHAcces.PMBorne1_Designation;

                if (FHAcces.FHRadioactivite1 != null)
                    FHRadioactivite1_Id = FHAcces.FHRadioactivite1.Id;

                DateHeure2 = FHAcces.DateHeure2;
                PMPointPassage2_Id = FHAcces.PMPointPassage2_Id;
                PMPointPassage2_Designation = FHAcces.PMPointPassage2_Designation;

                PMBorne2_Id = FHAcces.PMBorne2_Id;
                PMBorne2_Designation = FHAcces.PMBorne2_Designation;

                if (FHAcces.FHRadioactivite2 != null)
                    FHRadioactivite2_Id = FHAcces.FHRadioactivite2.Id;

                // AvecRecherche is passed as true, with AccesManuel passed as MouvementManuel.
                AffectationDonneesGestion(FHAcces, AvecRecherche: true, MouvementManuel: AccesManuel);

                #endregion Chargement de la base de donnees
            }
        }
        /// <summary>
        /// With a null badge the type stays at its default, Inconnu.
        /// </summary>
        public Acces(ETypeAcces TypeAcces, FGBadge FGBadge) : base(FGBadge)
        {
            if (FGBadge != null)
            {
                this.TypeAcces = TypeAcces;
            }
        }
        public Acces(ETypeAcces TypeAcces, FGVehicule FGVehicule) : base(FGVehicule)
        {
            if (FGVehicule != null)
            {
                this.TypeAcces = TypeAcces;

                this.FGVehicule = FGVehicule;
                // The tiers and the transporteur are taken from the vehicle itself.
                this.FGTiers = FGVehicule.FGTiers;
                this.FGTransporteur = FGVehicule.FGTransporteur;
            }
        }

        /// <summary>
        /// Returns false only for a null device; the target slot depends on TypeAcces, so the type
        /// must be set before this is called.
        /// </summary>
        public bool setBorne(Peripherique Peripherique)
        {
            bool Reussi = false;
            if (TypeAcces == ETypeAcces.Sortie)
            {
                if (Peripherique != null)
                {
                    PMBorne2_Id = Peripherique.Id;
                    PMBorne2_Designation = Peripherique.Libelle;

                    Reussi = true;
                }
            }
            else
            {
                if (Peripherique != null)
                {
                    PMBorne1_Id = Peripherique.Id;
                    PMBorne1_Designation = Peripherique.Libelle;

                    Reussi = true;
                }
            }
            return Reussi;
        }
        /// <summary>
        /// The date is always written, even with a null group, in which case the point-of-passage
        /// fields stay unchanged; true unless an exception is thrown.
        /// </summary>
        public bool setAcces(DateTime DateHeure, GroupePeripherique GroupePeripherique)
        {
            bool Succes = false;
            try
            {
                if (TypeAcces == ETypeAcces.Sortie)
                {
                    DateHeure2 = DateHeure;
                    if (GroupePeripherique != null)
                    {
                        PMPointPassage2_Id = GroupePeripherique.Id;
                        PMPointPassage2_Designation = GroupePeripherique.Libelle;
                    }

                    Succes = true;
                }
                else
                {
                    DateHeure1 = DateHeure;
                    if (GroupePeripherique != null)
                    {
                        PMPointPassage1_Id = GroupePeripherique.Id;
                        PMPointPassage1_Designation = GroupePeripherique.Libelle;
                    }

                    Succes = true;
                }
            }
            catch (Exception) { }
            return Succes;
        }
        /// <summary>
        /// Same slot rule as setBorne: the id goes to slot 2 for a Sortie, otherwise to slot 1.
        /// </summary>
        public override bool setRadioactivite(Guid FHRadioactiviteId)
        {
            try
            {
                if (TypeAcces == ETypeAcces.Sortie)
                {
                    FHRadioactivite2_Id = FHRadioactiviteId;
                }
                else
                {
                    FHRadioactivite1_Id = FHRadioactiviteId;
                }
                return true;
            }
            catch (Exception) { }
            return false;
        }
        public override bool setReconnaissancePlaque(Guid FHCameraLAPIId)
        {
            try
            {
                if (TypeAcces == ETypeAcces.Sortie)
                {
                    FHCameraLAPI2_Id = FHCameraLAPIId;
                }
                else
                {
                    FHCameraLAPI1_Id = FHCameraLAPIId;
                }
                return true;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Three outcomes: with no Id a new FHAcces is inserted and Id takes its key; with an Id
        /// the stored row is loaded and updated; for a Sortie whose stored access is missing, not
        /// an Entree or already closed, nothing is loaded and false is returned. Errors are logged
        /// through GestionEvenement rather than thrown.
        /// </summary>
        public bool EnregistrementEnBaseDeDonnees(bool AnnulationAcces = false)
        {
            bool resultat = false;
            try
            {

                FHAcces fhacces = null;
                using (workEntities ctx = new workEntities())
                {

                    if (Id == null
                        || Id == Guid.Empty)
                    {
                        #region Ajout
                        fhacces = new FHAcces();
                        #endregion Ajout
                    }
                    else if (!(TypeAcces == ETypeAcces.Sortie
                            && (PremierAccesInexistant() || DeuxiemeAccesDejaEffectue())
                            ))
                    {
                        {
                            try
                            {
                                // Container and trailer rows linked to this movement are removed
                                // before the update; a failure here is ignored and the update
                                // still goes ahead.
                                Repository<FHMouvement_Container>.Delete(w => w.FHMouvement.Id == Id);
                                Repository<FHMouvement_Remorque>.Delete(w => w.FHMouvement.Id == Id);
                            }
                            catch (Exception) { }
                        }

                        #region Modif
                        // Loaded through ctx so that the later Update runs in the same context.
                        fhacces = Repository<FHAcces>.GetFirstOrDefault(ctx, w => w.Id == Id);
                        #endregion Modif
                    }

                    if (fhacces != null)
                    {
                        PreparationAvantEnregistrementEnBaseDeDonnees(ctx, ref fhacces);

                        #region Historique
                        try
                        {
                            if (Id == null || Id == Guid.Empty)
                            {
                                try
                                {
                                    fhacces.DateCreation = DateTime.Now;
                                    if (Parametres.V_SiteId != null)
                                    {
                                        fhacces.V_SiteCreation_Id = Parametres.V_SiteId;
                                        fhacces.V_SiteCreation_Designation = Parametres.V_SiteDesignation;
                                    }
                                }
                                catch(Exception) { }
                                // The record number is assigned only on creation, after the site
                                // and creation date.
                                fhacces.AffectationNumero();
                                resultat = Repository<FHAcces>.Add(ctx, fhacces);
                                if (resultat)
                                {
                                    Id = fhacces.Id;
                                }
                            }
                            else
                            {
                                resultat = Repository<FHAcces>.Update(ctx, fhacces);
                            }
                        }
                        catch (Exception ex)
                        {
                            GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                        }
                        #endregion Historique
                    }
                }
            }
            catch (Exception ex)
            {
                // Reports the class and method name taken from the current stack frame.
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }
            return resultat;
        }

        /// <summary>
        /// True only when the stored row has a second date; a missing row or a lookup exception
        /// gives false.
        /// </summary>
        public bool DeuxiemeAccesDejaEffectue()
        {
            bool dejaEffectue = false;
            try
            {
                FHAcces fhacces = Repository<FHAcces>.GetFirstOrDefault(w => w.Id == Id);

                if (fhacces != null)
                {
                    if (fhacces.DateHeure2 != null)
                    {
                        dejaEffectue = true;
                    }
                }
            }
            catch (Exception) { }
            return dejaEffectue;
        }
        /// <summary>
        /// Runs its own query outside the save context; an exception gives false, which lets the
        /// save go ahead.
        /// </summary>
        public bool PremierAccesInexistant()
        {
            bool inexistant = false;
            try
            {
                FHAcces fhacces = Repository<FHAcces>.GetFirstOrDefault(w => w.Id == Id);

                if (fhacces == null)
                {
                    inexistant = true;
                }
                else if (fhacces.Type != (int)ETypeAcces.Entree)
                {
                    // seule une entrée peut constituer le premier accès d'une sortie
                    inexistant = true;
                }
            }
            catch (Exception) { }
            return inexistant;
        }

        protected void PreparationAvantEnregistrementEnBaseDeDonnees(workEntities PowerWeightDBEntities, ref FHAcces FHAcces)
        {
            if (FHAcces != null)
            {
                #region Ajout des données de FHPasserelleOuEcran

                FHMouvement fhMouvement = FHAcces;
                // The common movement data is written through the FHMouvement view of the same
                // entity.
                base.PreparationAvantEnregistrementEnBaseDeDonnees(PowerWeightDBEntities, ref fhMouvement);

                #endregion Ajout des données de FHPasserelleOuEcran

                // Storing the type here is what turns a stored Entree into a Sortie once the exit
                // is saved.
                FHAcces.Type = (int)TypeAcces;

                FHAcces.DateHeure1 = DateHeure1;
                FHAcces.PMPointPassage1_Id = PMPointPassage1_Id;
                FHAcces.PMPointPassage1_Designation = PMPointPassage1_Designation;

                FHAcces.PMBorne1_Id = PMBorne1_Id;
                FHAcces.PMBorne1_Designation = PMBorne1_Designation;

                if (FHRadioactivite1_Id != null)
                {
                    try
                    {
                        // Looked up in the same context as the access so the reference attaches to
                        // it.
                        FHAcces.FHRadioactivite1 = Repository<FHRadioactivite>.GetFirstOrDefault(PowerWeightDBEntities, w => w.Id == FHRadioactivite1_Id);
                    }
                    catch (Exception) { }
                }
                FHAcces.DateHeure2 = DateHeure2;
                // DateHeure envoyé à l'api en lieu et place de DateHeure2 pour simplifier la recherche historique inter site
                if (TypeAcces == ETypeAcces.Simple || TypeAcces == ETypeAcces.Depotage)
                {
                    // Entree and Inconnu leave DateHeure as it is on the entity.
                    FHAcces.DateHeure = DateHeure1;
                }
                else if (TypeAcces == ETypeAcces.Sortie)
                {
                    FHAcces.DateHeure = DateHeure2;
                    if (FHAcces.DateHeure2 != null)
                    {
                        if (FHAcces.DateHeure1 != null)
                        {
                            // The duration is stored as a DateTime counted from the year 1: an
                            // entry at 08:00 and an exit at 09:30 give 0001-01-01 01:30. It is set
                            // only when both dates are present.
                            FHAcces.Duree = new DateTime((FHAcces.DateHeure2 - FHAcces.DateHeure1).Value.Ticks);
                        }
                    }
                }

                FHAcces.PMPointPassage2_Id = PMPointPassage2_Id;
                FHAcces.PMPointPassage2_Designation = PMPointPassage2_Designation;

                FHAcces.PMBorne2_Id = PMBorne2_Id;
                FHAcces.PMBorne2_Designation = PMBorne2_Designation;

                if (FHRadioactivite2_Id != null)
                {
                    try
                    {
                        FHAcces.FHRadioactivite2 = Repository<FHRadioactivite>.GetFirstOrDefault(PowerWeightDBEntities, w => w.Id == FHRadioactivite2_Id);
                    }
                    catch (Exception) { }
                }
            }
        }
    }
}

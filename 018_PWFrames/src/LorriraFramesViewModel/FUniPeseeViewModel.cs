/*
 * Runs a weighing screen. It holds the current movement, typed as FHPesees or FHPassage, together
 * with the activity files view model and the list of pending entry weighings. A background task
 * polls the selected bridge's indicator through the WCF process service every half second. A
 * weighing is validated either from a bridge read (Pesage) or from an operator-entered weight
 * (PesageSaisiePoids). Both paths build the record with PeseeAEnvoyer, copy the activity files
 * onto it by reflection, check the PTAC locally, call the service, then reset FHPesees and reload
 * the pending list. The static AjoutPesee numbers a weighing and saves it straight through the
 * repository.
 */
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.MultiSite;
using EvbeRel.MVVM;
using EvbeRel.Repositories;
using EvbeRel.Work;
using PW.ENUMS;
using PW.Frames.LorriraFramesWindow;
using PW.ServiceProcess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Base des écrans de pesée : le mouvement en cours, ses fichiers d'activité, les pesées en attente,
    /// la lecture du poids du pont par le service process (WCF) et la validation de la pesée.
    /// </summary>
    public class FUniPeseeViewModel : Notify
    {
        #region Messages

        public static string Erreur { get; set; } = "Erreur";
        public static string Erreurs { get; set; } = "Erreurs";
        public static string FichierManquant { get; set; } = "Fichier(s) manquant(s)";
        public static string LongueurMaximaleDepassee { get; set; } = "Longueur maximale dépassée";
        public static string PasDActivite { get; set; } = "Aucune activité";
        public static string PoidsSuperieurAuPTAC { get; set; } = "Poids supérieur au PTAC du véhicule";
        public static string PontIndisponible { get; set; } = "Pont indisponible";
        public static string PoidsAnnonceLib { get { return Messages.getMessage(11996); } }

        #endregion

        #region Statiques

        public static PropertyInfo[] FHPeseesProperties { get; } = typeof(FHPesees).GetProperties();

        /// <summary>
        /// Static, so it is shared by every instance; while it is false, changing
        /// ModePeseeSelection does not reload the pending list.
        /// </summary>
        public static bool Started { get; set; }

        /// <summary>
        /// Static lock that serialises the indicator reads of every polling task, across all
        /// instances.
        /// </summary>
        public static object Locker { get; set; } = new object();

        /// <summary>Modes de pesée : la clé + 1 est le type de la pesée (1 entrée, 2 entrée/sortie, 3 avec tare)</summary>
        public static List<KeyValuePair<int, string>> ModePesee1 { get; } = new List<KeyValuePair<int, string>>
        {
            new KeyValuePair<int, string>(0, "Simple"),
            new KeyValuePair<int, string>(1, "Entrée / Sortie"),
            new KeyValuePair<int, string>(2, "Avec tare")
        };

        #endregion

        #region Mouvement

        private FHMouvement _FHMouvement;
        public FHMouvement FHMouvement
        {
            get { return _FHMouvement; }
            // FHPesees and FHPassage are both typed views of this one field, so their bindings are
            // notified as well.
            set { _FHMouvement = value; Raise("FHMouvement"); Raise("FHPesees"); Raise("FHPassage"); }
        }

        public FHPassage FHPassage
        {
            // Returns null when the movement is not an FHPassage; FHPesees does the same for its
            // own type.
            get { return FHMouvement as FHPassage; }
            set { FHMouvement = value; }
        }

        public FHPesees FHPesees
        {
            get { return FHMouvement as FHPesees; }
            set { FHMouvement = value; }
        }

        private FGBadge _FGBadge;
        public FGBadge FGBadge
        {
            get { return _FGBadge; }
            set { _FGBadge = value; Raise("FGBadge"); }
        }

        private FGVehicule _FGVehicule;
        public FGVehicule FGVehicule
        {
            get { return _FGVehicule; }
            set { _FGVehicule = value; Raise("FGVehicule"); }
        }

        /// <summary>Immatriculation saisie sans fiche véhicule</summary>
        public string fGVehiculeBindingValue { get; set; }

        private FUniPeseeActiviteFichierViewModel _FUniPeseeActiviteFichierViewModel;
        public FUniPeseeActiviteFichierViewModel FUniPeseeActiviteFichierViewModel
        {
            get { return _FUniPeseeActiviteFichierViewModel; }
            set { _FUniPeseeActiviteFichierViewModel = value; Raise("FUniPeseeActiviteFichierViewModel"); }
        }

        private FUniPeseesEntreeViewModel _FUniPeseesEntreeViewModel;
        public FUniPeseesEntreeViewModel FUniPeseesEntreeViewModel
        {
            get { return _FUniPeseesEntreeViewModel; }
            set { _FUniPeseesEntreeViewModel = value; Raise("FUniPeseesEntreeViewModel"); }
        }

        #endregion

        #region Pont et mode de pesée

        private List<PMPont> _PontViewModels = new List<PMPont>();
        public List<PMPont> PontViewModels
        {
            get { return _PontViewModels; }
            set { _PontViewModels = value; Raise("PontViewModels"); }
        }

        private PMPont _SelectedPontViewModel;
        public PMPont SelectedPontViewModel
        {
            get { return _SelectedPontViewModel; }
            set { _SelectedPontViewModel = value; Raise("SelectedPontViewModel"); }
        }

        private bool _PontSelection;
        public bool PontSelection
        {
            get { return _PontSelection; }
            set { _PontSelection = value; Raise("PontSelection"); }
        }

        /// <summary>
        /// Starts out as the shared static list; assigning a new list through the setter leaves
        /// ModePesee1 unchanged.
        /// </summary>
        private List<KeyValuePair<int, string>> _ModePesee = ModePesee1;
        public List<KeyValuePair<int, string>> ModePesee
        {
            get { return _ModePesee; }
            set { _ModePesee = value; Raise("ModePesee"); }
        }

        private KeyValuePair<int, string> _ModePeseeSelection;
        public KeyValuePair<int, string> ModePeseeSelection
        {
            get { return _ModePeseeSelection; }
            set
            {
                _ModePeseeSelection = value;
                Raise("ModePeseeSelection");
                // In Init this is reached while Started is false and before
                // FUniPeseesEntreeViewModel exists, so no reload happens there.
                if (Started) InitFUniPeseeEntreesViewModelCollection();
            }
        }

        public bool SwitchP1 { get; set; }
        /// <summary>
        /// Read by the polling loop; setting it to true ends the loop after its current sleep.
        /// </summary>
        public bool Stop { get; set; }
        public CancellationToken Token { get; set; }

        #endregion

        #region Poids lu

        private decimal? _Poids;
        public decimal? Poids
        {
            get { return _Poids; }
            set { _Poids = value; Raise("Poids"); }
        }

        private bool _Immobilite;
        public bool Immobilite
        {
            get { return _Immobilite; }
            set { _Immobilite = value; Raise("Immobilite"); }
        }

        private bool _ErreurCommunication;
        public bool ErreurCommunication
        {
            get { return _ErreurCommunication; }
            set { _ErreurCommunication = value; Raise("ErreurCommunication"); }
        }

        /// <summary>Message de la dernière pesée refusée</summary>
        public string MessageErreur { get; protected set; }

        #endregion

        #region Commandes

        public ICommand ValiderPesee { get; set; }
        public ICommand AnnulerPesee { get; set; }
        public ICommand SaisieManuellePoids { get; set; }

        #endregion

        #region Constructeur

        public FUniPeseeViewModel()
        {
            ValiderPesee = new BasicCommand(w => Validation());
            AnnulerPesee = new BasicCommand(w => Annulation());
            SaisieManuellePoids = new BasicCommand(w => SaisieManuelle());
        }

        /// <summary>Écran de pesée ouvert du menu : ponts, mode, pesées en attente, lecture du poids</summary>
        public void Init()
        {
            // Started stays false while the bridge and the mode are set up, and becomes true once
            // the pending list exists, so later mode changes reload that list.
            Started = false;
            Stop = false;
            FHPesees = new FHPesees();
            PontViewModels = FUniSupervisionViewModel.getPonts();
            // Is null when there are no bridges: Pesage then fails with PontIndisponible, and
            // LecturePoids does nothing.
            SelectedPontViewModel = PontViewModels.FirstOrDefault();
            // True only when there are at least two bridges to choose from.
            PontSelection = PontViewModels.Count > 1;
            ModePeseeSelection = ModePesee.FirstOrDefault();
            FUniPeseesEntreeViewModel = new FUniPeseesEntreeViewModel(null, this, false);
            Started = true;
            // Called after FHPesees is replaced, so the activity files are built for the new empty
            // weighing.
            CommunFUniViewModel(FUniPeseeActiviteFichierViewModel.ETypeActiviteFichier.ActiviteFichierPesee);
            // The returned task is not awaited; polling runs in the background until it is stopped
            // or replaced.
            LectureContinue();
        }

        /// <summary>Fichiers d'activité du mouvement en cours</summary>
        public void CommunFUniViewModel(FUniPeseeActiviteFichierViewModel.ETypeActiviteFichier typeActiviteFichier)
        {
            // Uses whatever FHMouvement holds at the moment of the call, so set the movement
            // first.
            FUniPeseeActiviteFichierViewModel = FUniPeseeActiviteFichierViewModel.NewActiviteFichier(FHMouvement, this, typeActiviteFichier);
        }

        /// <summary>Recharge les pesées en attente (mode entrée / sortie)</summary>
        public void InitFUniPeseeEntreesViewModelCollection()
        {
            // The reload is skipped while the list reports ChangeByElement.
            if (FUniPeseesEntreeViewModel != null && !FUniPeseesEntreeViewModel.ChangeByElement) FUniPeseesEntreeViewModel.Init();
        }

        /// <summary>Badge ou véhicule changé dans le formulaire : les pesées en attente sont celles du véhicule ou du badge</summary>
        public void RefreshFUniPeseeEntreesViewModelCollection(object searchBar)
        {
            if (FUniPeseesEntreeViewModel != null && !FUniPeseesEntreeViewModel.ChangeByElement) FUniPeseesEntreeViewModel.Init();
        }

        #endregion

        #region Activité et fichiers

        /// <summary>L'activité choisie : directement, par le type du produit ou par le type du tiers</summary>
        public string GetActivityId()
        {
            // Order of precedence: the fiche in the activity search bar if it is an activity, then
            // its product type's activity, then its third-party type's activity, and last the
            // movement's own activity. For example, a product whose type has no activity falls
            // through to FHMouvement.PAActivite.
            object item = FUniPeseeActiviteFichierViewModel != null ? FicheDeLActivite() : null;
            if (item is PAActivite activite) return activite.Id;
            if (item is FGProduit produit && produit.FGTypeProduit != null && produit.FGTypeProduit.PAActivite != null) return produit.FGTypeProduit.PAActivite.Id;
            if (item is FGTiers tiers && tiers.FGTypeTiers != null && tiers.FGTypeTiers.PAActivite != null) return tiers.FGTypeTiers.PAActivite.Id;
            if (FHMouvement != null && FHMouvement.PAActivite != null) return FHMouvement.PAActivite.Id;
            return null;
        }

        // à part : la vue modèle des fichiers de l'activité a des champs WPF (Mono compile une méthode en entier)
        private object FicheDeLActivite() => FUniPeseeActiviteFichierViewModel.SearchBar?.ItemT;

        /// <summary>Recopie une fiche (FGTiers, FGProduit...) dans les colonnes Table_Champ du mouvement ; une fiche vide les efface</summary>
        public void SetObjectOnPesee<T>(T objet, FHMouvement mouvement)
        {
            // With a null fiche or a null movement, nothing is copied.
            if (objet == null || mouvement == null) return;
            Type type = objet.GetType();
            // Entity Framework proxies subclass the entity, so the base type supplies the real
            // name used as the column prefix; for example, a proxy of FGTiers gives the prefix
            // "FGTiers_".
            if (type.Namespace == "System.Data.Entity.DynamicProxies") type = type.BaseType;
            string prefixe = type.Name + "_";
            // Each writable movement column named Prefix_Field is paired with the fiche's property
            // Field; for example, the column FGTiers_Nom would take FGTiers.Nom.
            foreach (PropertyInfo colonne in mouvement.GetType().GetProperties().Where(w => w.Name.StartsWith(prefixe) && w.CanWrite))
            {
                PropertyInfo champ = type.GetProperty(colonne.Name.Substring(prefixe.Length));
                // A column with no matching property on the fiche keeps its current value.
                if (champ == null) continue;
                object valeur = champ.GetValue(objet);
                // Assigning null to a non-nullable value-type column would throw, so that column
                // keeps its value instead.
                if (valeur == null && colonne.PropertyType.IsValueType && Nullable.GetUnderlyingType(colonne.PropertyType) == null) continue;
                // A value whose type does not fit the column is skipped silently; an int does fit
                // an int? column.
                if (valeur == null || colonne.PropertyType.IsAssignableFrom(valeur.GetType()))
                    colonne.SetValue(mouvement, valeur);
            }
            // Also keeps the view model's vehicle and badge in step, so the PTAC check uses the
            // vehicle copied from the files.
            if (objet is FGVehicule vehicule) FGVehicule = vehicule;
            if (objet is FGBadge badge) FGBadge = badge;
        }

        /// <summary>Valeur saisie librement pour un fichier : dans Table_Designation (ou Table_Id) du mouvement</summary>
        public void SetObjectOnPesee(Type type, FHMouvement mouvement, object valeur)
        {
            if (type == null || mouvement == null) return;
            // The Designation column is preferred over the Id column; only a string column is
            // written, and a null value clears it.
            PropertyInfo colonne = mouvement.GetType().GetProperty(type.Name + "_Designation") ?? mouvement.GetType().GetProperty(type.Name + "_Id");
            if (colonne != null && colonne.PropertyType == typeof(string))
                colonne.SetValue(mouvement, valeur == null ? null : valeur.ToString());
        }

        #endregion

        #region Pesée

        /// <summary>Le véhicule dépasse-t-il son PTAC (celui du véhicule, de son type, sinon celui par défaut) ?</summary>
        public static bool DepassePTAC(FGVehicule vehicule, decimal poids, decimal? ptacParDefaut)
        {
            decimal? ptac = null;
            // The vehicle's own PTAC is used first, then its type's PTAC; the default applies when
            // that is null or zero and the default is positive. For example, with vehicle PTAC
            // null, type PTAC 0, default 44000 and weight 45000, the limit is 44000 and the result
            // is true.
            if (vehicule != null) ptac = vehicule.PTAC ?? (vehicule.FGTypeVehicule != null ? vehicule.FGTypeVehicule.PTAC : null);
            if ((ptac == null || ptac == 0) && ptacParDefaut > 0) ptac = ptacParDefaut;
            // A lifted comparison: a null or zero limit makes the result false.
            return ptac > 0 && poids > ptac;
        }

        /// <summary>
        /// Pèse sur le pont choisi par le service process : une pesée en attente choisie est complétée par sa sortie,
        /// sinon une nouvelle pesée du mode choisi. Rend faux, avec MessageErreur, si elle est refusée.
        /// </summary>
        public bool Pesage(VelvaVoServiceCommunicationClient client)
        {
            // Cleared first, so callers only ever see the reason from this call.
            MessageErreur = null;
            if (SelectedPontViewModel == null) { MessageErreur = PontIndisponible; return false; }
            string activiteId = GetActivityId();
            if (activiteId == null) { MessageErreur = PasDActivite; return false; }

            // Built before the PTAC check; when a pending weighing is selected, its Type has
            // already been set to 2 even if the check below refuses.
            FHPesees pesee = PeseeAEnvoyer();
            // Compares the last weight read from the indicator; when there has been no read yet
            // (Poids null), the check is skipped.
            if (Poids.HasValue && DepassePTAC(FGVehicule, Poids.Value, Repo<workEntities, PGParametre>.findElement()?.PTACParDefaut))
            {
                MessageErreur = PoidsSuperieurAuPTAC;
                return false;
            }

            int? borne = BorneDuPont();
            // The same terminal id goes into the ticket list, and no extra data actions are sent.
            ResultatPesage resultat = client.PontPesage(SelectedPontViewModel.Id, borne, pesee, activiteId, Impressions(activiteId, pesee.Type, borne), new DataAction[0]);
            // The first failing condition decides the message: a missing or unavailable bridge,
            // then an overload reported by the service, then a failed save.
            if (resultat == null || !resultat.PontExiste || !resultat.PontDisponible) MessageErreur = PontIndisponible;
            else if (resultat.Surcharge) MessageErreur = PoidsSuperieurAuPTAC;
            else if (!resultat.EnregistrementEnBaseDeDonnees) MessageErreur = Erreur;
            if (MessageErreur != null) return false;

            // On success the screen starts a new empty weighing and reloads the pending entries.
            FHPesees = new FHPesees();
            InitFUniPeseeEntreesViewModelCollection();
            return true;
        }

        /// <summary>
        /// Pesée au poids saisi par l'opérateur (FUniPeseeSaisieManuelle) : la sortie de la pesée en attente choisie,
        /// sinon la première pesée du mode choisi, enregistrée par le service process sans lire le pont.
        /// </summary>
        public bool PesageSaisiePoids(VelvaVoServiceCommunicationClient client, decimal poids, DateTime dateHeure, string siteId)
        {
            MessageErreur = null;
            string activiteId = GetActivityId();
            if (activiteId == null) { MessageErreur = PasDActivite; return false; }

            FHPesees pesee = PeseeAEnvoyer();
            // A pending entry (Type 2) that already has a first weight gets this weight as its
            // exit weight in slot 2; anything else fills slot 1. For example, an entry with Poids1
            // 12000 and an entered 38000 gives Poids2 38000.
            if (pesee.Type == 2 && pesee.Poids1.HasValue)
            {
                pesee.Poids2 = poids;
                pesee.DateHeure2 = dateHeure;
                // With no bridge selected, the point of passage is left null.
                pesee.PMPointPassage2_Id = SelectedPontViewModel?.Id;
            }
            else
            {
                pesee.Poids1 = poids;
                pesee.DateHeure1 = dateHeure;
                pesee.PMPointPassage1_Id = SelectedPontViewModel?.Id;
            }
            // The site is only overwritten when one is given; otherwise the copied or default
            // value stays.
            if (!string.IsNullOrEmpty(siteId)) pesee.V_SiteCreation_Id = siteId;
            // Here it is the entered weight that is checked, not the last bridge reading.
            if (DepassePTAC(FGVehicule, poids, Repo<workEntities, PGParametre>.findElement()?.PTACParDefaut))
            {
                MessageErreur = PoidsSuperieurAuPTAC;
                return false;
            }

            // No bridge availability check is made on this path; only a failed save is reported,
            // as Erreur.
            ResultatPesage resultat = client.PesageAvecSaisiePoids(pesee, activiteId, Impressions(activiteId, pesee.Type, BorneDuPont()), new DataAction[0]);
            if (resultat == null || !resultat.EnregistrementEnBaseDeDonnees) { MessageErreur = Erreur; return false; }

            FHPesees = new FHPesees();
            InitFUniPeseeEntreesViewModelCollection();
            return true;
        }

        /// <summary>
        /// La pesée envoyée au service : la sortie de la pesée en attente choisie (la pesée elle-même, non le proxy EF
        /// de la liste, type inconnu du contrat du service), sinon la pesée en cours du mode choisi ; avec les fichiers de l'activité
        /// </summary>
        private FHPesees PeseeAEnvoyer()
        {
            // FHPesees is null when the movement is an FHPassage, so a new record is used instead.
            FHPesees pesee = FHPesees ?? new FHPesees();
            FHPesees enAttente = FUniPeseesEntreeViewModel != null ? FUniPeseesEntreeViewModel.PeseeEntreeSelectionnee : null;
            if (enAttente != null)
            {
                // This also changes the Type of the list item itself, not just of the copy.
                enAttente.Type = 2;
                pesee = new FHPesees();
                // Only value-type and string properties are copied, so navigation properties and
                // collections stay behind while their scalar id columns come across.
                foreach (PropertyInfo propriete in typeof(FHPesees).GetProperties().Where(w => w.CanWrite && (w.PropertyType.IsValueType || w.PropertyType == typeof(string))))
                    propriete.SetValue(pesee, propriete.GetValue(enAttente));
            }
            else
                pesee.Type = ModePeseeSelection.Key + 1;
            if (FUniPeseeActiviteFichierViewModel != null) FichiersSurPesee(pesee);
            return pesee;
        }

        /// <summary>Les fichiers choisis ou saisis par l'opérateur dans les barres de l'activité, recopiés sur la pesée</summary>
        private void FichiersSurPesee(FHMouvement pesee)
        {
            FUniPeseeActiviteFichierViewModel fichiers = FUniPeseeActiviteFichierViewModel;
            // Mandatory bars are applied before optional ones, so a later bar that maps to the
            // same column overwrites an earlier one.
            foreach (ISearchBarViewModel val in fichiers.ActiviteFichiersObligatoires.Concat(fichiers.ActiviteFichiersFacultatifs))
            {
                object valeur = val.BindingValue;
                // There are three cases: a chosen fiche is copied; empty input copies a fresh
                // instance, which resets the matching columns to its default values; free text
                // goes to the Designation or Id column. Activator needs a parameterless
                // constructor on the bar's type.
                if (val.ItemT != null)
                    SetObjectOnPesee(val.ItemT, pesee);
                else if (valeur == null || valeur.ToString().Length == 0)
                    SetObjectOnPesee(Activator.CreateInstance(val.TypeOfT), pesee);
                else
                    SetObjectOnPesee(val.TypeOfT, pesee, valeur);
            }
            // For product or third-party activity files, the main search bar's fiche is copied
            // last, so it wins over the bars.
            if ((fichiers is FUniPeseeActiviteFichierProduitViewModel || fichiers is FUniPeseeActiviteFichierTiersViewModel) && fichiers.SearchBar.ItemT != null)
                SetObjectOnPesee(fichiers.SearchBar.ItemT, pesee);
        }

        /// <summary>La borne du pont choisi (celle qui imprime d'abord) : ses relais et l'impression des tickets sur borne</summary>
        private int? BorneDuPont()
        {
            if (SelectedPontViewModel == null || SelectedPontViewModel.PMBorne == null) return null;
            // Because true sorts after false, descending order puts a terminal with a printer
            // first; the result is null when the bridge has no terminals.
            return SelectedPontViewModel.PMBorne.OrderByDescending(w => w.Imprimante).FirstOrDefault()?.Id;
        }

        /// <summary>Les tickets de pesée (Type 0) que l'activité imprime pour une pesée opérateur de ce type (PAActivite_Impression.PeseeOperateur)</summary>
        public static DataImpression[] Impressions(string activiteId, int? typePesee, int? borneId)
        {
            // Keeps the tickets of this activity that have Type 0, the same weighing type and
            // PeseeOperateur set. ToList runs the query before the projection, which then happens
            // in memory. With no terminal, PMBorne_Id is 0, and the result is an empty array when
            // nothing matches.
            return Repo<workEntities, PAActivite_Impression>.findElements(w => w.PAActivite.Id == activiteId && w.Type == 0 && w.TypePesee == typePesee && w.PeseeOperateur == true)
                .ToList().Select(w => new DataImpression
                {
                    Type = w.Type, TypeImprimante = w.TypeImprimante, TypeImpression = w.TypeImpression, Imprimante = w.Imprimante,
                    EditionParametrable = w.EditionParametrable, NbEdition = w.NbEdition, PMBorne_Id = borneId ?? 0, pAActiviteImpression_Id = w.Id
                }).ToArray();
        }

        /// <summary>
        /// Ajout d'une pesée saisie (Ajouter) ou reconstruite de deux pesées autonomes (LORRIRA_RECONSTRUCTION_PESEES) :
        /// création, numéro, numéro journalier et site, puis l'enregistrement. Rend faux pour une autre action.
        /// </summary>
        public static bool AjoutPesee(DetailActions action, FHPesees FHPesees)
        {
            // The numeric value of the DetailActions value is compared with ActionType.Ajoute.
            if ((int)action != (int)ActionType.Ajoute && action != DetailActions.LORRIRA_RECONSTRUCTION_PESEES)
                return false;

            try
            {
                // Any exception while stamping the creation is swallowed, and the save continues.
                FHPesees.DateCreation = DateTime.Now;
                FHPesees.Z_UtilisateurCreation_Id = UserApi.CurrentUser.Id;
            }
            catch (Exception) { }

            // A Numero of 0 is treated as not yet numbered.
            if (FHPesees.Numero == 0)
            {
                FHPesees.AffectationNumero();
            }

            try 
            {
                if(FHPesees.NumeroJournalier == null)
                {
                    DateTime dtDebut = DateTime.Now.Date;
                    DateTime dtFin = dtDebut.AddDays(1);

                    // The day is the date of DateHeure2, otherwise of DateHeure1, otherwise today;
                    // the query below selects that day by DateHeure1.
                    if (FHPesees.DateHeure2 != null)
                    {
                        dtDebut = FHPesees.DateHeure2.Value.Date;
                        dtFin = dtDebut.AddDays(1);
                    }
                    else if (FHPesees.DateHeure1 != null)
                    {
                        dtDebut = FHPesees.DateHeure1.Value.Date;
                        dtFin = dtDebut.AddDays(1);
                    }

                    // on recupère le max du numeroJournalier pour cette journee
                    IQueryable<FHPesees> statPesees = Repo<workEntities, FHPesees>.findElements(w => w.DateHeure1 >= dtDebut && w.DateHeure1 < dtFin);
                    // With no weighing on that day the number is 1; otherwise it is the highest
                    // number plus 1, with null counted as 0. For example, numbers 4 and null give
                    // 5.
                    if (statPesees == null || statPesees.Count() == 0)
                        FHPesees.NumeroJournalier = 1;
                    else
                        FHPesees.NumeroJournalier = statPesees.Max(x => x.NumeroJournalier.HasValue ? x.NumeroJournalier.Value : 0) + 1;

                }
            }
            catch (Exception e) 
            {
                // On error, NumeroJournalier stays null and the save still goes ahead.
                System.Console.WriteLine(e.Message);
            }

            // Si les pesées sur des sites différents (site principal)
            List<string> v_SiteInfos = null;
            // The site list is passed only when the creation site differs from the current site;
            // otherwise it is null.
            if (FHPesees.V_SiteCreation_Id != SiteApi.CurrentSiteId)
            {
                v_SiteInfos = new List<string>();
                v_SiteInfos.Add(FHPesees.V_SiteCreation_Id);
            }

            return Repo<workEntities, FHPesees>.addElement(FHPesees, v_SiteInfos);
        }

        /// <summary>Client du service process, authentifié</summary>
        public static VelvaVoServiceCommunicationClient NouveauClientWCF()
        {
            VelvaVoServiceCommunicationClient client = new VelvaVoServiceCommunicationClient(PW.Properties.Settings.Default.TypeConnexionService);
            client.AuthentificationClientWCF("adm");
            return client;
        }

        /// <summary>L'indicateur d'un pont</summary>
        public static PMIndicateur IndicateurDuPont(int pontId)
        {
            // Returns the first indicator linked to that bridge, or null when there is none.
            return Repo<workEntities, PMIndicateur>.findElement(w => w.PMPont.Any(p => p.Id == pontId));
        }

        /// <summary>Lit le poids de l'indicateur du pont choisi</summary>
        public void LecturePoids(VelvaVoServiceCommunicationClient client)
        {
            if (SelectedPontViewModel == null) return;
            PMIndicateur indicateur = IndicateurDuPont(SelectedPontViewModel.Id);
            if (indicateur == null) return;
            DataIndicateur data = new DataIndicateur();
            // A read counts as good only when the call returns true, the data is non-null and it
            // reports no communication error; otherwise the weight is cleared and Immobilite keeps
            // its last value.
            if (client.IndicateurLecture(indicateur.Id, ref data) && data != null && !data.ErreurCommunication)
            {
                ErreurCommunication = false;
                Poids = data.Brut;
                Immobilite = data.Immobilite;
            }
            else
            {
                ErreurCommunication = true;
                Poids = null;
            }
        }

        /// <summary>
        /// Identifies the current polling loop; each new loop replaces it.
        /// </summary>
        private object Lecteur;

        /// <summary>Lecture du poids toutes les demi-secondes jusqu'à l'arrêt (Stop) ou la lecture suivante</summary>
        public Task LectureContinue()
        {
            Stop = false;
            // The new token makes any older loop see lecteur != Lecteur at its next check and end,
            // so only the latest loop keeps reading.
            object lecteur = Lecteur = new object();
            return Task.Run(() =>
            {
                VelvaVoServiceCommunicationClient client = null;
                while (!Stop && lecteur == Lecteur)
                {
                    try
                    {
                        // The client is created lazily; after an exception it is dropped and
                        // created again on the next turn, 500 ms later.
                        if (client == null) client = NouveauClientWCF();
                        lock (Locker) LecturePoids(client);
                    }
                    catch (Exception) { client = null; ErreurCommunication = true; }
                    Thread.Sleep(500);
                }
            });
        }

        /// <summary>Écran montré : la lecture du poids reprend si elle était arrêtée ; écran quitté : elle s'arrête</summary>
        public void EcranVisible(bool visible)
        {
            // Hiding the screen sets Stop; showing it restarts polling only if it had stopped,
            // because LectureContinue clears Stop and starts a new loop.
            if (!visible) Stop = true;
            else if (Stop) LectureContinue();
        }

        private void Validation()
        {
            bool ok = false;
            // An exception while creating the client or weighing becomes MessageErreur, and the
            // popup then shows it.
            try { ok = Pesage(NouveauClientWCF()); }
            catch (Exception e) { MessageErreur = e.Message; }
            if (ok)
            {
                // After success, the activity files are rebuilt for the new empty weighing and the
                // supervision list is refreshed.
                CommunFUniViewModel(FUniPeseeActiviteFichierViewModel.ETypeActiviteFichier.ActiviteFichierPesee);
                FUniSupervisionViewModel.RefreshListeFHPesees();
            }
            else AfficherErreur();
        }

        // à part (fenêtre WPF) : la saisie du poids par l'opérateur, puis sa pesée
        private void SaisieManuelle()
        {
            // Passes the number of the selected pending weighing, or null when none is selected.
            FUniPeseeSaisieManuelle fenetre = new FUniPeseeSaisieManuelle(FUniPeseesEntreeViewModel?.PeseeEntreeSelectionnee?.Numero);
            fenetre.Owner = System.Windows.Application.Current.MainWindow;
            fenetre.ShowDialog();
            // A cancelled dialog or a missing weight ends the action with nothing weighed.
            if (!fenetre.ViewModel.Valid || !fenetre.ViewModel.PoidsSaisi.HasValue) return;
            bool ok = false;
            // The date falls back to now, and a null site keeps the weighing's current site.
            try { ok = PesageSaisiePoids(NouveauClientWCF(), fenetre.ViewModel.PoidsSaisi.Value, fenetre.ViewModel.DatePesee ?? DateTime.Now, fenetre.ViewModel.Site?.Id); }
            catch (Exception e) { MessageErreur = e.Message; }
            if (ok)
            {
                CommunFUniViewModel(FUniPeseeActiviteFichierViewModel.ETypeActiviteFichier.ActiviteFichierPesee);
                FUniSupervisionViewModel.RefreshListeFHPesees();
            }
            else AfficherErreur();
        }

        private void AfficherErreur()
        {
            PopupApi.ShowModal(EvbeRel.ENUMS.PopupType.Information, false, Erreur, MessageErreur);
        }

        private void Annulation()
        {
            // Cancelling starts a new empty weighing and reloads the pending list regardless of
            // ChangeByElement; the activity files are rebuilt only if some already exist.
            FHPesees = new FHPesees();
            if (FUniPeseesEntreeViewModel != null) FUniPeseesEntreeViewModel.Init();
            if (FUniPeseeActiviteFichierViewModel != null) CommunFUniViewModel(FUniPeseeActiviteFichierViewModel.ETypeActiviteFichier.ActiviteFichierPesee);
        }

        #endregion
    }
}

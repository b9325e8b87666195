/*
 * Backs the detail screen of an invoice document: it wraps the FHPiece entity and mirrors its
 * lines in LignePieceViewModel objects. It keeps the line order, the line totals and the document
 * totals in step. Lines come from a chosen product and quantity, or in bulk from the tier's
 * weighings and deliveries within the document's date range. Enregistrer recomputes the totals,
 * numbers a new document, passes each line its position, saves, then locks the source movements.
 * Facturation turns a Devis into an invoice with a new number before saving.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.Extended.ViewModel;
using EvbeRel.Frames;
using EvbeRel.MVVM;
using EvbeRel.Repositories;
using EvbeRel.Work;
using PW.Api;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Détail d'une pièce (préfacture ou facture) : ses lignes, leur ordre et ses totaux
    /// </summary>
    public class FUniDetFHPieceViewModel : Notify
    {
        /// <summary>
        /// Static, so the confirmation text is looked up once, when the type is first used, and
        /// shared by every instance.
        /// </summary>
        public static string messageConfirmationFacturation { get; set; } = Messages.getMessage(24081);

        private ObservableCollection<LignePieceViewModel> _Lignes;

        public DetailActions Action { get; private set; }
        public FHPiece FHPiece { get; private set; }
        /// <summary>
        /// Replacing the whole collection raises a change; adds and moves rely on
        /// ObservableCollection's own notifications.
        /// </summary>
        public ObservableCollection<LignePieceViewModel> Lignes { get => _Lignes; set { _Lignes = value; Raise(nameof(Lignes)); } }
        public ICommand Facturer { get; private set; }
        public ICommand AjouterLigne { get; private set; }
        public ICommand AjouterMouvements { get; private set; }
        public List<FGTiers> TiersListe { get; private set; }
        public List<FGProduit> Produits { get; private set; }
        public FGProduit ProduitSelectionne { get; set; }
        /// <summary>
        /// Defaults to 1; a cleared field (null) also adds a quantity of 1 through AjouterLigne.
        /// </summary>
        public decimal? Quantite { get; set; } = 1m;

        public FUniDetFHPieceViewModel(DetailActions action, FHPiece fHPiece, BasicFrame parent)
        {
            Action = action;
            // ajout depuis la liste : une préfacture neuve
            FHPiece = fHPiece ?? new FHPiece { Type = (int)TypePieceFH.Devis, DatePiece = DateTime.Today };
            // Lines are shown in their stored Ordre, not in the entity collection's order.
            Lignes = new ObservableCollection<LignePieceViewModel>(FHPiece.FHLignePiece.OrderBy(w => w.Ordre).Select(w => new LignePieceViewModel(w)));
            TiersListe = Repo<workEntities, FGTiers>.findElements(w => w.Actif).OrderBy(w => w.Designation).ToList();
            Produits = Repo<workEntities, FGProduit>.findElements(w => w.Actif).OrderBy(w => w.Designation).ToList();
            Facturer = new BasicCommand(w =>
            {
                // Facturation runs only when the user answers Yes to the warning popup.
                if (PopupApi.ShowModal(PopupType.Avertissement, true, PRessourceAPI.getMessage("BPFacturer"), messageConfirmationFacturation) == PopupState.Oui)
                    Facturation();
            });
            AjouterLigne = new BasicCommand(w => AjoutLigne(ProduitSelectionne, Quantite ?? 1m));
            AjouterMouvements = new BasicCommand(w => AjoutMouvements());
        }

        /// <summary>
        /// Tiers de la pièce : ses coordonnées et l'échéance de ses conditions de règlement recopiées dans la pièce
        /// </summary>
        public FGTiers Tiers
        {
            // Resolved from the active tiers list only, so a document whose tier is inactive shows
            // no tier.
            get => TiersListe.FirstOrDefault(w => w.Id == FHPiece.FGTiers_Id);
            set
            {
                // Clearing the selection leaves the document's tier and copied details untouched.
                if (value == null) return;
                FHPiece.FGTiers_Id = value.Id;
                FHPiece.FGTiers_Designation = value.Designation;
                FHPiece.FGTiers_Adresse1 = value.Adresse1;
                FHPiece.FGTiers_Adresse2 = value.Adresse2;
                FHPiece.FGTiers_Adresse3 = value.Adresse3;
                FHPiece.FGTiers_CodePostal = value.CodePostal;
                FHPiece.FGTiers_Ville = value.Ville;
                FHPiece.FGTiers_Siret = value.Siret;
                // The due date counts from the document date, or from today when the document has
                // none.
                FHPiece.DateEcheance = calculDateEcheance(value, FHPiece.DatePiece ?? DateTime.Today);
                Raise(nameof(Tiers));
            }
        }

        /// <summary>
        /// Échéance d'une pièce du tiers : ConditionsReglementType 2 = à X jours (ConditionsReglementJour),
        /// 3 = à X jours fin de mois ; sinon à la date de la pièce
        /// </summary>
        public static DateTime? calculDateEcheance(FGTiers tiers, DateTime datePiece)
        {
            // Without a day count the offset is 0, so type 2 falls on the document date itself.
            int jours = tiers?.ConditionsReglementJour ?? 0;
            switch (tiers?.ConditionsReglementType)
            {
                case 2:
                    return datePiece.Date.AddDays(jours);
                case 3:
                    // Type 3 example: a document of 20 January with 30 days gives 19 February,
                    // then the last day of that month, 28 or 29 February.
                    DateTime echeance = datePiece.Date.AddDays(jours);
                    return new DateTime(echeance.Year, echeance.Month, DateTime.DaysInMonth(echeance.Year, echeance.Month));
                default:
                    // Any other type, or no tier at all, makes payment due on the document date.
                    return datePiece.Date;
            }
        }

        /// <summary>
        /// Déplace la ligne à la position donnée et renumérote les lignes
        /// </summary>
        public void DropLigne(int position, LignePieceViewModel ligne)
        {
            if (ligne == null || !Lignes.Contains(ligne))
                return;
            int ancienne = Lignes.IndexOf(ligne);
            // Out-of-range positions are clamped: -3 becomes 0, and 10 in a five-line list becomes
            // 4.
            if (position < 0) position = 0;
            if (position >= Lignes.Count) position = Lignes.Count - 1;
            Lignes.Move(ancienne, position);
            // Ordre is rewritten from 1 for every line, so the stored order always matches the
            // displayed sequence.
            for (int i = 0; i < Lignes.Count; i++)
                Lignes[i].FHLignePiece.Ordre = i + 1;
        }

        public void CalculTotaux()
        {
            // Each line is totalled first, because the document totals are sums of the line
            // totals.
            foreach (LignePieceViewModel ligne in Lignes)
                ligne.CalculTotaux();
            // Copied to a local because a property cannot be passed by ref.
            FHPiece piece = FHPiece;
            PieceApi.calculTotaux(ref piece);
            // Raised on FHPiece so views bound to its total fields refresh.
            Raise(nameof(FHPiece));
        }

        /// <summary>
        /// Ajoute une ligne du produit pour la quantité, à son prix pour le tiers de la pièce
        /// </summary>
        public void AjoutLigne(FGProduit produit, decimal quantite)
        {
            if (produit == null)
                return;
            string tiersId = FHPiece.FGTiers_Id;
            // The product's designations are copied onto the line rather than referenced.
            Ajout(new FHLignePiece { FGProduit_Id = produit.Id, FGProduit_Designation = produit.Designation, FGProduit_DesignationComp1 = produit.DesignationComp1, FGProduit_DesignationComp2 = produit.DesignationComp2, FGProduit_DesignationComp3 = produit.DesignationComp3, Quantite = quantite },
                produit, Repo<workEntities, FGTiers>.findElement(w => w.Id == tiersId));
            CalculTotaux();
        }

        /// <summary>
        /// Ajoute les pesées et apports du tiers, non annulés ni verrouillés ni déjà dans la pièce, de la période de la pièce,
        /// comme la création d'un lot de préfactures (quantité selon l'unité de vente du produit : 1 kg, 2 tonne, 3 une unité) ;
        /// aucun sans tiers choisi ; ils sont verrouillés à l'enregistrement de la pièce
        /// </summary>
        public int AjoutMouvements()
        {
            string tiersId = FHPiece.FGTiers_Id;
            // With no tier chosen there is nothing to look up, and 0 lines are added.
            if (tiersId == null)
                return 0;
            // Ids of the weighings and delivery details already on the document; a line holds one
            // or the other, and OfType<Guid> drops lines that have neither.
            List<Guid> dejaAjoutes = Lignes.Select(w => w.FHLignePiece.FHPesees_Id ?? w.FHLignePiece.FHApportDetail_Id).OfType<Guid>().ToList();
            // A missing start or end date leaves that side of the range open.
            DateTime debut = FHPiece.DateDebut ?? DateTime.MinValue, fin = FHPiece.DateFin ?? DateTime.MaxValue;
            FGTiers tiers = Repo<workEntities, FGTiers>.findElement(w => w.Id == tiersId);
            // Line count before adding, used to return how many lines were added.
            int avant = Lignes.Count;
            // Only non-cancelled weighings of the tier within the range, whose Verrou is false or
            // null and whose type is not 1, qualify; the duplicate filter runs in memory after
            // ToList.
            foreach (FHPesees pesee in Repo<workEntities, FHPesees>.findElements(w => w.FGTiers_Id == tiersId && w.Annule == false && w.Verrou != true && w.DateHeure >= debut && w.DateHeure <= fin && w.Type != 1).ToList().Where(w => !dejaAjoutes.Contains(w.Id)))
            {
                FGProduit produit = Repo<workEntities, FGProduit>.findElement(w => w.Id == pesee.FGProduit_Id);
                // Net weight is taken as an absolute value, so -1500 counts as 1500.
                decimal? net = pesee.PoidsNet.HasValue ? Math.Abs(pesee.PoidsNet.Value) : (decimal?)null;
                // A weighing with a net weight is skipped when its product's sale unit lies
                // outside 1 to 3; weighings with no net weight or no product are still added.
                if (net.HasValue && produit != null && !(produit.UniteVente >= 1 && produit.UniteVente <= 3))
                    continue;
                // Quantity by sale unit: 2 turns a 1500 kg net into 1.5, 3 gives 1 per weighing,
                // and anything else keeps the net as is; no net weight gives no quantity.
                Ajout(new FHLignePiece { FHPesees_Id = pesee.Id, FHPesees_DateHeure = pesee.DateHeure, FHPesees_Numero = pesee.Numero, FGProduit_Id = pesee.FGProduit_Id, FGProduit_Designation = pesee.FGProduit_Designation, FGProduit_DesignationComp1 = pesee.FGProduit_DesignationComp1, FGProduit_DesignationComp2 = pesee.FGProduit_DesignationComp2, FGProduit_DesignationComp3 = pesee.FGProduit_DesignationComp3,
                    Quantite = net.HasValue && produit?.UniteVente == 2 ? net / 1000m : net.HasValue && produit?.UniteVente == 3 ? 1m : net }, produit, tiers);
            }
            // A delivery is skipped whole when any of its details is already on the document;
            // otherwise every detail becomes a line, with its quantity as an absolute value.
            foreach (FHApport apport in Repo<workEntities, FHApport>.findElements(w => w.FGTiers_Id == tiersId && w.Annule == false && w.Verrou != true && w.DateHeure >= debut && w.DateHeure <= fin).ToList().Where(w => !w.FHApportDetail.Any(d => dejaAjoutes.Contains(d.Id))))
            {
                foreach (FHApportDetail detail in apport.FHApportDetail)
                    Ajout(new FHLignePiece { FHApportDetail_Id = detail.Id, FHApportDetail_DateHeure = detail.DateHeure, FHApportDetail_Numero = detail.Numero, FHApport_DateHeure = apport.DateHeure, FHApport_Numero = apport.Numero, FGProduit_Id = detail.FGProduit_Id, FGProduit_Designation = detail.FGProduit_Designation, FGProduit_DesignationComp1 = detail.FGProduit_DesignationComp1, FGProduit_DesignationComp2 = detail.FGProduit_DesignationComp2, FGProduit_DesignationComp3 = detail.FGProduit_DesignationComp3,
                        Quantite = detail.Quantite.HasValue ? Math.Abs(detail.Quantite.Value) : (decimal?)null }, Repo<workEntities, FGProduit>.findElement(w => w.Id == detail.FGProduit_Id), tiers);
            }
            CalculTotaux();
            // Can be 0 when nothing matched.
            return Lignes.Count - avant;
        }

        private void Ajout(FHLignePiece ligne, FGProduit produit, FGTiers tiers)
        {
            LignePieceViewModel lignePiece = new LignePieceViewModel(ligne);
            lignePiece.majInformationsLigne(produit, tiers);
            lignePiece.CalculTotaux();
            // Passes the document and the next 1-based position, which is Lignes.Count + 1 before
            // the add, for example 4 for a fourth line.
            FHPiece.FHLignePiece.Add(lignePiece.getLignePiece(FHPiece, Lignes.Count + 1));
            Lignes.Add(lignePiece);
        }

        /// <summary>
        /// Transforme la préfacture en facture, numérotée à la suite des factures
        /// </summary>
        public bool Facturation()
        {
            // Only a Devis can be invoiced; any other type returns false with nothing changed.
            if (FHPiece.Type != (int)TypePieceFH.Devis)
                return false;
            FHPiece.Type = (int)TypePieceFH.Facture;
            // Draws the next number from the invoice counter, which getNumero advances at once.
            FHPiece.Numero = PieceApi.getNumero(TypePieceFH.Facture);
            return Enregistrer();
        }

        /// <summary>
        /// Ajoute la pièce nouvelle, numérotée à la suite de son type, sinon enregistre ses modifications ; ses lignes suivent son numéro et son type,
        /// leurs pesées et apports sont verrouillés
        /// </summary>
        public bool Enregistrer()
        {
            // Totals are recomputed first, so the saved document carries the current figures.
            CalculTotaux();
            // Only a new document still numbered 0 draws a number from its type's counter.
            if (Action == DetailActions.Ajouter && FHPiece.Numero == 0)
                FHPiece.Numero = PieceApi.getNumero((TypePieceFH)FHPiece.Type);
            // Each line gets the document and its 1-based position again before the save.
            for (int i = 0; i < Lignes.Count; i++)
                Lignes[i].getLignePiece(FHPiece, i + 1);
            // An existing document is updated, and locking runs only when the update returns an
            // entity.
            if (Action != DetailActions.Ajouter)
                return Repo<workEntities, FHPiece>.changeElement(FHPiece) != null && Verrouiller();
            if (!Repo<workEntities, FHPiece>.addElement(FHPiece))
                return false;
            // After the first add, later saves update the document instead of adding it again.
            Action = DetailActions.Modifier;
            return Verrouiller();
        }

        /// <summary>
        /// Verrouille les pesées et apports des lignes de la pièce enregistrée
        /// </summary>
        private bool Verrouiller()
        {
            foreach (FHLignePiece ligne in Lignes.Select(w => w.FHLignePiece))
            {
                Guid? peseeId = ligne.FHPesees_Id, detailId = ligne.FHApportDetail_Id;
                // A line's weighing takes precedence over its delivery detail; for a detail, the
                // whole delivery (FHApport) is locked.
                FHMouvement mouvement = peseeId != null ? Repo<workEntities, FHPesees>.findElement(w => w.Id == peseeId) : detailId != null ? Repo<workEntities, FHApportDetail>.findElement(w => w.Id == detailId)?.FHApport : null;
                if (mouvement != null)
                    mouvement.Verrou = true;
            }
            // The result of saveChange is this method's result, and so Enregistrer's.
            return Repo<workEntities>.saveChange();
        }
    }
}

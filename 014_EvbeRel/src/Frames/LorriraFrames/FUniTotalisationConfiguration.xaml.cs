/*
 * Edits the settings of one totalisation report in a form and writes them back only when the user
 * validates. The constructor checks the store for the report's Id to decide whether it is new. It
 * then fills the grid either with default lines built from the field dictionary or with copies of
 * the saved lines, so edits touch only copies until validation. Validating copies the form into
 * the entity, then either attaches the lines and adds the report, or copies the edited values onto
 * the existing lines matched by Libelle and saves. Both buttons clear FormulaireChanged and return
 * to the parent window.
 */
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.Param;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace EvbeRel.Frames.LorriraFrames
{
    /// <summary>
    /// Configuration d'un rapport de totalisation (FUniTotalisation) : titre, unité, colonnes affichées, totalisées, ordre
    /// </summary>
    public partial class FUniTotalisationConfiguration : LorriraFrame
    {
        private FUniTotalisation FenetreParente { get; set; }

        private Z_Totalisation Totalisation { get; set; }

        private bool Nouveau { get; set; }

        public FUniTotalisationConfiguration(FUniTotalisation parent, Z_Totalisation totalisation)
        {
            InitializeComponent();
            FenetreParente = parent;
            Totalisation = totalisation;
            // Nouveau is true when no stored Z_Totalisation has this Id. It sets the breadcrumb
            // action and picks which branch validation takes.
            Nouveau = !Repo<workHeavyEntities, Z_Totalisation>.exist(w => w.Id == totalisation.Id);

            FilDAriane.MenuUp = parent.FilDAriane.MenuUp;
            FilDAriane.TableName = parent.FilDAriane.TableName;
            FilDAriane.ActionName = (int)(Nouveau ? DetailActions.Ajouter : DetailActions.Modifier);

            var valider = PRessourceAPI.getRessource("BPValider", TypeRessource.PRessource);
            if (valider != null)
            {
                ImageBPValider.Source = valider.Icone;
                LibelleBPValider.Text = valider.Message;
            }
            var annuler = PRessourceAPI.getRessource("BPAnnuler", TypeRessource.PRessource);
            if (annuler != null)
            {
                ImageBPAnnuler.Source = annuler.Icone;
                LibelleBPAnnuler.Text = annuler.Message;
            }

            TitreRapport.Text = totalisation.TitreRapport;
            EnTonne.IsChecked = totalisation.EnTonne;
            ValeurAbsolue.IsChecked = totalisation.ValeurAbsolue;
            // Saved lines are copied in NoLigne order, so cancelling leaves the entity's own lines
            // unchanged.
            Lignes.ItemsSource = Nouveau ? lignesParDefaut() : totalisation.Z_LigneTotalisation.OrderBy(w => w.NoLigne).Select(copie).ToList();
        }

        /// <summary>
        /// Colonnes du dictionnaire de la table totalisée, la colonne totalisée en premier
        /// </summary>
        private List<Z_LigneTotalisation> lignesParDefaut()
        {
            // With no PTotalisation row, the grid starts empty.
            PTotalisation pTotalisation = Repo<paramsEntities, PTotalisation>.findElement(null);
            if (pTotalisation == null)
                return new List<Z_LigneTotalisation>();

            // Each dictionary field of the totalised table becomes a line, and only the totalised
            // column starts shown and totalised. The descending sort on Totalise moves that line
            // to the top: fields A, B, C with B totalised give B, A, C.
            List<Z_LigneTotalisation> lignes = Repo<paramsEntities, PDicoChamp>.findElementsEnd(w => w.RefTable == pTotalisation.TypeTotalisation)
                .Select(w => new Z_LigneTotalisation
                {
                    Libelle = w.RefChamp,
                    LibelleAffiche = Messages.getMessage(w.PMessage_Id),
                    LibelleUtilisateur = Messages.getMessage(w.PMessage_Id),
                    Longueur = 2,
                    EstAffiche = w.RefChamp == pTotalisation.NomColonneTotalisation,
                    Totalise = w.RefChamp == pTotalisation.NomColonneTotalisation
                })
                .OrderByDescending(w => w.Totalise)
                .ToList();
            // NoLigne follows the sorted order, from 0 to Count - 1.
            for (int i = 0; i < lignes.Count; i++)
                lignes[i].NoLigne = i;
            return lignes;
        }

        /// <summary>
        /// Only the displayed values are copied; the copy has no Z_Totalisation_Id and no link to
        /// the report.
        /// </summary>
        private static Z_LigneTotalisation copie(Z_LigneTotalisation ligne)
        {
            return new Z_LigneTotalisation
            {
                Libelle = ligne.Libelle,
                LibelleAffiche = ligne.LibelleAffiche,
                LibelleUtilisateur = ligne.LibelleUtilisateur,
                Longueur = ligne.Longueur,
                Totalise = ligne.Totalise,
                SautDePage = ligne.SautDePage,
                EstAffiche = ligne.EstAffiche,
                NoLigne = ligne.NoLigne
            };
        }

        private void BPValider_Click(object sender, RoutedEventArgs e)
        {
            // Commits the cell being edited so its value is in the list before the list is read.
            Lignes.CommitEdit();
            // A blank title stops validation with an error popup, and nothing is saved.
            if (string.IsNullOrWhiteSpace(TitreRapport.Text))
            {
                PopupApi.ShowModal(PopupType.Erreur, false, Messages.getMessage(29301), Messages.getMessage(29302), PopupSize.Little);
                return;
            }
            Totalisation.TitreRapport = TitreRapport.Text;
            Totalisation.EnTonne = EnTonne.IsChecked == true;
            Totalisation.ValeurAbsolue = ValeurAbsolue.IsChecked == true;

            List<Z_LigneTotalisation> lignes = Lignes.ItemsSource as List<Z_LigneTotalisation>;
            if (Nouveau)
            {
                // New lines take the report's Id and join its collection before the report is
                // added.
                lignes.ForEach(w => { w.Z_Totalisation_Id = Totalisation.Id; Totalisation.Z_LigneTotalisation.Add(w); });
                Repo<workHeavyEntities, Z_Totalisation>.addElement(Totalisation);
            }
            else
            {
                foreach (Z_LigneTotalisation ligne in Totalisation.Z_LigneTotalisation)
                {
                    // Each saved line is matched by Libelle to its edited copy; First throws if no
                    // copy has that Libelle.
                    Z_LigneTotalisation modifiee = lignes.First(w => w.Libelle == ligne.Libelle);
                    ligne.LibelleUtilisateur = modifiee.LibelleUtilisateur;
                    ligne.Longueur = modifiee.Longueur;
                    ligne.Totalise = modifiee.Totalise;
                    ligne.SautDePage = modifiee.SautDePage;
                    ligne.EstAffiche = modifiee.EstAffiche;
                    ligne.NoLigne = modifiee.NoLigne;
                }
                Repo<workHeavyEntities, Z_Totalisation>.changeElement(Totalisation);
            }
            // Passing true returns to the parent without keeping this window among the saved
            // windows.
            FormulaireChanged = false;
            RALVALINWindow.changePFrame(FenetreParente, true);
        }

        private void BPAnnuler_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling drops the edited copies; the report entity keeps its values.
            FormulaireChanged = false;
            RALVALINWindow.changePFrame(FenetreParente, true);
        }
    }
}

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using EvbeRel.API;
using EvbeRel.ENUMS;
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
        public static string messageConfirmationFacturation { get; set; } = Messages.getMessage(24081);

        private ObservableCollection<LignePieceViewModel> _Lignes;

        public DetailActions Action { get; private set; }
        public FHPiece FHPiece { get; private set; }
        public ObservableCollection<LignePieceViewModel> Lignes { get => _Lignes; set { _Lignes = value; Raise(nameof(Lignes)); } }
        public ICommand Valider { get; private set; }

        public FUniDetFHPieceViewModel(DetailActions action, FHPiece fHPiece, BasicFrame parent)
        {
            Action = action;
            FHPiece = fHPiece;
            Lignes = new ObservableCollection<LignePieceViewModel>((fHPiece?.FHLignePiece ?? new FHLignePiece[0]).OrderBy(w => w.Ordre).Select(w => new LignePieceViewModel(w)));
            Valider = new BasicCommand(w => Enregistrer());
        }

        /// <summary>
        /// Échéance d'une pièce du tiers : ConditionsReglementType 2 = à X jours (ConditionsReglementJour),
        /// 3 = à X jours fin de mois ; sinon à la date de la pièce
        /// </summary>
        public static DateTime? calculDateEcheance(FGTiers tiers, DateTime datePiece)
        {
            int jours = tiers?.ConditionsReglementJour ?? 0;
            switch (tiers?.ConditionsReglementType)
            {
                case 2:
                    return datePiece.Date.AddDays(jours);
                case 3:
                    DateTime echeance = datePiece.Date.AddDays(jours);
                    return new DateTime(echeance.Year, echeance.Month, DateTime.DaysInMonth(echeance.Year, echeance.Month));
                default:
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
            if (position < 0) position = 0;
            if (position >= Lignes.Count) position = Lignes.Count - 1;
            Lignes.Move(ancienne, position);
            for (int i = 0; i < Lignes.Count; i++)
                Lignes[i].FHLignePiece.Ordre = i + 1;
        }

        public void CalculTotaux()
        {
            foreach (LignePieceViewModel ligne in Lignes)
                ligne.CalculTotaux();
            FHPiece piece = FHPiece;
            PieceApi.calculTotaux(ref piece);
            Raise(nameof(FHPiece));
        }

        private void Enregistrer()
        {
            CalculTotaux();
            Repo<workEntities, FHPiece>.changeElement(FHPiece);
        }
    }
}

/*
 * Edits a skip's lot of weighings. It shows the lot's existing details by creation date and offers
 * the net weighings that could be added. AjoutLigne adds a detail to the local collection only.
 * Enregistrer then attaches the new details to the lot, stores their summed net weight and saves
 * the lot. In Consulter mode, or without a lot, nothing is saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using EvbeRel.ENUMS;
using EvbeRel.Frames;
using EvbeRel.MVVM;
using EvbeRel.Repositories;
using EvbeRel.Work;

namespace PW.Frames.LorriraFramesViewModel.FUniSpecifique
{
    /// <summary>
    /// Détail d'un lot de pesées d'une benne : ses pesées et le cumul de leurs poids nets
    /// </summary>
    public class FUniDetFHLotPeseesBenneViewModel : Notify
    {
        public DetailActions Action { get; private set; }
        public FHLotPeseesBenne FHLotPeseesBenne { get; private set; }
        public ObservableCollection<FHLotPeseesBenneDetail> Details { get; private set; }
        public ICommand AjouterLigne { get; private set; }
        public List<FHPesees> PeseesDisponibles { get; private set; }
        public FHPesees PeseeSelectionnee { get; set; }

        public FUniDetFHLotPeseesBenneViewModel(DetailActions action, FHLotPeseesBenne fHLotPeseesBenne, BasicFrame parent)
        {
            Action = action;
            FHLotPeseesBenne = fHLotPeseesBenne;
            // A null lot or a null detail collection gives an empty list.
            Details = new ObservableCollection<FHLotPeseesBenneDetail>(fHLotPeseesBenne?.FHLotPeseesBenneDetail?.OrderBy(w => w.DateCreation) ?? Enumerable.Empty<FHLotPeseesBenneDetail>());
            // pesées nettes non annulées du produit du lot, dans aucun lot
            string produitId = fHLotPeseesBenne?.FGProduit_Id;
            // Reads the weighing ids of every lot detail, in any lot, into memory.
            List<Guid?> dansUnLot = Repo<workEntities, FHLotPeseesBenneDetail>.findElements(w => w.FHPesees_Guid != null).Select(w => w.FHPesees_Guid).ToList();
            // A null product id turns off the product filter. The exclusion of weighings already
            // in a lot runs in memory, after ToList, against the ids loaded above.
            PeseesDisponibles = Repo<workEntities, FHPesees>.findElements(w => !w.Annule && w.PoidsNet != null && (produitId == null || w.FGProduit_Id == produitId))
                .OrderByDescending(w => w.DateHeure).ToList().Where(w => !dansUnLot.Contains(w.Id)).ToList();
            AjouterLigne = new BasicCommand(w => AjoutLigne(PeseeSelectionnee));
        }

        /// <summary>
        /// Ajoute au lot (à son enregistrement) la pesée et son poids net
        /// </summary>
        public void AjoutLigne(FHPesees pesee)
        {
            // Null input, a missing lot, or a weighing already in Details is ignored.
            // PeseesDisponibles is not reduced, so adding the same weighing again does nothing.
            if (pesee == null || FHLotPeseesBenne == null || Details.Any(w => w.FHPesees_Guid == pesee.Id))
                return;
            // The absolute value is stored, so a net of -1200 becomes 1200; a null net becomes 0.
            Details.Add(new FHLotPeseesBenneDetail { FHPesees_Guid = pesee.Id, PoidsNet = Math.Abs(pesee.PoidsNet ?? 0m), DateCreation = DateTime.Now, CalcReference = pesee.Numero.ToString() });
            Raise(nameof(CumulPoids));
        }

        /// <summary>
        /// Cumul des poids nets des pesées du lot
        /// </summary>
        public decimal CumulPoids => Details.Sum(w => w.PoidsNet ?? 0m);

        public bool Enregistrer()
        {
            if (FHLotPeseesBenne == null || Action == DetailActions.Consulter)
                return false;
            // ToList materializes the new details first, so the lot's collection is not enumerated
            // through Except while items are added to it.
            foreach (FHLotPeseesBenneDetail detail in Details.Except(FHLotPeseesBenne.FHLotPeseesBenneDetail).ToList())
                FHLotPeseesBenne.FHLotPeseesBenneDetail.Add(detail);
            // For example, details of 1200 and 800 store 2000.
            FHLotPeseesBenne.FGBenne_CumulPoids = CumulPoids;
            // A non-null result from the repository counts as a successful save.
            return Repo<workEntities, FHLotPeseesBenne>.changeElement(FHLotPeseesBenne) != null;
        }
    }
}

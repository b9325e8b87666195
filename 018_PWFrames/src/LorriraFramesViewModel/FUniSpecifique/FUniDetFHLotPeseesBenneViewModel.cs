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
        public ICommand Valider { get; private set; }

        public FUniDetFHLotPeseesBenneViewModel(DetailActions action, FHLotPeseesBenne fHLotPeseesBenne, BasicFrame parent)
        {
            Action = action;
            FHLotPeseesBenne = fHLotPeseesBenne;
            Details = new ObservableCollection<FHLotPeseesBenneDetail>(fHLotPeseesBenne?.FHLotPeseesBenneDetail?.OrderBy(w => w.DateCreation) ?? Enumerable.Empty<FHLotPeseesBenneDetail>());
            Valider = new BasicCommand(w => Enregistrer());
        }

        /// <summary>
        /// Cumul des poids nets des pesées du lot
        /// </summary>
        public decimal CumulPoids => Details.Sum(w => w.PoidsNet ?? 0m);

        public bool Enregistrer()
        {
            if (FHLotPeseesBenne == null || Action == DetailActions.Consulter)
                return false;
            FHLotPeseesBenne.FGBenne_CumulPoids = CumulPoids;
            return Repo<workEntities, FHLotPeseesBenne>.changeElement(FHLotPeseesBenne) != null;
        }
    }
}

using EvbeRel.ENUMS;
using EvbeRel.Frames;
using EvbeRel.Frames.TFrames;
using EvbeRel.Frames.LorriraFrames;
using PW.Frames;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PW.Frames.LorriraFramesViewModel;

namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Logique d'interaction pour FUniDetFHLotPeseesBenne.xaml
    /// </summary>
    /// 
    /// Elément d'un lot de pesées de bennes

    public partial class FUniDetFHLotPeseesBenne : LorriraFrame
    {
        public FUniDetFHLotPeseesBenne()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructeur utilisé pour l'affiche des lots de pesée
        /// </summary>
        /// <param name="action"></param>
        /// <param name="fHLotPeseesBenne"></param>
        /// <param name="Parent"></param>
        public FUniDetFHLotPeseesBenne(DetailActions action, EvbeRel.Work.FHLotPeseesBenne fHLotPeseesBenne, BasicFrame Parent)
        {
            if (Parent is TFrame) ParentControl = Parent as TFrame;
            //Initialise le composant
            InitializeComponent();
            //Rafraichie la vue courante
            DataContext = new LorriraFramesViewModel.FUniSpecifique.FUniDetFHLotPeseesBenneViewModel(action, fHLotPeseesBenne, Parent);
        }


        private void ListBoxDetail_Drop(object sender, DragEventArgs e)
        {

        }
        private void ListBoxDetail_DragEnter(object sender, DragEventArgs e)
        {

        }
        private void ListBoxDetail_MouseMove(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Annule : le lot relu de la base, retour à la liste
        /// </summary>
        private void BPAnnuler_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is LorriraFramesViewModel.FUniSpecifique.FUniDetFHLotPeseesBenneViewModel vm && vm.FHLotPeseesBenne != null)
                EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities>.ReloadEntity(vm.FHLotPeseesBenne);
            EvbeRel.RALVALINWindow.changePFrame(ParentControl, true);
        }

        /// <summary>
        /// Valide : le lot enregistré, retour à la liste relue ; un enregistrement refusé, le message d'erreur
        /// </summary>
        private void BPValider_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is LorriraFramesViewModel.FUniSpecifique.FUniDetFHLotPeseesBenneViewModel vm && vm.Action != DetailActions.Consulter && !vm.Enregistrer())
            {
                EvbeRel.API.PopupApi.ShowModal(PopupType.Erreur, false, FUniPeseeViewModel.Erreur, EvbeRel.API.Messages.getMessage(30123));
                return;
            }
            EvbeRel.RALVALINWindow.changePFrame(ParentControl, true);
            (ParentControl as EvbeRel.Frames.TFrames.Lists.FList<EvbeRel.Work.workEntities, EvbeRel.Work.FHLotPeseesBenne>)?.fillData(true, true, true);
        }

    }
}

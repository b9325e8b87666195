using EvbeRel.ENUMS;
using EvbeRel.Frames;
using EvbeRel.Frames.TFrames;
using EvbeRel.Frames.LorriraFrames;
using System;
using System.Windows;
using System.Windows.Controls;
using PW.Frames.LorriraFramesViewModel;


namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Logique d'interaction pour FUniDetFHBordereau.xaml
    /// </summary>
    public partial class FUniDetFHBordereau : LorriraFrame
    {
        /// <summary>
        /// Contient l'objet représentant la vue courante et son jeux de de données
        /// </summary>
        private FUniDetFHBordereauViewModel _fUniDetFHBordereauViewModel = null;
        /// <summary>
        /// Obtient/Définit l'objet représentant la vue courante et son jeux de de données
        /// </summary>
        public FUniDetFHBordereauViewModel fUniDetFHBordereauViewModel { get => _fUniDetFHBordereauViewModel; set => _fUniDetFHBordereauViewModel = value; }

        #region Initialisé
        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        public FUniDetFHBordereau()
        {
            //Initialise le composant
            InitializeComponent();
        }

        /// <summary>
        /// Constructeur normal de la vue,
        /// initialise le jeux de données de la vue ainsi que la vue courante selon le contexte
        /// </summary>
        /// <param name="action">Action à réaliser sur la vue ex : UpdateAction, ReadAction, Create</param>
        /// <param name="fHBordereau">Bordereau, pour ajouter, modifier, lire des informations</param>
        /// <param name="parent">Vue courante</param>
        public FUniDetFHBordereau(DetailActions action, EvbeRel.Work.FHBordereau fHBordereau, BasicFrame parent)
        {
            if (parent is TFrame) ParentControl = parent as TFrame;
            //Initialise le composant
            InitializeComponent();
            //Rafraichie la vue courante
            DataContext = new FUniDetFHBordereauViewModel(action, fHBordereau, parent);
        }

        #endregion       

        /// <summary>
        /// Annule : le bordereau relu de la base ; sa fenêtre fermée (après une pesée), sinon retour à la liste
        /// </summary>
        private void BPAnnuler_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is FUniDetFHBordereauViewModel vm && vm.Action != DetailActions.Ajouter)
                EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities>.ReloadEntity(vm.FHBordereau);
            if (Window.GetWindow(this) is LorriraFramesWindow.FUniGenericWindow fenetre)
                fenetre.Close();
            else
                EvbeRel.RALVALINWindow.changePFrame(ParentControl, true);
        }

        /// <summary>
        /// Valide : le bordereau enregistré, sa fenêtre fermée (après une pesée), sinon retour à la liste relue ;
        /// un enregistrement refusé, le message d'erreur
        /// </summary>
        private void BPValider_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is FUniDetFHBordereauViewModel vm && vm.Action != DetailActions.Consulter && !vm.Enregistrer())
            {
                EvbeRel.API.PopupApi.ShowModal(PopupType.Erreur, false, FUniPeseeViewModel.Erreur, EvbeRel.API.Messages.getMessage(30123));
                return;
            }
            if (Window.GetWindow(this) is LorriraFramesWindow.FUniGenericWindow fenetre)
                fenetre.Close();
            else
            {
                EvbeRel.RALVALINWindow.changePFrame(ParentControl, true);
                (ParentControl as EvbeRel.Frames.TFrames.Lists.FList<EvbeRel.Work.workEntities, EvbeRel.Work.FHBordereau>)?.fillData(true, true, true);
            }
        }
    }
}

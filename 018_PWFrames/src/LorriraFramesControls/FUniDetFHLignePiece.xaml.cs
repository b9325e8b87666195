using EvbeRel.ENUMS;
using EvbeRel.Frames;
using EvbeRel.Frames.TFrames;
using EvbeRel.Frames.LorriraFrames;
using Microsoft.Win32;
using PW.Frames.LorriraFramesViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Logique d'interaction pour FUniDetFHLignePiece.xaml
    /// </summary>
    public partial class FUniDetFHLignePiece : LorriraFrame
    {
        /// <summary>
        /// Contient l'objet représentant la vue courante et son jeux de de données
        /// </summary>
        private FUniDetFHPieceViewModel _fUniDetFHPieceViewModel = null;
        /// <summary>
        /// Obtient/Définit l'objet représentant la vue courante et son jeux de de données
        /// </summary>
        public FUniDetFHPieceViewModel fUniDetFHPieceViewModel { get => _fUniDetFHPieceViewModel; set => _fUniDetFHPieceViewModel = value; }

        #region Initialisé

        /// <summary>
        /// Constructeur normal de la vue,
        /// initialise le jeux de données de la vue ainsi que la vue courante selon le contexte
        /// </summary>
        /// <param name="action">Action à réaliser sur la vue ex : UpdateAction, ReadAction, Create</param>
        /// <param name="fHLignePiece">Ligne de pièce, pour ajouter, modifier, lire des informations</param>
        /// <param name="parent">Vue courante</param>
        public FUniDetFHLignePiece(DetailActions action, EvbeRel.Work.FHLignePiece fHLignePiece, BasicFrame parent)
        {
            if (parent is TFrame) ParentControl = parent as TFrame;
            //Initialise le composant
            InitializeComponent();
            //Rafraichie la vue courante
            fUniDetFHPieceViewModel = new FUniDetFHPieceViewModel(action, fHLignePiece?.FHPiece, parent);
            fUniDetFHPiece.DataContext = fUniDetFHPieceViewModel;
            fUniDetFHPiece.ParentControl = ParentControl;
        }
        #endregion
    }
}

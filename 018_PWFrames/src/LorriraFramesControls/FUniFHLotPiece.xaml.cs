/*
 * Sets up the FHLotPiece list frame. The constructor creates the view model, then fills each
 * toolbar button's label and image from PRessourceAPI, keyed by the button's Name. The Loaded
 * handler then asks the view model's list to fill itself. This relies on the constructor having
 * already set the DataContext to FUniFHLotPieceViewModel.
 */
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.Frames.TFrames.Lists;
using EvbeRel.Frames.LorriraFrames;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using PW.Frames.LorriraFramesViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Logique d'interaction pour FUniFHLotPiece.xaml
    /// </summary>
    public partial class FUniFHLotPiece : LorriraFrame
    {
        #region constructors
        public FUniFHLotPiece()
        {
            InitializeComponent();
            // This must come before Loaded fires, because the Loaded handler casts DataContext to
            // this view model type.
            DataContext = new FUniFHLotPieceViewModel();

            // Resource lookups use the button's x:Name as their key, so renaming a button in XAML
            // changes which text and image it receives.
            LibelleBPA.Text = PRessourceAPI.getMessage(BPAjouter.Name, TypeRessource.PRessource);
            LibelleBPS.Text = PRessourceAPI.getMessage(BPSupprimer.Name, TypeRessource.PRessource);
            LibelleBPI.Text = PRessourceAPI.getMessage(BPImprimer.Name, TypeRessource.PRessource);
            LibelleBPE.Text = PRessourceAPI.getMessage(BPExporter.Name, TypeRessource.PRessource);

            ImageBPA.Source = PRessourceAPI.getImage(BPAjouter.Name, TypeRessource.PRessource);
            ImageBPS.Source = PRessourceAPI.getImage(BPSupprimer.Name, TypeRessource.PRessource);
            ImageBPI.Source = PRessourceAPI.getImage(BPImprimer.Name, TypeRessource.PRessource);
            ImageBPE.Source = PRessourceAPI.getImage(BPExporter.Name, TypeRessource.PRessource);

            // The Facturer button is set up the same way as the other buttons, from its own Name.
            LibelleBPF.Text = PRessourceAPI.getMessage(BPFacturer.Name, TypeRessource.PRessource);
            ImageBPF.Source = PRessourceAPI.getImage(BPFacturer.Name, TypeRessource.PRessource);
        }
        #endregion

        /// <summary>
        /// Data is filled on Loaded rather than in the constructor, so the list is populated once
        /// the control is part of the visual tree.
        /// </summary>
        private void LorriraFrame_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception is discarded, whether from the cast or from fillData, and the list is
            // then simply left unfilled.
            try
            {
                ((DataContext as FUniFHLotPieceViewModel).FListeFHLotPiece as TFrameList<workEntities, FHLotPiece>).fillData(true, true, true);

            }
            catch (Exception) { }
        }
    }
}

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
            DataContext = new FUniFHLotPieceViewModel();

            LibelleBPA.Text = PRessourceAPI.getMessage(BPAjouter.Name, TypeRessource.Message);
            LibelleBPS.Text = PRessourceAPI.getMessage(BPSupprimer.Name, TypeRessource.Message);
            LibelleBPI.Text = PRessourceAPI.getMessage(BPImprimer.Name, TypeRessource.Message);
            LibelleBPE.Text = PRessourceAPI.getMessage(BPExporter.Name, TypeRessource.Message);

            ImageBPA.Source = PRessourceAPI.getImage(BPAjouter.Name, TypeRessource.Message);
            ImageBPS.Source = PRessourceAPI.getImage(BPSupprimer.Name, TypeRessource.Message);
            ImageBPI.Source = PRessourceAPI.getImage(BPImprimer.Name, TypeRessource.Message);
            ImageBPE.Source = PRessourceAPI.getImage(BPExporter.Name, TypeRessource.Message);

            LibelleBPF.Text = PRessourceAPI.getMessage(BPFacturer.Name, TypeRessource.Message);
            ImageBPF.Source = PRessourceAPI.getImage(BPFacturer.Name, TypeRessource.Message);
        }
        #endregion

        private void LorriraFrame_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ((DataContext as FUniFHLotPieceViewModel).FListeFHLotPiece as TFrameList<workEntities, FHLotPiece>).fillData(true, true, true);

            }
            catch (Exception) { }
        }
    }
}

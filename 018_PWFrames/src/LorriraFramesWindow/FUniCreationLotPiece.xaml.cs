/*
 * Window that collects a lot's designation, piece date, period and tiers in its own view model;
 * the caller reads them back through the get methods once the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using EvbeRel.Work;
using PW.Frames.LorriraFramesViewModel;

namespace PW.Frames.LorriraFramesWindow
{
    /// <summary>
    /// Création d'un lot de préfactures : désignation, date des pièces, période et tiers
    /// </summary>
    public partial class FUniCreationLotPiece : Window
    {
        private readonly FUniCreationLotPieceViewModel ViewModel;

        public FUniCreationLotPiece()
        {
            InitializeComponent();
            DataContext = ViewModel = new FUniCreationLotPieceViewModel();
        }

        public string getDesignation() => ViewModel.Designation;

        public List<FGTiers> getTiers() => ViewModel.listFGTiers;

        /// <summary>
        /// Value throws when the date is unset, so the three date getters need the dates filled
        /// before they are called.
        /// </summary>
        public DateTime getDatePiece() => ViewModel.DatePiece.Value;

        public DateTime getDateDebut() => ViewModel.DateDebut.Value;

        public DateTime getDateFin() => ViewModel.DateFin.Value;
    }
}

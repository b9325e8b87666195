/*
 * A WPF detail frame with Validate and Cancel buttons whose labels and images are looked up in
 * PRessourceAPI by each button's name. Both click handlers refresh the data grid of the parent
 * FrameList, when there is one, and then remove the frame from RALVALINWindow's saved windows if
 * SavedFrame is set. The handlers and the Loaded hook are virtual so derived frames can extend
 * them.
 */
using System;
using System.Linq;
using EvbeRel.ENUMS;
using System.Windows;
using System.Windows.Controls;
using EvbeRel.API;
using EvbeRel.Frames.TFrames.Lists;
using System.Linq.Expressions;
using EvbeRel.ViewModels;
using EvbeRel.Param;

namespace EvbeRel.Frames.TFrames.Details
{
    public partial class FrameDetail : TFrame
    {
        private bool _FormulaireChanged = false;
        private DetailActions _Mode;
        private PFenetre_Detail _PFenetre_Detail;

        public bool FormulaireChanged
        {
            get { return _FormulaireChanged; }
            set { _FormulaireChanged = value; }
        }

        public DetailActions Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }

        public PFenetre_Detail PFenetre_Detail
        {
            get { return _PFenetre_Detail; }
            set { _PFenetre_Detail = value; }
        }

        public FrameDetail(Type typeOfFrame) : base(typeOfFrame)
        {
            InitializeComponent();
            //renseigner les libellés et les textes des Bp
            // s'assurer que les libelles des boutons existent dans la base
            LibelleBPV.Text = PRessourceAPI.getMessage(BPValider.Name).ToUpper();
            LibelleBPA.Text = PRessourceAPI.getMessage(BPAnnuler.Name).ToUpper();
            // Images use the same key as the labels, so one resource name must supply both a
            // message and an image.
            ImageBPV.Source = PRessourceAPI.getImage(BPValider.Name);
            ImageBPA.Source = PRessourceAPI.getImage(BPAnnuler.Name);

            // Handlers are attached after InitializeComponent, because the buttons exist only once
            // the markup is loaded.
            BPValider.Click += BPValider_Click;
            BPAnnuler.Click += BPAnnuler_Click;
        }

        /// <summary>
        /// Suppression de la fenêtre.
        /// </summary>
        public virtual void BPAnnuler_Click(object sender, RoutedEventArgs e)
        {
            // Refreshing the items view makes the list grid redisplay the rows.
            if (ParentControl is FrameList) (ParentControl as FrameList).GenericDataGrid.Items.Refresh();
            if (SavedFrame) RALVALINWindow.removeSavedWindow(this);
        }

        public virtual void BPValider_Click(object sender, RoutedEventArgs e)
        {
            if (ParentControl is FrameList) (ParentControl as FrameList).GenericDataGrid.Items.Refresh();

            if (SavedFrame)
            {
                SavedPFrame savedPFenetre = (MainWindowAPI.getWindow() as RALVALINWindow).savedPframeItemsControl.Items.OfType<SavedPFrame>().FirstOrDefault(w => w.Fenetre == this);
                RALVALINWindow.removeSavedWindow(this);
            }
        }

        /// <summary>
        /// Left empty so derived frames can override it.
        /// </summary>
        public virtual void FenetreGenerique_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}

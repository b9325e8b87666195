/*
 * Builds a V_BL list frame bound to an FUniLstV_BLViewModel, labels its buttons and sets their
 * images from PRessourceAPI, then shows each action button only if the user rights read for
 * "FUniLstV_BL_EnAttente" allow it. Double-clicking a row runs the view model's Modifier command,
 * or Consulter when Modifier is hidden, with the grid as parameter. The load handler asks the list
 * to fill its data.
 */
using EvbeRel.API;
using EvbeRel.Frames.TFrames.Lists;
using EvbeRel.Frames.LorriraFrames;
using EvbeRel.Work;
using PW.Frames.LorriraFramesViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Logique d'interaction pour FUniLstV_BL_EnAttente.xaml
    /// </summary>
    public partial class FUniLstV_BL_EnAttente : LorriraFrame
    {
        public FUniLstV_BL_EnAttente()
        {
            InitializeComponent();
            this.DataContext = new FUniLstV_BLViewModel(this, true);

            // Label texts and images are looked up by the button's own Name, so renaming a button
            // in XAML changes which resource is used.
            LibelleBPA.Text = PRessourceAPI.getMessage(BPAjouter.Name);
            LibelleBPS.Text = PRessourceAPI.getMessage(BPSupprimer.Name);
            LibelleBPI.Text = PRessourceAPI.getMessage(BPImprimer.Name);
            LibelleBPM.Text = PRessourceAPI.getMessage(BPModifier.Name);
            LibelleBPC.Text = PRessourceAPI.getMessage(BPConsulter.Name);
            LibelleBPCPTAC.Text = "Validation BL";

            ImageBPA.Source = PRessourceAPI.getImage(BPAjouter.Name);
            ImageBPS.Source = PRessourceAPI.getImage(BPSupprimer.Name);
            ImageBPI.Source = PRessourceAPI.getImage(BPImprimer.Name);
            ImageBPM.Source = PRessourceAPI.getImage(BPModifier.Name);
            ImageBPC.Source = PRessourceAPI.getImage(BPConsulter.Name);
            ImageBPCPTAC.Source = PRessourceAPI.getImage("BPValider");
            ImageBPPF.Source = PRessourceAPI.getImage(BPProforma.Name);
            LibelleBPPF.Text = PRessourceAPI.getMessage(BPProforma.Name);

            // The rules are read once into a list that each EstAutorise call below searches;
            // action ids 1 to 5 map to Consulter, Ajouter, Modifier, Supprimer and Imprimer.
            List<Z_DroitsUtilisateur> droits = UserApi.takeRules("FUniLstV_BL_EnAttente").ToList();

            // Consulter
            BPConsulter.Visibility = EstAutorise(droits, 1) ? Visibility.Visible : Visibility.Hidden;

            // Ajouter
            BPAjouter.Visibility = EstAutorise(droits, 2) ? Visibility.Visible : Visibility.Hidden;

            // Modifier
            if (EstAutorise(droits, 3))
            {
                BPModifier.Visibility = Visibility.Visible;
                // Double-click editing is wired only when right 3 is active.
                GrilleListeV_BL.MouseDoubleClick += GrilleListeV_BL_MouseDoubleClick;
            }
            else
            {
                GrilleListeV_BL.MouseDoubleClick -= GrilleListeV_BL_MouseDoubleClick;
                BPModifier.Visibility = Visibility.Hidden;
            }

            // Supprimer
            BPSupprimer.Visibility = EstAutorise(droits, 4) ? Visibility.Visible : Visibility.Hidden;

            // Imprimer
            BPImprimer.Visibility = EstAutorise(droits, 5) ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Grants an action only when a rule with that Z_Action_Id exists and is Actif; a missing
        /// rule denies, and with duplicates only the first match counts, e.g. a single rule
        /// {Z_Action_Id 3, Actif false} hides Modifier.
        /// </summary>
        private static bool EstAutorise(List<Z_DroitsUtilisateur> droits, int actionId)
        {
            Z_DroitsUtilisateur droit = droits.FirstOrDefault(w => w.Z_Action_Id == actionId);
            return droit != null && droit.Actif;
        }

        private void GrilleListeV_BL_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Any exception thrown by the commands is ignored here.
            try
            {
                FUniLstV_BLViewModel viewModel = this.DataContext as FUniLstV_BLViewModel;
                // Visibility is read at click time, so the button states set in the constructor
                // decide which command the double-click runs.
                if (BPModifier.Visibility == Visibility.Visible)
                {
                    if (viewModel != null)
                        viewModel.Modifier.Execute(GrilleListeV_BL);
                }
                else if (BPConsulter.Visibility == Visibility.Visible)
                {
                    if (viewModel != null)
                        viewModel.Consulter.Execute(GrilleListeV_BL);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Casts the view model's FListeV_BL to TFrameList&lt;workEntities, V_BL&gt; and calls
        /// fillData(true, true, true); a missing view model or a failed cast throws inside the try
        /// and is swallowed, so the list is not filled.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ((TFrameList<workEntities, V_BL>)(this.DataContext as FUniLstV_BLViewModel).FListeV_BL).fillData(true, true, true);
            }
            catch (Exception)
            {
            }
        }
    }
}

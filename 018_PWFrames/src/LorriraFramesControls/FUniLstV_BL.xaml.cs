/*
 * Sets up the V_BL list frame. The constructor creates the view model with a reference to this
 * control, then loads each button's label and image from PRessourceAPI. It then applies the user's
 * rights for the "FUniLstV_BL" window to the Consulter, Ajouter, Modifier, Supprimer and Imprimer
 * buttons. Double-clicking the grid reuses those visibilities to choose between the view model's
 * Modifier and Consulter commands. The Loaded handler fills the list held by the view model.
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
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Logique d'interaction pour FUniLstV_BL.xaml
    /// </summary>
    public partial class FUniLstV_BL : LorriraFrame
    {
        #region constructors
        public FUniLstV_BL()
        {
            InitializeComponent();
            // The view model receives this control itself along with a false flag.
            DataContext = new FUniLstV_BLViewModel(this, false);

            // Each label and image is looked up by the button's x:Name, so renaming a button in
            // XAML changes the lookup key.
            LibelleBPA.Text = PRessourceAPI.getMessage(BPAjouter.Name, TypeRessource.PRessource);
            LibelleBPS.Text = PRessourceAPI.getMessage(BPSupprimer.Name, TypeRessource.PRessource);
            LibelleBPI.Text = PRessourceAPI.getMessage(BPImprimer.Name, TypeRessource.PRessource);
            LibelleBPM.Text = PRessourceAPI.getMessage(BPModifier.Name, TypeRessource.PRessource);
            LibelleBPC.Text = PRessourceAPI.getMessage(BPConsulter.Name, TypeRessource.PRessource);


            ImageBPA.Source = PRessourceAPI.getImage(BPAjouter.Name, TypeRessource.PRessource);
            ImageBPS.Source = PRessourceAPI.getImage(BPSupprimer.Name, TypeRessource.PRessource);
            ImageBPI.Source = PRessourceAPI.getImage(BPImprimer.Name, TypeRessource.PRessource);
            ImageBPM.Source = PRessourceAPI.getImage(BPModifier.Name, TypeRessource.PRessource);
            ImageBPC.Source = PRessourceAPI.getImage(BPConsulter.Name, TypeRessource.PRessource);


            // Facturer and Proforma get their texts and images here, but no rights check below
            // changes their visibility.
            LibelleBPF.Text = PRessourceAPI.getMessage(BPFacturer.Name, TypeRessource.PRessource);
            ImageBPF.Source = PRessourceAPI.getImage(BPFacturer.Name, TypeRessource.PRessource);

            ImageBPPF.Source = PRessourceAPI.getImage(BPProforma.Name, TypeRessource.PRessource);
            LibelleBPPF.Text = PRessourceAPI.getMessage(BPProforma.Name, TypeRessource.PRessource);

            #region Gestion des droits d'utilisateurs
            // Rights are loaded once for the key "FUniLstV_BL" and materialized into a list, so
            // the five lookups below do not repeat the query.
            System.Collections.Generic.List<Z_DroitsUtilisateur> ListeDroitsUtilisateur = UserApi.takeRules("FUniLstV_BL").ToList();
            // A button is shown only when a rule exists for its action and that rule is Actif. A
            // missing rule or an inactive one collapses the button. If several rules share an
            // action, only the first one counts.
            Z_DroitsUtilisateur item_consult = ListeDroitsUtilisateur.FirstOrDefault(w => w.Z_Action_Id == (Int32)EvbeRel.RuleHelpers.FenetreAction.ActionEnum.Consulter);
            if (item_consult != null && item_consult.Actif)
                BPConsulter.Visibility = Visibility.Visible;
            else
                BPConsulter.Visibility = Visibility.Collapsed;

            Z_DroitsUtilisateur item_ajout = ListeDroitsUtilisateur.FirstOrDefault(w => w.Z_Action_Id == (Int32)EvbeRel.RuleHelpers.FenetreAction.ActionEnum.Ajouter);
            if (item_ajout != null && item_ajout.Actif)
                BPAjouter.Visibility = Visibility.Visible;
            else
                BPAjouter.Visibility = Visibility.Collapsed;

            // The Modifier right also governs the double-click handler, so the grid opens items
            // only for users who can modify or consult.
            Z_DroitsUtilisateur item_modifier = ListeDroitsUtilisateur.FirstOrDefault(w => w.Z_Action_Id == (Int32)EvbeRel.RuleHelpers.FenetreAction.ActionEnum.Modifier);
            if (item_modifier != null && item_modifier.Actif)
            {
                BPModifier.Visibility = Visibility.Visible;
                GrilleListeV_BL.MouseDoubleClick += GrilleListeV_BL_MouseDoubleClick;
            }
            else
            {
                // Removing a handler that was never added does nothing, so this line is harmless
                // on first construction.
                GrilleListeV_BL.MouseDoubleClick -= GrilleListeV_BL_MouseDoubleClick;
                BPModifier.Visibility = Visibility.Collapsed;
            }

            Z_DroitsUtilisateur item_supprimer = ListeDroitsUtilisateur.FirstOrDefault(w => w.Z_Action_Id == (Int32)EvbeRel.RuleHelpers.FenetreAction.ActionEnum.Supprimer);
            if (item_supprimer != null && item_supprimer.Actif)
                BPSupprimer.Visibility = Visibility.Visible;
            else
                BPSupprimer.Visibility = Visibility.Collapsed;

            Z_DroitsUtilisateur item_Imprimer = ListeDroitsUtilisateur.FirstOrDefault(w => w.Z_Action_Id == (Int32)EvbeRel.RuleHelpers.FenetreAction.ActionEnum.Imprimer);
            if (item_Imprimer != null && item_Imprimer.Actif)
                BPImprimer.Visibility = Visibility.Visible;
            else
                BPImprimer.Visibility = Visibility.Collapsed;

            #endregion
        }
        #endregion

        /// <summary>
        /// Button visibility drives the choice here: Modifier wins over Consulter, and if both are
        /// collapsed a double-click does nothing. The grid itself is passed as the command
        /// parameter.
        /// </summary>
        private void GrilleListeV_BL_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (BPModifier.Visibility == Visibility.Visible)
                {
                    // The type check prevents a null cast when DataContext is absent or is another
                    // view model.
                    if (DataContext != null && DataContext is FUniLstV_BLViewModel)
                    {
                        (DataContext as FUniLstV_BLViewModel).Modifier.Execute(GrilleListeV_BL);
                    }
                }
                else if(BPConsulter.Visibility == Visibility.Visible)
                {
                    if (DataContext != null && DataContext is FUniLstV_BLViewModel)
                    {
                        (DataContext as FUniLstV_BLViewModel).Consulter.Execute(GrilleListeV_BL);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The list is filled once the control has loaded. This cast assumes FListeV_BL is a
        /// TFrameList over V_BL.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception from the cast or the fill is swallowed, so the grid stays empty
            // without any message.
            try
            {
                ((TFrameList<workEntities, V_BL>)(DataContext as FUniLstV_BLViewModel).FListeV_BL).fillData(true, true, true);
            }
            catch (Exception) { }
        }
    }
}

/*
 * Code-behind for editing a PersoTableViewModel's icon: two clickable images, shown with the
 * BPModifier and BPAnnuler images, either load a picture file into Icone through
 * PRessourceAPI.getImage or clear Icone.
 */
using EvbeRel.API;
using PW.Frames.LorriraFramesViewModel;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;

namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Logique d'interaction pour PersoTableUserControl.xaml
    /// </summary>
    public partial class PersoTableUserControl : UserControl
    {
        public PersoTableUserControl()
        {
            InitializeComponent();
            ImageBPDE.Source = PRessourceAPI.getImage("BPModifier");
            ImageBPEF.Source = PRessourceAPI.getImage("BPAnnuler");
        }

        /// <summary>
        /// Change l'icône de la table : une image choisie
        /// </summary>
        private void ImageBPDE_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog { Filter = "Images | *.png;*.jpg;*.jpeg;*.bmp;*.gif;*.ico" };
            // The DataContext test runs first, so no dialog opens without a PersoTableViewModel;
            // ShowDialog returns bool?, and only an explicit true sets the icon, built from the
            // chosen file's bytes.
            if (DataContext is PersoTableViewModel persoTable && dlg.ShowDialog() == true)
                persoTable.Icone = PRessourceAPI.getImage(File.ReadAllBytes(dlg.FileName));
        }

        /// <summary>
        /// Efface l'icône de la table
        /// </summary>
        private void ImageBPEF_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is PersoTableViewModel persoTable)
                persoTable.Icone = null;
        }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace EvbeRel.Frames
{
    /// <summary>
    /// Fenêtre quittée avant d'être validée, gardée dans la fenêtre principale : un clic y revient
    /// </summary>
    public class SavedPFrame : Button
    {
        public BasicFrame Fenetre { get; private set; }

        public SavedPFrame(BasicFrame fenetre, string libelle)
        {
            Fenetre = fenetre;
            Content = libelle;
            HorizontalContentAlignment = HorizontalAlignment.Left;
            Margin = new Thickness(2);
            Click += (sender, e) => RALVALINWindow.changePFrame(Fenetre);
        }
    }
}

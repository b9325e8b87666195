using System.Windows;
using System.Windows.Controls;

namespace EvbeRel.Frames
{
    /// <summary>
    /// Fenêtre principale d'une application EvbeRel (MainWindowAPI) : le fil d'Ariane de la fenêtre courante
    /// </summary>
    public class RALVALINWindow : Window
    {
        public Label LibelleFilDAriane { get; } = new Label();
    }
}

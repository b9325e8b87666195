using System.Windows;

namespace PW.Frames.LorriraFramesWindow
{
    /// <summary>
    /// Saisie d'un mot de passe (InputBoxViewModel)
    /// </summary>
    public partial class InputBox : Window
    {
        public InputBox()
        {
            InitializeComponent();
        }
    }
}

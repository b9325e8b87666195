using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace EvbeRel.API
{
    /// <summary>
    /// Écran (System.Windows.Forms.Screen) vu en unités WPF : zone de travail de l'écran d'une fenêtre, petits écrans
    /// </summary>
    public class WpfScreen
    {
        private const double LARGEURMINI = 1280;

        private readonly Screen screen;

        private WpfScreen(Screen screen)
        {
            this.screen = screen;
        }

        public static WpfScreen GetScreenFrom(Window window)
        {
            return new WpfScreen(Screen.FromHandle(new WindowInteropHelper(window).Handle));
        }

        public Rect WorkingArea
        {
            get
            {
                double facteur = SystemParameters.PrimaryScreenWidth / Screen.PrimaryScreen.Bounds.Width;
                return new Rect(screen.WorkingArea.X * facteur, screen.WorkingArea.Y * facteur, screen.WorkingArea.Width * facteur, screen.WorkingArea.Height * facteur);
            }
        }

        /// <summary>
        /// Petit écran : libellés courts
        /// </summary>
        public static bool IsMini()
        {
            return SystemParameters.PrimaryScreenWidth < LARGEURMINI;
        }

        /// <summary>
        /// Largeur des libellés des contrôles de saisie selon l'écran
        /// </summary>
        public static int getCurrentWidth()
        {
            return IsMini() ? 150 : 250;
        }
    }
}

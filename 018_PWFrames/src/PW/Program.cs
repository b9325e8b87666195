using System;
using System.Windows;

namespace PW
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application application = new Application();
            // thème d'EvbeRel (couleurs, styles et police que les fenêtres lisent)
            application.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/EvbeRel;component/src/Themes/Theme.xaml") });
            application.Run(new AMKLauncher());
        }
    }
}

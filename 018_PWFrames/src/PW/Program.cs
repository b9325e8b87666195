using System;
using System.Windows;

namespace PW
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            new Application().Run(new AMKLauncher());
        }
    }
}

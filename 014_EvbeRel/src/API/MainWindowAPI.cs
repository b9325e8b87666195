/*
 * Holds the main window and gives static access to its breadcrumb area, its current frame and
 * application resources. setMainWindow must run first: it stores the window and also makes it
 * Application.Current.MainWindow, which setAriane and getAriane read.
 */
using EvbeRel.Frames;
using System;
using System.Windows;
using System.Windows.Controls;

namespace EvbeRel.API
{
    public static class MainWindowAPI
    {
        static Window _MainWindow { get; set; }
        public static void setMainWindow(Window mainWindow)
        {
            _MainWindow = mainWindow;

            Application.Current.MainWindow = mainWindow;
        }
        public static void setAriane(StackPanel arianeStackPanel)
        {
            // Assumes the main window is a RALVALINWindow and puts the panel into its
            // LibelleFilDAriane.
            if (System.Windows.Application.Current.MainWindow != null) (Application.Current.MainWindow as RALVALINWindow).LibelleFilDAriane.Content = arianeStackPanel;
        }
        public static string getAriane()
        {
            if (System.Windows.Application.Current.MainWindow != null)
            {
                try
                {
                    string ariane = "";
                    // Only TextBlocks are read, so arrow separators drop out; blocks "A" and "B"
                    // give " A B", with a leading space. Any failure returns "".
                    foreach (var element in ((Application.Current.MainWindow as RALVALINWindow).LibelleFilDAriane.Content as StackPanel).Children)
                    {
                        if (element is TextBlock) ariane = ariane + " " + (element as TextBlock).Text;
                    }
                    return ariane;
                }
                catch (Exception )
                {
                    return "";
                }
            }
            return "";
        }
        public static Window getWindow()
        {
            return _MainWindow;
        }
        public static BasicFrame getCurrentFenetre()
        {
            try
            {
                // Reads CustomControl.Content late-bound through dynamic; any failure, such as a
                // null window, is logged to the console and yields null.
                return (BasicFrame)((dynamic)getWindow()).CustomControl.Content;
            }catch (Exception ex )
            {
                System.Console.WriteLine(ex.Message);
                return null;
            }
        }

        public static object FindResource(string name)
        {
            return Application.Current.FindResource(name);
        }
        public static  T FindResource<T>(string name) where T : class
        {
            // Yields null when the resource exists but is not a T.
            return FindResource(name)   as T;
        }
    }
}

/*
 * A borderless host window that shows whatever UserControl is passed to SetContent and is owned by
 * the application's main window. It has its own minimize, maximize, close and drag handlers. The
 * maximize button and the state-change handler share the ForcageWindowState flag so that the
 * maximize sequence each one forces is not handled a second time.
 */
using EvbeRel.API;
using EvbeRel.ENUMS;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EvbeRel.FramesWindow
{
    /// <summary>
    /// Logique d'interaction pour GenericWindow.xaml
    /// </summary>
    public partial class GenericWindow : Window
    {
        /// <summary>
        /// True while this class changes WindowState itself; Window_StateChanged skips its work
        /// meanwhile.
        /// </summary>
        private bool ForcageWindowState = false;
        public GenericWindow()
        {
                InitializeComponent();
                // Setting Owner keeps this window above the main window and minimizes it along
                // with it.
                this.Owner = Application.Current.MainWindow;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A maximize not made by the button is redone under the guard after MaxHeight has been
        /// capped to the current screen's working area; leaving the maximized state turns resizing
        /// back on.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (!ForcageWindowState)
            {
                if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    // Hack needed to retain the Border Caption control size.
                    ForcageWindowState = true;
                    this.ResizeMode = System.Windows.ResizeMode.NoResize;
                    this.WindowState = System.Windows.WindowState.Normal;
                    WpfScreen screen = WpfScreen.GetScreenFrom(this);
                    MaxHeight = screen.WorkingArea.Height; //Hauteur - l'espace de la barre des taches
                    this.WindowState = System.Windows.WindowState.Maximized;
                    ForcageWindowState = false;
                }
                else
                {
                    this.ResizeMode = System.Windows.ResizeMode.CanResize;
                }
            }
        }

        /// <summary>
        /// Replaces whatever the content host held before.
        /// </summary>
        public void SetContent(UserControl Usercontrol)
        {
            CustomControl.Content = Usercontrol;
        }

        /// <summary>
        /// A maximized window is restored before DragMove so that it can be dragged; any exception
        /// from DragMove is discarded.
        /// </summary>
        private void TriggerMoveWindow(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    this.WindowState = System.Windows.WindowState.Normal;
                }

                try
                {
                    DragMove();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Toggles between Normal and Maximized with the guard raised so Window_StateChanged does
        /// not redo its sequence; resizing is off while maximized.
        /// </summary>
        private void ButtonMaximize_Click(object sender, RoutedEventArgs e)
        {
            ForcageWindowState = true;
            WpfScreen screen = WpfScreen.GetScreenFrom(this);
            MaxHeight = screen.WorkingArea.Height; //Hauteur - l'espace de la barre des taches
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                this.ResizeMode = System.Windows.ResizeMode.NoResize;
                this.WindowState = System.Windows.WindowState.Maximized;
            }
            else
            {
                this.ResizeMode = System.Windows.ResizeMode.CanResize;
                this.WindowState = System.Windows.WindowState.Normal;
            }
            ForcageWindowState = false;
        }

        private void ButtonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

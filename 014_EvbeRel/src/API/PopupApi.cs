/*
 * Shows modal message and input dialogs over the main window. It also shows a full-screen wait
 * overlay on its own STA thread and dispatcher, so the overlay keeps animating while the calling
 * thread is busy. ShowWaitForm builds the overlay, starts that thread and calls wait, whose
 * background task redraws the dots each pass and closes the overlay once _Attente turns false.
 * CloseWaitForm clears that flag, and setMessage and setWaitMessage change the texts shown
 * meanwhile. All this state lives in static fields, so one wait overlay is tracked at a time.
 */
using EvbeRel.ENUMS;
using EvbeRel.InputControls;

using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;


namespace EvbeRel.API
{

    public static class PopupApi
    {
        /// <summary>
        /// Thread that owns the wait window and runs its dispatcher loop; it is cleared when the
        /// window closes.
        /// </summary>
        private static Thread StatusThread;
        /// <summary>
        /// True while the wait overlay should stay open; the wait loop polls it and closes the
        /// window once it is false.
        /// </summary>
        private static bool _Attente;
        /// <summary>
        /// When true, the wait label shows _Value instead of the animated dots.
        /// </summary>
        private static bool _IsProgress = false;
        private static object _Value;
        /// <summary>
        /// Optional text shown before the dots; ShowWaitForm resets it to empty.
        /// </summary>
        private static string _WaitMessage;



        private static Window Owner { get; set; }
        /// <summary>
        /// The overlay window belongs to StatusThread, so other threads touch it only through its
        /// Dispatcher.
        /// </summary>
        private static Window WindowPOP { get; set; }
        private static Window _AttenteControl { get; set; }
        private static Label LabelWait { get; set; }
        private static Task Tsk { get; set; }
        private static Label labelMessage { get; set; }


        public static void setOwnerWindow(Window window)
        {
            Owner = window;
        }

        /// <summary>
        /// Blocks until the dialog closes, then returns the state GenericPopup recorded.
        /// </summary>
        public static PopupState ShowModal(
            PopupType typeOfPopup,
            bool isDoubleButton,
            string titreMessage = null,
            string message = null,
            PopupSize size = PopupSize.Little,
            bool sansConnexionBDD = false,
            ImageSource imageSourceBox = null,
            bool validAnnul = false)
        {
            // Passes false and an empty string where ShowModalInput passes true and the prefilled
            // text.
            var Popup = new GenericPopup(typeOfPopup, isDoubleButton, titreMessage, message, size, sansConnexionBDD, imageSourceBox, validAnnul, false, "");
            Popup.Owner = Application.Current.MainWindow;
            Popup.ShowDialog();

            return Popup.CurrentState;
        }
        public static Tuple<PopupState, string> ShowModalInput(
            PopupType typeOfPopup,
            bool isDoubleButton,
            string titreMessage = null,
            string message = null,
            string saisie = "",
            PopupSize size = PopupSize.Little,
            bool sansConnexionBDD = false,
            ImageSource imageSourceBox = null,
            bool validAnnul = false)
        {
            var Popup = new GenericPopup(typeOfPopup, isDoubleButton, titreMessage, message, size, sansConnexionBDD, imageSourceBox, validAnnul, true, saisie);
            Popup.Owner = Application.Current.MainWindow;
            Popup.ShowDialog();

            // Pairs the closing state with the text the user entered, read after the dialog has
            // closed.
            return new Tuple<PopupState, string>(Popup.CurrentState, Popup.SaisieUtilisateur);
        }


        public static PopupState ShowModalFDetail(
           PopupType typeOfPopup,
           bool isDoubleButton,
           string titreMessage = null,
           string message = null,
           bool sansConnexionBDD = false,
           ImageSource imageSourceBox = null)
        {
            // Same blocking pattern as ShowModal, using GenericPopupFDetail, which takes no size,
            // button or input options.
            var Popup = new GenericPopupFDetail(typeOfPopup, titreMessage, message, sansConnexionBDD, imageSourceBox);
            Popup.Owner = Application.Current.MainWindow;
            Popup.ShowDialog();

            return Popup.CurrentState;
        }

        public static void ShowWaitForm(string titreMessage = null, bool isProgress = false)
        {
            _IsProgress = isProgress;
            // The flag is set before the thread starts, so a CloseWaitForm issued while the window
            // is still being built is caught by the check after Show.
            _Attente = true;
            _WaitMessage = "";
            // The window is created on this new thread rather than the caller's, so it has its own
            // dispatcher and keeps repainting while the caller's UI thread is busy.
            StatusThread = new Thread(() =>
            {
                try
                {


                    WindowPOP = new Window();


                    WindowPOP.FontFamily = MainWindowAPI.FindResource("FontFamilyTexte") as FontFamily;
                    WindowPOP.WindowStyle = WindowStyle.None;
                    WindowPOP.ShowInTaskbar = false;
                    WindowPOP.FontSize = 14;
                    WindowPOP.AllowsTransparency = true;
                    WindowPOP.Background = Brushes.Transparent;
                    WindowPOP.SizeToContent = SizeToContent.Manual;
                    WindowPOP.BorderThickness = new Thickness(2);
                    WindowPOP.WindowStartupLocation = WindowStartupLocation.Manual;

                    var popup = new Border();
                    popup.Margin = new Thickness(10);
                    popup.Effect = new System.Windows.Media.Effects.DropShadowEffect
                    {
                        BlurRadius = 8.0,
                        Color = Colors.Black,
                        Opacity = 0.5,
                        ShadowDepth = 4.0
                    };
                    var bgsq = Application.Current.Resources["MediumColor1"];
                    var t = MainWindowAPI.FindResource("LightLightColor1");
                    var yuu = t.GetType();
                    // The resource values are unboxed to Color, so these keys must hold Color
                    // values; the cast fails on anything else, such as a brush.
                    popup.BorderBrush = new SolidColorBrush((Color)MainWindowAPI.FindResource("MediumColor1"));
                    popup.BorderThickness = new Thickness(5);
                    popup.CornerRadius = new CornerRadius(15);
                    popup.Background = new SolidColorBrush((Color)MainWindowAPI.FindResource("LightLightColor1"));

                    var MG = new Grid();


                    var MGG = new Grid();

                    // The star, auto, star rows and columns make a 3x3 grid. The bordered box sits
                    // in the middle cell, sized to its content, and the outer cells fill the rest
                    // of the screen.
                    var gl = new GridLength(1, GridUnitType.Star);
                    var gl1 = new GridLength(1, GridUnitType.Auto);
                    MGG.RowDefinitions.Add(new RowDefinition { Height = gl });
                    MGG.RowDefinitions.Add(new RowDefinition { Height = gl1 });
                    MGG.RowDefinitions.Add(new RowDefinition { Height = gl });
                    MGG.ColumnDefinitions.Add(new ColumnDefinition { Width = gl });
                    MGG.ColumnDefinitions.Add(new ColumnDefinition { Width = gl1 });
                    MGG.ColumnDefinitions.Add(new ColumnDefinition { Width = gl });
                    MGG.Children.Add(popup);
                    Grid.SetRow(popup, 1);
                    Grid.SetColumn(popup, 1);
                    labelMessage = new Label() { Content = titreMessage == null ? Messages.getMessage(29308, false) : titreMessage };

                    LabelWait = new Label();


                    labelMessage.HorizontalContentAlignment = HorizontalAlignment.Center;

                    labelMessage.VerticalContentAlignment = VerticalAlignment.Center;


                    LabelWait.HorizontalContentAlignment = HorizontalAlignment.Center;

                    LabelWait.VerticalContentAlignment = VerticalAlignment.Center;


                    // The window covers the primary screen from its top-left corner; with a
                    // transparent background, only the centred box is visible.
                    WindowPOP.Top = 0;
                    WindowPOP.Left = 0;
                    WindowPOP.Height = SystemParameters.PrimaryScreenHeight;
                    WindowPOP.Width = SystemParameters.PrimaryScreenWidth;

                    labelMessage.Margin = new Thickness(10);
                    var row = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };
                    var row1 = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };

                    // Two equal rows: the title on top and the animated dots below.
                    MG.RowDefinitions.Add(row);
                    MG.RowDefinitions.Add(row1);

                    MG.Children.Add(labelMessage);
                    MG.Children.Add(LabelWait);

                    Grid.SetRow(labelMessage, 0);


                    Grid.SetRow(LabelWait, 1);


                    WindowPOP.Content = MGG;
                    popup.Child = MG;
                    _AttenteControl = WindowPOP;
                    _AttenteControl.Topmost = true;
                    _AttenteControl.Activate();
                    _AttenteControl.Show();
                    // Closing the window shuts down this thread's dispatcher, which lets
                    // Dispatcher.Run return and the thread end. It also clears the static
                    // references for the next ShowWaitForm.
                    _AttenteControl.Closed += (lsender, le) =>
                        {
                            if (_AttenteControl.Dispatcher != null)
                                _AttenteControl.Dispatcher.InvokeShutdown();
                            _AttenteControl = null;
                            StatusThread = null;
                        };
                    // If CloseWaitForm already ran while the window was being built, the close is
                    // queued to run as soon as the dispatcher loop starts.
                    if (!_Attente)
                        _AttenteControl.Dispatcher.BeginInvoke(new Action(_AttenteControl.Close));

                    // Blocks this thread, processing window messages, until the Closed handler
                    // calls InvokeShutdown.
                    System.Windows.Threading.Dispatcher.Run();
                }
                catch (Exception e)
                {
                    // A failure while building the overlay is reported in a message box on this
                    // thread.
                    MessageBox.Show(e.Message + "\r\n" + e.StackTrace);
                }
            });
            // WPF windows require a single-threaded apartment thread.
            StatusThread.SetApartmentState(ApartmentState.STA);
            StatusThread.Priority = ThreadPriority.Normal;
            StatusThread.Start();
            // Starts the polling task that animates the overlay and later closes it.
            wait();
        }


        /// <summary>
        /// The wait loop reads this on its next pass, so the change shows within about 150 ms.
        /// </summary>
        public static void setWaitMessage(string message)
        {
            _WaitMessage = message;
        }
        public static void setMessage(string message)
        {
            try
            {
                if (WindowPOP != null)
                {
                    // The label belongs to the overlay thread, so the change is marshalled through
                    // its dispatcher, and any exception is ignored.
                    WindowPOP.Dispatcher.Invoke(() => { if (labelMessage != null) labelMessage.Content = message; });
                }
            }
            catch (Exception) { }
        }

        public static void CloseWaitForm()
        {
            // The wait loop sees this on its next pass and closes the overlay from the overlay's
            // own thread.
            _Attente = false;
            _IsProgress = false;
            try
            {
                Application.Current.MainWindow.Activate();
            }
            catch (Exception) { }
            // The 200 ms pause is longer than one 150 ms polling pass, giving the loop a chance to
            // close the overlay before the caller continues.
            Thread.Sleep(200);
        }

        public static void wait()
        {

            // Setting the flag here keeps the loop running when wait is called by itself.
            _Attente = true;

            //dans un thread
            Tsk = new Task(() =>
            {
                // nbPassage counts passes for console output, and increm sets how many dots are
                // drawn.
                int nbPassage = 0;
                int increm = 0;

                while (_Attente)
                {
                    nbPassage++;
                    // Tsk is the task running this code, so waiting on it with a timeout just
                    // pauses about 150 ms per pass.
                    Tsk.Wait(150);
                    Console.WriteLine("Nombre de passages : {0}", nbPassage);

                    increm += 1;
                    if (WindowPOP != null && LabelWait != null)
                    {

                        try
                        {
                            WindowPOP.Dispatcher.Invoke(() =>
                            {
                                if (!_IsProgress)
                                {
                                    // increm runs from 1 to 9 and wraps from 10 back to 1, so the
                                    // label grows from " ." to nine dots and starts over.
                                    if (increm >= 10)
                                    {
                                        increm = 1;
                                    }

                                    if (WindowPOP.Dispatcher.CheckAccess())
                                    {

                                        if (_WaitMessage != null && _WaitMessage.Length > 0)
                                        {
                                            // With a message, the dots plus ten spaces are cut to
                                            // ten characters, keeping the text after the message a
                                            // fixed width. For example, increm 3 gives " . . ."
                                            // plus four spaces, while increm 9 (18 characters) is
                                            // cut to five dots.
                                            LabelWait.Content = _WaitMessage + " " + (concatString(" .", increm) + new string(' ', 10)).Substring(0, 10);
                                        }
                                        else
                                        {
                                            LabelWait.Content = concatString(" .", increm);
                                        }
                                    }
                                    else
                                    {
                                    }

                                }
                                else
                                {
                                    // In progress mode the label shows _Value as it is.
                                    LabelWait.Content = _Value;
                                }
                            }
                            );
                        }
                        catch (Exception e)
                        {
                            // A failure while updating the label ends the loop, which then tries
                            // to close the window.
                            Console.WriteLine(e.Message);
                            _Attente = false;
                        }
                    }
                }
                // After the loop ends, the window is closed on its own dispatcher, which fires the
                // Closed handler that shuts the overlay thread down.
                if (WindowPOP != null && LabelWait != null)
                {
                    try
                    {

                        WindowPOP.Dispatcher.Invoke(() =>
                        {
                            _Attente = false;
                            if (WindowPOP.Dispatcher.CheckAccess())
                            {
                                WindowPOP.Close();


                            }
                            else
                            {

                            }

                        }
                    );
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
            });
            Tsk.Start();
        }

        /// <summary>
        /// Repeats message iteration times, e.g. (" .", 3) gives " . . ."; a count of zero or less
        /// gives an empty string.
        /// </summary>
        public static string concatString(string message, int iteration)
        {
            string result = "";
            for (int i = 0; i < iteration; i++)
            {
                result += message;
            }
            return result;
        }



    }
}

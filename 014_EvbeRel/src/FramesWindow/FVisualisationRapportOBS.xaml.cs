/*
 * Hosts a WinForms report viewer inside a borderless WPF window and replaces the viewer's toolbar
 * with WPF controls for paging, zoom, refresh, print and export. The constructor takes a ready
 * ReportViewer, hides its toolbar, starts a render and places it in the WinForms host.
 * RenderingComplete and PageNavigation then keep the page label and the cached page count current.
 * The navigation buttons read that cached count, so first and last page only act once a count has
 * been read. Each export item renders the local report to Excel, PDF or Word bytes and writes them
 * to a path chosen in a save dialog, after checking the file can be opened. Window sizing shares a
 * flag with the state-change handler so that maximize steps forced by this code are not handled a
 * second time.
 */
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.ViewModels;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace EvbeRel.FramesWindow
{
    /// <summary>
    /// Interaction logic for FVisualisationRapportOBS.xaml
    /// </summary>
    [System.Obsolete]
    public partial class FVisualisationRapportOBS : Window
    {
        /// <summary>
        /// Supplied by the caller; every paging, zoom, print and export call goes through it, and
        /// it becomes the child of ContentWinform at the end of the constructor.
        /// </summary>
        private Microsoft.Reporting.WinForms.ReportViewer reportViewer = null;
        /// <summary>
        /// Page count as last returned by GetTotalPages, refreshed by displayCurrentPage and
        /// ReportViewer_PageNavigation; it stays 0 until a count has been read, which keeps the
        /// first and last page buttons from acting.
        /// </summary>
        private int totalPages = 0;
        /// <summary>
        /// Base name for export files; each export appends its own extension.
        /// </summary>
        private string _titreRapport = "";
        /// <summary>
        /// Set while this code changes WindowState itself, so Window_StateChanged ignores those
        /// transitions instead of running its maximize sequence again.
        /// </summary>
        private bool ForcageWindowState = false;

        /// <summary>
        /// With excelWord false the Excel and Word export items are hidden and only PDF remains.
        /// Any exception during setup is shown in an error popup, and the window is activated in
        /// every case.
        /// </summary>
        public FVisualisationRapportOBS(string titreFenetre, Microsoft.Reporting.WinForms.ReportViewer report, string titreRapport, bool excelWord = true)
        {
            try
            {
                InitializeComponent();
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                Title = titreFenetre;
                this.LabelTitre.Text = titreFenetre;
                // Slashes are removed because the title becomes the default export file name,
                // where FileInfo would read a slash as a folder separator; for example "A/B"
                // becomes "AB".
                this._titreRapport = titreRapport.Replace("/", "");
                reportViewer = report;

                // Subscribed before RefreshReport so that the first render already updates the
                // page label.
                reportViewer.RenderingComplete += ReportViewer_RenderingComplete;
                reportViewer.PageNavigation += ReportViewer_PageNavigation;

                // The position of each entry is the index setZoom switches on: 0 to 6 are
                // percentages, 7 and 8 the two page-fit modes, so adding or reordering items here
                // must be matched there.
                cbZoom.Items.Add("25%");
                cbZoom.Items.Add("50%");
                cbZoom.Items.Add("75%");
                cbZoom.Items.Add("100%");
                cbZoom.Items.Add("150%");
                cbZoom.Items.Add("200%");
                cbZoom.Items.Add("500%");
                cbZoom.Items.Add(EvbeRel.API.Messages.getMessage((int)LibellesCodes.plein_page));
                cbZoom.Items.Add(EvbeRel.API.Messages.getMessage((int)LibellesCodes.page_entiere));

                cbZoom.Text = "100%";
                // Index 3 is the "100%" entry. The SelectionChanged handler is attached in
                // Window_Loaded, so this selection does not reach setZoom through that
                // subscription, and Window_Loaded then sets whole-page zoom.
                cbZoom.SelectedIndex = 3;//100% par defaut

                this.LogoApplication.Source = EvbeRel.API.PRessourceAPI.getImage("LOGOAMK", TypeRessource.IMAGE);

                if (!excelWord)
                {
                    menuItemExportExcel.Visibility = System.Windows.Visibility.Collapsed;
                    menuItemExportWord.Visibility = System.Windows.Visibility.Collapsed;
                }

                this.menuItemExportExcel.Header = EvbeRel.API.Messages.getMessage((int)LibellesCodes.exportExcel);
                this.menuItemExportPDF.Header = EvbeRel.API.Messages.getMessage((int)LibellesCodes.exportPDF);
                this.menuItemExportWord.Header = EvbeRel.API.Messages.getMessage((int)LibellesCodes.exportWord);
                this.ImageBPExporter.Source = EvbeRel.API.PRessourceAPI.getImage("BPEnregistrerRapport", TypeRessource.IMAGE); ;
                this.ImageBPImprimer.Source = EvbeRel.API.PRessourceAPI.getImage("BPImprimerRapport", TypeRessource.IMAGE); ;
                this.ImageBPRafraichir.Source = EvbeRel.API.PRessourceAPI.getImage("BPRafraichirRapport", TypeRessource.IMAGE); ;
                this.imageMenuItemExportExcel.Source = EvbeRel.API.PRessourceAPI.getImage("BPExcel", TypeRessource.IMAGE);
                this.imageMenuItemExportPDF.Source = EvbeRel.API.PRessourceAPI.getImage("BPPDF", TypeRessource.IMAGE);
                this.imageMenuItemExportWord.Source = EvbeRel.API.PRessourceAPI.getImage("BPWord", TypeRessource.IMAGE);

                // The viewer's own toolbar is hidden because the WPF buttons of this window
                // replace it; Estimate lets GetTotalPages return a count before the whole report
                // has been paginated.
                reportViewer.ShowToolBar = false;
                reportViewer.PageCountMode = Microsoft.Reporting.WinForms.PageCountMode.Estimate;
                reportViewer.RefreshReport();

                // Reads the page count right after the refresh has been started; RenderingComplete
                // calls this again once rendering has finished, which updates totalPages and the
                // label.
                this.displayCurrentPage();

                ContentWinform.Child = reportViewer;
            }
            catch (Exception ex)
            {
                PopupApi.ShowModal(PopupType.Erreur, false, ex.Message, null, PopupSize.Little, trap: false);
            }

            this.Activate();
        }

        /// <summary>
        /// Builds the label from e.NewPage, the page being navigated to, and the freshly read
        /// total, so page 3 of 12 shows "3/12"; any exception here is discarded.
        /// </summary>
        private void ReportViewer_PageNavigation(object sender, Microsoft.Reporting.WinForms.PageNavigationEventArgs e)
        {
            try
            {
                Microsoft.Reporting.WinForms.PageCountMode pageCountMode = Microsoft.Reporting.WinForms.PageCountMode.Estimate;
                this.totalPages = reportViewer.GetTotalPages(out pageCountMode);
                this.labelCurrentPage.Content = e.NewPage.ToString().Trim() + "/" + totalPages.ToString().Trim();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Switches on cbZoom.SelectedIndex, mapping each item added in the constructor to a viewer
        /// zoom: indices 0 to 6 set Percent mode at 25, 50, 75, 100, 150, 200 or 500, index 7
        /// selects FullPage and index 8 selects PageWidth. Any other index, including -1 when
        /// nothing is selected, changes nothing, and the result is true in every case.
        /// </summary>
        private bool setZoom(int index)
        {
            bool ret = true;

            switch (cbZoom.SelectedIndex)
            {
                case 0:
                    reportViewer.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.Percent;
                    reportViewer.ZoomPercent = 25;
                    break;
                case 1:
                    reportViewer.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.Percent;
                    reportViewer.ZoomPercent = 50;
                    break;
                case 2:
                    reportViewer.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.Percent;
                    reportViewer.ZoomPercent = 75;
                    break;
                case 3:
                    reportViewer.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.Percent;
                    reportViewer.ZoomPercent = 100;
                    break;
                case 4:
                    reportViewer.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.Percent;
                    reportViewer.ZoomPercent = 150;
                    break;
                case 5:
                    reportViewer.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.Percent;
                    reportViewer.ZoomPercent = 200;
                    break;
                case 6:
                    reportViewer.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.Percent;
                    reportViewer.ZoomPercent = 500;
                    break;
                case 7:
                    reportViewer.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.FullPage;
                    break;
                case 8:
                    reportViewer.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.PageWidth;
                    reportViewer.ZoomPercent = 100;
                    break;
                default:
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Raised after a render has completed, so the count read here reflects the new render for
        /// the label and the navigation buttons.
        /// </summary>
        private void ReportViewer_RenderingComplete(object sender, Microsoft.Reporting.WinForms.RenderingCompleteEventArgs e)
        {
            this.displayCurrentPage();
        }

        /// <summary>
        /// Lets a mouse-button event reuse the maximize toggle; MouseButtonEventArgs derives from
        /// RoutedEventArgs, so it is forwarded as is.
        /// </summary>
        private void TriggerMaximize(object sender, MouseButtonEventArgs e)
        {
            this.ButtonMaximize_Click(sender, e);
        }

        private void TriggerClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void TriggerMinimize(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Toggles between Normal and Maximized. MaxHeight is capped to the working area of the
        /// screen the window is on before maximizing, and resizing is turned off while maximized.
        /// ForcageWindowState is raised for the duration so that the state change does not run
        /// Window_StateChanged's own sequence.
        /// </summary>
        private void ButtonMaximize_Click(object sender, RoutedEventArgs e)
        {
            ForcageWindowState = true;
            WpfScreen screen = WpfScreen.GetScreenFrom(this);
            MaxHeight = screen.WorkingArea.Height;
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

        /// <summary>
        /// Dragging from the title area: a maximized window is first restored to Normal so it can
        /// be moved, then DragMove follows the mouse until the button is released; any exception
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

        private void ButtonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// Once the window is loaded, puts the viewer in print-layout display with whole-page zoom,
        /// and only then starts listening to the zoom combo.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.reportViewer.SetDisplayMode(Microsoft.Reporting.WinForms.DisplayMode.PrintLayout);
            this.reportViewer.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.FullPage;
            cbZoom.SelectionChanged += this.cbZoom_SelectionChanged;
        }

        /// <summary>
        /// For a maximize not made by ButtonMaximize_Click, restores the window, caps MaxHeight to
        /// the current screen's working area and maximizes again with resizing off, all under the
        /// ForcageWindowState guard so the nested state changes are ignored. Leaving the maximized
        /// state turns resizing back on.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (!ForcageWindowState)
            {
                if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    ForcageWindowState = true;
                    this.ResizeMode = System.Windows.ResizeMode.NoResize;
                    this.WindowState = System.Windows.WindowState.Normal;
                    WpfScreen screen = WpfScreen.GetScreenFrom(this);
                    MaxHeight = screen.WorkingArea.Height;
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
        /// Jumps to page 1 only once a page count has been read; errors go to the console and the
        /// label is refreshed either way.
        /// </summary>
        private void BPPremierePage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (totalPages > 0)
                {
                    this.reportViewer.CurrentPage = 1;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            this.displayCurrentPage();
        }

        /// <summary>
        /// Steps back one page and stops at page 1; the label is refreshed even if the step failed.
        /// </summary>
        private void BPPagePrecedente_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (reportViewer.CurrentPage > 1)
                {
                    reportViewer.CurrentPage--;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            this.displayCurrentPage();
        }

        /// <summary>
        /// Advances only while the current page is below the cached totalPages; with totalPages 4,
        /// page 4 stays at 4.
        /// </summary>
        private void BPPageSuivante_Click(object sender, RoutedEventArgs e)
        {
            if (reportViewer.CurrentPage < totalPages)
            {
                reportViewer.CurrentPage++;
            }
            this.displayCurrentPage();
        }

        /// <summary>
        /// Jumps to the cached last page and does nothing while totalPages is still 0.
        /// </summary>
        private void BPDernierePage_Click(object sender, RoutedEventArgs e)
        {
            if (totalPages > 0)
            {
                try
                {
                    reportViewer.CurrentPage = totalPages;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
            }
            this.displayCurrentPage();
        }

        /// <summary>
        /// Re-renders the report; RenderingComplete then refreshes the page label and count.
        /// </summary>
        private void BPRafraichir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.refreshReport();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Opens the viewer's own print dialog for the report as rendered.
        /// </summary>
        private void BPImpression_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                reportViewer.PrintDialog();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Opens the export context menu directly below the export button on a normal click.
        /// </summary>
        private void BPExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.contextMenuExport.Placement = PlacementMode.Bottom;
                this.contextMenuExport.PlacementTarget = this.BPExporter;
                this.contextMenuExport.IsOpen = true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Steps forward and then clamps to totalPages: with totalPages 5 and current page 5, the
        /// page is set to 6 and then back to 5.
        /// </summary>
        private void nextPage()
        {
            try
            {
                reportViewer.CurrentPage++;
                if (reportViewer.CurrentPage > totalPages)
                {
                    reportViewer.CurrentPage = totalPages;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        private void lastPage()
        {
            try
            {
                reportViewer.CurrentPage = totalPages;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        private void previousPage()
        {
            try
            {
                if (reportViewer.CurrentPage > 1)
                {
                    reportViewer.CurrentPage--;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Re-reads the total page count and writes "current/total" to the label, for example
        /// "1/8". The out argument replaces the initial Estimate value with the mode the count was
        /// computed in, and that value is not used.
        /// </summary>
        private void displayCurrentPage()
        {
            try
            {
                Microsoft.Reporting.WinForms.PageCountMode pageCountMode = Microsoft.Reporting.WinForms.PageCountMode.Estimate;
                this.totalPages = reportViewer.GetTotalPages(out pageCountMode);
                this.labelCurrentPage.Content = reportViewer.CurrentPage.ToString().Trim() + "/" + totalPages.ToString().Trim();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        private void refreshReport()
        {
            try
            {
                reportViewer.RefreshReport();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Applies the newly chosen zoom entry through setZoom.
        /// </summary>
        private void cbZoom_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.setZoom(cbZoom.SelectedIndex);
        }

        /// <summary>
        /// Public entry point that triggers the Excel export from other code; it passes null sender
        /// and arguments, which the handler does not read.
        /// </summary>
        public void menuItemExportExcel_Click()
        {
            this.menuItemExportExcel_Click(null, null);
        }

        /// <summary>
        /// Proposes "&lt;title&gt;.xls" in the save dialog; after confirmation, and if the chosen
        /// file can be opened, renders the local report as Excel and writes the bytes to that file.
        /// A file held open elsewhere produces an error popup instead. The wait form is shown only
        /// around the render, while CloseWaitForm runs after either branch.
        /// </summary>
        private void menuItemExportExcel_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Reporting.WinForms.LocalReport lr = reportViewer.LocalReport;
            string fileNameExport = _titreRapport + ".xls";

            if (this.saveFileDialog(EvbeRel.API.Messages.getMessage((int)LibellesCodes.titreSaveFileDialogExcel), ref fileNameExport))
            {
                if (!FileInUse(fileNameExport))
                {
                    PopupApi.ShowWaitForm();
                    // FileInUse opened the path with OpenOrCreate, so a new path exists as an
                    // empty file at this point; it is deleted here and created again by
                    // FileMode.Create below.
                    File.Delete(fileNameExport);
                    string reportType = "Excel";
                    string mimeType;
                    string encoding;
                    string fileNameExtension;
                    Microsoft.Reporting.WinForms.Warning[] warnings;
                    string[] streams;
                    byte[] renderedBytes;
                    // Render returns the whole file in memory; the MIME type, encoding, extension,
                    // stream names and warnings are received but not used.
                    renderedBytes = lr.Render(reportType, null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);

                    FileStream fs = new FileStream(fileNameExport, FileMode.Create);
                    fs.Write(renderedBytes, 0, renderedBytes.Length);
                    fs.Close();
                }
                else
                    PopupApi.ShowModal(PopupType.Erreur, false, EvbeRel.API.Messages.getMessage((int)MessagesCodes.CIRieFichierOuvert), EvbeRel.API.Messages.getMessage((int)MessagesCodes.CIRieFormulez2), PopupSize.Little, trap: false);
                PopupApi.CloseWaitForm();
            }
        }

        /// <summary>
        /// Same flow as the Excel export, rendering the PDF format into "&lt;title&gt;.pdf",
        /// without a wait form.
        /// </summary>
        private void menuItemExportPDF_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Reporting.WinForms.LocalReport lr = reportViewer.LocalReport;
            string fileNameExport = _titreRapport + ".pdf";

            if (this.saveFileDialog(EvbeRel.API.Messages.getMessage((int)LibellesCodes.titreSaveFileDialogPDF), ref fileNameExport))
            {
                if (!FileInUse(fileNameExport))
                {
                    File.Delete(fileNameExport);
                    string reportType = "PDF";
                    string mimeType;
                    string encoding;
                    string fileNameExtension;
                    Microsoft.Reporting.WinForms.Warning[] warnings;
                    string[] streams;
                    byte[] renderedBytes;
                    string DeviceInfo = "";
                    renderedBytes = lr.Render(reportType, DeviceInfo, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);

                    FileStream fs = new FileStream(fileNameExport, FileMode.Create);
                    fs.Write(renderedBytes, 0, renderedBytes.Length);
                    fs.Close();
                }
                else
                    PopupApi.ShowModal(PopupType.Erreur, false, EvbeRel.API.Messages.getMessage((int)MessagesCodes.CIRieFichierOuvert), EvbeRel.API.Messages.getMessage((int)MessagesCodes.CIRieFormulez2), PopupSize.Little, trap: false);
            }
        }

        /// <summary>
        /// Shows a WinForms save dialog prefilled from nomFichier and, only on OK, replaces
        /// nomFichier with the full path the user picked; Cancel leaves it unchanged and returns
        /// false.
        /// </summary>
        private bool saveFileDialog(string nomExport, ref string nomFichier)
        {
            bool ret = false;

            FileInfo fileInfo = new FileInfo(nomFichier);

            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.FileName = fileInfo.Name;
            saveFileDialog.DefaultExt = fileInfo.Extension;
            // Builds the filter from the proposed name and its extension without the dot, so
            // "Ventes.pdf" gives "Ventes.pdf (pdf)|*.pdf".
            saveFileDialog.Filter = String.Format("{0} ({1})|*.{1}", nomFichier, fileInfo.Extension.TrimStart('.'));

            System.Windows.Forms.DialogResult result = saveFileDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                nomFichier = saveFileDialog.FileName;
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Same flow as the PDF export, using the Word format and a ".doc" name.
        /// </summary>
        private void menuItemExportWord_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Reporting.WinForms.LocalReport lr = reportViewer.LocalReport;
            string fileNameExport = _titreRapport + ".doc";

            if (this.saveFileDialog(EvbeRel.API.Messages.getMessage((int)LibellesCodes.titreSaveFileDialogWord), ref fileNameExport))
            {
                if (!FileInUse(fileNameExport))
                {
                    File.Delete(fileNameExport);
                    string reportType = "Word";
                    string mimeType;
                    string encoding;
                    string fileNameExtension;
                    Microsoft.Reporting.WinForms.Warning[] warnings;
                    string[] streams;
                    byte[] renderedBytes;
                    renderedBytes = lr.Render(reportType, null, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);

                    FileStream fs = new FileStream(fileNameExport, FileMode.Create);
                    fs.Write(renderedBytes, 0, renderedBytes.Length);
                    fs.Close();
                }
                else
                    PopupApi.ShowModal(PopupType.Erreur, false, EvbeRel.API.Messages.getMessage((int)MessagesCodes.CIRieFichierOuvert), EvbeRel.API.Messages.getMessage((int)MessagesCodes.CIRieFormulez2), PopupSize.Little, trap: false);
            }
        }

        /// <summary>
        /// Treats a file as in use when opening it with OpenOrCreate throws an IOException, such as
        /// a sharing violation while another program holds it; the stream is closed at once. A
        /// missing file is created empty by this check, and exception types other than IOException
        /// reach the caller.
        /// </summary>
        private static bool FileInUse(string path)
        {
            try
            {
                using (System.IO.FileStream f =
                    new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate))
                {
                    bool canWrite = f.CanWrite;
                }
                return false;
            }
            catch (System.IO.IOException)
            {
                return true;
            }
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }
    }
}

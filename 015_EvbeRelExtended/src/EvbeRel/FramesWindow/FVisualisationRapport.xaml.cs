/*
 * Shows a ReportViewer built by the caller inside this WPF window, with its own toolbar for
 * paging, zoom, refresh, printing and export. The constructor hides the viewer's toolbar,
 * subscribes to its events and hosts it in a WinForms host. The page label and the cached page
 * total are refreshed after each navigation, render or button press. Exports render the viewer's
 * LocalReport to Excel, PDF or Word and write the bytes to a file chosen in a save dialog. The PDF
 * export also writes one file per extra viewer from the optional list. Closing the window disposes
 * the hosted viewer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Reporting.WinForms;

namespace EvbeRel.FramesWindow {
	/// <summary>
	/// FVisualisationRapport.xaml 的互動邏輯
	/// </summary>
	public partial class FVisualisationRapport : Window {
		/// <summary>
		/// The caller's viewer; this window subscribes to its events, hosts it, and disposes it in
		/// Window_Closed.
		/// </summary>
		private ReportViewer reportViewer = null;
		/// <summary>
		/// Cached page count, refreshed by displayCurrentPage and ReportViewer_PageNavigation; the
		/// next and last page buttons read it as the upper bound.
		/// </summary>
		private Int32 totalPages = 0;
		/// <summary>
		/// Report title with "/" removed, used as the suggested export file name; "A/B" becomes
		/// "AB.pdf".
		/// </summary>
		private String _titreRapport = "";
		/// <summary>
		/// Extra viewers whose reports the PDF export writes as separate files; null or empty means
		/// none.
		/// </summary>
		private List<ReportViewer> listeReportViewers = null;

		/// <summary>
		/// Defaults to showing the Excel and Word exports, with no extra viewers.
		/// </summary>
		public FVisualisationRapport(String titreFenetre, ReportViewer report, String titreRapport) : this(titreFenetre, report, titreRapport, true, null) {
		}

		public FVisualisationRapport(String titreFenetre, ReportViewer report, String titreRapport, bool excelWord) : this(titreFenetre, report, titreRapport, excelWord, null) {
		}

		/// <summary>
		/// Any exception during setup is swallowed, so the window can open partly set up; Activate
		/// still runs afterwards.
		/// </summary>
		public FVisualisationRapport(String titreFenetre, ReportViewer report, String titreRapport, bool excelWord, List<ReportViewer> reportViewers) {
			try {
				InitializeComponent();

				System.Console.WriteLine("titreRapport : {0}", titreRapport);
				System.Console.WriteLine("titreFenetre : {0}", titreFenetre);
				System.Console.WriteLine("report.Name : {0}", report.Name);

				WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
				Title = titreFenetre;
				LabelTitre.Text = titreFenetre;
				_titreRapport = titreRapport.Replace("/", "");
				reportViewer = report;
				listeReportViewers = reportViewers;
				// The error handler does nothing, so report errors are not shown by this window.
				reportViewer.ReportError += new ReportErrorEventHandler(ReportViewer_ReportError);
				reportViewer.RenderingComplete += new RenderingCompleteEventHandler(ReportViewer_RenderingComplete);
				reportViewer.PageNavigation += new PageNavigationEventHandler(ReportViewer_PageNavigation);

				cbZoom.Items.Add("25%");
				cbZoom.Items.Add("50%");
				cbZoom.Items.Add("75%");
				cbZoom.Items.Add("100%");
				cbZoom.Items.Add("150%");
				cbZoom.Items.Add("200%");
				cbZoom.Items.Add("500%");
				// Indices 7 and 8 are the two non-percentage entries; setZoom maps them to
				// FullPage and PageWidth.
				cbZoom.Items.Add(API.Messages.getMessage(24006));
				cbZoom.Items.Add(API.Messages.getMessage(24007));
				cbZoom.Text = "100%";
				// Index 3 is "100%". SelectionChanged is not attached yet, so this does not call
				// setZoom.
				cbZoom.SelectedIndex = 3;

				LogoApplication.Source = API.PRessourceAPI.getImage("LOGOAMK", EvbeRel.ViewModels.TypeRessource.PRessource);

				// With excelWord false, PDF is the only export left in the menu.
				if (!excelWord) {
					menuItemExportExcel.Visibility = Visibility.Collapsed;
					menuItemExportWord.Visibility = Visibility.Collapsed;
				}

				menuItemExportExcel.Header = API.Messages.getMessage(24000);
				menuItemExportPDF.Header = API.Messages.getMessage(24001);
				menuItemExportWord.Header = API.Messages.getMessage(24002);

				ImageBPExporter.Source = API.PRessourceAPI.getImage("BPEnregistrerRapport", EvbeRel.ViewModels.TypeRessource.PRessource);
				ImageBPImprimer.Source = API.PRessourceAPI.getImage("BPImprimerRapport", EvbeRel.ViewModels.TypeRessource.PRessource);
				ImageBPRafraichir.Source = API.PRessourceAPI.getImage("BPRafraichirRapport", EvbeRel.ViewModels.TypeRessource.PRessource);

				imageMenuItemExportExcel.Source = API.PRessourceAPI.getImage("BPExcel", EvbeRel.ViewModels.TypeRessource.PRessource);
				imageMenuItemExportPDF.Source = API.PRessourceAPI.getImage("BPPDF", EvbeRel.ViewModels.TypeRessource.PRessource);
				imageMenuItemExportWord.Source = API.PRessourceAPI.getImage("BPWord", EvbeRel.ViewModels.TypeRessource.PRessource);

				//Chargement local du rapport
				reportViewer.ShowToolBar = false;
				// With Estimate, the total shown in the page label may be an estimate until the
				// report is fully paged.
				reportViewer.PageCountMode = PageCountMode.Estimate;
				reportViewer.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
				//Ajout du ReportViewer dans le host Winform
				ContentWinform.Child = reportViewer;
				// Shows the first "current/total" label before any render has finished.
				displayCurrentPage();

			} catch (Exception) {
			}
			Activate();
		}

		private void ReportViewer_ReportError(System.Object sender, ReportErrorEventArgs e) {
		}

		private void ReportViewer_PageNavigation(System.Object sender, PageNavigationEventArgs e) {
			try {
				PageCountMode pagemode = PageCountMode.Estimate;
				// The out count mode is not read; only the returned total is kept.
				totalPages = reportViewer.GetTotalPages(out pagemode);
				// Uses the event's NewPage rather than the viewer's CurrentPage.
				labelCurrentPage.Content = e.NewPage.ToString().Trim() + "/" + totalPages.ToString().Trim();
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Reads cbZoom.SelectedIndex rather than the index argument, which the only caller passes
		/// with the same value. Any index outside 0 to 8, such as -1, changes nothing. It always
		/// returns true.
		/// </summary>
		private Boolean setZoom(Int32 index) {
			switch (cbZoom.SelectedIndex) {
				case 0:
					reportViewer.ZoomMode = ZoomMode.Percent;
					reportViewer.ZoomPercent = 25;
					break;
				case 1:
					reportViewer.ZoomMode = ZoomMode.Percent;
					reportViewer.ZoomPercent = 50;
					break;
				case 2:
					reportViewer.ZoomMode = ZoomMode.Percent;
					reportViewer.ZoomPercent = 75;
					break;
				case 3:
					reportViewer.ZoomMode = ZoomMode.Percent;
					reportViewer.ZoomPercent = 100;
					break;
				case 4:
					reportViewer.ZoomMode = ZoomMode.Percent;
					reportViewer.ZoomPercent = 150;
					break;
				case 5:
					reportViewer.ZoomMode = ZoomMode.Percent;
					reportViewer.ZoomPercent = 200;
					break;
				case 6:
					reportViewer.ZoomMode = ZoomMode.Percent;
					reportViewer.ZoomPercent = 500;
					break;
				case 7:
					// ZoomPercent keeps its previous value here.
					reportViewer.ZoomMode = ZoomMode.FullPage;
					break;
				case 8:
					reportViewer.ZoomMode = ZoomMode.PageWidth;
					reportViewer.ZoomPercent = 100;
					break;
			}
			return true;
		}

		private void ReportViewer_RenderingComplete(Object sender, RenderingCompleteEventArgs e) {
			displayCurrentPage();
		}

		/// <summary>
		/// Double-clicking the title area toggles maximize exactly like the button does.
		/// </summary>
		private void TriggerMaximize(object sender, System.Windows.Input.MouseButtonEventArgs e) { ButtonMaximize_Click(sender, e); }

		private void TriggerClose(object sender, RoutedEventArgs e) {
			Close();
		}

		private void TriggerMinimize(object sender, RoutedEventArgs e) {
			WindowState = WindowState.Minimized;
		}

		private void ButtonClose_Click(object sender, RoutedEventArgs e) {
			Close();
		}

		/// <summary>
		/// Set while this code changes WindowState itself, so Window_StateChanged ignores the
		/// events those changes raise.
		/// </summary>
		private bool ForcageWindowState = false;

		private void ButtonMaximize_Click(object sender, RoutedEventArgs e) {
			ForcageWindowState = true;
			// Maximizing sets NoResize, and restoring sets CanResize again.
			if (WindowState == WindowState.Normal) {
				ResizeMode = ResizeMode.NoResize;
				WindowState = WindowState.Maximized;
			} else {
				ResizeMode = ResizeMode.CanResize;
				WindowState = WindowState.Normal;
			}
			ForcageWindowState = false;
		}

		private void TriggerMoveWindow(object sender, System.Windows.Input.MouseEventArgs e) {
			if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed) {
				// A maximized window is restored first, so dragging the title area pulls the
				// window back to normal size.
				if (WindowState == WindowState.Maximized) {
					WindowState = WindowState.Normal;
				}
				try {
					// DragMove throws if the left button is released by the time it runs; that
					// exception is swallowed.
					DragMove();
				} catch (Exception) {
				}
			}
		}

		private void ButtonMinimize_Click(object sender, RoutedEventArgs e) {
			WindowState = WindowState.Minimized;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e) {
			reportViewer.SetDisplayMode(DisplayMode.PrintLayout);
			// The window opens at full-page zoom, even though the zoom box shows 100%.
			reportViewer.ZoomMode = ZoomMode.FullPage;
			// mettre en dernier l'attachement de l'EventHandler SelectionChanged, pour ne pas créer un mode graphique int
			cbZoom.SelectionChanged += new SelectionChangedEventHandler(cbZoom_SelectionChanged);
		}

		private void Window_StateChanged(object sender, EventArgs e) {
			// Handles maximizing done outside ButtonMaximize_Click, for example by the system. It
			// sets NoResize and then maximizes again, with the flag raised so the nested
			// StateChanged events skip this block.
			if (!ForcageWindowState) {
				if (WindowState == WindowState.Maximized) {
					ForcageWindowState = true;
					ResizeMode = ResizeMode.NoResize;
					WindowState = WindowState.Normal;
					WindowState = WindowState.Maximized;
					ForcageWindowState = false;
				} else {
					ResizeMode = ResizeMode.CanResize;
				}
			}
		}

		private void BPPremierePage_Click(object sender, RoutedEventArgs e) {
			try {
				// Does nothing until a render or navigation has set totalPages above zero.
				if (totalPages > 0)
					reportViewer.CurrentPage = 1;
			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
			}
			displayCurrentPage();
		}

		private void BPPagePrecedente_Click(object sender, RoutedEventArgs e) {
			try {
				if (reportViewer.CurrentPage > 1) {
					reportViewer.CurrentPage--;
				}
			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
			}
			displayCurrentPage();
		}

		private void BPPageSuivante_Click(object sender, RoutedEventArgs e) {
			// Stops at the cached total; with totalPages 3 and page 3 the page stays at 3. Unlike
			// the other buttons, this one has no try block.
			if (reportViewer.CurrentPage < totalPages) {
				reportViewer.CurrentPage++;
			}
			displayCurrentPage();
		}

		private void BPDernierePage_Click(object sender, RoutedEventArgs e) {
			if (totalPages > 0) {
				try {
					reportViewer.CurrentPage = totalPages;
				} catch (Exception ex) {
					Console.WriteLine(ex.Message);
				}
			}
			displayCurrentPage();
		}

		private void BPRafraichir_Click(object sender, RoutedEventArgs e) {
			try {
				refreshReport();
			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
			}
		}

		private void BPImpression_Click(object sender, RoutedEventArgs e) {
			try {
				reportViewer.PrintDialog();
			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
			}
		}

		private void BPExport_Click(object sender, RoutedEventArgs e) {
			try {
				contextMenuExport.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
				contextMenuExport.PlacementTarget = BPExporter;
				contextMenuExport.IsOpen = true;
			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Moves forward and then clamps the page to totalPages.
		/// </summary>
		private void nextPage() {
			try {
				reportViewer.CurrentPage++;
				if (reportViewer.CurrentPage > totalPages) {
					reportViewer.CurrentPage = totalPages;
				}
			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
			}
		}

		private void lastPage() {
			try {
				reportViewer.CurrentPage = totalPages;
			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
			}
		}

		private void previousPage() {
			try {
				if (reportViewer.CurrentPage > 1) {
					reportViewer.CurrentPage--;
				}
			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Re-reads the total from the viewer on every call, so totalPages follows the report as it
		/// is paged.
		/// </summary>
		private void displayCurrentPage() {
			try {
				PageCountMode pagemode = PageCountMode.Estimate;
				totalPages = reportViewer.GetTotalPages(out pagemode);
				labelCurrentPage.Content = reportViewer.CurrentPage.ToString().Trim() + "/" + totalPages.ToString().Trim();
			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
			}
		}

		private void refreshReport() {
			try {
				reportViewer.RefreshReport();
			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
			}
		}

		private void cbZoom_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			setZoom(cbZoom.SelectedIndex);
		}

		/// <summary>
		/// Public entry point so other code can start the Excel export without a routed event.
		/// </summary>
		public void menuItemExportExcel_Click() { menuItemExportExcel_Click(null, null); }

		private void menuItemExportExcel_Click(object sender, RoutedEventArgs e) {
			LocalReport report = reportViewer.LocalReport;
			String fichier = _titreRapport + ".xls";
			// Cancelling the dialog writes nothing. If the file is in use, nothing is written and
			// no message is shown.
			if (saveFileDialog(API.Messages.getMessage(24045), ref fichier)) {
				if (!FileInUse(fichier)) {
					// FileInUse may have just created an empty file, so the file is deleted before
					// the new one is written.
					File.Delete(fichier);
					Warning[] warnings;
					String[] streamids;
					String mimeType, encoding;
					String extension = "";
					// A null device info uses the renderer's default settings.
					Byte[] bytes = report.Render("Excel", null, out mimeType, out encoding, out extension, out streamids, out warnings);
					FileStream fs = new FileStream(fichier, FileMode.Create);
					fs.Write(bytes, 0, bytes.Length);
					fs.Close();
				} else {
				}
			}
		}

		private void menuItemExportPDF_Click(object sender, RoutedEventArgs e) {
			LocalReport report = reportViewer.LocalReport;
			String fichier = _titreRapport + ".pdf";
			if (saveFileDialog(API.Messages.getMessage(24046), ref fichier)) {
				if (!FileInUse(fichier)) {
					File.Delete(fichier);
					Warning[] warnings;
					String[] streamids;
					String mimeType = "", encoding = "";
					String extension = "";
					string deviceInfo = "";
					Byte[] bytes = report.Render("PDF", deviceInfo, out mimeType, out encoding, out extension, out streamids, out warnings);
					FileStream fs = new FileStream(fichier, FileMode.Create);
					fs.Write(bytes, 0, bytes.Length);
					fs.Close();
				} else {
				}

				// This runs whenever the dialog was confirmed, even if the main file was in use.
				// Each extra report is saved as Tag + ".pdf" in the folder of the chosen file, and
				// files in use are skipped. The first exception stops the loop, and files already
				// written stay on disk.
				if (listeReportViewers != null && listeReportViewers.Count > 0) {
					try {
						string sousPages = Path.GetDirectoryName(fichier);
						foreach (ReportViewer rv in listeReportViewers) {
							string sousPage = Path.Combine(sousPages, rv.Tag + ".pdf");
							if (!FileInUse(sousPage)) {
								File.Delete(sousPage);
								Warning[] warnings;
								String[] streamids;
								String mimeType = "", encoding = "";
								String extension = "";
								string deviceInfo = "";
								Byte[] bytes = rv.LocalReport.Render("PDF", deviceInfo, out mimeType, out encoding, out extension, out streamids, out warnings);
								FileStream fs = new FileStream(sousPage, FileMode.Create);
								fs.Write(bytes, 0, bytes.Length);
								fs.Close();
							}
						}
					} catch (Exception ex) {
						Console.WriteLine(ex.Message);
					}
				}
			}
		}

		private bool saveFileDialog(String nomExport, ref String nomFichier) {
			bool exportOK = false;
			// Only Name and Extension are taken from the path. For "AB.pdf" and nomExport "X", the
			// filter becomes "X (*.pdf)|*.pdf".
			FileInfo fileInfo = new FileInfo(nomFichier);


			System.Windows.Forms.SaveFileDialog enregistrer = new System.Windows.Forms.SaveFileDialog {
				FileName = fileInfo.Name,
				DefaultExt = fileInfo.Extension,
				Filter = String.Format("{0} (*{1})|*{1}", nomExport, fileInfo.Extension)
			};
			System.Windows.Forms.DialogResult resultat = enregistrer.ShowDialog();
			if (resultat == System.Windows.Forms.DialogResult.OK) {
				// The ref argument is replaced with the full path the user chose, and only when
				// the user confirms with OK.
				nomFichier = enregistrer.FileName;
				exportOK = true;
			}
			return exportOK;
		}

		private void menuItemExportWord_Click(object sender, RoutedEventArgs e) {
			LocalReport report = reportViewer.LocalReport;
			String fichier = _titreRapport + ".doc";
			if (saveFileDialog(API.Messages.getMessage(24047), ref fichier)) {
				if (!FileInUse(fichier)) {
					File.Delete(fichier);


					Warning[] warnings;
					String[] streamids;
					String mimeType, encoding;
					String extension = "";
					Byte[] bytes = report.Render("Word", null, out mimeType, out encoding, out extension, out streamids, out warnings);
					FileStream fs = new FileStream(fichier, FileMode.Create);
					fs.Write(bytes, 0, bytes.Length);
					fs.Close();
				} else {
				}
			}
		}

		/// <summary>
		/// Opens the path with OpenOrCreate, which creates an empty file if none exists. Only an
		/// IOException counts as in use; other exceptions, such as an access denial, reach the
		/// caller.
		/// </summary>
		private static bool FileInUse(string path) {
			try {
				//variable non exploitée
				using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate)) {
					bool writeAllow = fs.CanWrite;
				}
				return false;
			} catch (IOException) {
				return true;
			}
		}

		private void Window_Loaded_1(object sender, RoutedEventArgs e) {

		}

		private void Window_Closed(object sender, EventArgs e) {
			GC.Collect();
			// The viewer passed to the constructor can no longer be used once this window has
			// closed.
			reportViewer.Dispose();
		}
	}
}

/*
 * Turns a typed WPF data grid into a list screen with add, duplicate, edit, view, delete, move up
 * and down, specific, sync, print and export buttons, where each base handler only records a user
 * trace and leaves the real work to subclasses. Selecting a row stores the row and its key value,
 * which later trace entries and the double-click shortcut use. Printing and exporting share
 * createRDLC. It copies the visible, bound grid columns and the rows, in the grid's current order,
 * into objects of a type generated at run time. For print, those objects feed an RDLC report shown
 * in a viewer. For export, they go to ExportExcel, which builds an .xlsx in memory that is then
 * saved to a file the user picks.
 */
using EvbeRel.API;
using static EvbeRel.API.UserApi;
using EvbeRel.ENUMS;
using EvbeRel.Param;
using EvbeRel.Repositories;
using EvbeRel.ReflectionApi;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using DLL_RDLCGenerateur;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using EvbeRel.FramesWindow;
using System.Reflection;
using Microsoft.Reporting.WinForms;

namespace EvbeRel.Frames.TFrames.Lists
{
    /// <summary>
    /// Generic base for list frames, where TDbContext is the entity context type and T is the row
    /// type shown in GenericDataGrid; typeof(T) is passed to the base class and read back as
    /// TypeOfFrame throughout.
    /// </summary>
    public abstract class TFrameList<TDbContext, T> : FrameList
        where TDbContext : DbContext
        where T : class
    {
        private T _SelectedItem;

        /// <summary>
        /// Key value of the selected row, read by reflection in GenericDataGrid_SelectionChanged
        /// and put into trace messages as "FrameName : key".
        /// </summary>
        private object _PrimaryValue;

        public Style ColumnNumeric = (Style)Application.Current.Resources["ColumnNumeric"];
        public Style ColumnAlphaNumeric = (Style)Application.Current.Resources["ColumnAlphaNumeric"];
        public T SelectedItem { get { return this._SelectedItem; } set { this._SelectedItem = value; } }

        public object PrimaryValue { get { return this._PrimaryValue; } set { this._PrimaryValue = value; } }
        /// <summary>
        /// While true, GenericDataGrid_SelectionChanged keeps BPSynchro disabled, whatever the
        /// selection.
        /// </summary>
        public bool synchroEnCours = false;

        /// <summary>
        /// Wires every toolbar button and the grid events to the virtual handlers below.
        /// setToFListInUni removes exactly this set, so both lists must be kept in step when a
        /// handler is added.
        /// </summary>
        public TFrameList() : base(typeof(T))
        {
            BPAjouter.Click += this.BPAjouter_Click;
            BPDupliquer.Click += this.BPDupliquer_Click;
            BPModifier.Click += this.BPModifier_Click;
            BPConsulter.Click += this.BPConsulter_Click;
            BPSupprimer.Click += this.BPSupprimer_Click;
            BPImprimer.Click += this.BPImprimer_Click;
            BPExporter.Click += this.BPExporter_Click;
            BPMonter.Click += BPMonter_Click;
            BPDesendre.Click += BPDesendre_Click;
            BPSpecifique.Click += this.BPSpecifique_Click;
            GenericDataGrid.SelectionChanged += this.GenericDataGrid_SelectionChanged;
            GenericDataGrid.MouseDoubleClick += this.GenericDataGrid_MouseDoubleClick;
            BPSynchro.Click += BPSynchro_Click;
            // The delete and update sets start empty for each frame instance.
            DeleteListOfObject = new HashSet<T>();
            UpdateListOfObject = new HashSet<T>();
        }

        /// <summary>
        /// Turns the frame into a passive list: it hides the operations panel and detaches every
        /// handler the constructor attached, so clicks and double-clicks no longer reach this
        /// class.
        /// </summary>
        public void setToFListInUni()
        {
            ControlPanelOperations.Visibility = Visibility.Collapsed;
            BPAjouter.Click -= this.BPAjouter_Click;
            BPDupliquer.Click -= this.BPDupliquer_Click;
            BPModifier.Click -= this.BPModifier_Click;
            BPConsulter.Click -= this.BPConsulter_Click;
            BPSupprimer.Click -= this.BPSupprimer_Click;
            BPImprimer.Click -= this.BPImprimer_Click;
            BPExporter.Click -= this.BPExporter_Click;
            BPMonter.Click -= BPMonter_Click;
            BPDesendre.Click -= BPDesendre_Click;
            BPSpecifique.Click -= this.BPSpecifique_Click;
            BPSynchro.Click -= BPSynchro_Click;
            GenericDataGrid.SelectionChanged -= this.GenericDataGrid_SelectionChanged;
            GenericDataGrid.MouseDoubleClick -= this.GenericDataGrid_MouseDoubleClick;
        }
        
        public DataGrid getGenericDataGrid()
        {
            return (this.GenericDataGrid);
        }

        /// <summary>
        /// Stores the selected row and then enables the row buttons only when a row of type T is
        /// selected.
        /// </summary>
        public virtual void GenericDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.SelectedItem = (sender as DataGrid).SelectedItem as T;
            try
            {
                // Reads the key property named by PrimaryEntityViewModel.KeyName. Any failure is
                // swallowed, such as a missing property or a null selection, for which
                // PropertyInfo.GetValue on an instance property throws. PrimaryValue then keeps
                // whatever value it held before.
                PrimaryValue = this.TypeOfFrame.GetProperty(this.PrimaryEntityViewModel.KeyName).GetValue(this.SelectedItem);
            }
            catch (Exception)
            {

            }

            bool enabled = this.SelectedItem != null;
            BPDupliquer.IsEnabled = enabled;
            BPModifier.IsEnabled = enabled;
            BPSupprimer.IsEnabled = enabled;
            BPConsulter.IsEnabled = enabled;
            BPMonter.IsEnabled = enabled;
            BPDesendre.IsEnabled = enabled;
            BPSpecifique.IsEnabled = enabled;
            BPSynchro.IsEnabled = !synchroEnCours;
        }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        public virtual void actionSwitcher(DetailActions action, string page, int? codeAction, bool widthDuplicatedData = false)
        {

        }

        /// <summary>
        /// Add and duplicate log only the frame name, because no existing key applies; the other
        /// handlers append PrimaryValue.
        /// </summary>
        public virtual void BPAjouter_Click(object sender, RoutedEventArgs e)
        {
            TraceUtilisateur.addTraceUtilisateur(TypeAction.Ajout, this.TypeOfFrame.Name);
        }

        public virtual void BPDupliquer_Click(object sender, RoutedEventArgs e)
        {
            TraceUtilisateur.addTraceUtilisateur(TypeAction.Ajout, this.TypeOfFrame.Name);
        }

        public virtual void BPModifier_Click(object sender, RoutedEventArgs e)
        {
            TraceUtilisateur.addTraceUtilisateur(TypeAction.Modification, string.Format("{0} : {1}", this.TypeOfFrame.Name, PrimaryValue));
        }

        public virtual void BPConsulter_Click(object sender, RoutedEventArgs e)
        {
            TraceUtilisateur.addTraceUtilisateur(TypeAction.Consultation, string.Format("{0} : {1}", this.TypeOfFrame.Name, PrimaryValue));
        }

        public virtual void BPSupprimer_Click(object sender, RoutedEventArgs e)
        {
            TraceUtilisateur.addTraceUtilisateur(TypeAction.Suppression, string.Format("{0} : {1}", this.TypeOfFrame.Name, PrimaryValue));
        }

        public virtual void BPMonter_Click(object sender, RoutedEventArgs e)
        {
            TraceUtilisateur.addTraceUtilisateur("Up", string.Format("{0} : {1}", this.TypeOfFrame.Name, PrimaryValue));
        }

        public virtual void BPDesendre_Click(object sender, RoutedEventArgs e)
        {
            TraceUtilisateur.addTraceUtilisateur("Down", string.Format("{0} : {1}", this.TypeOfFrame.Name, PrimaryValue));
        }

        public virtual void BPSpecifique_Click(object sender, RoutedEventArgs e)
        {
            TraceUtilisateur.addTraceUtilisateur("Spe", string.Format("{0} : {1}", this.TypeOfFrame.Name, PrimaryValue));
        }

        public virtual void BPSynchro_Click(object sender, RoutedEventArgs e)
        {
            TraceUtilisateur.addTraceUtilisateur("Synchro", string.Format("{0} : {1}", this.TypeOfFrame.Name, PrimaryValue));
        }

        /// <summary>
        /// Empty hook for subclasses; the base move up and move down handlers do not call it.
        /// </summary>
        public virtual void bpUpAndDown(bool negative) { }

        /// <summary>
        /// Builds a report from the grid's visible content. print = true opens an RDLC preview of
        /// at most 10 visible columns; false exports every visible column to an .xlsx file chosen
        /// by the user. A wait form is shown first and closed on both branches.
        /// </summary>
        public void createRDLC(bool print)
        {
            EvbeRel.API.PopupApi.ShowWaitForm();
            string pathOfRDLC = "Impression.rdlc";
            TraceUtilisateur.addTraceUtilisateur(TypeAction.Export, string.Format("{0} : {1}", this.TypeOfFrame.Name, PrimaryValue));
            // colonnes du grid dans l'odre d'affichage
            // avec le bon titre

            int colCount = this.GenericDataGrid.Columns.Count;
            // Items is the grid's view, so rows are exported in the sort and filter order
            // currently on screen.
            int count = this.GenericDataGrid.Items.Count;
            List<ColumnSelect> columnSelectFiltered = new List<ColumnSelect>();

            // Looks up the user's personalization record for this window by the window
            // configuration's Id.
            var personnalization = Repo<wParamEntities, Z_PersoTable>.findElement(w => w.Id == PFenetre_Liste.Id);

            string title = "";
            int? param = 0;
            byte[] Icon = null;
            if (PFenetre_Liste != null)
            {
                param = PFenetre_Liste.PMessage_Id;
                Icon = PFenetre_Liste.Icone;
            }
            // Tab configuration takes precedence over window configuration for the title message
            // id and the icon, since it is applied second.
            if (POnglet_Liste != null)
            {
                param = POnglet_Liste.PMessage_Id;
                Icon = POnglet_Liste.Icone;
            }

            // title is the configured message. titleBis is what the user sees: an active
            // personalization with a non-blank label replaces it, and one with a non-null icon
            // replaces the icon.
            title = Messages.getMessage(param);
            string titleBis = title;
            if (personnalization != null && personnalization.Actif)
                titleBis = string.IsNullOrWhiteSpace(personnalization.Libelle) ? title : personnalization.Libelle;
            if (personnalization != null && personnalization.Actif)
                Icon = personnalization.Icone == null ? Icon : personnalization.Icone;

            DataTable dt = new DataTable(title);
            List<PropertySet> properties = new List<PropertySet>();

            // Columns follow on-screen DisplayIndex order and hidden columns are skipped. For
            // print, Take(10) applies before the SortMemberPath filter below, so unbound visible
            // columns still use up some of the 10 slots.
            var columns = print ? this.GenericDataGrid.Columns.OrderBy(w => w.DisplayIndex).Where(w => w.Visibility == Visibility.Visible).Take(10) :
                this.GenericDataGrid.Columns.OrderBy(w => w.DisplayIndex).Where(w => w.Visibility == Visibility.Visible);
            columns.Where(w => !string.IsNullOrWhiteSpace(w.SortMemberPath)).ToList().ForEach(w =>
            {
                PropertySet property = new PropertySet();
                // Export widths are scaled to 75 percent of the grid width; for example, a
                // 200-pixel column becomes 200 * 750 / 1000 = 150.
                DataGridLength width = print ? w.Width : new DataGridLength(w.Width.Value * 750 / 1000);
                property.SortMemberPath = w.SortMemberPath;
                // For a dotted path such as "A.B.C", a blank instance of the row type is navigated
                // to the last element and stepped back one, and the type of "C" is read there. The
                // generated property is named after the first segment, "A".
                if (w.SortMemberPath.Contains('.'))
                {
                    NavigationObject navigation = new NavigationObject(Activator.CreateInstance(this.TypeOfFrame), w.SortMemberPath, true);
                    navigation.setToLastElement();
                    navigation.Previus();
                    var navigationType = navigation.Navigation.Object.getPropertyType(w.SortMemberPath.Split('.').Last());
                    property.Property = navigationType;
                    property.Name = w.SortMemberPath.Split('.').First();
                }
                else
                {
                    // Plain paths map directly to a property of the row type.
                    var Prov = this.TypeOfFrame.GetProperty(w.SortMemberPath);
                    property.Property = Prov;
                    property.Name = property.Property.Name;
                }

                properties.Add(property);
                string Operation = w.Header.ToString().Replace(' ', '_');
                string FakeLibelle = w.Header.ToString();
                // Libelle is what getColumnValue later matches against property names of the
                // generated objects. A "CalcReference" property is looked up by the first path
                // segment instead of its own name.
                string Libelle = (property.Property.Name == "CalcReference") ? w.SortMemberPath.Split('.').First() : property.Property.Name;
                string UserLibelle = w.Header.ToString();
                string StringFormat = null;
                // A column is formatted as a date when the dictionary field whose RefChamp equals
                // the property name has type "Date". The window configuration is checked first,
                // then the tab configuration.
                if (PFenetre_Liste != null && PFenetre_Liste.PDicoTable.PDicoChamp.FirstOrDefault(z => z.RefChamp == property.Name) != null && PFenetre_Liste.PDicoTable.PDicoChamp.FirstOrDefault(z => z.RefChamp == property.Name).PTypeChamp_Id == "Date")
                {
                    StringFormat = "Date";
                }
                else if (POnglet_Liste != null && ((EvbeRel.Param.POnglet)POnglet_Liste).PDicoTable.PDicoChamp.FirstOrDefault(z => z.RefChamp == property.Name) != null && ((EvbeRel.Param.POnglet)POnglet_Liste).PDicoTable.PDicoChamp.FirstOrDefault(z => z.RefChamp == property.Name).PTypeChamp_Id == "Date")
                {
                    StringFormat = "Date";
                }
                // Every column is built as displayed, non-totalled and non-reference. That makes
                // every isDisplayed flag true, so ExportExcel writes them all.
                columnSelectFiltered.Add(new ColumnSelect
                {
                    Operation = Operation,
                    TypeOfColumn = property.Property.PropertyType.Name,
                    ColLength = width.ToString(),
                    ColPhysicLength = Convert.ToDouble(width.Value),
                    DoTot = false,
                    enTonne = false,
                    FakeLibelle = FakeLibelle,
                    isDisplayed = true,
                    isNotReference = true,
                    isReference = false,
                    Libelle = Libelle,
                    UserLibelle = UserLibelle,
                    PageBreak = false,
                    ValeurAbsolue = false,
                    StringFormat = StringFormat
                });
            });

            var RElem = columnSelectFiltered.Select(w => new { w.Libelle, w.FakeLibelle, w.UserLibelle, w.Operation });
            // Creates a type at run time whose properties come from the collected PropertySets;
            // each grid row is copied into an instance of it.
            Type type = ReflectionAPI.CreateType(this.TypeOfFrame, properties);



            List<Object> objs = new List<object>();
            // This keeps grid column order, not DisplayIndex order, and includes every grid column
            // whose SortMemberPath was collected above.
            var columns_filtered = this.GenericDataGrid.Columns.Where(w => properties.Select(q => q.SortMemberPath).Contains(w.SortMemberPath));
            for (int i = 0; i < count; i++)
            {

                T item = this.GenericDataGrid.Items[i] as T;
                ReflectedClass data = ReflectionAPI.getReflectedObjectPOCO(Activator.CreateInstance(type));
                foreach (var col in columns_filtered)
                {
                    // k is the generated property to fill: the first segment of a dotted path, or
                    // the whole path otherwise.
                    string k = col.SortMemberPath.Contains('.') ? col.SortMemberPath.Split('.').First() : col.SortMemberPath;
                    if (col.SortMemberPath.Contains('.'))
                    {
                        // Same navigation as at column setup, but on the real row, so the value of
                        // the last segment is copied into property k.
                        NavigationObject navigation = new NavigationObject(item, col.SortMemberPath, false);
                        navigation.setToLastElement();
                        navigation.Previus();
                        data.setPropertyValue(k, navigation.Navigation.Object.getPropertyValue(col.SortMemberPath.Split('.').Last()));
                    }
                    else
                    {
                        ReflectedClass ItemReflected = ReflectionAPI.getReflectedObjectPOCO(item);
                        data.setPropertyValue(k, ItemReflected.getPropertyValue(col.SortMemberPath));
                    }
                }

                objs.Add(data.getObject());
            }


            // Because DoTot was set false for every column above, this resets every PageBreak to
            // false.
            columnSelectFiltered.ForEach(w => { w.PageBreak = w.DoTot ? w.PageBreak : false; });
            string nomRapport = type.Name;
            // The report name is the generated type's name. It must match the ReportDataSource
            // name below for the viewer to bind the rows.
            SimpleReporter Reporter = new SimpleReporter(columnSelectFiltered, nomRapport, titleBis, pathOfRDLC, landScape: false, logo: Icon, print: print);
            Reporter.setNbLignesText(Messages.getMessage(20015));
            Reporter.launch();
            int offset = DLL_RDLCGenerateur.XMLElementExtension.getNotEndedStartElement();
            Microsoft.Reporting.WinForms.ReportViewer reporter = new ReportViewer();
            // SimpleReporter.launch produces the report definition stream loaded here.
            reporter.LocalReport.LoadReportDefinition(Reporter.Stream);
            var streamet = objs;
            ReportDataSource rds = new ReportDataSource(nomRapport, streamet);
            reporter.LocalReport.DataSources.Add(rds);
            reporter.RefreshReport();
            if (print)
            {
                // Preview path: the wait form is closed only after the report is built, then the
                // viewer window opens without blocking.
                FVisualisationRapport visualisationRapport = new FVisualisationRapport(titleBis, reporter, title);
                EvbeRel.API.PopupApi.CloseWaitForm();
                visualisationRapport.Show();
            }
            else
            {
                EvbeRel.API.PopupApi.CloseWaitForm();
                // Proposed file name is the displayed title plus ".xlsx"; the user can change it
                // in the dialog.
                string fileName = titleBis + ".xlsx";
                EvbeRel.API.PopupApi.CloseWaitForm();
                if (saveFileDialog(titleBis, ref fileName))
                {
                    if (!FileInUse(fileName))
                    {
                        EvbeRel.API.PopupApi.ShowWaitForm();
                        // Any existing file at the path is removed before writing. FileInUse opens
                        // with OpenOrCreate, so a missing file is created and deleted here too.
                        System.IO.File.Delete(fileName);
                        // ExportExcel is found by name with non-public instance binding, so
                        // renaming it or changing its parameters silently breaks export. A
                        // subclass override is still what gets invoked.
                        System.IO.MemoryStream tw = (System.IO.MemoryStream)EvbeRel.ReflectionApi.ReflectionAPI.invokeMethod(this, "ExportExcel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new object[] { streamet, columnSelectFiltered, titleBis });
                        try
                        {
                            // Errors while writing the file are swallowed; the wait form is still
                            // closed afterwards.
                            Utils.API.ExcelApi.File(fileName, tw);
                        }
                        catch (Exception)
                        {

                        }
                        EvbeRel.API.PopupApi.CloseWaitForm();
                    }
                }


            }
        }

        /// <summary>
        /// Builds a complete single-sheet workbook in memory. It contains a stylesheet, a width-10
        /// column definition per displayed column, a header row of UserLibelle values, then one row
        /// per data object with cells typed by ExcelApi.switchType.
        /// </summary>
        protected virtual System.IO.MemoryStream ExportExcel(IEnumerable<object> data, IEnumerable<ColumnSelect> itemCollection, string name)
        {
            DocumentFormat.OpenXml.Spreadsheet.Row row;
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            DocumentFormat.OpenXml.Packaging.SpreadsheetDocument spreadsheetDocument = null;
            {
                spreadsheetDocument = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Create(memoryStream, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook);

                DocumentFormat.OpenXml.Packaging.WorkbookPart workbookpart = spreadsheetDocument.AddWorkbookPart();
                workbookpart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();

                DocumentFormat.OpenXml.Packaging.WorksheetPart worksheetPart = workbookpart.AddNewPart<DocumentFormat.OpenXml.Packaging.WorksheetPart>();
                worksheetPart.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet();
                var worksPart = workbookpart.AddNewPart<DocumentFormat.OpenXml.Packaging.WorkbookStylesPart>();
                worksPart.Stylesheet = Utils.API.ExcelApi.GenerateStylesheet();
                worksPart.Stylesheet.Save();
                DocumentFormat.OpenXml.Spreadsheet.Columns cols = new DocumentFormat.OpenXml.Spreadsheet.Columns();
                // The column counter starts at 0 and is incremented before use, so column
                // definitions run 1, 2, 3 with Min equal to Max for each.
                DocumentFormat.OpenXml.UInt32Value i = 0;
                foreach (var item in itemCollection)
                {
                    bool isDisplayed = item.isDisplayed;
                    if (isDisplayed)
                    {

                        i++;
                        cols.Append(new DocumentFormat.OpenXml.Spreadsheet.Column { Min = i, Max = i, Width = 10, CustomWidth = true });
                    }
                }
                // The Columns element is appended before SheetData because the spreadsheet schema
                // requires cols to precede sheetData in a worksheet.
                worksheetPart.Worksheet.AppendChild(cols);
                DocumentFormat.OpenXml.Spreadsheet.Sheets sheets =
                    workbookpart.Workbook.AppendChild<DocumentFormat.OpenXml.Spreadsheet.Sheets>(new DocumentFormat.OpenXml.Spreadsheet.Sheets());
                DocumentFormat.OpenXml.Spreadsheet.Sheet sheet = new DocumentFormat.OpenXml.Spreadsheet.Sheet()
                {
                    Id = spreadsheetDocument.WorkbookPart.GetIdOfPart(worksheetPart),
                    SheetId = 1,
                    Name = string.IsNullOrWhiteSpace(name) ? new string(typeof(T).Name.Take(10).ToArray()) : name
                };

                sheets.Append(sheet);
                workbookpart.Workbook.Save();

                DocumentFormat.OpenXml.Spreadsheet.SheetData sheetData = worksheetPart.Worksheet.AppendChild<DocumentFormat.OpenXml.Spreadsheet.SheetData>(new DocumentFormat.OpenXml.Spreadsheet.SheetData());

                // Constructing header


                row = new DocumentFormat.OpenXml.Spreadsheet.Row();
                foreach (var item in itemCollection)
                {
                    bool isDisplayed = item.isDisplayed;
                    if (isDisplayed)
                    {
                        row.Append(Utils.API.ExcelApi.ConstructCell(item.UserLibelle, DocumentFormat.OpenXml.Spreadsheet.CellValues.String));
                    }
                }
                sheetData.AppendChild(row);
                // Properties are fetched per object, so each row reads values from its own runtime
                // type.
                data.ToList().ForEach(w =>
                {
                    row = new DocumentFormat.OpenXml.Spreadsheet.Row();
                    var properties = w.GetType().GetProperties();
                    foreach (var col in itemCollection)
                    {
                        var cell = col.isDisplayed;
                        if (cell)
                        {
                            var type = DocumentFormat.OpenXml.Spreadsheet.CellValues.String;
                            string str = null;
                            // switchType turns the raw value into the cell's text and data type
                            // according to the column's recorded property type name.
                            var finalVal = getColumnValue(w, properties, col);
                            Utils.API.ExcelApi.switchType(col.TypeOfColumn, finalVal, ref type, ref str);
                            row.Append(
                                new DocumentFormat.OpenXml.Spreadsheet.Cell()
                                {
                                    CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(str),
                                    DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(type),
                                    StyleIndex = 0
                                });
                        }
                    }
                    sheetData.AppendChild(row);
                });
                worksheetPart.Worksheet.Save();
                workbookpart.Workbook.Save();
                // Closing the document flushes the package into memoryStream. Only after that does
                // ToArray hold the full file, which is wrapped in a new read-only stream.
                spreadsheetDocument.Close();
            }
            System.IO.MemoryStream ret = new System.IO.MemoryStream(memoryStream.ToArray(), false);
            return ret;
        }

        /// <summary>
        /// Returns null when the column or item is null. With a non-blank TableLiaison, it reads
        /// the object in property Libelle and then its FakeLibelle property, giving null if either
        /// is missing. Otherwise it reads property Libelle directly.
        /// </summary>
        private object getColumnValue(object item, System.Reflection.PropertyInfo[] propertyInfo, ColumnSelect col)
        {
            object cellValue = null;
            if (col != null && item != null)
            {
                if (!string.IsNullOrWhiteSpace(col.TableLiaison))
                {
                    var TaToSa = propertyInfo.FirstOrDefault(w => w.Name == col.Libelle).GetValue(item);
                    if (TaToSa != null)
                    {
                        var sAStoSaName = TaToSa.GetType().GetProperty(col.FakeLibelle);
                        if (sAStoSaName != null)
                        {
                            cellValue = sAStoSaName.GetValue(TaToSa);
                        }
                    }
                }
                else
                {
                    cellValue = propertyInfo.FirstOrDefault(w => w.Name == col.Libelle).GetValue(item);
                }
            }

            return cellValue;
        }
        /// <summary>
        /// Shows a Windows Forms save dialog prefilled from the proposed name: for "Report.xlsx",
        /// the name is "Report.xlsx" and the default extension ".xlsx". It returns true and writes
        /// the chosen path back only when the user confirms with OK.
        /// </summary>
        private bool saveFileDialog(string nomExport, ref string nomFichier)
        {
            bool ret = false;
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(nomFichier);
            System.Windows.Forms.SaveFileDialog generateExcelFileWindow = new System.Windows.Forms.SaveFileDialog();
            generateExcelFileWindow.FileName = fileInfo.Name;
            generateExcelFileWindow.DefaultExt = fileInfo.Extension;
            // The filter text starts with message 24048, followed by the export name and
            // extension, and matches "*.xlsx".
            generateExcelFileWindow.Filter = string.Format(Messages.getMessage(24048) + " {1} ({0})|*" + fileInfo.Extension, nomExport, fileInfo.Extension);
            var Response = generateExcelFileWindow.ShowDialog();
            if (Response == System.Windows.Forms.DialogResult.OK)
            {
                nomFichier = generateExcelFileWindow.FileName;
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Treats the file as busy when it cannot be opened (IOException) or the opened stream is
        /// not writable.
        /// </summary>
        private static bool FileInUse(string path)
        {
            try
            {
                using (System.IO.FileStream str = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate))
                {

                    return !str.CanWrite;
                }
            }
            catch (System.IO.IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// A specific "impression" method gets the frame type and selected row first. When it
        /// returns true, it has handled printing. False, a non-boolean result or an exception falls
        /// back to the built-in RDLC preview.
        /// </summary>
        public virtual void BPImprimer_Click(object sender, RoutedEventArgs e)
        {
            bool defaultAction = true;
            try
            {
                var result = EvbeRel.ReflectionApi.ReflectionAPI.invokeSpecificMethod("impression", new object[] { this.TypeOfFrame, this.GenericDataGrid.SelectedItem });
                if (result is bool)
                    defaultAction = !(bool)result;
            }
            catch (Exception)
            {
            }

            if (defaultAction)
                createRDLC(true);
        }

        /// <summary>
        /// Export always uses the built-in path; it has no specific-method hook.
        /// </summary>
        public virtual void BPExporter_Click(object sender, RoutedEventArgs e)
        {
            createRDLC(false);
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element to the nearest cell or column header.
        /// A header double-click does nothing, and reaching the root without a match does nothing.
        /// A cell, or any exception during the walk, opens the row: edit when that button is
        /// visible and enabled, otherwise view.
        /// </summary>
        public virtual void GenericDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            bool col_row = false;
            try
            {
                DependencyObject dep = (DependencyObject)e.OriginalSource;

                while ((dep != null) && !(dep is DataGridCell) && !(dep is DataGridColumnHeader))
                {
                    dep = VisualTreeHelper.GetParent(dep);
                }

                if (dep != null)
                {
                    if (dep is DataGridCell)
                    {
                        DataGridCell cell = dep as DataGridCell;
                        col_row = true;
                    }
                    else if (dep is DataGridColumnHeader)
                    {
                        DataGridColumnHeader columnHeader = dep as DataGridColumnHeader;
                        return;
                    }
                }

            }
            catch (Exception)
            {
                col_row = true;
            }
            if (col_row)
            {
                if ((this.BPModifier.Visibility == Visibility.Visible) && BPModifier.IsEnabled)
                    this.BPModifier_Click(sender, null);
                else if ((this.BPConsulter.Visibility == Visibility.Visible) && BPConsulter.IsEnabled)
                    this.BPConsulter_Click(sender, null);
            }
        }

        /// <summary>
        /// Empty hook for subclasses; refresh, andFill and wait are only defined by overrides.
        /// </summary>
        public virtual void fillData(bool refresh = false, bool andFill = false, bool wait = true)
        {

        }

        /// <summary>
        /// Construction des colonnes en respectant les paramettrages utilisateurs
        /// </summary>
        /// <param name="pColonnes">Liste des parametres concernant les colonnes (width, visibility,etc)</param>
        public virtual void buildColumns(IEnumerable<TextColumnZColonneViewModel> pColonnes)
        {
            // Columns are appended in the order of pColonnes, after any columns the grid already
            // holds.
            foreach (var param in pColonnes)
            {
                this.GenericDataGrid.Columns.Add(ColumnStylesApi.columnBuilder(param));
            }
        }
    }
}

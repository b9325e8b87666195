/*
 * Lets a user pick an entity table, choose and order its columns, set a date period and free
 * filters, and then write the matching rows to a CSV, Excel, JSON or PDF file. It can also save
 * these settings as named export definitions and load them again. Choosing a table or a saved
 * export rebuilds the column list (AffichageColonnes), the period panel (AffichagePeriode) and the
 * filter list kept in _ReflectionSelectors. switchValue keeps the period controls consistent,
 * detaching DateHeure_ValueChanged while it rewrites them so its own writes do not re-enter.
 * export fetches rows through getData, which joins the period bounds and _ReflectionSelectors into
 * one predicate, then formats the rows for the chosen file type. Saved filters are stored as
 * 'Key|Operation|Value|Label' entries joined by '&', and TablesList_SelectionChanged parses that
 * same text back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using EvbeRel.Work;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using EvbeRel.Repositories;
using EvbeRel.InputControls;
using EvbeRel.ENUMS;
using EvbeRel.Param;
using EvbeRel.ReflectionApi;
using EvbeRel.ViewModels;
using DLL_RDLCGenerateur;
using Microsoft.Reporting.WinForms;
using EvbeRel.API;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WTK.Wpf.Toolkit;

namespace EvbeRel.Frames.LorriraFrames
{
    /// <summary>
    /// Logique d'interaction pour FUniExport.xaml
    /// </summary>
    public partial class FUniExport: LorriraFrame
    {
        /// <summary>
        /// Reference position that ColumnsNameList_MouseMove measures the mouse against; a drag
        /// starts only once the pointer has moved beyond the system drag threshold from here.
        /// </summary>
        private Point startPoint { get; set; }
        /// <summary>
        /// Period radio button most recently checked; switchValue switches on its Name ("Libre",
        /// "Journalier", "Hebdomadaire", "Mensuel", "Annuel") to decide how the dates are derived.
        /// </summary>
        private RadioButton CurrentChecked { get; set; }
        private Z_PersoTable __Z_PersoTable = null;
        /// <summary>
        /// The setter maps FHApport, FHLotPeseesBenne and FHPesees to their V_ view names. Every
        /// later reflection lookup, period check and saved export then uses the view type. The
        /// constructor and ExportsList_SelectionChanged apply the same mapping to the objects they
        /// handle, so names compared against this one match.
        /// </summary>
        private Z_PersoTable _Z_PersoTable
        {
            get
            {
                return __Z_PersoTable;
            }
            set
            {
                __Z_PersoTable = value;
                if (__Z_PersoTable != null && __Z_PersoTable.Table == "FHApport") __Z_PersoTable.Table = "V_Apport";
                if (__Z_PersoTable != null && __Z_PersoTable.Table == "FHLotPeseesBenne") __Z_PersoTable.Table = "V_LotPeseesBenne";
                if (__Z_PersoTable != null && __Z_PersoTable.Table == "FHPesees") __Z_PersoTable.Table = "V_PeseeComplete";
            }
        }
        /// <summary>
        /// Free filters for the current table. A table change rebuilds the list,
        /// ValiderFiltreLibre_Click and SupprimerFiltreLibre_Click edit it, getData appends it
        /// after the period bounds, and BPEnregistrer_Click serialises it into Z_Export.Filtres.
        /// </summary>
        private List<ReflectionSelector> _ReflectionSelectors { get; set; }
        /// <summary>
        /// Icon resource for the per-filter delete buttons; it is loaded once here and applied each
        /// time one of those buttons loads.
        /// </summary>
        private PRessourceViewModel PRessourceViewModelPurge { get; set; }
        private List<ColumnSelect> columnsNameListItemsSource = null;
        /// <summary>
        /// Whether a header row is written. The CSV and Excel writers read it; EnteteActif_Click
        /// and a loaded export set it.
        /// </summary>
        private bool _Entete { get; set; } = true;


        /// <summary>
        /// The order of this list is significant: BPEnregistrer_Click stores
        /// TypesFormatList.SelectedIndex as Z_Export.Format, and ExportsList_SelectionChanged
        /// restores the format by that index. Reordering or inserting entries would change the
        /// meaning of formats already saved. The strings are also matched literally in export's
        /// switch.
        /// </summary>
        private static List<string> BaseFilesType { get; set; } = new List<string> { "Excel", "Json", "PDF", "CSV" };
        public static ObservableCollection<string> FilesType { get; private set; } = new ObservableCollection<string>(BaseFilesType);

        /// <summary>
        /// Constructeur
        /// </summary>
        public FUniExport()
        {
            // Must run first, because every named control used below is created by the XAML load.
            InitializeComponent();

            // Button icons and captions come from the resource table, so the three command buttons
            // (plus the second validate button in the free-filter panel) show localised text.
            PRessourceViewModel BPE = PRessourceAPI.getRessource("BPEnregistrer", TypeRessource.PRessource);
            ImageBPE.Source = BPE.Icone;
            LibelleBPE.Text = BPE.Message;

            PRessourceViewModel BPS = PRessourceAPI.getRessource("BPSupprimer", TypeRessource.PRessource);
            ImageBPS.Source = BPS.Icone;
            LibelleBPS.Text = BPS.Message;

            PRessourceViewModel BPV = PRessourceAPI.getRessource("BPValider", TypeRessource.PRessource);
            ImageBPValider.Source = BPV.Icone;
            LibelleBPValider.Text = BPV.Message;
            ImageBPValiderFiltreLibre.Source = BPV.Icone;
            LibelleBPValiderFiltreLibre.Text = BPV.Message;

            PRessourceViewModelPurge = PRessourceAPI.getRessource("BPRemoveAllFilters", TypeRessource.PRessource);

            // Static labels take their text from the message table by id.
            ChoixExport.Content = Messages.getMessage(24076);
            ChoixTable.Content = Messages.getMessage(24077);
            ChoixEntete.Content = Messages.getMessage(24089);
            ChoixTypeFormat.Content = Messages.getMessage(24078);
            TitrePeriode.Content = Messages.getMessage(24009);
            TitreFiltreLibre.Content = Messages.getMessage(24011);
            FiltresCourrants.Content = Messages.getMessage(24012);
            LibreLabel.Content = Messages.getMessage(24013);
            JournalierLabel.Content = Messages.getMessage(24014);
            HebdomadaireLabel.Content = Messages.getMessage(24015);
            MensuelLabel.Content = Messages.getMessage(24016);
            AnnuelLabel.Content = Messages.getMessage(24017);
            labelDateHeureDebut.Content = Messages.getMessage(24018);
            labelDateHeureFin.Content = Messages.getMessage(24019);
            AnneeLabel.Content = Messages.getMessage(24020);
            AfficheLabel.Content = Messages.getMessage(24021);
            ColonneLabel.Content = Messages.getMessage(24022);
            EstAfficheLabel.Content = Messages.getMessage(11203);


            // The default period is today, from 00:00:00.000 to 23:59:59.999. Year and month
            // selectors start on the current date so Mensuel and Annuel have valid inputs.
            DateTime dateHeure = DateTime.Now;
            DateHeureDebut.Value = new DateTime(dateHeure.Year, dateHeure.Month, dateHeure.Day);
            DateHeureFin.Value = new DateTime(dateHeure.Year, dateHeure.Month, dateHeure.Day, 23, 59, 59, 999);
            Annee.Value = dateHeure.Year;
            Mois.Value = dateHeure;

            // Starts empty rather than null so getData can append it before any table has been
            // selected.
            _ReflectionSelectors = new List<ReflectionSelector>();

            // Only active table entries are loaded, untracked and sorted by their stored name.
            // Because sorting happens before the rename below, the list order follows the FH
            // names, not the V_ names. Being untracked, the in-memory rename is not written back
            // through this context.
            List<Z_PersoTable> tables = Repo<workEntities, Z_PersoTable>.findElements(z => z.Actif).AsNoTracking().OrderBy(w => w.Table).ToList();
            if (tables != null)
            {
                tables.ForEach(z =>
                {
                    if (z.Table == "FHApport") z.Table = "V_Apport";
                    if (z.Table == "FHLotPeseesBenne") z.Table = "V_LotPeseesBenne";
                    if (z.Table == "FHPesees") z.Table = "V_PeseeComplete";
                });
            }
            // The ItemsSource must stay a List<Z_PersoTable>, because ExportsList_SelectionChanged
            // casts it back to that type to find the table of a saved export.
            TablesList.ItemsSource = tables;

            TypesFormatList.ItemsSource = FilesType;

            // No table is selected yet, so these calls hide the period grid and clear both column
            // lists.
            AffichagePeriode();
            AffichageColonnes();
        }

        /// <summary>
        /// Enables only the inputs that drive the chosen mode. Libre edits start and end;
        /// Journalier and Hebdomadaire edit the start only; Mensuel edits year and month; Annuel
        /// edits the year. The null checks matter because Checked can fire while the XAML is still
        /// loading, before the other controls exist or hold values.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            CurrentChecked = sender as RadioButton;
            DateTime dateHeure = DateTime.Now;
            if (DateHeureDebut != null && DateHeureFin != null && Annee != null && Mois != null
                && DateHeureDebut.Value != null && DateHeureFin.Value != null && Annee.Value != null && Mois.Value != null)
            {
                switch (CurrentChecked.Name)
                {
                    case "Libre":
                        DateHeureDebut.IsEnabled = true;
                        labelDateHeureDebut.IsEnabled = true;
                        DateHeureFin.IsEnabled = true;
                        labelDateHeureFin.IsEnabled = true;
                        Annee.IsEnabled = false;
                        AnneeLabel.IsEnabled = false;
                        Mois.IsEnabled = false;
                        break;

                    case "Journalier":
                        DateHeureDebut.IsEnabled = true;
                        labelDateHeureDebut.IsEnabled = true;
                        DateHeureFin.IsEnabled = false;
                        labelDateHeureFin.IsEnabled = false;
                        Annee.IsEnabled = false;
                        AnneeLabel.IsEnabled = false;
                        Mois.IsEnabled = false;
                        break;

                    case "Hebdomadaire":
                        DateHeureDebut.IsEnabled = true;
                        labelDateHeureDebut.IsEnabled = true;
                        DateHeureFin.IsEnabled = false;
                        labelDateHeureFin.IsEnabled = false;
                        Annee.IsEnabled = false;
                        AnneeLabel.IsEnabled = false;
                        Mois.IsEnabled = false;
                        break;

                    case "Mensuel":
                        DateHeureDebut.IsEnabled = false;
                        labelDateHeureDebut.IsEnabled = false;
                        DateHeureFin.IsEnabled = false;
                        labelDateHeureFin.IsEnabled = false;
                        Annee.IsEnabled = true;
                        AnneeLabel.IsEnabled = true;
                        Mois.IsEnabled = true;
                        break;

                    case "Annuel":
                        DateHeureDebut.IsEnabled = false;
                        labelDateHeureDebut.IsEnabled = false;
                        DateHeureFin.IsEnabled = false;
                        labelDateHeureFin.IsEnabled = false;
                        Annee.IsEnabled = true;
                        AnneeLabel.IsEnabled = true;
                        Mois.IsEnabled = false;
                        break;
                }

                // Dates are re-derived for the new mode, then any free filter half-entered is
                // dropped.
                switchValue();
                RazFiltres();
            }
        }

        /// <summary>
        /// Shared by all four period controls. The guard skips calls during loading or while any
        /// control is empty, because switchValue reads every one of them.
        /// </summary>
        private void DateHeure_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (DateHeureDebut != null && DateHeureFin != null && Annee != null && Mois != null
                && DateHeureDebut.Value != null && DateHeureFin.Value != null && Annee.Value != null && Mois.Value != null)
            {
                switchValue();
                RazFiltres();
            }
        }

        /// <summary>
        /// Handlers are detached first so the assignments below do not re-enter this method through
        /// DateHeure_ValueChanged; they are attached again before the saved-export list is
        /// refreshed.
        /// </summary>
        private void switchValue()
        {
            DateHeureDebut.ValueChanged -= DateHeure_ValueChanged;
            DateHeureFin.ValueChanged -= DateHeure_ValueChanged;
            Annee.ValueChanged -= DateHeure_ValueChanged;
            Mois.ValueChanged -= DateHeure_ValueChanged;
            // Day count of the selected month, used only by Mensuel. For example, year 2023 with
            // February selected gives 28, so the end becomes the 28th at 23:59:59.999.
            int numberOfDay = DateTime.DaysInMonth(Annee.Value.Value, (Mois.Value.Value).Month);
            switch (CurrentChecked.Name)
            {
                case "Libre":
                    // Libre keeps both dates as typed, except that an end earlier than the start
                    // is pulled up to the start. Year and month then follow the end date.
                    if (DateHeureFin.Value != null && DateHeureDebut.Value != null && DateHeureFin.Value < DateHeureDebut.Value)
                        DateHeureFin.Value = DateHeureDebut.Value;
                    Annee.Value = DateHeureFin.Value.Value.Year;
                    Mois.Value = DateHeureFin.Value;
                    break;
                case "Journalier":
                    // Journalier ends on the same calendar day as the start at 23:59:59.999,
                    // whatever time the start carries.
                    DateHeureFin.Value = new DateTime(DateHeureDebut.Value.Value.Year, DateHeureDebut.Value.Value.Month, DateHeureDebut.Value.Value.Day, 23, 59, 59, 999);
                    Annee.Value = DateHeureDebut.Value.Value.Year;
                    Mois.Value = DateHeureDebut.Value;
                    break;
                case "Hebdomadaire":
                    DateTime tDateHeureDebut = DateHeureDebut.Value.Value;
                    // Hebdomadaire ends six days after the start day, at 23:59:59.999. A start on
                    // day 3 at 08:00 gives an end on day 9 at 23:59:59.999, seven calendar days
                    // inclusive.
                    DateTime tDateHeureFin = new DateTime(tDateHeureDebut.Year, tDateHeureDebut.Month, tDateHeureDebut.Day, 23, 59, 59, 999);
                    tDateHeureFin = tDateHeureFin.AddDays(6);
                    DateHeureFin.Value = tDateHeureFin;
                    Annee.Value = DateHeureFin.Value.Value.Year;
                    Mois.Value = DateHeureFin.Value;
                    break;
                case "Mensuel":
                    // Mensuel covers the whole selected month, from the 1st at 00:00 to the last
                    // day (numberOfDay) at 23:59:59.999.
                    DateHeureDebut.Value = new DateTime(Annee.Value.Value, (Mois.Value.Value).Month, 1, 0, 0, 0, 0);
                    DateHeureFin.Value = new DateTime(Annee.Value.Value, (Mois.Value.Value).Month, numberOfDay, 23, 59, 59, 999);
                    break;
                case "Annuel":
                    // Only years strictly between DateTime.MinValue.Year and
                    // DateTime.MaxValue.Year (2 to 9998) are applied, so building 1 January and 31
                    // December cannot fall outside the DateTime range. Other years leave the dates
                    // unchanged.
                    if (Annee.Value > DateTime.MinValue.Year && Annee.Value < DateTime.MaxValue.Year)
                    {
                        DateHeureDebut.Value = new DateTime(Annee.Value.Value, 1, 1, 0, 0, 0, 0);
                        DateHeureFin.Value = new DateTime(Annee.Value.Value, 12, 31, 23, 59, 59, 999);
                    }
                    break;

            }

            DateHeureDebut.ValueChanged += DateHeure_ValueChanged;
            DateHeureFin.ValueChanged += DateHeure_ValueChanged;
            Annee.ValueChanged += DateHeure_ValueChanged;
            Mois.ValueChanged += DateHeure_ValueChanged;
            // Reloads the saved exports from the database and keeps the current selection.
            if (ExportsList != null && ExportsList.SelectedItem != null) RafraichirExportsList(ExportsList.SelectedItem as Z_Export);
            else RafraichirExportsList(null);
        }

        /// <summary>
        /// Changement de période : le filtre libre en cours de saisie est abandonné
        /// </summary>
        private void RazFiltres()
        {
            // Only the entry controls are reset; filters already added to _ReflectionSelectors
            // stay in place.
            ColumnsNameFiltreLibre.SelectedItem = null;
            ColumnsOperationFiltreLibre.SelectedItem = null;
            ColumnsValue.Content = new Control();
        }

        /// <summary>
        /// Runs on every table change, including those caused by ExportsList_SelectionChanged and
        /// init. It rebuilds columns and the period panel for the new type, then rebuilds the
        /// filters. A selected saved export supplies its stored filters. With no saved export, a
        /// type that has an Annule property gets a default "Annule Equal False" filter.
        /// </summary>
        private void TablesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _Z_PersoTable = TablesList.SelectedItem as Z_PersoTable;
            FiltreLibelle.Text = "";
            AffichageColonnes();
            AffichagePeriode();
            bool isAnnule = false;
            if (_Z_PersoTable != null)
            {
                Type type = ReflectionAPI.getTypeFromAssembly(_Z_PersoTable.Table, true);
                if (type != null && type.GetProperty("Annule") != null)
                {
                    isAnnule = true;
                }
            }
            OperationsListFiltreLibre.ItemsSource = null;
            // Reset before parsing, so a malformed stored string caught below leaves an empty
            // filter list rather than the previous table's filters.
            _ReflectionSelectors = new List<ReflectionSelector>();
            try
            {
                if (ExportsList.SelectedItem != null)
                {
                    string filtres = (ExportsList.SelectedItem as Z_Export).Filtres;
                    if (filtres != null)
                    {
                        // Each '&' entry must split into at least four '|' parts. For example
                        // "Poids|GreaterThan|100|Poids%20%3E%20100" gives Key Poids, operation
                        // GreaterThan, Value "100" and Libelle "Poids > 100". Value and label were
                        // escaped on save, so '|' or '&' inside them cannot break the split; key
                        // and operation are not escaped. Values come back as strings, not as the
                        // typed values new filters hold.
                        _ReflectionSelectors = filtres.Split('&').Select(w => w.Split('|')).Select(w => new ReflectionSelector()
                        {
                            Key = w[0],
                            TypeOfExpression = w[1],
                            Value = Uri.UnescapeDataString(w[2]),
                            Libelle = Uri.UnescapeDataString(w[3])
                        }).ToList();
                        OperationsListFiltreLibre.ItemsSource = _ReflectionSelectors;
                    }
                }
                else if (isAnnule)
                {
                    // Default filter applied only when no saved export is selected.
                    _ReflectionSelectors = new List<ReflectionSelector>()
                    {
                        new ReflectionSelector()
                        {
                            Key = "Annule",
                            TypeOfExpression = "Equal",
                            Value = "False",
                            Libelle = $"{Messages.getMessage(11099)} {Messages.getMessage(22000)} {Messages.getMessage(20011)}"
                        }
                    };
                    OperationsListFiltreLibre.ItemsSource = _ReflectionSelectors;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Replaces the list with all saved exports ordered by Id, which is the export name, then
        /// selects the given export. Passing null clears the selection.
        /// </summary>
        private void RafraichirExportsList(Z_Export selectedItem)
        {
            string text = ExportsList.Text;
            List<Z_Export> exports = Repo<workHeavyEntities, Z_Export>.findElements().OrderBy(w => w.Id).ToList();
            if (exports == null)
            {
                ExportsList.ItemsSource = null;
            }
            else
            {
                ExportsList.ItemsSource = exports;
                ExportsList.SelectedItem = selectedItem;
            }
        }

        /// <summary>
        /// The period grid appears only when the mapped type has a DateHeure property, the same
        /// test export uses before applying the dates. Hidden rather than Collapsed keeps the
        /// layout space reserved.
        /// </summary>
        private void AffichagePeriode()
        {
            if (_Z_PersoTable != null)
            {
                Type type = ReflectionAPI.getTypeFromAssembly(_Z_PersoTable.Table, true);
                if (type != null && type.GetProperty("DateHeure") != null) GridPeriode.Visibility = Visibility.Visible;
                else GridPeriode.Visibility = Visibility.Hidden;
            }
            else GridPeriode.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Builds one ColumnSelect per public property of the mapped type. Captions come from
        /// PDicoChamp dictionary entries matched by property name, and the selected saved export's
        /// lines override caption, visibility and position. Without a saved export every column is
        /// displayed with NoLigne 0.
        /// </summary>
        private void AffichageColonnes()
        {
            if (_Z_PersoTable != null)
            {
                Type type = ReflectionAPI.getTypeFromAssembly(_Z_PersoTable.Table, true);
                Z_Export zExport = ExportsList.SelectedItem as Z_Export;
                if (type != null)
                {
                    List<PropertyInfo> props = type.GetProperties().ToList();
                    List<ColumnSelect> columnsSelect = new List<ColumnSelect>();
                    // Dictionary entries for this table. A linked entry supplies the related
                    // table, key and displayed field, and optionally a unit id.
                    List<PDicoChamp> pDicoChamps = Repo<paramsEntities, PDicoChamp>.findElementsEnd(w => w.RefTable == _Z_PersoTable.Table);
                    List<Z_LigneExport> z_LigneExports = null;
                    if (zExport != null)
                    {
                        z_LigneExports = Repo<workHeavyEntities, Z_LigneExport>.findElements(w => w.Z_Export_Id1 == zExport.Id).ToList();
                    }
                    props.ForEach(w =>
                    {
                        PDicoChamp tPDicoChamp = pDicoChamps.FirstOrDefault(z => z.RefChamp == w.Name);
                        string FakeLibelle = "";
                        string LiaisonKeyName = "";
                        string LiaisonLabel = "";
                        string unite = "";
                        if (tPDicoChamp != null)
                        {
                            if (!string.IsNullOrWhiteSpace(tPDicoChamp.RefTableLiaison))
                            {
                                // The local FakeLibelle holds the linked table name and ends up in
                                // ColumnSelect.TableLiaison. LiaisonLabel, the field shown from
                                // the linked row, ends up in ColumnSelect.FakeLibelle. export and
                                // getColumnValue then read Libelle.FakeLibelle for such columns.
                                FakeLibelle = tPDicoChamp.RefTableLiaison;
                                LiaisonKeyName = tPDicoChamp.RefChampLiaison;
                                LiaisonLabel = tPDicoChamp.RefChampAfficheLiaison;
                            }
                            if (tPDicoChamp.Unite != null) unite = tPDicoChamp.Unite.Id.ToString();
                        }


                        string libelle = "";
                        if (tPDicoChamp != null) libelle = Messages.getMessage(tPDicoChamp.PMessage_Id);
                        else libelle = w.Name;

                        bool estAffiche = true;
                        int noLigne = 0;
                        string format = "";
                        if (z_LigneExports != null)
                        {
                            // Saved lines are matched by property name (Z_LigneExport.Libelle); a
                            // property without a saved line keeps the defaults above.
                            Z_LigneExport z_LigneExport = z_LigneExports.FirstOrDefault(z => z.Libelle == w.Name);
                            if (z_LigneExport != null)
                            {
                                estAffiche = z_LigneExport.EstAffiche;
                                noLigne = z_LigneExport.NoLigne;
                                libelle = z_LigneExport.LibelleUtilisateur;
                            }
                        }
                        ColumnSelect columnSelect = new ColumnSelect()
                        {

                            ColLength = "2",
                            ColPhysicLength = 2,
                            DoTot = false,
                            enTonne = false,
                            unite = unite,
                            FakeLibelle = LiaisonLabel,
                            UserLibelle = libelle,
                            Libelle = w.Name,
                            Operation = w.Name,
                            PageBreak = false,
                            ValeurAbsolue = false,
                            isNotReference = true,
                            isReference = false,
                            isDisplayed = estAffiche,
                            TableLiaison = FakeLibelle,
                            NoLigne = noLigne,
                            StringFormat = format
                        };
                        // Nullable types are unwrapped to their argument, so an int? property
                        // gives "Int32" like an int one. Int32 is then renamed "Int", the name the
                        // free-filter editor and ExcelApi.switchType receive.
                        string typeColonne = (w.PropertyType.UnderlyingSystemType.Name == "Nullable`1" ? w.PropertyType.GetGenericArguments()[0].Name : w.PropertyType.Name);

                        columnSelect.TypeOfColumn = typeColonne;

                        if (typeColonne == "Decimal" || typeColonne == "Int32")
                            columnSelect.isNumeric = true;
                        if (typeColonne == "Int32") columnSelect.TypeOfColumn = "Int";
                        // liste non supporté (PDICO à Type)
                        if (typeColonne.Contains("Collection") || typeColonne.Contains("HashSet"))
                        {
                            return;
                        }
                        columnsSelect.Add(columnSelect);
                    });
                    // The display list is a lazy OrderBy keyed by Z_LigneExportComparer over
                    // (isDisplayed, NoLigne). Each re-enumeration, such as a view refresh, sorts
                    // again with the current values. The free-filter list uses the same
                    // ColumnSelect objects in property order.
                    ColumnsNameList.ItemsSource = columnsSelect.OrderBy(w => new Z_LigneExportComparer(w.isDisplayed, w.NoLigne));
                    ColumnsNameFiltreLibre.ItemsSource = columnsSelect;
                    ICollectionView view = CollectionViewSource.GetDefaultView(ColumnsNameList.ItemsSource);
                    // The label search box filters the display list through CustomFilter.
                    if (view != null) view.Filter = CustomFilter;
                }
            }
            else
            {
                // With no table, both lists are emptied so no columns from a previous table can be
                // exported.
                columnsNameListItemsSource = null;
                ColumnsNameList.ItemsSource = null;
                ColumnsNameFiltreLibre.ItemsSource = null;
            }
        }

        /// <summary>
        /// Reorders columns by dropping one onto another. The target row is found by hit-testing
        /// the drop point. A TextBlock hit climbs three visual parents to reach an element whose
        /// DataContext is the row, so this depends on the item template's nesting.
        /// </summary>
        private void ColumnsNameList_Drop(object sender, DragEventArgs e)
        {
            Point hitPoint = e.GetPosition(this);
            HitTestResult result = VisualTreeHelper.HitTest(this, hitPoint);

            if (e.Data.GetDataPresent("firstLevel"))
            {
                object[] tabResult = e.Data.GetData("firstLevel") as object[];
                if (tabResult[0] != null)
                {
                    FrameworkElement toto = null;
                    if (result.VisualHit.GetType() == typeof(TextBlock))
                        toto = VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(result.VisualHit))) as FrameworkElement;
                    else
                        toto = result.VisualHit as FrameworkElement;
                    int rowIndex = GetCurrentRowIndex(toto.DataContext as ColumnSelect, ColumnsNameList);

                    var col = ColumnsNameList.Items[rowIndex] as ColumnSelect;

                    ColumnSelect cse = tabResult[0] as ColumnSelect;

                    List<ColumnSelect> tab = ColumnsNameList.Items.OfType<ColumnSelect>().ToList();

                    int oldPos = col.NoLigne;

                    // Moving up (the target is earlier): every row at or after the target shifts
                    // down one, then the dragged row takes the target's old slot. With A0 B1 C2
                    // D3, dropping D on B gives B2 C3 D4, then D1, so A0 D1 B2 C3.
                    if (col.NoLigne == cse.NoLigne)
                    {
                        // rien
                    }
                    else if (col.NoLigne < cse.NoLigne)
                    {
                        foreach (ColumnSelect cs in tab.Where(w => w.NoLigne >= col.NoLigne))
                        {
                            cs.NoLigne = cs.NoLigne + 1;
                            Console.WriteLine(cs.Libelle + " " + (cs.NoLigne - 1) + " " + cs.NoLigne);
                        }
                        cse.NoLigne = oldPos;
                    }
                    else
                    {
                        // Moving down (the target is later): the target is set one before its old
                        // slot and the dragged row takes that old slot; the renumbering below then
                        // fixes the final sequence.
                        col.NoLigne = oldPos - 1;
                        cse.NoLigne = oldPos;
                        foreach (ColumnSelect cs in tab.OrderBy(w => w.NoLigne))
                        {
                            Console.WriteLine(cs.Libelle + " " + (cs.NoLigne+1) + " " + cs.NoLigne);
                        }
                    }
                    // The dragged column takes the target's displayed state, so dropping into the
                    // hidden group hides it and vice versa.
                    if (col.isDisplayed !=cse.isDisplayed)
                        cse.isDisplayed = col.isDisplayed;

                    ICollectionView view = CollectionViewSource.GetDefaultView(ColumnsNameList.ItemsSource);
                    if (view != null) view.Filter = CustomFilter;
                    view.Refresh();

                    // Enumerating SourceCollection reruns the OrderBy with the updated NoLigne
                    // values. Numbering rows 0..n-1 in that order leaves the positions contiguous
                    // before they are saved.
                    List<ColumnSelect> tab2 = ((IEnumerable)view.SourceCollection).OfType<ColumnSelect>().ToList();
                    for (int i = 0; i < tab2.Count; i++) tab2[i].NoLigne = i;

                    List<int> tab3 = tab2.Select(w => w.NoLigne).ToList();
                    ColumnsNameList.Items.Refresh();
                }
            }

        }

        /// <summary>
        /// Rejects drops that do not carry the "firstLevel" payload, and drops where the list box
        /// itself is the event source.
        /// </summary>
        private void ColumnsNameList_DragEnter(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent("firstLevel") || sender == e.Source)
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Starts a move drag when the left button is held and the pointer has moved past the
        /// system threshold. Drags beginning on a TextBox or a scrollbar Thumb are ignored, so
        /// editing a caption or scrolling still works. The payload holds the selected ColumnSelect
        /// first, which ColumnsNameList_Drop reads as tabResult[0].
        /// </summary>
        private void ColumnsNameList_MouseMove(object sender, MouseEventArgs e)
        {
            Point mousePos = e.GetPosition(null);
            Vector diff = startPoint - mousePos;

            if (e.LeftButton == MouseButtonState.Pressed &&
                (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
            {

                if (e.OriginalSource.GetType() != typeof(TextBox)
                    && e.OriginalSource.GetType() != typeof(System.Windows.Controls.Primitives.Thumb))
                {
                    ListBox listBox = sender as ListBox;


                    ListBox listBoxItem = FindAnchestor<ListBox>((DependencyObject)e.OriginalSource);
                    ColumnSelect data = (ColumnSelect)listBox.SelectedItem;
                    if (data != null)
                    {
                        DataObject dragData = new DataObject("firstLevel", new object[] { data, listBox });

                        if (listBoxItem != null)
                        {
                            try
                            {
                                DragDrop.DoDragDrop(listBoxItem, dragData, DragDropEffects.Move);
                            }
                            catch (Exception exep)
                            {
                                // A failure during the drag operation is only written to the
                                // console; the list stays as it was.
                                Console.WriteLine(exep.Message);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks up the visual tree until an element of type T is found, or returns null at the
        /// root. It stops at a Run because a Run is not a Visual, and VisualTreeHelper.GetParent
        /// does not accept it.
        /// </summary>
        public T FindAnchestor<T>(DependencyObject current) where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                if (current is System.Windows.Documents.Run) { return null; }
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null)
                ;
            return null;
        }

        /// <summary>
        /// Gives the item's index in the list only when a container has been generated for it,
        /// otherwise 0. A drop on an item without a generated container therefore targets the first
        /// row.
        /// </summary>
        public int GetCurrentRowIndex(ColumnSelect pos, ListBox listBox)
        {
            DependencyObject dep = (DependencyObject)listBox.ItemContainerGenerator
                .ContainerFromItem(pos);

            if (dep != null)
            {
                listBox.Items.IndexOf(pos);
                int pos2 = listBox.Items.IndexOf(pos);
                return pos2;
            }

            return 0;
        }

        /// <summary>
        /// Needs a table and a file format. The label search is cleared first: its TextChanged
        /// handler refreshes the view, so Items again holds every column, not just those matching
        /// the search. The export is titled with the typed export name, or with the table label
        /// when none is typed.
        /// </summary>
        private void BPValider_Click(object sender, RoutedEventArgs e)
        {
            if (_Z_PersoTable == null) return;
            if (TypesFormatList.SelectedItem == null) return;
            FiltreLibelle.Text = "";
            if (string.IsNullOrWhiteSpace(ExportsList.Text)) export(_Z_PersoTable.Table, _Z_PersoTable.Libelle, ColumnsNameList.Items);
            else export(_Z_PersoTable.Table, ExportsList.Text, ColumnsNameList.Items);
        }

        /// <summary>
        /// Reads the rows, asks for a destination, then writes the chosen format. The wait popup is
        /// closed before the save dialog and reopened afterwards. JSON and PDF write nothing when
        /// there are no rows; CSV still writes its header.
        /// </summary>
        public void export(string typeOfExport,string titre, ItemCollection itemCollection)
        {
            PopupApi.ShowWaitForm();
            // An empty title falls back to the table name so the file name and sheet name are
            // never empty.
            if (titre.Length == 0) titre = typeOfExport;

            DateTime? dateHeureDebut = null;
            DateTime? dateHeureFin = null;
            Type type = null;

            // Period bounds are passed only when the type has DateHeure and both date controls
            // hold values; otherwise getData applies the free filters alone.
            if (_Z_PersoTable != null)
            {
                type = ReflectionAPI.getTypeFromAssembly(_Z_PersoTable.Table, true);
                if (type != null && type.GetProperty("DateHeure") != null)
                {
                    if (DateHeureDebut.Value != null && DateHeureFin.Value != null)
                    {
                        dateHeureDebut = DateHeureDebut.Value.Value;
                        dateHeureFin = DateHeureFin.Value.Value;
                    }
                }
            }
            
            // getData is private, so it is reached through ReflectionAPI.invokeMethod with the
            // table name in the first array and the two period bounds as arguments.
            IList data = (IList)ReflectionAPI.invokeMethod(this, "getData", BindingFlags.Instance | BindingFlags.NonPublic, new object[] { typeOfExport }, new object[] { dateHeureDebut, dateHeureFin });

            int index = 0;
            int index2 = 0;

            int count = data.Count;

            // Progress is reported every row below 20 rows, every 5 rows up to 100, and every 10
            // rows beyond. With 50 rows, messages show at 0/50, 5/50, 10/50 and so on.
            int increment = 10;
            if (count < 20) increment = 1;
            else if (count <= 100) increment = 5;

            string extendsion = ".csv";
            switch(TypesFormatList.SelectedItem)
            {
                case "CSV":
                    extendsion = ".csv";
                    break;
                case "Excel":
                    extendsion = ".xlsx";
                    break;
                case "Json":
                    extendsion = ".json";
                    break;
                case "PDF":
                    extendsion = ".pdf";
                    break;
                default:
                    extendsion = ".csv";
                    break;
            }
            // Suggested file name is the title plus the format's extension, e.g. "Pesees" and CSV
            // give "Pesees.csv".
            string titre2 = titre + extendsion;
            PopupApi.CloseWaitForm();
            if (saveFileDialog(titre, ref titre2))
            {
                // FileInUse opens the chosen path with OpenOrCreate, so it creates an empty file
                // when none exists. File.Delete then removes it so every writer below starts from
                // no file.
                if (!FileInUse(titre2))
                {
                    PopupApi.ShowWaitForm();
                    File.Delete(titre2);
                    switch (TypesFormatList.SelectedItem)
                    {
                        case "Excel":
                            // ExportExcel is private and is likewise invoked through ReflectionAPI
                            // with the table name. It builds the whole workbook in memory, and the
                            // stream is then handed to ExcelApi.File; any failure writing the file
                            // is swallowed.
                            MemoryStream stream = (MemoryStream)ReflectionAPI.invokeMethod(this, "ExportExcel", BindingFlags.Instance | BindingFlags.NonPublic, new object[] { typeOfExport }, new object[] {data, itemCollection, titre,_Entete });
                            try
                            {
                                Utils.API.ExcelApi.File(titre2, stream);

                            }
                            catch (Exception)
                            {
                            }
                            break;
                        case "Json":
                            if (data.Count > 0)
                            {
                                // Property metadata comes from the first row's type and is reused
                                // for every row, so all rows are expected to share that type.
                                PropertyInfo[] propertyInfo = data[0].GetType().GetProperties();

                                List<Dictionary<string, object>> tempObj = new List<Dictionary<string, object>>();
                                foreach (var i in data)
                                {
                                    // One dictionary per row, keyed by the caption (UserLibelle)
                                    // of each displayed column. Null values are left out, so that
                                    // key is missing from the row's object. Captions must be
                                    // unique among displayed columns, since Dictionary.Add throws
                                    // on a repeated key.
                                    Dictionary<string, object> tabkeyvalue = new Dictionary<string, object>();
                                    if (index2 % increment == 0) PopupApi.setWaitMessage(index2.ToString() + "/" + count.ToString());
                                    index2++;
                                    index = 0;
                                    foreach (object item in itemCollection)
                                    {
                                        if ((item as ColumnSelect).isDisplayed)
                                        {
                                            var value = getColumnValue(i, propertyInfo, (item as ColumnSelect));
                                            if (value != null) tabkeyvalue.Add((item as ColumnSelect).UserLibelle, value);
                                        }
                                    }
                                    tempObj.Add(tabkeyvalue);
                                }
                                // Indented JSON; ReferenceLoopHandling.Ignore skips properties
                                // that would lead back to an object already being written.
                                string json = JsonConvert.SerializeObject(tempObj, Newtonsoft.Json.Formatting.Indented,
               new JsonSerializerSettings
               {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
               });
                                MemoryStream stream2 = new MemoryStream();
                                StreamWriter writer = new StreamWriter(stream2);
                                writer.Write(json);
                                writer.Flush();
                                // Rewound after writing so the consumer reads the JSON from its
                                // start.
                                stream2.Position = 0;
                                try
                                {
                                    Utils.API.ExcelApi.File(titre2, stream2);

                                }
                                catch (Exception)
                                {
                                }

                            }
                            break;

                        case "PDF":
                            if (data.Count > 0)
                            {
                                // Builds a runtime row type with one property per displayed
                                // column. Plain columns keep their own property. A linked column
                                // is named after its first path segment but carries the type of
                                // the final field. For example, path "Client.Nom" gives a property
                                // "Client" typed like Nom.
                                List<ColumnSelect> columnsSelect = new List<ColumnSelect>();
                                List<PropertySet> propertySets = new List<PropertySet>();
                                foreach (object item in itemCollection)
                                {
                                    if ((item as ColumnSelect).isDisplayed)
                                    {
                                        string sortMemberPath = (item as ColumnSelect).Libelle;
                                        if (!string.IsNullOrWhiteSpace((item as ColumnSelect).TableLiaison))
                                        {
                                            sortMemberPath = sortMemberPath + "." + (item as ColumnSelect).FakeLibelle;
                                        }
                                        PropertySet propertySet = new PropertySet();
                                        propertySet.SortMemberPath = sortMemberPath;
                                        if (sortMemberPath.Contains('.'))
                                        {
                                            // Navigates a fresh instance of the row type, so only
                                            // the declared types along the path matter, not any
                                            // row's values.
                                            NavigationObject navigationObject = new NavigationObject(Activator.CreateInstance(data[0].GetType()), sortMemberPath, true);
                                            navigationObject.setToLastElement();
                                            navigationObject.Previus();
                                            PropertyInfo propertyType = navigationObject.Navigation.Object.getPropertyType(sortMemberPath.Split('.').Last());
                                            propertySet.Property = propertyType;
                                            propertySet.Name = sortMemberPath.Split('.').First();
                                        }
                                        else
                                        {

                                            var propertyType = data[0].GetType().GetProperty(sortMemberPath);
                                            propertySet.Property = propertyType;
                                            propertySet.Name = propertySet.Property.Name;
                                        }
                                        propertySets.Add(propertySet);
                                        columnsSelect.Add(item as ColumnSelect);
                                    }
                                    
                                }
                                Type tt = ReflectionAPI.CreateType(data[0].GetType(), propertySets);
                                List<object> tempObj = new List<object>();
                                foreach (object item in data)
                                {
                                    // Each row is copied into a new instance of the runtime type,
                                    // reading each displayed column's value either through the
                                    // navigation path or directly by property name.
                                    ReflectedClass reflectedClass = ReflectionAPI.getReflectedObjectPOCO(Activator.CreateInstance(tt));

                                    foreach (object itemBis in itemCollection)
                                    {
                                        if ((itemBis as ColumnSelect).isDisplayed)
                                        {
                                            string libelle = (itemBis as ColumnSelect).Libelle;
                                            if (!string.IsNullOrWhiteSpace((itemBis as ColumnSelect).TableLiaison))
                                            {
                                                libelle = libelle + "." + (itemBis as ColumnSelect).FakeLibelle;
                                            }
                                            string propertyName = libelle.Contains('.') ? libelle.Split('.').First() : libelle;
                                            if (libelle.Contains('.'))
                                            {
                                                NavigationObject navigationObject = new NavigationObject(item, libelle, false);
                                                navigationObject.setToLastElement();
                                                navigationObject.Previus();
                                                reflectedClass.setPropertyValue(propertyName, navigationObject.Navigation.Object.getPropertyValue(libelle.Split('.').Last()));
                                            }
                                            else
                                            {
                                                ReflectedClass reflectedClass2 = ReflectionAPI.getReflectedObjectPOCO(item);
                                                reflectedClass.setPropertyValue(propertyName, reflectedClass2.getPropertyValue(libelle));
                                            }
                                        }
                                    }
                                    tempObj.Add(reflectedClass.getObject());
                                }

                                // SimpleReporter builds the report definition from the displayed
                                // columns. The data source is registered under tt.Name, the same
                                // name given to the reporter, so the report finds its dataset.
                                DLL_RDLCGenerateur.SimpleReporter reporter = new DLL_RDLCGenerateur.SimpleReporter(columnsSelect, tt.Name, titre, titre, true, null,true);
                                reporter.setNbLignesText("Nombre lignes : ");
                                reporter.launch();

                                ReportViewer rv = new ReportViewer();
                                rv.LocalReport.LoadReportDefinition(reporter.Stream);

                                var rds = new ReportDataSource(tt.Name, tempObj);
                                rv.LocalReport.DataSources.Add(rds);
                                rv.RefreshReport();

                                string mimeType;
                                string encoding;
                                string fileNameExtension;

                                string[] streams;
                                Warning[] warnings;
                                // Landscape page of 11 by 8.5 inches with quarter-inch margins and
                                // no embedded fonts.
                                string deviceInfo = "<DeviceInfo>" +
                      "  <OutputFormat>EMF</OutputFormat>" +
                      "  <PageWidth>11in</PageWidth>" +
                      "  <PageHeight>8.5in</PageHeight>" +
                      "  <MarginTop>0.25in</MarginTop>" +
                      "  <MarginLeft>0.25in</MarginLeft>" +
                      "  <MarginRight>0.25in</MarginRight>" +
                      "  <MarginBottom>0.25in</MarginBottom>" +
                      "  <EmbedFonts>None</EmbedFonts>" +
                      "</DeviceInfo>";
                                byte[] bytes = rv.LocalReport.Render("PDF", deviceInfo, out mimeType, out encoding, out fileNameExtension, out streams, out warnings);

                                MemoryStream stream3 = new MemoryStream(bytes);
                                try
                                {
                                    Utils.API.ExcelApi.File(titre2, stream3);

                                }
                                catch (Exception)
                                {
                                }
                            }
                            break;
                        case "CSV":
                        default:
                            
                            // Each line puts every displayed value in double quotes followed by
                            // ';', including the last. For example, Nom "ABC" and an empty Poids
                            // give "ABC";"";. The header row is written only when _Entete is set.
                            List<string> data2 = new List<string>();
                            string line2 = "";
                            bool titleDisplayed = false;
                            if(_Entete)
                            {
                                foreach (object item in itemCollection)
                                {
                                    if ((item as ColumnSelect).isDisplayed)
                                    {
                                        line2 = line2 + "\"" + (item as ColumnSelect).UserLibelle + "\";";
                                    }
                                }
                                data2.Add(line2);
                            }
                            
                            PropertyInfo[] propertyInfo2 = null;
                            if (data.Count > 0) propertyInfo2 = data[0].GetType().GetProperties();
                            foreach (var i in data)
                            {
                                line2 = "";
                                if (index2 % increment == 0) PopupApi.setWaitMessage(index2.ToString() + "/" + count.ToString());
                                index2++;
                                index = 0;
                                foreach (object item in itemCollection)
                                {
                                    if ((item as ColumnSelect).isDisplayed)
                                    {
                                        var value = getColumnValue(i, propertyInfo2, (item as ColumnSelect));
                                        if (value != null) line2 = line2 + "\"" + value + "\";";
                                        else line2 += "\"\";";
                                    }
                                }
                                data2.Add(line2);
                            }

                            // File.WriteAllLines with Encoding.UTF8 writes a byte-order mark
                            // before the first line.
                            File.WriteAllLines(titre2, data2, System.Text.Encoding.UTF8);
                            break;
                    }

                    PopupApi.CloseWaitForm();
                }
            }
        }

        /// <summary>
        /// Returns the cell value of one column for one row, or null when the column or row is
        /// null. A linked column first reads the navigation property named Libelle, then the field
        /// FakeLibelle on it (or Libelle again when FakeLibelle is null); a null navigation gives
        /// null. A plain column reads its property directly.
        /// </summary>
        private object getColumnValue(object item, PropertyInfo[] propertyInfo, ColumnSelect col)
        {
            object value = null;
            if (col != null)
            {
                if (item != null)
                {
                    if (!string.IsNullOrWhiteSpace(col.TableLiaison))
                    {
                        var valuePath = propertyInfo.FirstOrDefault(w => w.Name == col.Libelle).GetValue(item);

                        if (valuePath != null)
                        {
                            PropertyInfo propertyInfo2 = null;
                            if (col.FakeLibelle != null)
                            {
                                propertyInfo2 = valuePath.GetType().GetProperty(col.FakeLibelle);
                            }
                            else
                                if (col.Libelle != null)
                            {
                                propertyInfo2 = valuePath.GetType().GetProperty(col.Libelle);
                            }
                            if (propertyInfo2 != null)
                            {
                                value = propertyInfo2.GetValue(valuePath);

                            }
                        }
                    }
                    else
                    {
                        value = propertyInfo.FirstOrDefault(w => w.Name == col.Libelle).GetValue(item);
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Builds a one-sheet workbook in memory. Each displayed column is 10 wide. Cells are typed
        /// through ExcelApi.switchType from the column's TypeOfColumn, and the stylesheet comes
        /// from ExcelApi.
        /// </summary>
        private System.IO.MemoryStream ExportExcel<T>(IEnumerable<T> data, ItemCollection itemCollection, string name, bool head = true) where T : class
        {
            System.IO.MemoryStream stream2 = new System.IO.MemoryStream();
            DocumentFormat.OpenXml.Packaging.SpreadsheetDocument spreadsheetDocument = null;
            {
                // Add a WorkbookPart to the document.
                
                spreadsheetDocument = SpreadsheetDocument.Create(stream2, SpreadsheetDocumentType.Workbook);
                DocumentFormat.OpenXml.Packaging.WorkbookPart workbookpart = spreadsheetDocument.AddWorkbookPart();
                workbookpart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();

                // Add a WorksheetPart to the WorkbookPart.
                DocumentFormat.OpenXml.Packaging.WorksheetPart worksheetPart = workbookpart.AddNewPart<WorksheetPart>();
                worksheetPart.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet();

                DocumentFormat.OpenXml.Packaging.WorkbookStylesPart stylesPart = workbookpart.AddNewPart<WorkbookStylesPart>();
                stylesPart.Stylesheet = Utils.API.ExcelApi.GenerateStylesheet();
                stylesPart.Stylesheet.Save();
                // Create column with width set
                DocumentFormat.OpenXml.Spreadsheet.Columns columns = new DocumentFormat.OpenXml.Spreadsheet.Columns();
                // 1-based column counter, advanced only for displayed columns, so Min and Max
                // number the output columns 1..n without gaps.
                DocumentFormat.OpenXml.UInt32Value i = 0;
                foreach (object item in itemCollection)
                {
                    if ((item as ColumnSelect).isDisplayed)
                    {
                        i += 1;
                        columns.Append(new DocumentFormat.OpenXml.Spreadsheet.Column() { Min = i, Max = i, Width = 10, CustomWidth = true });
                    }
                }
                worksheetPart.Worksheet.AppendChild(columns);
                DocumentFormat.OpenXml.Spreadsheet.Sheets sheets = workbookpart.Workbook.AppendChild<DocumentFormat.OpenXml.Spreadsheet.Sheets>(new DocumentFormat.OpenXml.Spreadsheet.Sheets());

                // The sheet takes the export name, or the first 10 characters of the row type name
                // when the name is blank.
                DocumentFormat.OpenXml.Spreadsheet.Sheet sheet = new DocumentFormat.OpenXml.Spreadsheet.Sheet()
                {
                    Id = spreadsheetDocument.WorkbookPart.GetIdOfPart(worksheetPart),
                    SheetId = 1,
                    Name = String.IsNullOrWhiteSpace(name) ? new string(typeof(T).Name.Take(10).ToArray()) : name

                };
                sheets.Append(sheet);

                workbookpart.Workbook.Save();

                DocumentFormat.OpenXml.Spreadsheet.SheetData sheetData = worksheetPart.Worksheet.AppendChild<DocumentFormat.OpenXml.Spreadsheet.SheetData>(new DocumentFormat.OpenXml.Spreadsheet.SheetData());
                // Constructing header
                DocumentFormat.OpenXml.Spreadsheet.Row row = new DocumentFormat.OpenXml.Spreadsheet.Row();

                foreach (object item in itemCollection)
                {
                    if ((item as ColumnSelect).isDisplayed)
                        row.Append(Utils.API.ExcelApi.ConstructCell((item as ColumnSelect).UserLibelle, DocumentFormat.OpenXml.Spreadsheet.CellValues.String));
                }
                // Insert the header row to the Sheet Data
                if (_Entete)
                    sheetData.AppendChild(row);

                data.ToList().ForEach(w =>
                {
                    row = new DocumentFormat.OpenXml.Spreadsheet.Row();

                    // Property metadata is read from each row's own runtime type here, unlike the
                    // JSON and CSV writers, which reuse the first row's.
                    PropertyInfo[] propertyInfo = w.GetType().GetProperties();
                    foreach (object item in itemCollection)
                    {
                        if ((item as ColumnSelect).isDisplayed)
                        {
                            DocumentFormat.OpenXml.Spreadsheet.CellValues cellValue = DocumentFormat.OpenXml.Spreadsheet.CellValues.String;
                            string cellText = null;
                            var value = getColumnValue(w, propertyInfo, (item as ColumnSelect));
                            Utils.API.ExcelApi.switchType((item as ColumnSelect).TypeOfColumn, value, ref cellValue, ref cellText);

                            row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(cellText), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(cellValue), StyleIndex = 0 });
                        }
                    }

                    sheetData.AppendChild(row);
                });
                worksheetPart.Worksheet.Save();
                workbookpart.Workbook.Save();
                // The document must be closed before the bytes are copied, so the package content
                // is flushed into stream2. The returned stream wraps a copy of those bytes and is
                // not writable.
                spreadsheetDocument.Close();
            }
            System.IO.MemoryStream stream = new System.IO.MemoryStream(stream2.ToArray(), false);
            return stream;
        }

        /// <summary>
        /// Conversion objet en Variable sérialisé
        /// </summary>
        /// <param name="objet"></param>
        /// <returns></returns>
        public static object getValue<T>(T objet, string path)
        {
            // Splits the path on '.'. The first segment is read from T's declared properties, then
            // the call recurses on the rest with that property's value. The last segment is read
            // from the object's runtime type. For "Client.Nom", Client is read from T, then Nom
            // from the client object. A missing property gives null.
            if (objet != null || string.IsNullOrWhiteSpace(path))
            {
                if (path.Contains('.'))
                {
                    string[] tabPath = path.Split('.');
                    PropertyInfo property = typeof(T).GetProperty(tabPath.FirstOrDefault());
                    if (property != null)
                        return getValue(property.GetValue(objet), string.Join(".", tabPath.Skip(1).ToArray()));
                    else return null;
                }
                else
                {
                    PropertyInfo property = objet != null ? objet.GetType().GetProperty(path) : null;
                    if (property != null)
                        return property.GetValue(objet);
                    else return null;
                }
            }
            else return null;
        }

        /// <summary>
        /// Joins the CalcReference of every item with ", " when the first item's type has that
        /// property, e.g. three items give "R1, R2, R3". It returns an empty string for null,
        /// empty, or collections without CalcReference. dynamic is used because the item type is
        /// only known at run time.
        /// </summary>
        public static string getConcatCollection(System.Collections.IEnumerable objects)
        {
            string value = "";
            if (objects != null)
            {
                if (objects.OfType<object>().Count() > 0)
                {
                    if(objects.OfType<object>().FirstOrDefault().GetType().GetProperty("CalcReference")!=null)
                        value = String.Join(", ", objects.OfType<object>().Select<object, object>(w => ((dynamic)w).CalcReference));
                }
            }
            return value;
        }

        /// <summary>
        /// Builds the row predicate: DateHeure &gt;= dateMin and DateHeure &lt;= dateMax when both
        /// bounds are given and T has DateHeure, then the free filters. An exception while building
        /// leaves selectorObject null before fillList is called.
        /// </summary>
        private List<T> getData<T>(DateTime? dateMin, DateTime? dateMax) where T : class
        {
            List<T> datablinking = null;

            Expression<Func<T, bool>> selectorObject = null;
            List<ReflectionSelector> selectors = new List<ReflectionSelector>();
            try
            {
                if (dateMin != null && dateMax != null)
                {
                    if (typeof(T).GetProperty("DateHeure") != null)
                    {
                        selectors.AddRange(new List<ReflectionSelector> {
               new ReflectionSelector() { Key = "DateHeure", TypeOfExpression = "GreaterThanOrEqual", Value = dateMin.Value },
               new ReflectionSelector() { Key = "DateHeure", TypeOfExpression = "LessThanOrEqual", Value = dateMax.Value }
           });
                    }
                }
            }
            catch (Exception)
            {

            }
            try
            {
                selectors.AddRange(_ReflectionSelectors);
                selectorObject = ReflectionAPI.selectorObjectByT<T>(selectors);
            }
            catch (Exception)
            {
            }

            List<ReflectionSelector> selectors2 = new List<ReflectionSelector>();
            Expression<Func<T, bool>> sortObject = ReflectionAPI.selectorObjectByT<T>(selectors2);
            datablinking = Repo<workEntities, T>.fillList(sortObject, selectorObject, null);
            return datablinking;
        }

        /// <summary>
        /// Fetches a single entity whose keyName property equals value, using the same selector
        /// mechanism as getData.
        /// </summary>
        private T getOneData<T>(string keyName, object value) where T : class
        {
            T element = null;
            Expression<Func<T, bool>> selectorObject = ReflectionAPI.selectorObjectByT<T>(new List<ReflectionSelector> {
               new ReflectionSelector() { Key = keyName, TypeOfExpression = "Equal", Value = value }
           });
            element = Repo<workEntities, T>.findElement(selectorObject);
            return element;
        }

        /// <summary>
        /// Boite de dialigue Sauvegarde Fichier : Renvoi le chemin complet dans le paramètre
        /// </summary>
        /// <param name="nomFichier">Nom de Fichier + Extension</param>
        /// <returns></returns>
        protected bool saveFileDialog(string nomExport, ref string nomFichier)
        {
            bool resultat = false;

            System.IO.FileInfo fi = new System.IO.FileInfo(nomFichier);
            System.Windows.Forms.SaveFileDialog SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            SaveFileDialog.FileName = fi.Name;
            SaveFileDialog.DefaultExt = fi.Extension;
            SaveFileDialog.Filter = string.Format("{0} ({1})|*{1}", nomExport, fi.Extension);
            System.Windows.Forms.DialogResult result = SaveFileDialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                nomFichier = SaveFileDialog.FileName;
                resultat = true;
            }

            return resultat;
        }

        /// <summary>
        /// Reports a file as in use when opening it throws an IOException. The OpenOrCreate mode
        /// creates the file when it does not exist, and other exception types such as access denial
        /// are not caught here.
        /// </summary>
        public static bool FileInUse(string path)
        {
            try
            {
                using (System.IO.FileStream fs = new System.IO.FileStream(path,
                                       System.IO.FileMode.OpenOrCreate))
                {
                }

                return false;
            }
            catch (System.IO.IOException)
            {
                return true;
            }
        }

        private void ToutesLesColonnes_Click(object sender, RoutedEventArgs e)
        {
            if (ColumnsNameList.Items != null)
            {
                foreach (object column in ColumnsNameList.Items)
                {
                    // Applies the "all columns" checkbox only to the columns currently in Items,
                    // i.e. those that pass the label search.
                    if (ToutesLesColonnes.IsChecked != null) (column as ColumnSelect).isDisplayed = (bool)ToutesLesColonnes.IsChecked;
                }
                ColumnsNameList.Items.Refresh();
            }
        }

        private void FiltreLibelle_TextChanged(object sender, TextChangedEventArgs e)
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(ColumnsNameList.ItemsSource);
            if (view != null) view.Refresh();
        }

        /// <summary>
        /// Keeps columns whose caption contains the search text, ignoring case. An empty search
        /// keeps every column. A failure such as a null caption also keeps the column, because
        /// result starts as true.
        /// </summary>
        private bool CustomFilter(object obj)
        {
            if (string.IsNullOrEmpty(FiltreLibelle.Text))
            {
                return true;
            }
            else
            {
                Boolean result = true;
                try
                {
                    ColumnSelect col = obj as ColumnSelect;
                    result = col.UserLibelle.IndexOf(FiltreLibelle.Text, StringComparison.OrdinalIgnoreCase) >= 0;
                }
                catch (Exception)
                {

                }
                return result;
            }
        }

        /// <summary>
        /// Saves the current settings under the name typed in ExportsList. Any export with that Id
        /// is deleted first, so saving under an existing name replaces it. Only columns present in
        /// Items are stored, so a label search in effect limits the saved lines. Their NoLigne
        /// values are numbered 0..n-1 in display order.
        /// </summary>
        private void BPEnregistrer_Click(object sender, RoutedEventArgs e)
        { 
            // Leaves the new-name entry mode that BPPlus_Click turns on.
            ExportsList.IsReadOnly = true;
            ExportsList.IsTextSearchEnabled = true;
            string nomFichier;
            if (string.IsNullOrWhiteSpace(ExportsList.Text)) return;
            if (_Z_PersoTable == null) return;
            if (TypesFormatList.SelectedItem == null) return;
            nomFichier = ExportsList.Text;
            bool alreadyExist = false;
            Z_Export z_Export = Repo<workHeavyEntities, Z_Export>.findElement(w => w.Id == nomFichier);
            if(z_Export!=null)
                Repo<workHeavyEntities, Z_Export>.removeElement(z_Export);
            z_Export = new Z_Export();
            z_Export.Z_LigneExport = new List<Z_LigneExport>();
            z_Export.Id = nomFichier;
            z_Export.Table = _Z_PersoTable.Table;
            // The format is stored as the index into FilesType, which is why that list's order
            // must not change.
            z_Export.Format = TypesFormatList.SelectedIndex;
            z_Export.Entete = _Entete;
            try
            {
                if(_ReflectionSelectors==null || _ReflectionSelectors.Count==0)
                {
                    z_Export.Filtres = null;
                }
                else
                {
                    // Encodes each filter as Key|Operation|Value|Label, joined by '&'. Value and
                    // label are URI-escaped so '|' and '&' inside them survive, matching the
                    // parser in TablesList_SelectionChanged.
                    string filtres = String.Join("&", _ReflectionSelectors.Select(w => String.Format("{0}|{1}|{2}|{3}", w.Key, w.TypeOfExpression, Uri.EscapeDataString($"{w.Value}"), Uri.EscapeDataString($"{w.Libelle}"))));
                    z_Export.Filtres = filtres;
                }
            }
            catch(Exception)
            {
            }
            z_Export.Z_LigneExport = new List<Z_LigneExport>();
            ColumnsNameList.Items.Refresh();
            List<ColumnSelect> tab = ColumnsNameList.Items.OfType<ColumnSelect>().ToList();
            int i = 0;
            foreach (ColumnSelect item in tab)
            {
                z_Export.Z_LigneExport.Add(new Z_LigneExport() { Libelle = item.Libelle, EstAffiche = item.isDisplayed, LibelleUtilisateur = item.UserLibelle, NoLigne = i++, Z_Export = z_Export, Z_Export_Id = nomFichier, Z_Export_Id1 = nomFichier });
            }
            try
            {
                // The confirmation popup is shown only when the insert reports success; exceptions
                // are swallowed, and the list is refreshed either way with the new export
                // selected.
                bool result = Repo<workHeavyEntities, Z_Export>.addElement(z_Export);
                if (result)
                {
                    GenericPopup g = new GenericPopup(PopupType.Information, false, PRessourceAPI.getMessage("BPEnregistrer", TypeRessource.PRessource), Messages.getMessage(20014), PopupSize.Little);
                    g.Owner = MainWindowAPI.getWindow() as Window;
                    g.ShowDialog();
                }
            }
            catch (Exception)
            {
            }

            RafraichirExportsList(z_Export);
        }

        /// <summary>
        /// Deletes the selected export, then clears the list selection and the whole form through
        /// init.
        /// </summary>
        private void BPSupprimer_Click(object sender, RoutedEventArgs e)
        {

            ExportsList.IsReadOnly = true;
            ExportsList.IsTextSearchEnabled = true;
            if (ExportsList.SelectedItem != null)
            {
                Repo<workHeavyEntities, Z_Export>.removeElement((ExportsList.SelectedItem as Z_Export));
                RafraichirExportsList(null);
                init();
            }
        }

        /// <summary>
        /// Restores a saved export: format by index, table name mapped to its view, table, header
        /// flag, and then the columns with their saved order and captions. ExportsList.SelectedItem
        /// is already set when TablesList changes, so TablesList_SelectionChanged loads the
        /// export's stored filters. A table that is no longer active is not found, and the table
        /// selection becomes null.
        /// </summary>
        private void ExportsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ExportsList.SelectedItem != null)
            {
                // Setting the format first raises TypesFormatList_SelectionChanged, which may
                // clear and disable the header box. The saved header value is applied after it.
                TypesFormatList.SelectedIndex = (ExportsList.SelectedItem as Z_Export).Format;
                if ((ExportsList.SelectedItem as Z_Export).Table == "FHApport")
                    (ExportsList.SelectedItem as Z_Export).Table = "V_Apport";
                if ((ExportsList.SelectedItem as Z_Export).Table == "FHLotPeseesBenne")
                    (ExportsList.SelectedItem as Z_Export).Table = "V_LotPeseesBenne";
                if ((ExportsList.SelectedItem as Z_Export).Table == "FHPesees")
                    (ExportsList.SelectedItem as Z_Export).Table = "V_PeseeComplete";
                _Z_PersoTable = (TablesList.ItemsSource as List<Z_PersoTable>).FirstOrDefault(w => w.Table == (ExportsList.SelectedItem as Z_Export).Table);
                TablesList.SelectedItem = _Z_PersoTable;
                EnteteActif.IsChecked = (ExportsList.SelectedItem as Z_Export).Entete;
                _Entete = EnteteActif.IsChecked.GetValueOrDefault();
                AffichageColonnes();
            }
        }



        /// <summary>
        /// Sets up the free-filter editor for the chosen column. Operator and value stay disabled
        /// until a column, then an operator, is chosen. A linked column takes its type from the
        /// target field, found by navigating Libelle.FakeLibelle on a new instance of the table
        /// type. Each type gets its own operator set and value control; other types leave both
        /// unchanged.
        /// </summary>
        private void ColumnsNameFiltreLibre_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ColumnsOperationFiltreLibre.IsEnabled = false;
            ColumnsValue.IsEnabled = false;
            ValiderFiltreLibre.IsEnabled = false;
            if (ColumnsNameFiltreLibre.SelectedItem != null)
            {
                ColumnsOperationFiltreLibre.IsEnabled = true;
                ColumnSelect columnSelect = ColumnsNameFiltreLibre.SelectedItem as ColumnSelect;

                string typeOfColumn = columnSelect.TypeOfColumn;
                if (!string.IsNullOrWhiteSpace(columnSelect.TableLiaison))
                {
                    string sortMemberPath = columnSelect.Libelle;
                    sortMemberPath = sortMemberPath + "." + columnSelect.FakeLibelle;
                    if (_Z_PersoTable != null)
                    {
                        Type type = ReflectionAPI.getTypeFromAssembly(_Z_PersoTable.Table, true);
                        if (type != null)
                        {
                            NavigationObject navigationObject = new NavigationObject(Activator.CreateInstance(type), sortMemberPath, true);
                            navigationObject.setToLastElement();
                            navigationObject.Previus();
                            PropertyInfo propertyType = navigationObject.Navigation.Object.getPropertyType(sortMemberPath.Split('.').Last());
                            typeOfColumn = propertyType.PropertyType.Name;
                        }
                    }
                }
                if (typeOfColumn == "Int" || typeOfColumn == "Decimal" || typeOfColumn == "float" || typeOfColumn == "DateTime")
                {
                    ColumnsOperationFiltreLibre.ItemsSource = OperationsApi.NumericDatetimeOperations;
                    if (typeOfColumn == "Int") ColumnsValue.Content = new IntegerUpDown();
                    else if (typeOfColumn == "Decimal") ColumnsValue.Content = new DecimalUpDown();
                    else if (typeOfColumn == "float") ColumnsValue.Content = new DecimalUpDown();
                    else if (typeOfColumn == "DateTime") ColumnsValue.Content = new DateTimePicker();
                    ((Control)ColumnsValue.Content).MaxWidth = 100;
                    ((Control)ColumnsValue.Content).MaxHeight = 30;
                    ((Control)ColumnsValue.Content).Height = 30;
                }
                else if (typeOfColumn == "Boolean")
                {
                    ColumnsOperationFiltreLibre.ItemsSource = OperationsApi.BoolOperations;
                    var tt = FindResource("AnimatedSwitch") as Style;
                    ColumnsValue.Content = new ToggleButton() { Style = FindResource("AnimatedSwitch") as Style, MaxHeight = 20 };
                }
                else if (typeOfColumn == "String")
                {
                    ColumnsOperationFiltreLibre.ItemsSource = OperationsApi.StringOperations;
                    ColumnsValue.Content = new TextBox() { Style = FindResource("SimpleTextBox") as Style, HorizontalContentAlignment = HorizontalAlignment.Center, Height = 30 };
                }
            }
        }

        /// <summary>
        /// The value editor and the validate button are enabled only once an operator is selected.
        /// </summary>
        private void ColumnsOperationFiltreLibre_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ColumnsValue.IsEnabled = false;
            ValiderFiltreLibre.IsEnabled = false;
            if (ColumnsOperationFiltreLibre.SelectedItem != null)
            {
                ColumnsValue.IsEnabled = true;
                ValiderFiltreLibre.IsEnabled = true;
            }
        }

        /// <summary>
        /// The delete button's DataContext is the filter row it belongs to; the list is re-bound
        /// and refreshed so the removal shows.
        /// </summary>
        private void SupprimerFiltreLibre_Click(object sender, RoutedEventArgs e)
        {
            ReflectionSelector reflectionSelector = (sender as Button).DataContext as ReflectionSelector;
            if (reflectionSelector != null)
            {
                _ReflectionSelectors.Remove(reflectionSelector);
                OperationsListFiltreLibre.ItemsSource = _ReflectionSelectors;
                OperationsListFiltreLibre.Items.Refresh();
            }
        }

        /// <summary>
        /// Adds a filter from the editor. Key is the property path: Libelle, or Libelle.FakeLibelle
        /// for a linked column. The value is read from the control matching the resolved type. The
        /// label combines path, operation name and value; for example, path Poids, an operation
        /// named "&gt;" and 100 give "Poids &gt; 100". An empty editor value adds nothing, and a
        /// successful add resets the editor.
        /// </summary>
        private void ValiderFiltreLibre_Click(object sender, RoutedEventArgs e)
        {
            ColumnSelect columnSelect = ColumnsNameFiltreLibre.SelectedItem as ColumnSelect;
            object value = new object();
            object columsValue = ColumnsValue.Content;
            string typeOfColumn = columnSelect.TypeOfColumn;
            string sortMemberPath = columnSelect.Libelle;
            if (!string.IsNullOrWhiteSpace(columnSelect.TableLiaison))
            {
                sortMemberPath = sortMemberPath + "." + columnSelect.FakeLibelle;
                if (_Z_PersoTable != null)
                {
                    Type type = ReflectionAPI.getTypeFromAssembly(_Z_PersoTable.Table, true);
                    if (type != null)
                    {
                        NavigationObject navigationObject = new NavigationObject(Activator.CreateInstance(type), sortMemberPath, true);
                        navigationObject.setToLastElement();
                        navigationObject.Previus();
                        PropertyInfo propertyType = navigationObject.Navigation.Object.getPropertyType(sortMemberPath.Split('.').Last());
                        typeOfColumn = propertyType.PropertyType.Name;
                    }
                }
            }
            if (typeOfColumn == "Int") { value = ((columsValue as IntegerUpDown).Value); }
            else if (typeOfColumn == "Decimal") { value = ((columsValue as DecimalUpDown).Value); }
            else if (typeOfColumn == "float") { value = ((columsValue as DecimalUpDown).Value); }
            else if (typeOfColumn == "DateTime") { value = ((columsValue as DateTimePicker).Value); }
            else if (typeOfColumn == "Boolean") { value = ((columsValue as ToggleButton).IsChecked); }
            else if (typeOfColumn == "String") { value = ((columsValue as TextBox).Text); }
            if (value != null)
            {
                _ReflectionSelectors.Add(new ReflectionSelector() { Key = sortMemberPath, TypeOfExpression = (ColumnsOperationFiltreLibre.SelectedItem as OperationsSelector).LogicalOperationName, Value = value, Libelle = String.Format("{0} {1} {2}", sortMemberPath, (ColumnsOperationFiltreLibre.SelectedItem as OperationsSelector).OperationName, value) });
                OperationsListFiltreLibre.ItemsSource = _ReflectionSelectors;
                OperationsListFiltreLibre.Items.Refresh();
                ColumnsNameFiltreLibre.SelectedItem = null;
                ColumnsOperationFiltreLibre.SelectedItem = null;
                ColumnsValue.Content = new Control();
                Console.WriteLine(_ReflectionSelectors.Count);
            }
        }

        /// <summary>
        /// Gives each delete-filter button a fixed width of 39 and the icon loaded in the
        /// constructor, when that resource was found.
        /// </summary>
        private void SupprimerFiltreLibre_Loaded(object sender, RoutedEventArgs e)
        {
            Image img = (sender as Button).Content as Image;
            (sender as Button).MinWidth = 39;
            (sender as Button).Width = 39;
            if (PRessourceViewModelPurge != null) img.Source = PRessourceViewModelPurge.Icone;
        }
    
        /// <summary>
        /// Switches ExportsList to free text entry so a new export name can be typed, after
        /// clearing the form.
        /// </summary>
        private void BPPlus_Click(object sender, RoutedEventArgs e)
        {
            ExportsList.IsReadOnly = false;
            ExportsList.IsTextSearchEnabled = false;
            init();
            ExportsList.Focus();
        }

        /// <summary>
        /// On each load the export name is cleared and the form reset, with ExportsList back to
        /// selection-only mode.
        /// </summary>
        private void LorriraFrame_Loaded(object sender, RoutedEventArgs e)
        {
            ExportsList.IsReadOnly = true;
            ExportsList.IsTextSearchEnabled = true;
            ExportsList.Text = "";
            init();
        }

        /// <summary>
        /// Clears the export, table and format selections. Setting _Z_PersoTable to null hides the
        /// period grid and empties the column lists. _ReflectionSelectors itself is reset by
        /// TablesList_SelectionChanged when the table selection actually changes.
        /// </summary>
        private void init()
        {
            ExportsList.SelectedItem = null;
            TablesList.SelectedItem = null;
            _Z_PersoTable = null;
            TypesFormatList.SelectedItem = null;
            AffichageColonnes();
            AffichagePeriode();
            OperationsListFiltreLibre.ItemsSource = null;
        }

        /// <summary>
        /// Selects the column whose visibility toggle was clicked and refreshes the view. This
        /// re-enumerates the sorted source, so the column moves into the displayed or hidden group.
        /// </summary>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;
            ColumnSelect columnSelect = toggleButton.DataContext as ColumnSelect;
            ColumnsNameList.SelectedItem = columnSelect;
            CollectionView view = CollectionViewSource.GetDefaultView(ColumnsNameList.ItemsSource) as CollectionView;
            view.MoveCurrentTo(columnSelect);
            view.Refresh();
        }

        private void EnteteActif_Click(object sender, RoutedEventArgs e)
        {
            _Entete = (sender as ToggleButton).IsChecked.GetValueOrDefault();
        }

        private void TypesFormatList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // JSON and PDF have no header option, so the box is cleared and disabled. Setting
            // IsChecked from code raises no Click, so _Entete keeps its value; the JSON and PDF
            // writers do not read it.
            switch (TypesFormatList.SelectedItem)
            {
                case "Json":
                case "PDF":
                    EnteteActif.IsChecked = false;
                    EnteteActif.IsEnabled = false;
                    break;
                default:
                    EnteteActif.IsEnabled = true;
                    break;
            }
        }
    }
}

/*
 * Lets the user pick a saved totalisation report, choose a period, narrow the rows, and open the
 * generated RDLC report in a viewer window. FenetreUnique_Loaded loads the report list and the
 * single PTotalisation parameter row, then builds the column list. It takes the columns from the
 * report's saved lines through reloadData, or builds defaults from the field dictionary and saves
 * them. Filtering has two layers: free filters kept in _ReflectionSelectors, and per-column value
 * picks stored in each ColumnSelect's SelectValues. BPValider_Click configures a Reporter, loads
 * the definition it produces, and fetches rows by calling getData with the entity type known only
 * by name. The period radio buttons and switchValue keep the start, end, year and month controls
 * consistent, detaching their own change handlers while they write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using EvbeRel.Param;
using DLL_RDLCGenerateur;
using EvbeRel.Work;
using EvbeRel.API;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;
using EvbeRel.FramesWindow;
using Microsoft.Reporting.WinForms;
using WTK.Wpf.Toolkit;
using EvbeRel.ReflectionApi;
using EvbeRel.ENUMS;
using Z_Totalisation = EvbeRel.Work.Z_Totalisation;

namespace EvbeRel.Frames.LorriraFrames
{
    public partial class FUniTotalisation : LorriraFrame
    {
        private Point startPoint { get; set; }

        /// <summary>
        /// Period radio button checked last. switchValue switches on its Name, so
        /// RadioButton_Checked stores it before any recompute.
        /// </summary>
        private RadioButton CurrentChecked { get; set; }

        /// <summary>
        /// Parameter row loaded in FenetreUnique_Loaded. It gives the entity type name, the
        /// reference column, the date column, the RDLC file name and the data set name. reloadData,
        /// getData and BPValider_Click dereference it, so it must be loaded before any of them
        /// runs.
        /// </summary>
        private EvbeRel.Param.PTotalisation _PTotalisation { get; set; }

        /// <summary>
        /// Report definition currently selected. It is null after a delete, and
        /// FenetreUnique_Loaded then falls back to the first report in the list.
        /// </summary>
        private Z_Totalisation _Z_Totalisation { get; set; }

        /// <summary>
        /// Free filters, each a Key, an operation name, a Value and a display Libelle. The list is
        /// bound to OperationsList, appended to the date selectors in getData, and serialized by
        /// EnregistrerFiltre_Click.
        /// </summary>
        private List<ReflectionSelector> _ReflectionSelectors { get; set; }

        /// <summary>
        /// Icon resource kept for Button_Loaded, which applies it to each templated clear button as
        /// that button loads after construction.
        /// </summary>
        private EvbeRel.ViewModels.PRessourceViewModel PRessourceViewModelPurge { get; set; }

        /// <summary>
        /// Dictionary row for the totalisation table, looked up in FenetreUnique_Loaded with the
        /// same RefTable key used for the field entries.
        /// </summary>
        private PDicoTable PDicoTable { get; set; }
        
        /// <summary>
        /// Fills each button's icon and caption from a resource key and each label from a message
        /// id. The Valider resource serves both the report button and the filter button. The purge
        /// resource is only stored here because its buttons do not exist yet.
        /// </summary>
        public FUniTotalisation()
        {
            InitializeComponent();
            var PRessourceViewModel = PRessourceAPI.getRessource("BPAjouter", TypeRessource.PRessource);
            ImageBPA.Source = PRessourceViewModel.Icone;
            LibelleBPA.Text = PRessourceViewModel.Message;

            var PRessourceViewModel2 = PRessourceAPI.getRessource("BPModifier", TypeRessource.PRessource);
            ImageBPM.Source = PRessourceViewModel2.Icone;
            LibelleBPM.Text = PRessourceViewModel2.Message;

            var PRessourceViewModel3 = PRessourceAPI.getRessource("BPSupprimer", TypeRessource.PRessource);
            ImageBPS.Source = PRessourceViewModel3.Icone;
            LibelleBPS.Text = PRessourceViewModel3.Message;

            var PRessourceViewModel6 = PRessourceAPI.getRessource("BPValider", TypeRessource.PRessource);
            ImageBPValider.Source = PRessourceViewModel6.Icone;
            LibelleBPValider.Text = PRessourceViewModel6.Message;
            ImageBPValiderFiltre.Source = PRessourceViewModel6.Icone;
            LibelleBPValiderFiltre.Text = PRessourceViewModel6.Message;

            PRessourceViewModelPurge = PRessourceAPI.getRessource("BPRemoveAllFilters", TypeRessource.PRessource);
            var PRessourceViewModel7 = PRessourceAPI.getRessource("BPEnregistrer", TypeRessource.PRessource);
            ImageBPEnregistrerFiltre.Source = PRessourceViewModel7.Icone;
            LibelleBPEnregistrerFiltre.Text = PRessourceViewModel7.Message;

            ChoixRapport.Content = Messages.getMessage(24008);
            TitrePeriode.Content = Messages.getMessage(24009);
            CriteresDeTotalisation.Content = Messages.getMessage(24010);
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

            // The default period is today: start at 00:00:00.000 and end at 23:59:59.999 of the
            // current day. Annee and Mois take the same day, so all four values switchValue needs
            // are present from the start.
            DateTime today = DateTime.Now;
            DateHeureDebut.Value = new DateTime(today.Year, today.Month, today.Day);
            DateTime endDay = new DateTime(today.Year, today.Month, today.Day, 23, 59, 59, 999);
            DateHeureFin.Value = endDay;
            Annee.Value = today.Year;
            Mois.Value = today;
        }

        /// <summary>
        /// Selecting another report rebuilds the columns through reloadData and then clears the
        /// per-column value picks, which belonged to the previous report.
        /// </summary>
        private void RapportsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _Z_Totalisation = RapportsList.SelectedItem as Z_Totalisation;
            reloadData();
            RazFiltres();
            if (_Z_Totalisation != null)
            {
                var filtre = _Z_Totalisation.Filtres;
                if (filtre != null)
                {
                    // Filters are separated by '&' and fields by '|', in the order Key, operation,
                    // escaped Value, escaped Libelle. For example "A|Equal|x%20y|lib" gives Key
                    // "A", TypeOfExpression "Equal", Value "x y", Libelle "lib". Value always
                    // comes back as a string, whatever its type was when saved. Each segment needs
                    // four fields, or the indexing throws.
                    _ReflectionSelectors = filtre.Split('&').Select(w => w.Split('|')).Select(w => new ReflectionSelector { Key = w[0], TypeOfExpression = w[1], Value = Uri.UnescapeDataString(w[2]), Libelle = Uri.UnescapeDataString(w[3]) }).ToList();
                    OperationsList.ItemsSource = _ReflectionSelectors;
                }
            }
        }

        /// <summary>
        /// Builds the column list from the report's saved lines. Each dictionary field of the
        /// entity type is paired with its reflected property and with the saved line whose Libelle
        /// equals the field's RefChamp. Only fields that have such a line become columns. Relies on
        /// _PTotalisation and _Z_Totalisation already being set.
        /// </summary>
        private void reloadData()
        {
            var totalisation = _Z_Totalisation;
            // Starts from an empty filter list, so a report with no saved filters does not inherit
            // those of the previous report.
            _ReflectionSelectors = new List<ReflectionSelector>();
            OperationsList.ItemsSource = _ReflectionSelectors;
            if (totalisation == null)
                return;
            if (_Z_Totalisation != null)
            {
                var filtre = _Z_Totalisation.Filtres;
                if (filtre != null)
                {
                    _ReflectionSelectors = filtre.Split('&').Select(w => w.Split('|')).Select(w => new ReflectionSelector { Key = w[0], TypeOfExpression = w[1], Value = Uri.UnescapeDataString(w[2]), Libelle = Uri.UnescapeDataString(w[3]) }).ToList();
                    OperationsList.ItemsSource = _ReflectionSelectors;
                }
            }
            // Reports flagged ParDefaut cannot be deleted, so the delete button follows that flag
            // for each selected report.
            if (_Z_Totalisation.ParDefaut == true)
                BPSupprimer.IsEnabled = false;
            else
                BPSupprimer.IsEnabled = true;
            // Saved lines in display order. They are looked up by name below, and NoLigne is
            // copied onto each column for later sorting.
            List<Z_LigneTotalisation> totalisationProprietes = totalisation.Z_LigneTotalisation.OrderBy(w => w.NoLigne).ToList();

            Type uType = ReflectionAPI.getTypeFromAssembly(_PTotalisation.TypeTotalisation, true);
            List<PropertyInfo> properties = uType.GetProperties().ToList();

            List<ColumnSelect> columnsSelect = new List<ColumnSelect>();

            // Field dictionary entries for the entity type named by TypeTotalisation. Each one
            // yields at most one column.
            var prp = Repo<paramsEntities, PDicoChamp>.findElementsEnd(w => w.RefTable == _PTotalisation.TypeTotalisation);
            prp.ForEach(w =>
            {
                PropertyInfo pi = properties.FirstOrDefault(z => z.Name == w.RefChamp);
                Z_LigneTotalisation property = totalisationProprietes.FirstOrDefault(z => z.Libelle == w.RefChamp);
                if (property != null)
                {
                    // The unit is the text of the field's Unite id, or empty when the field has
                    // none.
                    string entryProperty = "";
                    if (w != null)
                        if (w.Unite != null)
                            entryProperty = w.Unite.Id.ToString();
                    string fakeLibelle = Messages.getMessage(w.PMessage_Id);
                    // totalisationProprietes is a list built above and is not null here, so the
                    // user label from the saved line is the one taken.
                    string libelle = totalisationProprietes != null ? property.LibelleUtilisateur : Messages.getMessage(w.PMessage_Id);
                    string nomColonneTotalisation = _PTotalisation.NomColonneTotalisation;
                    var test = new ColumnSelect
                    {
                        ColLength = property.Longueur.ToString(),
                        ColPhysicLength = property.Longueur,
                        DoTot = property.Totalise,
                        enTonne = false,
                        unite = entryProperty,
                        FakeLibelle = fakeLibelle,
                        UserLibelle = libelle,
                        Libelle = property.Libelle,
                        Operation = property.Libelle,
                        PageBreak = property.SautDePage,
                        isNotReference = property.Libelle != nomColonneTotalisation,
                        isReference = property.Libelle == nomColonneTotalisation,
                        isDisplayed = property.EstAffiche,
                        TableLiaison = w.RefTableLiaison,
                        NoLigne = property.NoLigne
                    };
                    // Nullable types are unwrapped to their inner type: int? gives "Int32" and
                    // decimal? gives "Decimal". Other types keep their own name, such as "String",
                    // "DateTime" or "Boolean".
                    string typeOfProperty = pi.PropertyType.UnderlyingSystemType.Name == "Nullable`1" ? pi.PropertyType.GetGenericArguments()[0].Name : pi.PropertyType.Name;
                    test.TypeOfColumn = typeOfProperty;
                    
                    // Only Decimal and Int32 count as numeric. BPValider_Click relies on this flag
                    // when it sets units on weight columns.
                    if (typeOfProperty == "Decimal" || typeOfProperty == "Int32")
                        test.isNumeric = true;

                    // The Int32 column type is renamed "Int", the spelling
                    // ColumnsName_SelectionChanged and ValiderFiltre_Click test for.
                    if (typeOfProperty == "Int32") test.TypeOfColumn = "Int";

                    // The reference column is always displayed and totalised, whatever its saved
                    // line says.
                    if (test.Libelle == nomColonneTotalisation)
                    {
                        test.isNotReference = false;
                        test.isReference = true;
                        test.isDisplayed = true;
                        test.DoTot = true;
                    }
                    columnsSelect.Add(test);

                }
            });
            // The reference column is moved to the front of ColumnsName's list. If no column
            // matches, FirstOrDefault gives null, and Insert puts a null entry at the front
            // instead.
            ColumnSelect colunmReference = columnsSelect.FirstOrDefault(w => w.Libelle == _PTotalisation.NomColonneTotalisation);
            columnsSelect.Remove(colunmReference);
            columnsSelect.Insert(0, colunmReference);
            // The value-pick list holds the columns that are displayed or totalised, sorted by
            // NoLigne. The null test drops a missing reference entry. Because OrderBy re-sorts,
            // Skip(1) drops the first column by NoLigne, not necessarily the one moved to the
            // front.
            OperationsList1.ItemsSource = columnsSelect.Where(w => w != null && (w.isDisplayed || w.DoTot)).OrderBy(w => w.NoLigne).Skip(1).ToList();
            ColumnsName.ItemsSource = columnsSelect;
        }

        /// <summary>
        /// Invoked by reflection from operation1Change, with TIn as the entity type and TOut as the
        /// chosen property's type. Rows are limited to the period on NomColonneDateTotalisation,
        /// inclusive at both ends. The property is projected, duplicates removed, and the result
        /// materialized. Free filters and other columns' picks are not applied, so every value
        /// present in the period is offered.
        /// </summary>
        private IEnumerable getDistinctDataFromLorriraProperty2<TIn, TOut>(string property, DateTime dateMin, DateTime dateMax) where TIn : class
        {
            Type tIn = typeof(TIn);
            Type tOut = typeof(TOut);
            List<ReflectionSelector> reflectionSelectors = new List<ReflectionSelector>
            {
                new ReflectionSelector{ Key = _PTotalisation.NomColonneDateTotalisation, TypeOfExpression = "GreaterThanOrEqual", Value = dateMin  },
                new ReflectionSelector{ Key = _PTotalisation.NomColonneDateTotalisation, TypeOfExpression = "LessThanOrEqual", Value = dateMax}
            };
            Expression<Func<TIn, bool>> selectorIn = ReflectionAPI.selectorObjectByT<TIn>(reflectionSelectors);
            dynamic propertyInExpression = OrderByOrSelectApi.getExpressionGenerique<TIn>(property);
            var test = Repo<workHeavyEntities, TIn>.findElements(selectorIn);
            // This cast succeeds only when the generic selector's result type is exactly TOut,
            // which operation1Change ensures by passing the property's own type.
            Expression<Func<TIn, TOut>> myExp = (Expression<Func<TIn, TOut>>)propertyInExpression;
            return test.Select(myExp).Distinct().ToList();
        }

        /// <summary>
        /// Invoked by reflection from BPValider_Click with the entity type named by
        /// TypeTotalisation. Rows must pass three conditions: the inclusive date range, the
        /// per-column value picks, and the free filters.
        /// </summary>
        private List<T> getData<T>(DateTime dateMin, DateTime dateMax) where T : class
        {
            try
            {
                List<ReflectionSelector> reflectionSelectors = new List<ReflectionSelector>
                {
                    new ReflectionSelector{ Key = _PTotalisation.NomColonneDateTotalisation, TypeOfExpression = "GreaterThanOrEqual", Value = dateMin  },
                    new ReflectionSelector{ Key = _PTotalisation.NomColonneDateTotalisation, TypeOfExpression = "LessThanOrEqual", Value = dateMax}
                };
                Expression<Func<T, bool>> selectorA = null;
                Expression<Func<T, bool>> selectorColonneActive = null;

                // The pick expression is built only when at least one value is picked in some
                // column. Otherwise selectorA stays null and no pick condition applies.
                if (OperationsList1.Items.OfType<ColumnSelect>().SelectMany(w => w.SelectValues).Count() > 0)
                {
                    ParameterExpression xDefault = ReflectionAPI.createParameterExpression<T>();
                    System.Linq.Expressions.Expression bodyDefault = null;
                    foreach (var v in OperationsList1.Items)
                    {
                        List<ReflectionSelector> reflectionSelectorsDefault = new List<ReflectionSelector>();
                        System.Linq.Expressions.Expression returnDefault = null;
                        // Within one column the picked values are joined with Or. Picks 1 and 2 on
                        // column A give A == 1 || A == 2.
                        foreach (var l in ((ColumnSelect)v).SelectValues)
                        {
                            reflectionSelectorsDefault = new List<ReflectionSelector> { new ReflectionSelector { Key = ((ColumnSelect)v).Libelle, TypeOfExpression = "Equal", Value = l } };
                            if (returnDefault == null)
                                returnDefault = ReflectionAPI.selectorExpressionObjectByT<T>(xDefault, reflectionSelectorsDefault);
                            else
                                returnDefault = ReflectionAPI.makeExpression<T>(ExpressionType.Or, returnDefault, ReflectionAPI.selectorExpressionObjectByT<T>(xDefault, reflectionSelectorsDefault));
                        }
                        // Across columns the groups are joined with And. A column with no picks
                        // leaves returnDefault null and adds nothing. A in {1,2} plus B = "x"
                        // gives (A == 1 || A == 2) && B == "x".
                        if (bodyDefault == null)
                            bodyDefault = returnDefault;
                        else
                        {
                            if (returnDefault != null)
                                bodyDefault = System.Linq.Expressions.Expression.And(returnDefault, bodyDefault);
                        }

                    }
                    selectorA = System.Linq.Expressions.Expression.Lambda<Func<T, bool>>(bodyDefault, xDefault);
                }
                // Free filters join the two date selectors in one list, so a single
                // selectorObjectByT call turns the period and the filters into one expression.
                reflectionSelectors.AddRange(_ReflectionSelectors);
                selectorColonneActive = ReflectionAPI.selectorObjectByT<T>(reflectionSelectors);

                // The two conditions are added as separate Where clauses one after the other, so a
                // row must satisfy both.
                var data = Repo<workHeavyEntities, T>.findElements();
                if (selectorA != null)
                    data = data.Where(selectorA);
                if (selectorColonneActive != null)
                    data = data.Where(selectorColonneActive);
                Repo<workHeavyEntities>.ReloadListEntities<T>(data);
                int count = data.Count();

                // Any failure while building or running the query shows an error popup and returns
                // null. BPValider_Click then passes that null to the report data source.
                return data.ToList();
            }
            catch (System.Exception e)
            {
                PopupApi.ShowModal(PopupType.Erreur, false, "Erreur lors du chargement du rapport", e.Message, PopupSize.Little, false);
                return null;
            }
        }

        /// <summary>
        /// Validates the period and columns, sets units and column order, and lets Reporter build
        /// the report definition. It then loads the rows through getData and opens the result in a
        /// new FVisualisationRapport window.
        /// </summary>
        private void BPValider_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PopupApi.setMessage("Chargement du rapport");
                // The reference column is the one whose Libelle equals NomColonneTotalisation. It
                // receives the report-level absolute-value and tonne settings below.
                var test = ColumnsName.Items.OfType<ColumnSelect>().FirstOrDefault(w => w.Libelle == _PTotalisation.NomColonneTotalisation);
                // Only displayed columns are sent to the report, in NoLigne order. A page break is
                // kept only on a totalised column and cleared on the others.
                var columnsToUse = ColumnsName.Items.OfType<ColumnSelect>().Where(w => w.isDisplayed).OrderBy(w => w.NoLigne).ToList();
                columnsToUse.ForEach(w => { w.PageBreak = w.DoTot ? w.PageBreak : false; });
                // Both dates must be set, and at least two columns must be displayed: the
                // reference column, which is always displayed, plus one more.
                if (!DateHeureDebut.Value.HasValue || !DateHeureFin.Value.HasValue || columnsToUse.Count < 2)
                {
                    PopupApi.ShowModal(PopupType.Erreur, false, null);
                    return;
                }
                test.ValeurAbsolue = _Z_Totalisation.ValeurAbsolue;
                test.enTonne = _Z_Totalisation.EnTonne;
                bool sansTotalGeneral = false;
                List<string> listOfColumns = new List<string>();
                // When the reference column name contains QUANTITE, ignoring case, the report has
                // no grand total. Its unit is then taken per row from FGUnite_Id rather than being
                // fixed.
                if (_PTotalisation.NomColonneTotalisation.ToUpper().Contains("QUANTITE"))
                {
                    sansTotalGeneral = true;
                    ColumnSelect colunmQuantity = ColumnsName.Items.OfType<ColumnSelect>().FirstOrDefault(w => w.Libelle == "FGUnite_Id");
                    if (colunmQuantity != null)
                    {
                        // The unit here is an RDLC field reference to Fields!FGUnite_Id.Value
                        // wrapped in escaped quotes, not a literal unit. If that column is hidden,
                        // it is still added to the extra data set columns so the reference
                        // resolves.
                        test.unite = "\" + Fields!FGUnite_Id.Value + \"";
                        if (colunmQuantity.isDisplayed == false)
                            listOfColumns.Add("FGUnite_Id");
                    }
                }
                else
                {
                    // Otherwise the quantity is a weight. The unit is "t" when the report is in
                    // tonnes and "kg" when not. Every numeric column whose name contains POIDS
                    // gets the same unit and flag.
                    if (_Z_Totalisation.EnTonne)
                    {
                        test.unite = "t";
                    }
                    else
                    {
                        test.unite = "kg";
                    }
                    foreach (var v in ColumnsName.Items.OfType<ColumnSelect>())
                    {
                        if (v.isNumeric && v.Libelle.ToUpper().Contains("POIDS"))
                            if (_Z_Totalisation.EnTonne)
                            {
                                v.unite = "t";
                                v.enTonne = true;
                            }
                            else
                            {
                                v.unite = "kg";
                                v.enTonne = false;
                            }
                    }
                }
                // The reference column is moved to the last position of the columns handed to
                // Reporter.
                columnsToUse.Remove(test);
                columnsToUse.Insert(columnsToUse.Count, test);
                ReportViewer reportViewer = new ReportViewer();
                Reporter report = new Reporter();

                report.SansTotalGeneral = sansTotalGeneral;
                report.columnsAdditionalForDataSet = listOfColumns;

                report.ListOfColumns = columnsToUse;
                report.ColorSelector = 0;
                // The definition file name is NomFichierRDLC with ".rdlc" appended.
                report.fileName = string.Format("{0}.rdlc", _PTotalisation.NomFichierRDLC);
                report.OrientationSelector = 1;

                report.dtsName = _PTotalisation.NomDataSet;
                report.TitreRapport = _Z_Totalisation.Libelle;

                System.Drawing.ImageConverter converter = new System.Drawing.ImageConverter();
                report.logo = new Logo { Path = "", Icone = _Z_Totalisation.Icone };

                report.Debut = DateHeureDebut.Value.Value;
                report.Fin = DateHeureFin.Value.Value;

                report.Du = Messages.getMessage(24032);
                report.Au = Messages.getMessage(24033);
                report.NbLignes = Messages.getMessage(24034);

                // A failure in launch is shown but not rethrown, so execution goes on to load
                // report.Stream. Any error that causes there is caught by the outer handler.
                try
                {
                    report.launch();
                }
                catch (System.Exception ex)
                {
                    PopupApi.ShowModal(PopupType.Erreur, false, "Erreur lors du chargement du rapport", ex.Message, PopupSize.Little, false);
                }
                reportViewer.LocalReport.LoadReportDefinition(report.Stream);
                DateTime debut = DateHeureDebut.Value.Value;
                DateTime fin = DateHeureFin.Value.Value;
                IEnumerable data = null;

                // getData is generic over a type known only by name at run time, so it is invoked
                // by reflection. TypeTotalisation is passed as the generic argument, and the two
                // dates as arguments.
                data = (IEnumerable)ReflectionAPI.invokeMethod(this, "getData", BindingFlags.NonPublic | BindingFlags.Instance, new object[] { _PTotalisation.TypeTotalisation }, new object[] { debut, fin });

                // The data source name must match the data set name given to Reporter through
                // dtsName, or the report finds no rows.
                ReportDataSource test2 = new ReportDataSource(report.dtsName, data);
                reportViewer.LocalReport.DataSources.Add(test2);
                reportViewer.SetDisplayMode(DisplayMode.PrintLayout);
                reportViewer.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.FullPage;

                // The wait message opened at the start is closed just before the report window is
                // shown.
                FVisualisationRapport fenetreTotalisation = new FVisualisationRapport("Totalisation", reportViewer, report.TitreRapport);
                PopupApi.CloseWaitForm();
                fenetreTotalisation.Show();
                var windowTotalisation = Window.GetWindow(this);
            }
            catch (System.Exception ex)
            {
                PopupApi.ShowModal(PopupType.Erreur, false, "Erreur lors du chargement du rapport", ex.Message, PopupSize.Little, false);
            }
        }

        /// <summary>
        /// Each change first disables the operation, value and validate controls, then re-enables
        /// only the operation picker when a column is selected. The operation list and the value
        /// editor are chosen from TypeOfColumn. Any other type leaves the previous operations and
        /// editor in place.
        /// </summary>
        private void ColumnsName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ColumnsOperation.IsEnabled = false;
            ColumnsValue.IsEnabled = false;
            ValiderFiltre.IsEnabled = false;
            if (ColumnsName.SelectedItem != null)
            {
                ColumnsOperation.IsEnabled = true;
                ColumnSelect columnSelect = ColumnsName.SelectedItem as ColumnSelect;
                if (columnSelect.TypeOfColumn == "Int" || columnSelect.TypeOfColumn == "Decimal" || columnSelect.TypeOfColumn == "float" || columnSelect.TypeOfColumn == "DateTime")
                {
                    ColumnsOperation.ItemsSource = OperationsApi.NumericDatetimeOperations;
                    if (columnSelect.TypeOfColumn == "Int")
                        ColumnsValue.Content = new IntegerUpDown();
                    else if (columnSelect.TypeOfColumn == "Decimal")
                        ColumnsValue.Content = new DecimalUpDown();
                    else if (columnSelect.TypeOfColumn == "float")
                        ColumnsValue.Content = new DecimalUpDown();
                    else if (columnSelect.TypeOfColumn == "DateTime")
                        ColumnsValue.Content = new DateTimePicker();
                    (ColumnsValue.Content as Control).MaxWidth = 100;
                    (ColumnsValue.Content as Control).MaxHeight = 30;
                    (ColumnsValue.Content as Control).Height = 30;
                }
                else if (columnSelect.TypeOfColumn == "String")
                {
                    ColumnsOperation.ItemsSource = OperationsApi.StringOperations;
                    ColumnsValue.Content = new TextBox { Style = this.FindResource("SimpleTextBox") as Style, HorizontalContentAlignment = HorizontalAlignment.Center, Height = 30 };
                }
                else if (columnSelect.TypeOfColumn == "Boolean")
                {
                    ColumnsOperation.ItemsSource = OperationsApi.BoolOperations;
                    var test = this.FindResource("AnimatedSwitch") as System.Windows.Style;
                    ColumnsValue.Content = new ToggleButton { Style = this.FindResource("AnimatedSwitch") as Style, MaxHeight = 20 };
                }
            }
        }

        /// <summary>
        /// A chosen operation unlocks value entry and the validate button. Clearing the operation
        /// locks both again.
        /// </summary>
        private void ColumnsOperation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ColumnsValue.IsEnabled = false;
            ValiderFiltre.IsEnabled = false;
            if (ColumnsOperation.SelectedItem != null)
            {
                ColumnsValue.IsEnabled = true;
                ValiderFiltre.IsEnabled = true;
            }
        }

        /// <summary>
        /// Reads the value from the editor that ColumnsName_SelectionChanged created for the
        /// column's type. A null value, such as an empty number box, adds no filter. The label
        /// joins the column's FakeLibelle, the operation name and the value: label "L", operation
        /// "&gt;" and value 10 give "L &gt; 10".
        /// </summary>
        private void ValiderFiltre_Click(object sender, RoutedEventArgs e)
        {
            ColumnSelect columns = ColumnsName.SelectedItem as ColumnSelect;
            dynamic value = new object();

            dynamic columnValue = ColumnsValue.Content;
            if (columns.TypeOfColumn == "Int")
            {
                value = (columnValue as IntegerUpDown).Value;
            }
            else if (columns.TypeOfColumn == "Decimal")
            {
                value = (columnValue as DecimalUpDown).Value;
            }
            else if (columns.TypeOfColumn == "float")
            {
                value = (columnValue as DecimalUpDown).Value;
            }
            else if (columns.TypeOfColumn == "DateTime")
            {
                value = (columnValue as DateTimePicker).Value;
            }
            else if (columns.TypeOfColumn == "String")
            {
                value = (columnValue as TextBox).Text;
            }
            else if (columns.TypeOfColumn == "Boolean")
            {
                value = (columnValue as ToggleButton).IsChecked;
            }

            if (value != null)
            {
                _ReflectionSelectors.Add(new ReflectionSelector
                {
                    Key = (ColumnsName.SelectedItem as ColumnSelect).Libelle,
                    TypeOfExpression = (ColumnsOperation.SelectedItem as OperationsSelector).LogicalOperationName,
                    Value = value,
                    Libelle = $"{(ColumnsName.SelectedItem as ColumnSelect).FakeLibelle} {(ColumnsOperation.SelectedItem as OperationsSelector).OperationName} {value}"
                });
                // A plain List raises no change notifications, so the binding is reset and
                // refreshed to show the new filter.
                OperationsList.ItemsSource = _ReflectionSelectors;
                OperationsList.Items.Refresh();
                // Clearing the column and operation triggers their selection handlers, which
                // disable the pickers again, and the editor is replaced by an empty Control.
                ColumnsName.SelectedItem = null;
                ColumnsOperation.SelectedItem = null;
                ColumnsValue.Content = new Control();
                Console.WriteLine(_ReflectionSelectors.Count);
            }
        }

        /// <summary>
        /// Each row's delete button has the filter itself as its DataContext, so that exact object
        /// is removed from the list.
        /// </summary>
        private void SupprimerFiltre_Click(object sender, RoutedEventArgs e)
        {
            ReflectionSelector reflectionSelector = (sender as Button).DataContext as ReflectionSelector;
            if (reflectionSelector != null)
            {
                _ReflectionSelectors.Remove(reflectionSelector);
                OperationsList.ItemsSource = _ReflectionSelectors;
                OperationsList.Items.Refresh();
            }
        }

        private void OperationsList1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            operation1Change();
        }

        /// <summary>
        /// Fills OperationsList2 with the distinct values of the column picked in OperationsList1
        /// over the current period, then reselects the values already stored on that column. Both
        /// dates must have values here, since .Value on an empty nullable throws.
        /// </summary>
        private void operation1Change()
        {
            DateTime dtDebut = DateHeureDebut.Value.Value;
            DateTime dtFin = DateHeureFin.Value.Value;
            ColumnSelect nomcol = OperationsList1.SelectedItem as ColumnSelect;
            if (nomcol != null)
            {
                string libellecol = nomcol.Libelle;
                Type uType = ReflectionAPI.getTypeFromAssembly(_PTotalisation.TypeTotalisation, true);
                Type uTypeColumn = uType.GetProperty(nomcol.Libelle).PropertyType;
                IEnumerable distinctDataFromProperty = (IEnumerable)ReflectionAPI.invokeMethod(this, "getDistinctDataFromLorriraProperty2", BindingFlags.NonPublic | BindingFlags.Instance, new[] { uType, uTypeColumn }, new object[] { libellecol, dtDebut, dtFin });

                // The selection handler is detached while the list is refilled and reselected.
                // Otherwise the intermediate selection states would be written back into
                // SelectValues.
                OperationsList2.SelectionChanged -= OperationsList2_SelectionChanged;
                try
                {
                    // Values are sorted by their text form, so 10 sorts before 9. If sorting
                    // throws, the unsorted list is used instead.
                    OperationsList2.ItemsSource = distinctDataFromProperty.OfType<object>().ToList().OrderBy(w => w.ToString());
                }
                catch (Exception)
                {
                    OperationsList2.ItemsSource = distinctDataFromProperty.OfType<object>().ToList();
                }
                nomcol.SelectValues.ForEach(w => { OperationsList2.SelectedItems.Add(w); });

                OperationsList2.SelectionChanged += OperationsList2_SelectionChanged;
            }

        }

        /// <summary>
        /// Copies the current selection into the picked column's SelectValues and count. The
        /// refresh then redraws OperationsList1 so the shown count follows the selection.
        /// </summary>
        private void OperationsList2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ColumnSelect nomcol = OperationsList1.SelectedItem as ColumnSelect;
            if (nomcol != null)
            {
                nomcol.SelectValues = OperationsList2.SelectedItems.OfType<object>().ToList();
                nomcol.NumberOfSelectedValues = OperationsList2.SelectedItems.Count;
            }
            OperationsList1.Items.Refresh();
        }

        /// <summary>
        /// Enables only the inputs the chosen period lets the user set. Libre allows both dates,
        /// Journalier and Hebdomadaire only the start, Mensuel the year and month, and Annuel the
        /// year. The early return covers Checked firing while the controls are still null or empty,
        /// but CurrentChecked is stored first, so the mode is already known.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            CurrentChecked = sender as RadioButton;
            DateTime today = DateTime.Now;
            if (DateHeureDebut == null || DateHeureFin == null || Annee == null || Mois == null || !DateHeureDebut.Value.HasValue || !DateHeureFin.Value.HasValue || !Annee.Value.HasValue || !Mois.Value.HasValue)
                return;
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
            // After the period is recomputed, the value picks are cleared, because the distinct
            // values offered depend on the period.
            switchValue();
            RazFiltres();
        }

        /// <summary>
        /// Any edit to a period control recomputes the dependent values and clears the value picks,
        /// subject to the same null and empty guard as the radio buttons.
        /// </summary>
        private void DateHeure_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (DateHeureDebut == null || DateHeureFin == null || Annee == null || Mois == null || !DateHeureDebut.Value.HasValue || !DateHeureFin.Value.HasValue || !Annee.Value.HasValue || !Mois.Value.HasValue)
                return;
            switchValue();
            RazFiltres();
        }

        /// <summary>
        /// Recomputes the period from the current mode. The four ValueChanged handlers are detached
        /// first and reattached at the end, so these writes do not re-enter DateHeure_ValueChanged.
        /// </summary>
        private void switchValue()
        {
            DateHeureDebut.ValueChanged -= DateHeure_ValueChanged;
            DateHeureFin.ValueChanged -= DateHeure_ValueChanged;
            Annee.ValueChanged -= DateHeure_ValueChanged;
            Mois.ValueChanged -= DateHeure_ValueChanged;
            // Days in the chosen month are computed from Annee and Mois before the switch, so
            // Mensuel can end on the last day. February gives 29 in a leap year and 28 otherwise.
            var nbJMois = DateTime.DaysInMonth(Annee.Value.Value, Mois.Value.Value.Month);
            switch (CurrentChecked.Name)
            {
                case "Libre":
                    // In Libre, an end earlier than the start is raised to the start, and the year
                    // and month follow the end date.
                    if (DateHeureFin.Value.HasValue && DateHeureDebut.Value.HasValue && DateHeureFin.Value.Value < DateHeureDebut.Value.Value)
                        DateHeureFin.Value = DateHeureDebut.Value;
                    Annee.Value = DateHeureFin.Value.Value.Year;
                    Mois.Value = DateHeureFin.Value;
                    break;
                case "Journalier":
                    DateTime beginDay = DateHeureDebut.Value.Value;
                    // In Journalier, the end is the start's own day at 23:59:59.999, while the
                    // start keeps its time of day.
                    DateHeureFin.Value = new DateTime(beginDay.Year, beginDay.Month, beginDay.Day, 23, 59, 59, 999);
                    Annee.Value = DateHeureDebut.Value.Value.Year;
                    Mois.Value = DateHeureDebut.Value;
                    break;
                case "Hebdomadaire":
                    DateTime beginWeek = DateHeureDebut.Value.Value;
                    // In Hebdomadaire, the end is six days after the start's day, at 23:59:59.999,
                    // so seven calendar days are covered. A start on the 3rd at 08:00 ends on the
                    // 9th at 23:59:59.999.
                    DateTime endWeek = new DateTime(beginWeek.Year, beginWeek.Month, beginWeek.Day, 23, 59, 59, 999).AddDays(6);
                    DateHeureFin.Value = endWeek;
                    Annee.Value = DateHeureFin.Value.Value.Year;
                    Mois.Value = DateHeureFin.Value;
                    break;
                case "Mensuel":
                    // In Mensuel, the period runs from day 1 at 00:00 to the last day at
                    // 23:59:59.999. A 30-day month ends on day 30.
                    DateHeureDebut.Value = new DateTime(Annee.Value.Value, Mois.Value.Value.Month, 1, 0, 0, 0, 0);
                    DateHeureFin.Value = new DateTime(Annee.Value.Value, Mois.Value.Value.Month, nbJMois, 23, 59, 59, 999);
                    break;
                case "Annuel":
                    // In Annuel, years 1 and 9999 fail this strict check, and the dates are then
                    // left unchanged.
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
        }

        /// <summary>
        /// Empties every column's picked values and count, deselects the column and clears the
        /// value list. Free filters in _ReflectionSelectors are not touched.
        /// </summary>
        private void RazFiltres()
        {
            var itemsSyn = OperationsList1.Items.OfType<ColumnSelect>().ToList();
            itemsSyn.ForEach(w => { w.SelectValues = new List<object>(); w.NumberOfSelectedValues = 0; });
            OperationsList1.Items.Refresh();
            OperationsList1.SelectedItem = null;
            OperationsList2.Items.Refresh();
            OperationsList2.ItemsSource = null;
        }

        /// <summary>
        /// Records the action, then opens the configuration frame on a new empty report, with this
        /// frame passed as owner.
        /// </summary>
        private void BPAjouter_Click(object sender, RoutedEventArgs e)
        {
            EvbeRel.API.UserApi.TraceUtilisateur.addTraceUtilisateur(UserApi.TypeAction.Ajout, this.GetType().Name);
            FUniTotalisationConfiguration frame = new FUniTotalisationConfiguration(this, new Z_Totalisation());
            RALVALINWindow.changePFrame(frame);
        }

        /// <summary>
        /// Records the action with the report's label, then opens the configuration frame on the
        /// selected report.
        /// </summary>
        private void BPModifier_Click(object sender, RoutedEventArgs e)
        {
            EvbeRel.API.UserApi.TraceUtilisateur.addTraceUtilisateur(UserApi.TypeAction.Modification, $"{this.GetType().Name} {(_Z_Totalisation != null ? _Z_Totalisation.Libelle : "")}");
            FUniTotalisationConfiguration frame = new FUniTotalisationConfiguration(this, _Z_Totalisation);
            RALVALINWindow.changePFrame(frame);
        }

        /// <summary>
        /// Removes a report that is not ParDefaut, deleting its lines before the report itself.
        /// Then everything is reloaded. Since _Z_Totalisation is now null, the first report in the
        /// list becomes selected.
        /// </summary>
        private void BPSupprimer_Click(object sender, RoutedEventArgs e)
        {
            EvbeRel.API.UserApi.TraceUtilisateur.addTraceUtilisateur(UserApi.TypeAction.Suppression, $"{this.GetType().Name} {(_Z_Totalisation != null ? _Z_Totalisation.Libelle : "")}");
            if (_Z_Totalisation != null)
            {
                if (!_Z_Totalisation.ParDefaut)
                {
                    Repo<workHeavyEntities, Z_LigneTotalisation>.removeElements(_Z_Totalisation.Z_LigneTotalisation.ToList());
                    Repo<workHeavyEntities, Z_Totalisation>.removeElement(_Z_Totalisation);
                    _Z_Totalisation = null;
                }

            }
            FenetreUnique_Loaded(sender, e);
        }

        /// <summary>
        /// Reloads the report list and parameter row, then builds the columns. The list's selection
        /// handler is detached while SelectedItem is set, so the selection does not also run
        /// RapportsList_SelectionChanged.
        /// </summary>
        private void FenetreUnique_Loaded(object sender, RoutedEventArgs e)
        {
            RapportsList.SelectionChanged -= RapportsList_SelectionChanged;
            var totalisations = Repo<workHeavyEntities, Z_Totalisation>.findElements().OrderBy(w => w.TitreRapport).ToList();
            if (totalisations.Count == 0)
            {
                BPValider.IsEnabled = false;
                BPModifier.IsEnabled = false;
                BPSupprimer.IsEnabled = false;
                FilterGrid.IsEnabled = false;
                RapportsList.SelectedItem = null;
            }
            else
            {
                BPValider.IsEnabled = true;
                BPModifier.IsEnabled = true;
                FilterGrid.IsEnabled = true;
                // ParDefaut reports show a translated message as their label, and other reports
                // their own title.
                totalisations.ForEach(w => w.Libelle = w.ParDefaut ? Messages.getMessage(w.Message_Id) : w.TitreRapport);
                RapportsList.ItemsSource = totalisations;
                // A report that is already selected stays selected across reloads. Only when none
                // is set is the first report taken.
                if (_Z_Totalisation == null)
                    _Z_Totalisation = totalisations.FirstOrDefault();
                RapportsList.SelectedItem = _Z_Totalisation;
                _ReflectionSelectors = new List<ReflectionSelector>();
                // The parameter row is loaded with a null predicate.
                _PTotalisation = Repo<paramsEntities, PTotalisation>.findElement(null);
                RapportsList.SelectionChanged += RapportsList_SelectionChanged;
                RazFiltres();

                if (_PTotalisation != null)
                {
                    Type uType = ReflectionAPI.getTypeFromAssembly(_PTotalisation.TypeTotalisation, true);
                    PDicoTable = Repo<paramsEntities, PDicoTable>.findElement(w => w.RefTable == _PTotalisation.TypeTotalisation);
                    if (uType != null)
                    {
                        // A report with saved lines gets its columns from reloadData. A report
                        // without them gets default columns built below.
                        List<Z_LigneTotalisation> totalisationProprietes = _Z_Totalisation.Z_LigneTotalisation.OrderBy(w => w.NoLigne).ToList();
                        if (totalisationProprietes.Count > 0)
                        {
                            reloadData();
                        }
                        else
                        {
                            List<PropertyInfo> properties = uType.GetProperties().ToList();

                            List<ColumnSelect> columnsSelect = new List<ColumnSelect>();

                            var prp = Repo<paramsEntities, PDicoChamp>.findElementsEnd(w => w.RefTable == _PTotalisation.TypeTotalisation);
                            prp.ForEach(w =>
                            {
                                PropertyInfo pi = properties.FirstOrDefault(z => z.Name == w.RefChamp);
                                string entryProperty = "";
                                if (w != null)
                                    if (w.Unite != null)
                                        entryProperty = w.Unite.Id.ToString();
                                string fakeLibelle = Messages.getMessage(w.PMessage_Id);
                                string libelle = fakeLibelle;

                                // Every dictionary field starts as a hidden, untotalised column of
                                // width 2. The reference column then becomes displayed and
                                // totalised, and is moved to the front.
                                var test = new ColumnSelect
                                {
                                    ColLength = "2",
                                    ColPhysicLength = 2,
                                    DoTot = false,
                                    enTonne = false,
                                    unite = entryProperty,
                                    FakeLibelle = fakeLibelle,
                                    UserLibelle = libelle,
                                    Libelle = pi.Name,
                                    Operation = fakeLibelle,
                                    PageBreak = false,
                                    ValeurAbsolue = false,
                                    isNotReference = true,
                                    isReference = false,
                                    isDisplayed = false
                                };
                                string typeOfProperty = pi.PropertyType.UnderlyingSystemType.Name == "Nullable`1" ? pi.PropertyType.GetGenericArguments()[0].Name : pi.PropertyType.Name;
                                test.TypeOfColumn = typeOfProperty;

                                if (typeOfProperty == "Decimal" || typeOfProperty == "Int32")
                                    test.isNumeric = true;

                                if (typeOfProperty == "Int32") test.TypeOfColumn = "Int";

                                if (test.Libelle == _PTotalisation.NomColonneTotalisation)
                                {
                                    test.isNotReference = false;
                                    test.isReference = true;
                                    test.isDisplayed = true;
                                    test.DoTot = true;
                                }
                                columnsSelect.Add(test);
                            });
                            ColumnSelect colunmReference = columnsSelect.FirstOrDefault(w => w.Libelle == _PTotalisation.NomColonneTotalisation);
                            columnsSelect.Remove(colunmReference);
                            columnsSelect.Insert(0, colunmReference);
                            // Default property rows are saved only when the report has none yet,
                            // one per column, with NoLigne set to the column's position. The
                            // reference column therefore gets 0. The flag does not change inside
                            // the loop, so either all rows are added or none.
                            bool proprietesEnregistrees = _Z_Totalisation.Z_TotalisationProperty.Count > 0;
                            for (int i = 0; !proprietesEnregistrees && i < columnsSelect.Count; i++)
                            {
                                Repo<workHeavyEntities, Z_TotalisationProperty>.addElement(new Z_TotalisationProperty
                                {
                                    Z_Totalisation_Id = _Z_Totalisation.Id,
                                    Z_Totalisation_Id1 = _Z_Totalisation.Id,
                                    EstAffiche = columnsSelect[i].isDisplayed,
                                    Libelle = columnsSelect[i].Libelle,
                                    LibelleAffiche = columnsSelect[i].FakeLibelle,
                                    Longueur = Convert.ToInt32(columnsSelect[i].ColPhysicLength),
                                    NoLigne = i,
                                    SautDePage = columnsSelect[i].PageBreak,
                                    Totalise = columnsSelect[i].DoTot,
                                    ValeurAbsolue = columnsSelect[i].ValeurAbsolue
                                });
                            }
                            // Only columns both displayed and totalised qualify here, a stricter
                            // test than the "or" used in reloadData. Skip(1) drops the first of
                            // them by NoLigne.
                            OperationsList1.ItemsSource = columnsSelect.Where(w => w.isDisplayed && w.DoTot).OrderBy(w => w.NoLigne).Skip(1).ToList();
                            ColumnsName.ItemsSource = columnsSelect;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the picked values of the column whose clear button was pressed. When that column
        /// is the one shown, clearing OperationsList2's selection also runs its handler, which
        /// writes the same empty result.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ColumnSelect columnSelect = (sender as Button).DataContext as ColumnSelect;
            if (columnSelect == (OperationsList1.SelectedItem as ColumnSelect))
            {
                OperationsList2.SelectedIndex = -1;
            }
            columnSelect.SelectValues.Clear();
            columnSelect.NumberOfSelectedValues = 0;
            OperationsList1.Items.Refresh();
        }

        /// <summary>
        /// Gives each clear button a fixed width of 39 and the purge icon, once that resource is
        /// loaded.
        /// </summary>
        private void Button_Loaded(object sender, RoutedEventArgs e)
        {
            Image image = (sender as Button).Content as Image;
            (sender as Button).MinWidth = 39;
            (sender as Button).Width = 39;
            if (PRessourceViewModelPurge != null)
                image.Source = PRessourceViewModelPurge.Icone;
        }

        /// <summary>
        /// Writes the free filters in the format RapportsList_SelectionChanged parses: '&amp;'
        /// between filters, '|' between fields, Value and Libelle URI-escaped. Value is stored
        /// through its text form, so a number like 10.5 is saved as text and reloads as a string.
        /// An empty list stores null rather than an empty string, and null is skipped when the
        /// report is next selected. Both the freshly read record and the in-memory report get the
        /// new value, and the in-memory one is then saved.
        /// </summary>
        private void EnregistrerFiltre_Click(object sender, RoutedEventArgs e)
        {
            string Filtres = string.Join("&", _ReflectionSelectors.Select(w => $"{w.Key}|{w.TypeOfExpression}|{Uri.EscapeDataString($"{w.Value}")}|{Uri.EscapeDataString($"{w.Libelle}")}"));
            Z_Totalisation z_Totalisation = Repo<workEntities, Z_Totalisation>.findElement(w => w.Id == _Z_Totalisation.Id);
            if (_ReflectionSelectors.Count == 0)
            {
                z_Totalisation.Filtres = null;
                _Z_Totalisation.Filtres = null;
            }
            else
            {
                z_Totalisation.Filtres = Filtres;
                _Z_Totalisation.Filtres = Filtres;
            }
            Repo<workEntities, Z_Totalisation>.addOrUpdateElement(_Z_Totalisation);
        }
    }
}

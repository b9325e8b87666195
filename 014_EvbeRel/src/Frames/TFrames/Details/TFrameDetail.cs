/*
 * Builds a WPF detail form for one entity of type T from parameter rows (PChamp) whose
 * ElementParent equals PFenetreForId, and routes every edit back into ReflectedObject. Both
 * constructors store the mode, parent and reflected wrapper of the instance, then call
 * initFenetreDetail. That method may pre-fill a numeric Id, sizes the layout grid, may add a
 * site-sync panel, and creates one control per field through switchControl. It then links
 * filtering combos, applies dependency visibility rules and builds tabs for related lists. Edits
 * pass through dependancySwitcher, which shows or hides dependent controls and tracks failed rules
 * in PDicoDependancesForChilds, before the value is written and FormulaireChanged is set.
 */
using Microsoft.AspNet.SignalR.Client;
using EvbeRel.ENUMS;
using EvbeRel.API;
using EvbeRel.Param;
using EvbeRel.Repositories;
using EvbeRel.ReflectionApi;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using EvbeRel.InputControls;
using EvbeRel.Frames.TFrames.Lists;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Utils.API;
using System.Dynamic;

namespace EvbeRel.Frames.TFrames.Details
{
    /// <summary>
    /// TDbContext serves the entity-side lookups (Repo&lt;TDbContext, ...&gt;, Z_PersoTable), while
    /// parameter metadata is always read through paramsEntities; T is the edited entity and is
    /// passed to the base as typeof(T).
    /// </summary>
    public abstract class TFrameDetail<TDbContext, T> : FrameDetail
        where TDbContext : DbContext, new()
        where T : class, new()
    {
        /// <summary>
        /// Holds the wrapper returned by ReflectionAPI.getReflectedObjectClone; all value-change
        /// handlers write into this object.
        /// </summary>
        private ReflectedClassDual _ReflectedObject;
        private Grid _Grid;
        private Grid _GridForm;
        private bool _ActionButton = true;

        /// <summary>
        /// Created only for FDetailFirst`2 and FDetailMenu`2 windows that have list tabs; otherwise
        /// it stays null.
        /// </summary>
        private TabControlControl _TabControl;

        /// <summary>
        /// Updated by TabControlCustom_SelectionChanged, so it is -1 when the tab control has no
        /// selection.
        /// </summary>
        private int _CurrentTab = 0;

        /// <summary>
        /// Assigned only when the site-sync query returns at least one site.
        /// </summary>
        private SiteViewModel _SiteViewModel;

        public virtual ReflectedClassDual ReflectedObject { get => _ReflectedObject; set => _ReflectedObject = value; }
        public bool ActionButton { get => _ActionButton; private set => _ActionButton = value; }
        public Grid Grid { get => _Grid; set => _Grid = value; }
        public Grid GridForm { get => _GridForm; set => _GridForm = value; }
        /// <summary>
        /// Overwritten with the rule list of the last driving control handled by
        /// dependancySwitcher; null until the first such call.
        /// </summary>
        public List<PDicoDependance> PDicoDependances { get; set; } = null;
        /// <summary>
        /// Receives rules whose condition failed and loses them again when the condition matches;
        /// near the end of initFenetreDetail every control targeted by a rule still in the list is
        /// collapsed.
        /// </summary>
        public List<PDicoDependance> PDicoDependancesForChilds = new List<PDicoDependance>();
        public TabControlControl TabControl { get => _TabControl; set => _TabControl = value; }
        public int CurrentTab { get => _CurrentTab; set => _CurrentTab = value; }
        /// <summary>
        /// Filters PChamp rows by ElementParent; only the first constructor sets it, so the second
        /// constructor queries rows whose ElementParent is "".
        /// </summary>
        public string PFenetreForId = "";
        public SiteViewModel SiteViewModel { get => _SiteViewModel; set => _SiteViewModel = value; }
        /// <summary>
        /// Rebuilt on every initFenetreDetail call and searched by dependency and filter logic
        /// through ComplementControl.FieldName and TableName.
        /// </summary>
        public List<BaseControl> Controls { get; private set; }
        /// <summary>
        /// Cleared and refilled by initFenetreDetail, so a repeated call does not add duplicate
        /// tabs.
        /// </summary>
        public List<TabItemTemplateClass<TDbContext>> Tabs = new List<TabItemTemplateClass<TDbContext>>();

        /// <summary>
        /// The id becomes PFenetreForId and selects which PChamp rows make up the form;
        /// actionButton is stored before initFenetreDetail runs.
        /// </summary>
        public TFrameDetail(DetailActions action, TFrameList<TDbContext, T> parentList, string id, T instance, PFenetre_Detail pFenetre_Detail, bool actionButton = true) : base(typeof(T))
        {
            this.PFenetreForId = id;
            ActionButton = actionButton;

            this.ParentControl = parentList;
            this.Mode = action;           
            ReflectedObject = ReflectionAPI.getReflectedObjectClone(instance);
            this.PFenetre_Detail = pFenetre_Detail;
            initFenetreDetail();
        }

        /// <summary>
        /// Leaves PFenetreForId at "" and ActionButton at true, then builds the form in the same
        /// way as the other constructor.
        /// </summary>
        public TFrameDetail(DetailActions action, TFrame parentList, T instance, PFenetre_Detail pFenetre_Detail) : base(typeof(T))
        {
            this.ParentControl = parentList;
            this.Mode = action;
            ReflectedObject = ReflectionAPI.getReflectedObjectClone(instance);
            this.PFenetre_Detail = pFenetre_Detail;
            
            initFenetreDetail();
        }

    
        /// <summary>
        /// fenetreIdAppelant, when given, selects the tab whose list window has that FenetreId once
        /// the tabs are built; every other step does not depend on it.
        /// </summary>
        public void initFenetreDetail(string fenetreIdAppelant = null)
        {
            try
            {
                /// num sequentielle en cours de saisie 
                if (this.Mode == DetailActions.Ajouter)
                {
                    try
                    {
                        string nameOfType = typeof(T).Name;
                        // Id pre-fill applies only to type names starting with "FG" that expose an
                        // Id property; a name shorter than two characters makes Substring throw,
                        // and the catch below absorbs it.
                        if (nameOfType.Substring(0, 2) == "FG" && typeof(T).GetProperty("Id") != null)
                        {
                            // The PGParametre type found here only gates the step; the flag itself
                            // is read from Work.PGParametre in the first row of workEntities.
                            Type PGParametre = System.Reflection.Assembly.GetAssembly(typeof(T)).GetTypes().FirstOrDefault(t => t.Name == "PGParametre");
                            if (PGParametre != null)
                            {
                                using (var work = new Work.workEntities())
                                {
                                    Work.PGParametre param = ((work as Work.workEntities).PGParametre.FirstOrDefault());
                                    if (param != null)
                                    {
                                        object value = typeof(Work.PGParametre).GetProperty("IdNumeriqueAutomatique").GetValue(param);


                                        // A boxed null or false fails this test, so the Id is left
                                        // untouched unless the flag is exactly true.
                                        if ((value as Nullable<bool> == true))
                                        {
                                            long x = 0;
                                            var aList = Repo<TDbContext, T>.findElements();
                                            // Builds the lambda w => (string)w.Id by expression
                                            // trees, so the projection works for any T that has an
                                            // Id member.
                                            ParameterExpression w = System.Linq.Expressions.Expression.Parameter(typeof(T), "w");
                                            System.Linq.Expressions.Expression expression = w;
                                            {
                                                expression = System.Linq.Expressions.Expression.PropertyOrField(expression, "Id");
                                                UnaryExpression propertyNameExpression = System.Linq.Expressions.Expression.Convert(expression, typeof(string));
                                                Expression<Func<T, string>> func = System.Linq.Expressions.Expression.Lambda<Func<T, string>>(propertyNameExpression, w);
                                                var r = aList.Select(func).ToList<string>();
                                                if (r.Count > 0)
                                                {
                                                    // The Where clause parses each Id into x and the
                                                    // Select returns that x, so only numeric Ids count.
                                                    // For Ids "3", "A7" and "12" the max is 12 and the
                                                    // new Id becomes "13". When there are Ids but none
                                                    // is numeric, Max has no elements and throws, which
                                                    // the catch below logs.
                                                    var max_id_num = r.Where(str => Int64.TryParse(str.ToString(), out x)).Select(str => x).Max();
                                                    this.ReflectedObject.setPropertyValue("Id", (max_id_num + 1).ToString());
                                                }
                                                else
                                                {
                                                   // An empty table starts numbering at "1".
                                                   this.ReflectedObject.setPropertyValue("Id", "1");
                                                }
                                            }
                                        }

                                    }
                                }
                            }

                        }

                    }
                    catch (Exception ex)
                    {
                        // Failures are written only to the console; form construction goes on with
                        // whatever Id the instance already had.
                        Console.WriteLine(ex.Message);
                    }
                }
            }
            catch (Exception)
            {

            }
            Controls = new List<BaseControl>();
            // champListe is a query and is enumerated again by each Where, Max and foreach below.
            IQueryable<PChamp> champListe = Repo<paramsEntities, PChamp>.findElements(w => w.ElementParent == this.PFenetreForId);
            // Frames come only from fields that have a PCadre and are not explicitly hidden
            // (Visible null still counts as visible).
            var listBorder = (champListe.Where(w => w.PCadre != null && w.Visible!=false)).Select(w => w.PCadre).ToList();
            List<TBorderDetail<TDbContext, T>> _titledBorders = new List<TBorderDetail<TDbContext, T>>();
            if (listBorder.Count > 0)
            {
                // Distinct leaves one TBorderDetail per frame, however many fields it holds.
                _titledBorders = listBorder.Distinct().Select(w => new TBorderDetail<TDbContext, T>(w,this)).ToList();
            }

            // The lowest row used by any field, hidden ones included, is NoLigne plus NbLigne; a
            // field at row 4 spanning 2 gives 6, and a null NbLigne adds 0.
            var max = (from w in champListe
                       select new
                       {
                           J = w.NoLigne + ((w.NbLigne != null) ? w.NbLigne - 0 : 0)
                       }
                       ).Max(c => c.J);
            if (_titledBorders.Count > 0)
            {
                var max2 = (from w in champListe.Where(w => w.Visible != false)
                            select new
                            {
                                // The bottom of a frame is NoLigne + NbLignes, plus 1 for a shown
                                // title; a frame at row 2 with 3 lines and a title gives 6.
                                J = w.PCadre.NbLignes + w.PCadre.NoLigne + (w.PCadre.AfficherTitre != null ? ((w.PCadre.AfficherTitre == true) ? 1 : 0) : 0)
                            }
                         ).Max(c => c.J);
                if (max2 > max) max = max2;
            }
            // Ensures at least one row even when no field has a position.
            if (max < 1)  max=1;
            Grid = new Grid();
            GridForm = new Grid();
            // Star widths: with the optional site panel in column 1 at 2 stars, the form keeps 10
            // of 12 parts of the width.
            Grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(10, GridUnitType.Star) });
            Grid.Children.Add(GridForm);
            Grid.SetRow(GridForm, 0);
            Grid.SetColumn(GridForm, 0);
            GridForm.HorizontalAlignment = HorizontalAlignment.Stretch;
            GridForm.VerticalAlignment = VerticalAlignment.Stretch;
            GridForm.ShowGridLines = false;
            // GridForm has two equal star columns, and fields address them through 1-based
            // NoColonne.
            GridForm.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(5, GridUnitType.Star) });
            GridForm.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(5, GridUnitType.Star) });

            (ContainerValidAnnul.Parent as Grid).Children.Remove(ContainerValidAnnul);
            // The site panel is built only when the runtime type is the generic FDetailFirst`2 and
            // the mode is Ajouter or Modifier.
            if (this.GetType().Name == "FDetailFirst`2" && (Mode == DetailActions.Ajouter || Mode == DetailActions.Modifier))
            {
                try
                {
                    string IdDependance = "";
                    // In Ajouter mode IdDependance stays "", so the server is asked about the
                    // frame type without a specific record.
                    if (Mode == DetailActions.Modifier || Mode == DetailActions.Consulter)
                    {
                        if (ReflectedObject != null)
                        {
                            try
                            {
                                IdDependance = ReflectedObject.getPropertyValue("Id").ToString();
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                    // Defaults to false when the setting cannot be read; it is passed only to the
                    // older PWServiceSynchroApi fallback.
                    bool FLstBPSynchro = false;
                    try
                    {
                        FLstBPSynchro = SettingsPropertiesApi.getProperty<bool>("FLstBPSynchro");
                    }
                    catch (Exception)
                    {
                    }
                    SiteViewModel model = new SiteViewModel();
                    if (PWServiceSynchroApiV2.Get().IsEnabled)
                    {
                        try
                        {
                            if (!PWServiceSynchroApiV2.Get().Connected)
                            {
                                PWServiceSynchroApiV2.Get().Connect();
                                bool connected = false;
                                // Polls every 25 ms and stops once connected or once delay reaches
                                // 0, so the calling thread blocks for at most about 500 ms (20
                                // sleeps).
                                var delay = 500;
                                do
                                {
                                    if (PWServiceSynchroApiV2.Get().Connected || delay <= 0) connected = true;
                                    else System.Threading.Thread.Sleep(25);
                                    delay -= 25;
                                }
                                while (!connected);
                        
                            }
                            if (PWServiceSynchroApiV2.Get().Connected)
                            {
                                try
                                {
                                    // Waits synchronously on the SignalR invocation; each tuple
                                    // pairs a server with whether it is currently checked for this
                                    // frame type and record.
                                    List<System.Tuple<PWServiceSynchroViewModel, bool>> Listes = (List<System.Tuple<PWServiceSynchroViewModel, bool>>) PWServiceSynchroApiV2.Get().InvokeSync<List<System.Tuple<PWServiceSynchroViewModel, bool>>>("FilteredServers",TypeOfFrame.Name, IdDependance).Result;
                                    var listes2 = new List<PWServiceSynchroViewModel>();
                                    foreach (var item in Listes)
                                    {
                                        // Null tuples are skipped; the checked flag is copied onto
                                        // the server entry just added.
                                        if (item != null)
                                        {
                                            listes2.Add(item.Item1);
                                            listes2.Last().Checked = item.Item2;
                                        }

                                    }
                                    // Only Checked, Designation and Name are carried into the new
                                    // view models bound to the site panel.
                                    model = new SiteViewModel()
                                    {
                                        SyncSites = listes2.Select(w => new PWServiceSynchroViewModel() { Checked = w.Checked, Designation = w.Designation, Name = w.Name }).ToList()
                                    };
                                }
                                catch (Exception ex) { Console.WriteLine(ex.Message); }
                            }
                            else
                            {
                                // Used when the connection did not come up within the wait above.
                                model = PWServiceSynchroApi.Get(FLstBPSynchro).Servers(TypeOfFrame.Name, IdDependance);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                    // The panel is added only when at least one site is returned; any error in
                    // this whole block leaves the form without it.
                    if (model.SyncSites.Count > 0)
                    {
                        Grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) });
                        var gridSite = new SiteControl();

                        SiteViewModel = model;
                        gridSite.DataContext = model;
                        Grid.Children.Add(gridSite);
                        Grid.SetRow(gridSite, 0);
                        Grid.SetColumn(gridSite, 1);


                    }
                }
                catch (Exception) { }
            }
            // The validate/cancel container always sits in GridForm row 0, column 1, which the
            // first, taller row makes room for.
            GridForm.Children.Add(ContainerValidAnnul);
            Grid.SetRow(ContainerValidAnnul, 0);
            Grid.SetColumn(ContainerValidAnnul, 1);

            for (var i= 0;i<max;i++)
            {
                // The first row is 70 pixels high to hold ContainerValidAnnul; every further row
                // is 30 pixels.
                GridLength gridLenght= (i == 0) ? new GridLength(70) : new GridLength(30);
                GridForm.RowDefinitions.Add(new RowDefinition() { Height = gridLenght });

            }
            // After this, ControlPanelOperations holds only Grid, and Grid's first child is
            // GridForm; dependancySwitcher depends on this nesting.
            ControlPanelOperations.Children.Clear();
            ControlPanelOperations.Children.Add(Grid);
            ; int j = 0;
            bool isFirstControl = true;
            var isMini = WpfScreen.IsMini();
            foreach (PChamp item in champListe)
            {
                try
                {
                    bool affichable=true ;
                    // A field linked to a table is dropped when that table's Z_PersoTable rows
                    // exist but none is Actif; with two rows both inactive the field is not shown.
                    if(item.PDicoChamp.RefTableLiaison!=null)
                    {
                        var datas= Repo<TDbContext, Z_PersoTable>.findElements(w=>w.Table==item.PDicoChamp.RefTableLiaison);
                        if(datas!=null)
                        {
                            if(datas.Count(w=> !w.Actif)>0 && datas.Count(w => w.Actif)==0)
                            affichable = false;
                        }
                    }
                    if (affichable)
                    {
                        j += 1;
                        string nomMessage;
                        try
                        {
                            // Every path uses the field's own PMessage_Id for the label; the
                            // linked-table lookups throw when no linked field matches
                            // RefChampLiaison, and the catch then produces the same label.
                            if (item.PDicoChamp.RefTableLiaison != null)
                            {
                                var secondDicoTable = item.PDicoChamp.PDicoTable1;
                                var messageId = secondDicoTable.PMessage_Id;
                                var secondItem = secondDicoTable.PDicoChamp.First(w => w.RefChamp.ToLower() == item.PDicoChamp.RefChampLiaison.ToLower());
                                var messageId2 = secondItem.PMessage_Id;
                                nomMessage = Messages.getMessage(item.PDicoChamp.PMessage_Id, WpfScreen.IsMini());
                            }
                            else
                            {
                                nomMessage = Messages.getMessage(item.PDicoChamp.PMessage_Id, WpfScreen.IsMini());
                            }
                        }
                        catch (Exception ex)
                        {
                            nomMessage = Messages.getMessage(item.PDicoChamp.PMessage_Id, WpfScreen.IsMini());
                        }
                        BaseControl control = new BaseControl();
                        object value;
                        // FDetailFirst and FDetailMenu read the property plainly; every other
                        // subclass passes true as the second argument.
                        if (this is FDetailFirst<TDbContext, T> || this is FDetailMenu<TDbContext, T>)
                            value = ReflectedObject.getPropertyValue(item.RefChamp);
                        else
                            value = ReflectedObject.getPropertyValue(item.RefChamp, true);
                        var property = ReflectedObject.getPropertyType(item.RefChamp);
                        bool isModifiable = item.Modifiable ?? false;
                        var fieldType = item.PDicoChamp.PTypeChamp_Id.ToLower();

                        control = switchControl(item, property, value, WpfScreen.getCurrentWidth(), isFirstControl, nomMessage );
                        // Hidden rather than Collapsed, so a field with Visible null or false
                        // keeps its grid space.
                        control.Visibility = (item.Visible ?? false) ? Visibility.Visible : Visibility.Hidden;

                        Controls.Add(control);
                        isFirstControl = false;
                        // Consulter and Supprimer disable every control; in other modes Modifiable
                        // decides, and in Modifier the primary-key field is always locked.
                        if (Mode == DetailActions.Consulter || Mode == DetailActions.Supprimer)
                            control.IsEnabled = false;
                        else
                        {
                            control.IsEnabled = isModifiable;
                            if (Mode == DetailActions.Modifier && item.RefChamp == PrimaryEntityViewModel.KeyName)
                            {
                                control.IsEnabled = false;
                            }
                        }
                        // NoLigne and NoColonne are 1-based and become 0-based here. A null value
                        // throws after the control is already in Controls, so the catch below logs
                        // it and the control stays unplaced.
                        if (item.PCadre != null)
                        {
                            if (_titledBorders.FirstOrDefault(w => w.Nom == item.PCadre_Id) != null)
                            {
                                var border = _titledBorders.FirstOrDefault(w => w.Nom == item.PCadre_Id);
                                // Framed fields are positioned inside their frame's own grid,
                                // relative to the frame, with null spans passed on as they are.
                                border.setControl(control, item.NoLigne.Value - 1, item.NoColonne.Value - 1, item.NbLigne, item.NbColonne);
                            }
                        }
                        else
                        {
                            GridForm.Children.Add(control);
                            // Spans default to 1 when NbLigne or NbColonne is null.
                            setPositionGrid(control, item.NoLigne.Value - 1, item.NoColonne.Value - 1, item.NbLigne ?? 1, item.NbColonne ?? 1);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }                              
            }
            // ajouter les filtres
            filtresListTable();

            // Only frames that received at least one control are placed; their row span includes
            // the title row, so NbLignes 3 with a title spans 4 rows.
            foreach (var border in _titledBorders)
            {
                if (border.CadreDetailMainGrid.Children.Count > 0)
                {
                    GridForm.Children.Add(border.control);
                    int lignes = border.PCadre.NbLignes + ((border.PCadre.AfficherTitre != null) ? ((border.PCadre.AfficherTitre == true) ? 1 : 0) : 0);
                    int decalageLigne = border.PCadre.NbLignes;
                    int decalageCol= border.PCadre.NbColonnes;
                    setPositionGrid(border.control, border.PCadre.NoLigne-1, border.PCadre.NoColonne-1, lignes, border.PCadre.NbColonnes);
                }
            }
            // Applies the initial state of every rule whose driving control has a dependency,
            // using the value the control started with.
            List<BaseControl> containers = Controls.Where(w => w.ComplementControl.IsDepend).ToList();
            foreach (BaseControl container in containers)
            {
                if (container.PropertyInfo != null)
                {
                    dependancySwitcher(container.PropertyInfo.Name, container.InitialValue, container);
                    paramDependancySwitcher(container.PropertyInfo.Name, container.InitialValue, container);
                }
            }
            String nameTypeofFrame = "";
            if(TypeOfFrame!=null)  nameTypeofFrame = TypeOfFrame.Name;
            String nameTypeofFrame2 = nameTypeofFrame;
            // Parameter rules that target this frame type from another table: Valeur "1" shows the
            // target control, and any other value hides it.
            var param_dependances = Repo<paramsEntities, PDicoDependance>.findElements(w=> w.RefTableNiveau2 == nameTypeofFrame2 && w.RefTableNiveau2 != w.RefTableNiveau1);
            foreach (var item in param_dependances)
            {
                var c = Controls.FirstOrDefault(w=>w.ComplementControl.FieldName== item.RefChampNiveau2 && w.ComplementControl.TableName== item.RefTableNiveau2);
                if (c != null)  c.Visibility = (item.Valeur == "1") ? Visibility.Visible : Visibility.Hidden;
            }
            
            // Applied last, so controls targeted by failed rules end up Collapsed even if an
            // earlier step made them visible.
            foreach (var item in PDicoDependancesForChilds)
            {
                var c = Controls.FirstOrDefault(w => w.ComplementControl.FieldName == item.RefChampNiveau2 && w.ComplementControl.TableName == item.RefTableNiveau2);
                if (c != null) c.Visibility = Visibility.Collapsed;
            }

           
            // The tab area exists only when the window defines POnglet_Liste tabs. For
            // FDetailFirst`2 and FDetailMenu`2, ProportionOnglet 60 splits MainGridUC rows 60:40,
            // and other subclasses keep 100:0.
            if (PFenetre_Detail.POnglet.OfType<POnglet_Liste>().Count() > 0)
            {
                var proportion = 100;
                var antiproportion = 0;

                if (this.GetType().Name == "FDetailFirst`2" || this.GetType().Name == "FDetailMenu`2")
                {
                    proportion = PFenetre_Detail.ProportionOnglet ?? 100;
                    antiproportion = 100 - proportion;
                }
                MainGridUC.RowDefinitions[0].Height = new GridLength(proportion, GridUnitType.Star);
                MainGridUC.RowDefinitions[1].Height = new GridLength(antiproportion, GridUnitType.Star);
                if (this.GetType().Name == "FDetailFirst`2" || this.GetType().Name == "FDetailMenu`2")
                {
                    TabControl = new TabControlControl();
                    TabControl.TabControlCustom.SelectionChanged += TabControlCustom_SelectionChanged;
                    // Clearing here keeps a repeated initFenetreDetail from stacking old tabs.
                    if (Tabs.Count > 0) Tabs.Clear();
                    foreach (var item in PFenetre_Detail.POnglet.OfType<POnglet_Liste>().OrderBy(w => w.Ordre))
                    {
                        // Looks for the tab's Z_PersoTable row by tab Id first, then by the Id of
                        // the list window whose RefTable equals RefEntete.
                        var fp = Repo<TDbContext, Z_PersoTable>.findElement(w => w.Id == item.Id);
                        if (fp == null)
                        {
                            var fenetreListe = Repo<paramsEntities, PFenetre_Liste>.findElement(w => w.RefTable == item.RefEntete);
                            if (fenetreListe != null)
                                fp = Repo<TDbContext, Z_PersoTable>.findElement(w => w.Id == fenetreListe.Id);
                        }
                        // Walks from the entity along RefChampRelation to the related collection;
                        // its first generic argument is the row type of the tab's list.
                        NavigationObject nav = new NavigationObject(ReflectedObject.getObject(), item.RefChampRelation, false);
                        nav.Next();
                        Type t_infos = nav.getCurrentElement().GetType().GetGenericArguments()[0];
                        IEnumerable list = (nav.getCurrentElement() as IEnumerable);

                        // The icon and header come from the Z_PersoTable row when one exists, with
                        // the RefEntete resource as the fallback.
                        var bitmapImage = (fp == null) ? null : PRessourceAPI.getImage(fp.Icone);

                        if (bitmapImage == null) bitmapImage = PRessourceAPI.getImage(item.RefEntete);

                        var headerText = (fp != null && fp.Libelle != null) ? fp.Libelle : PRessourceAPI.getMessage(item.RefEntete);

                        TabItemTemplateClass<TDbContext> li = new TabItemTemplateClass<TDbContext>(t_infos, item, TypeOfFrame, list, this, headerText, bitmapImage);
                        bool actif = true;
                        if (fp != null) actif = fp.Actif;
                        // A tab is kept only if it is active (true when no Z_PersoTable row
                        // exists) and either its add button is visible and enabled or its grid
                        // already has rows.
                        bool existAdd = (byte)li.FenetreListe.BPAjouter.Visibility == (byte)Visibility.Visible && li.FenetreListe.BPAjouter.IsEnabled;
                        bool existItems = li.FenetreListe.GenericDataGrid.Items.Count > 0;
                        if ((existAdd || existItems) && actif)
                            Tabs.Add(li);

                    }
                    TabControl.TabControlCustom.ItemsSource = Tabs;
                    // Content is null when no tab survived, and that null triggers removal of the
                    // tab row below.
                    CustomControl.Content = (TabControl.TabControlCustom.Items.Count > 0) ? TabControl : null;
                    // Reselects the tab of the calling list window so a rebuild returns the user
                    // to the same tab.
                    if (fenetreIdAppelant != null)
                    {
                        try
                        {
                            Console.WriteLine(fenetreIdAppelant);
                            var selectedItem = Tabs.FirstOrDefault(w => w.FenetreListe.FenetreId == fenetreIdAppelant);
                            if (selectedItem != null)
                            {
                                TabControl.TabControlCustom.SelectedItem = selectedItem;

                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
                if (CustomControl.Content == null)
                {
                    MainGridUC.RowDefinitions.RemoveAt(1);
                }

            }
            else
            {
                // Without list tabs the second row of MainGridUC is dropped if it is still there.
                if (MainGridUC.RowDefinitions.Count > 1) MainGridUC.RowDefinitions.RemoveAt(1);
            }
            // Reset last so that values raised while controls were being set up do not count as
            // user edits.
            FormulaireChanged = false;
        }


        /// <summary>
        /// Sets attached Grid properties only; the effect applies to whichever grid the control is
        /// a child of, GridForm or a frame grid.
        /// </summary>
        private void setPositionGrid(UserControl userControl, int row = 0, int col = 0, int rowSpan = 1, int colSpan = 1)
        {
            Grid.SetRow(userControl, row);
            Grid.SetRowSpan(userControl, rowSpan);
            Grid.SetColumn(userControl, col);
            Grid.SetColumnSpan(userControl, colSpan);
        }

        /// <summary>
        /// Maps the lowercased PTypeChamp_Id to an input control, subscribes the matching change
        /// handler and sets common metadata; an unknown type yields a bare BaseControl with no
        /// handler.
        /// </summary>
        public BaseControl switchControl(PChamp item, PropertyInfo property, object value, int miniWidth = 0, bool isFirstControl = false, string message = "")
        {
            int ligne = item.NoLigne.Value;
            int col = item.NoColonne.Value;
            try
            {
                if (item.PCadre != null)
                {
                    // Inside a frame the frame's position is added, so the order reflects absolute
                    // placement.
                    ligne += item.PCadre.NoLigne;
                    col += item.PCadre.NoColonne;
                }
            }
            catch (Exception)
            {

            }

            // Row and column are each padded to two digits and concatenated; row 3 and column 12
            // give "0312", which is 312, and row 10 and column 2 give 1002.
            int ordre = int.Parse($@"{((ligne > 9) ? "" : "0")}{ligne}{((col > 9) ? "" : "0")}{col}");
            // Rules driven by this field; any rule marks the control as IsDepend, which makes
            // value changes re-evaluate visibility.
            List<PDicoDependance> dependances = Dependances.getDependances(item.PDicoChamp.RefTable, item.RefChamp);
            var control = new BaseControl();
            bool isModifiable = item.Modifiable ?? false;
            var fieldType = item.PDicoChamp.PTypeChamp_Id.ToLower();
            
            switch (fieldType)
            {
                case "int":
                    IntControl intControl = new IntControl(property, message, item.PDicoChamp, item, value as int?, miniWidth, ordre);
                    intControl.BindingValue.TextAlignment = System.Windows.TextAlignment.Right;
                    intControl.ValueChange += Control_ValueChange;
                    control = intControl;
                    break;

                case "float":
                case "numeric":
                    // float and numeric values go through Convert.ToDecimal because the stored
                    // type may not be decimal; the decimal case instead uses an as-cast, so any
                    // other boxed type arrives as null.
                    DecimalControl floatControl = new DecimalControl(property, message, item.PDicoChamp, item, (decimal?) ((value != null) ? Convert.ToDecimal(value) : (decimal?)null), miniWidth, ordre);
                    floatControl.BindingValue.TextAlignment = System.Windows.TextAlignment.Right;
                    floatControl.ValueChange += Control_ValueChange;
                    control = floatControl; 
                    break;

                case "decimal":
                    DecimalControl decimalControl = new DecimalControl(property, message, item.PDicoChamp, item, value as decimal?, miniWidth, ordre);
                    decimalControl.BindingValue.TextAlignment = System.Windows.TextAlignment.Right;
                    decimalControl.ValueChange += Control_ValueChange;
                    control = decimalControl;
                    break;

                case "text":
                case "memo":
                    TextAreaControl textareaControl = new TextAreaControl(property, message, item.PDicoChamp, item, value as string, miniWidth, ordre);
                    textareaControl.BindingValue.TextAlignment = System.Windows.TextAlignment.Left;
                    textareaControl.ValueChange += Control_ValueChange;
                    control = textareaControl;
                    break;

                case "varchar":
                    TextControl textControl = new TextControl(property, message, item.PDicoChamp, item, value as string, miniWidth, ordre);
                    textControl.BindingValue.TextAlignment = System.Windows.TextAlignment.Left;
                    textControl.ValueChange += Control_ValueChange;
                    control = textControl; 
                    break;

                case "liste":
                    ComboBoxZListControl comboControl = new ComboBoxZListControl(property, message, item.PDicoChamp, item, value as int?, miniWidth, ordre);
                    comboControl.ValueChange += Control_ValueChange;
                    control = comboControl;
                    break;

                case "listesystemrsimp":
                    ComboBoxListeSystemRsImpControl comboCodeLibelleControl = new ComboBoxListeSystemRsImpControl(property, message, item.PDicoChamp, item, value as string, miniWidth, ordre);
                    comboCodeLibelleControl.ValueChange += Control_ValueChange;
                    control = comboCodeLibelleControl;
                    break;

                // Combos bound to the linked table are subscribed to ComplexControl_ValueChange
                // only when modifiable, so read-only combos never write back.
                case "listetable":
                                       
                    if (isModifiable)
                    {
                        ComboBoxControl contenuComboBoxControl = new ComboBoxControl(item.PDicoChamp.RefTableLiaison, message, item.PDicoChamp.RefChampAfficheLiaison, value, miniWidth, item, ordre,isModifiable);
                       
                        contenuComboBoxControl.ValueChange += ComplexControl_ValueChange;
                        control = contenuComboBoxControl;
                    }
                    else
                    {
                        ComboBoxControl contenuComboBoxControl = new ComboBoxControl(item.PDicoChamp.RefTableLiaison, message, item.PDicoChamp.RefChampAfficheLiaison, value, miniWidth, item, ordre, isModifiable);
                        control = contenuComboBoxControl;
                    }

                    break;

                case "time":
                    TimeControl timeControl = new TimeControl(property, message, item.PDicoChamp, item, value as DateTime?, miniWidth, ordre);
                    timeControl.ValueChange += Control_ValueChange;
                    control = timeControl;
                    break;

                case "date":
                    DateControl dateControl = new DateControl(property, message, item.PDicoChamp, item, value as DateTime?, miniWidth, ordre);
                    dateControl.ValueChange += Control_ValueChange;
                    control = dateControl;
                    break;

                case "datetime":
                    DateTimeControl dateTimeControl = new DateTimeControl(property, message, item.PDicoChamp, item, value as DateTime?, miniWidth, ordre);
                    dateTimeControl.ValueChange += Control_ValueChange;
                    control = dateTimeControl;
                    break;

                case "bit":
                    // The checkbox constructor takes no miniWidth.
                    CheckBoxControl checkBoxControl = new CheckBoxControl(property, message, item.PDicoChamp, item, value as bool?, ordre);
                    checkBoxControl.ValueChange += Control_ValueChange;
                    control = checkBoxControl;
                    break;

                case "image":
                    ImageControl imageControl = new ImageControl(property, message, item.PDicoChamp, item, value as byte[], miniWidth, ordre);
                    imageControl.ValueChange += Control_ValueChange;
                    control = imageControl;
                    break;

                default:
                    break;
            }

            control.Fenetre = this;
            control.ComplementControl = new ComplementControl()
            {
                FieldName = item.RefChamp,
                TableName = item.Reftable,
                IsDepend = dependances.Count > 0
            };

            // Required fields get "*" added to their label through a dynamic BindingLabel lookup;
            // IsRequire is set only when the initial value is null.
            if (item.Obligatoire == true)
            {
                var value1 = (control as dynamic).BindingLabel;
                value1.Content += "*";
                if (value != null)
                    control.IsRequire = false;
                else
                    control.IsRequire = true;
            }
            // Sets the base enabled state; initFenetreDetail then adjusts it for the mode and the
            // key field.
            control.IsEnabled = isModifiable;
            return control;
        }

        /// <summary>
        /// Links combo controls for cascading filters. A combo with a PredicatFiltre parses it into
        /// selectors whose Table names another combo's RefChamp; that combo receives the selector
        /// and the two are linked both ways. OnValueChange then applies the initial filter. A combo
        /// without a predicate gets every other combo in its FilterControl.
        /// </summary>
        public void filtresListTable()
        {
            List<ComboBoxControl> lists = Controls.OfType<ComboBoxControl>().ToList();
            lists.ForEach(w =>
            {
                w.IsFilterControl = w.PChamp.PredicatFiltre != null;
                if (w.IsFilterControl)
                {
                    List<ColTabSelector> colTabSelectors = FilterInitApi.getColTabSelector(w.PChamp.PredicatFiltre);

                    foreach (var colTabSelector in colTabSelectors)
                    {
                        ComboBoxControl fieldToFilter = lists.FirstOrDefault(z => z.PChamp.RefChamp == colTabSelector.Table);
                        // Selectors naming a field that has no combo in this form are ignored.
                        if (fieldToFilter == null) continue;
                        fieldToFilter.ColTabsSelector.Add(colTabSelector);
                        w.FilterControl.Add(fieldToFilter);
                    }
                    if (w.FilterControl.Count > 0)
                    {
                        w.FilterControl.ForEach(z => { z.FilteredByControl.Add(w); });
                    }
                    w.OnValueChange();
                }
                else
                {
                    if (lists != null)
                    {
                        foreach (var item in lists.Where(z => z.PChamp.RefChamp != w.PChamp.RefChamp))
                        {
                            w.FilterControl.Add(item);
                        }
                    }
                }
            });



        }


        /// <summary>
        /// For each parameter rule on the field, reads the global parameter RefChampNiveau1: false
        /// forces the checkbox checked and disables it, and true enables it. When rules exist, the
        /// control must be a CheckBoxControl and each value a bool, or the casts throw to the
        /// caller.
        /// </summary>
        public static void paramDependancySwitcher(string propertyName, object objet, BaseControl control)
        {
            ComplementControl complement = control.ComplementControl;
            List<PDicoDependance> dependances = Dependances.getParamsDependances(complement.TableName, complement.FieldName);
            var param_object = ReflectionAPI.getReflectedObject(ParametreApi.Parametre);
            foreach (var item in dependances)
            {                
                var value_param= param_object.getPropertyValue(item.RefChampNiveau1);
                var control2 = (control as CheckBoxControl);
                if (!(bool)value_param) control2.BindingValue.IsChecked = true;
                control2.IsEnabled = (bool)value_param;
            }
        }
        /// <summary>
        /// Visibility is updated before the value is written; date and time changes update the
        /// entity but do not mark the form as changed.
        /// </summary>
        private void Control_ValueChange(string propertyName, object objet, BaseControl control)
        {
            dependancySwitcher(propertyName, objet, control);
            ReflectedObject.setPropertyValue(propertyName, objet) ;
            if (!(control is DateTimeControl || control is TimeControl)) FormulaireChanged = true;
        }
        
        /// <summary>
        /// Combos bound to a linked table store their selection through setComplexPropertyValue and
        /// always mark the form changed.
        /// </summary>
        public void ComplexControl_ValueChange(string propertyName, object objet, BaseControl control)
        {
            dependancySwitcher(propertyName, objet, control);
            ReflectedObject.setComplexPropertyValue(propertyName, objet);
            FormulaireChanged = true;
        }
        

        /// <summary>
        /// Collects the BaseControls placed directly in GridForm and those inside frame controls,
        /// reached through Content.Child.Children, then checks each rule driven by the changed
        /// field. A match shows the target and drops the rule from PDicoDependancesForChilds; a
        /// mismatch hides the target and records the rule. For example, a checked bit field gives
        /// "1", which matches Valeur "1". Errors are shown in a message box.
        /// </summary>
        private void dependancySwitcher(string propertyName, object objet, BaseControl control)
        {
            try
            {
                // Guards against a subclass having set the list to null.
                if (PDicoDependancesForChilds == null) PDicoDependancesForChilds = new List<PDicoDependance>();
                ComplementControl complement = control.ComplementControl;
                if (complement.IsDepend == true)
                {
                    List<PDicoDependance> dependances = Dependances.getDependances(complement.TableName, complement.FieldName);
                    PDicoDependances = dependances;
                    // Relies on the nesting built by initFenetreDetail:
                    // ControlPanelOperations.Children[0] is the outer Grid, and its Children[0] is
                    // GridForm.
                    var controlsGrids = new List<FrameworkElement>(((((ControlPanelOperations.Children[0] as Grid).Children[0] as Grid) as Grid).Children.OfType<FrameworkElement>()));
                    List<BaseControl> par1 = controlsGrids.OfType<BaseControl>().ToList();
                    var par2 = controlsGrids.Except(par1).Where(w => w.GetType() != typeof(StackPanel)).OfType<Object>().SelectMany(w => ((w as dynamic).Content.Child.Children as UIElementCollection).OfType<BaseControl>()).ToList();
                    var controls = new List<BaseControl>();
                    controls.AddRange(par1);
                    controls.AddRange(par2);
                    foreach (var dependance in dependances)
                    {
                        BaseControl baseControl = controls.FirstOrDefault(w => w.ComplementControl.FieldName == dependance.RefChampNiveau2 && w.ComplementControl.TableName == dependance.RefTableNiveau2);
                        // The value is normalised using the type of the rule's PDicoChamp and
                        // compared as a string with Valeur.
                        string data = switchType(objet,dependance.PDicoChamp.PTypeChamp_Id).ToString();
                        if (data==dependance.Valeur)
                        {
                            if (baseControl != null) baseControl.Visibility = Visibility.Visible;
                            PDicoDependancesForChilds.Remove(dependance);
                        }                                
                        else 
                        {
                            if (baseControl != null) baseControl.Visibility = Visibility.Hidden;
                            PDicoDependancesForChilds.Add(dependance);
                            
                        }   
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// SelectedIndex is -1 when nothing is selected.
        /// </summary>
        private void TabControlCustom_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            CurrentTab = (sender as System.Windows.Controls.TabControl).SelectedIndex;
        }

        /// <summary>
        /// Converts a value to the string form stored in dependency rules. A null bit becomes "0",
        /// true becomes "1", null dates give DateTime.MinValue as text, and negative ints throw on
        /// the unsigned conversion. The image case returns the byte array itself, so ToString on it
        /// gives the type name.
        /// </summary>
        public object switchType(object value,string sqlType)
        {
            object item = null;
            switch (sqlType)
            {
                case "int":
                    item = Convert.ToUInt32(value).ToString();
                    break;
                case "float":
                case "decimal":
                    item = Convert.ToDecimal(value).ToString();
                    break;
                case "text":
                case "memo":
                case "varchar":
                case "nvarchar":
                case "liste":
                case "listesystemrsimp":
                case "listetable":
                    item = Convert.ToString(value).ToString();
                    break;
                case "time":
                case "date":
                case "datetime":
                    item = Convert.ToDateTime(value).ToString();
                    break;
                case "bit":
                    item = Convert.ToInt32(value).ToString();
                    break;
                case "image":
                    item = value as byte[];
                    break;

                default:
                    item = Convert.ToString(value).ToString();
                    break;
            }
            return item;
        }

        /// <summary>
        /// Does nothing here; a subclass can override it to load data, with refresh passed through
        /// by the caller.
        /// </summary>
        public virtual void fillData(bool refresh = false)
        {

        }
    }
}

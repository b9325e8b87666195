/*
 * Backs a multi-select search bar over entity type T. getData filters the entity set by the typed
 * text, a fixed expression, a custom expression and related-table values. It counts the matches,
 * loads one page into CollectionT and builds a pagination control for it. A selection from the
 * popup goes through SelectionChange into ItemsT, which rejects items whose CalcReference is
 * already present; ClearItem takes an item out again. While Command is true, the code is setting
 * SelectedObject itself, and SelectionChange ignores the change. PaginationViewModel turns a match
 * count into page buttons whose commands call getData again for the chosen page.
 */
using EvbeRel;
using EvbeRel.API;
using EvbeRel.MVVM;
using EvbeRel.ReflectionApi;
using EvbeRel.Work;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Nom de la classe : MultiSearchBarViewModel
    /// Description      :
    ///                    • Cette classe est un support pour la mise en oeuvre
    ///                      de la fonctionnalité associé à une listbox.
    ///                      C'est la source des données pour le secteur correspondant
    ///                      dans la vue que se soit en lecteur ou en écriteur.
    ///                    • Cette classe renferme un récapitilatif des éléments
    ///                      selectionnés par l'utilisateur.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public sealed class MultiSearchBarViewModel<T> : ISearchBarViewModel<T> where T : class
    {

        /// <summary>
        /// Items the user has picked so far; Add and Remove on it notify the view through
        /// ObservableCollection, while replacing it goes through the ItemsT setter.
        /// </summary>
        private ObservableCollection<T> _ItemsT = new ObservableCollection<T>();


        /// <summary>
        /// Sets the starting flags and arrow, then binds the four view commands to the private
        /// handlers below.
        /// </summary>
        internal MultiSearchBarViewModel(string colName, int ordre = 0, Expression<Func<T, bool>> supExpression = null) : base(colName, ordre, supExpression)
        {
            JustObject = true;
            FullObject = false;
            Arrow = ARROWDOWN;
            OpenPopup = new BasicCommand(TogglePopup);
            SelectionOverCommand = new BasicCommand(SelectionOver);
            SelectionChangeCommand = new BasicCommand(SelectionChange);
            ClearItemT = new BasicCommand(ClearItem);
        }

        public ObservableCollection<T> ItemsT
        {
            get { return _ItemsT; }
            set
            {
                // Replacing the whole collection needs the explicit "ItemsT" notification so
                // bindings switch to the new instance.
                _ItemsT = value;
                Raise("ItemsT");
            }
        }

        public override void getData(PaginationViewModel pagination = null)
        {
            // A text filter is built only when BindingObjectValue is a non-blank string: varchar
            // columns use a substring match, other types an exact match. Blank input clears
            // Expression, so every row stays a candidate.
            if (!string.IsNullOrWhiteSpace(BindingObjectValue as string))
            {
                if (PDicoChamp.PTypeChamp_Id == "varchar")
                    Expression = ReflectionAPI.selectorObjectByT<T>(DisplayColumn, "Contains", BindingObjectValue);
                else
                    Expression = ReflectionAPI.selectorObjectByT<T>(DisplayColumn, "Equal", BindingObjectValue);
            }
            else
                Expression = null;
            workEntities db = new workEntities();
            int count = 0;
            try
            {
                // The query stays an IQueryable, so each Where below is combined into the database
                // query and nothing runs before Count.
                IQueryable<T> collectionT = db.Set<T>().AsQueryable<T>();
                // appliquer les expressions sur la collection disponible
                List<T> lesType = db.Set<T>().ToList();
                if (Expression != null)
                {
                    collectionT = collectionT.Where(Expression);
                }



                // Each filter is applied with its own Where, so a row must satisfy all of the
                // expressions that are set.
                if (SupExpression != null)
                    collectionT = collectionT.Where(SupExpression);


                if (CustomExpression != null)
                    collectionT = collectionT.Where(CustomExpression);

                try
                {
                    // The related-table filter is skipped only when the rule for window
                    // "FUniPesee" and action 107 exists and is active; a missing rule leaves Actif
                    // false, so the filter applies.
                    bool Actif = UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniPesee" && w.Z_Action_Id == 107) != null && UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniPesee" && w.Z_Action_Id == 107).Actif;
                    if (!Actif)
                    {
                        if (relatedTableFilter != null && relatedTableFilter.Count > 0)
                        {
                            // filtrer en fonction des tables liées
                            foreach (var thereLike in relatedTableFilter)
                            {
                                // For one related entry, every object in Item2 gives one Contains
                                // test on DisplayColumn, joined with Or. For example, objects
                                // showing "A" and "B" keep rows whose column contains A or B. Each
                                // entry adds its own Where, so separate entries combine with And.
                                List<ReflectionSelector> ListReflection = new List<ReflectionSelector>();
                                // on prend les valeurs de la colonne affichée
                                foreach (var lesOne in thereLike.Item2)
                                {
                                    // GetProperty returns null when the related object has no
                                    // DisplayColumn property. GetValue then throws, the inner
                                    // catch ends the loop, and filters already added stay in
                                    // place.
                                    PropertyInfo mypropertyInfo = lesOne.GetType().GetProperty(DisplayColumn);
                                    var valueOfMyProperty = mypropertyInfo.GetValue(lesOne);
                                    ListReflection.Add(new ReflectionSelector()
                                    {
                                        Key = DisplayColumn,
                                        Libelle = DisplayColumn,
                                        Value = valueOfMyProperty,
                                        TypeOfExpression = "Contains",
                                        TypeOfConcatenationExpression = "Or"
                                    });
                                }
                                var thereLikeResults = ReflectionAPI.selectorObjectByT<T>(ListReflection);
                                collectionT = collectionT.Where(thereLikeResults);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is written; the query goes on with whatever filters were
                    // added before the failure.
                    Console.WriteLine(ex.Message);
                }


                // The count is taken before paging, so it covers every match and drives the page
                // count.
                count = collectionT.Count();
                // The first load keeps 12 rows; a paged call uses the Skip and Take of the page
                // that was clicked.
                if (pagination == null)
                    collectionT = collectionT.Take(12);
                else
                    collectionT = collectionT.OrderBy(w => w != null).Skip(pagination.Skip).Take(pagination.Take);
                // Only records whether something was selected before the refresh.
                var value = SelectedObject;

                CollectionT = new ObservableCollection<T>(collectionT.ToList());
                // Command is raised while the selection is reset to the first new row, so
                // SelectionChange does not treat that reset as a user pick.
                Command = true;
                if (value != null)
                    SelectedObject = CollectionT.FirstOrDefault(); ;
                Command = false;

            }
            catch (Exception ex)
            {
                // If the query fails, CollectionT keeps its old content. Count stays 0 when the
                // failure comes before counting, which later closes the popup.
                Console.WriteLine(ex.Message);
            }

            // The first load starts at page 1 with 12 rows per page; a paged call keeps the
            // pagination it was given.
            if (pagination == null)
                PaginationBase = new PaginationViewModel(this, 1, count, 12);
            else
                PaginationBase = pagination;

            // Controls appear only when there are several pages: 30 matches give 3 pages and a
            // control, 12 matches give 1 page and none.
            if (PaginationBase.PagesCount > 1)
            {
                StackPanel = PaginationBase.getControl();
            }
            else
            {
                StackPanel = null;
            }

            if (PaginationBase.Count < 1)
                PopOpen = false;
        }

        /// <summary>
        /// Any ActionItemT value other than Add or Remove does nothing.
        /// </summary>
        public void ElementAction(T objectT, ActionItemT action)
        {
            switch (action)
            {
                case ActionItemT.Add:
                    AddElement(objectT);
                    break;
                case ActionItemT.Remove:
                    RemoveElement(objectT);
                    break;
            }
        }

        /// <summary>
        /// ajouter l'élément s'il n'est pas déjà présent
        /// </summary>
        /// <param name="objectT"></param>
        public void AddElement(T objectT)
        {
            // Null is ignored, and an item whose CalcReference is already listed is not added
            // twice.
            if (objectT != null)
                if (!checkElement(objectT))
                    ItemsT.Add(objectT);
        }

        public void RemoveElement(T objectT)
        {
            // Remove matches by the collection's default equality, not by CalcReference; an absent
            // item is a no-op.
            ItemsT.Remove(objectT);
        }
        /// <summary>
        /// instance comparable
        /// l'élément est considéré comme présent dès lors qu'un élément de la liste possède
        /// la même CalcReference que l'objet utilisé en argument
        /// </summary>
        /// <param name="objectT"></param>
        public bool checkElement(T objectT)
        {
            bool response = false;
            try
            {
                // CalcReference is read dynamically. If T has no such member, the exception is
                // swallowed and the result is false, so AddElement adds the item.
                response = ItemsT.Where(w => ((dynamic)w).CalcReference == ((dynamic)objectT).CalcReference).Count() > 0;
            }
            catch (Exception) { }
            return response;
        }
        /// <summary>
        /// Methode ouvertures et fermeture de la popup
        /// </summary>
        /// <param name="w"></param>
        private void TogglePopup(object w)
        {
            IsFocused = true;
            IsFocused = false;
            PopOpen = !PopOpen;
            // Opening reloads the first page and clears the selection under Command, so the
            // clearing is not taken as a pick.
            if (PopOpen)
            {
                Command = true;
                getData(null);
                SelectedObject = default(T);
                Command = false;
            }
        }

        /// <summary>
        /// Survol d'un élément de la popup.
        /// </summary>
        /// <param name="w"></param>
        private void SelectionOver(object w)
        {


            // Parameters that are not a T are ignored; a hovered T becomes OverObject and gets its
            // own ItemSearchViewModel.
            var objectT = w as T;
            if (objectT != null)
            {
                OverObject = objectT;
                ItemSearchViewModel = ItemSearchViewModel<T>.Set(this, OverObject);
            }
        }


        private void SelectionChange(object w)
        {
            // Runs only for user changes and only if there is something to add; SelectedObject
            // wins over the command parameter.
            if ((SelectedObject != null || w != null) && !Command)
            {
                IsFocused = true;
                IsFocused = false;
                // ChangingBySelection is true only while the item is added and the search text is
                // cleared, then reset before the popup closes.
                ChangingBySelection = true;
                T item = SelectedObject;
                if (item == null)
                {
                    item = w as T;
                }

                ElementAction(item, ActionItemT.Add);
                BindingObjectValue = "";
                ChangingBySelection = false;
                PopOpen = false;
            }
        }
        private void ClearItem(object w)
        {
            ElementAction(w as T, ActionItemT.Remove);
            // Besides removing the item, this resets Valeur and closes the popup.
            Valeur = null;
            ChangingBySelection = false;
            PopOpen = false;
        }



    }

    /// <summary>
    /// Page positions are 1-based. Min and Max span 1 to PagesCount, and TakeAround is the number
    /// of neighbour pages shown on each side in the large layout.
    /// </summary>
    public class PaginationViewModel
    {
        public int Count;
        public int PagesCount;
        public int CurrentPosition;
        public int Take;
        public int Skip;
        public int Min;
        private ISearchBarViewModel ISearchBarViewModel { get; set; }
        public int Max = 0;
        public int TakeAround = 2;
        public PaginationViewModel(ISearchBarViewModel iSearchBarViewModel, int currentPosition, int count, int take)
        {
            this.ISearchBarViewModel = iSearchBarViewModel;
            Count = count;
            Take = take;
            // Ceiling division: 30 matches at 12 per page give 2 + 1 = 3 pages, 24 give exactly 2,
            // and 0 gives 0. A take of 0 would throw on division.
            PagesCount = (Count / Take) + ((Count % Take) > 0 ? 1 : 0);
            CurrentPosition = currentPosition;
            // Page 3 at 12 per page skips 24 rows.
            Skip = (CurrentPosition - 1) * Take;
            Min = 1;
            Max = PagesCount;
        }
        public Button CreateButton(string symbol, int position, int count, int take, bool isSelected = false)
        {
            Button but = new Button()
            {
                Style = StyleButtonPesee,
                Foreground = Color
            };
            but.Content = symbol;
            but.Command = getButtonCommand(position, count, take);
            if (isSelected)
                but.FontWeight = System.Windows.FontWeights.ExtraBold;
            return but;
        }
        /// <summary>
        /// Both static resources are read from Application.Current once, when the type is first
        /// used, so the "ButtonPesee" and "DarkColorBrush1" keys must exist by then.
        /// </summary>
        public static Style StyleButtonPesee { get; private set; } = (Style)Application.Current.Resources["ButtonPesee"];



        /// <summary>
        /// Layout is &lt;&lt; &lt; ••• n-2 n-1 [n] n+1 n+2 ••• &gt; &gt;&gt;. Page 6 of 20 shows 4
        /// to 8 with both ellipses; page 2 shows 1 to 4 with only the right ellipsis.
        /// </summary>
        public void getControlBig(StackPanel stackPanel)
        {

            stackPanel.Children.Add(CreateButton("\u00A0<<\u00A0", 1, Count, Take));
            stackPanel.Children.Add(CreateButton("\u00A0<\u00A0", CurrentPosition > 1 ? CurrentPosition - 1 : 1, Count, Take));
            if (CurrentPosition - TakeAround > 1)
                stackPanel.Children.Add(CreateLabel("•••"));

            List<Button> firstButton = new List<Button>();
            // The loop walks backwards from the current page, so each button is inserted at the
            // front to keep them in ascending order.
            for (int j = 1; j <= TakeAround; j++)
                if (CurrentPosition - j >= 1)
                    firstButton.Insert(0, CreateButton(String.Format("\u00A0{0}\u00A0", CurrentPosition - j), CurrentPosition - j, Count, Take));
                else
                    break;


            foreach (var item in firstButton)
                stackPanel.Children.Add(item);

            stackPanel.Children.Add(CreateButton(String.Format("\u00A0{0}\u00A0", CurrentPosition), CurrentPosition, Count, Take, true));

            for (int j = 1; j <= TakeAround; j++)
                if (CurrentPosition + j <= PagesCount)
                    stackPanel.Children.Add(CreateButton(String.Format("\u00A0{0}\u00A0", CurrentPosition + j), CurrentPosition + j, Count, Take));
                else
                    break;

            if (CurrentPosition + TakeAround < PagesCount)
                stackPanel.Children.Add(CreateLabel("•••"));

            // "Next" goes one page forward, but from the second-to-last page on it targets Max.
            // Page 19 of 20 and page 20 of 20 both lead to 20.
            stackPanel.Children.Add(CreateButton("\u00A0>\u00A0", CurrentPosition < (Max - 1) ? CurrentPosition + 1 : Max, Count, Take));
            stackPanel.Children.Add(CreateButton("\u00A0>>\u00A0", Max, Count, Take));

        }

        /// <summary>
        /// Small layout: a "previous" button, every page number with the current one in bold, then
        /// "next".
        /// </summary>
        public void getControlLittle(StackPanel stackPanel)
        {

            stackPanel.Children.Add(CreateButton("\u00A0<\u00A0", CurrentPosition > 1 ? CurrentPosition - 1 : 1, Count, Take));
            for (int j = 0; j < PagesCount; j++)
            {
                var number = j + 1;

                stackPanel.Children.Add(CreateButton(String.Format("\u00A0{0}\u00A0", number), number, Count, Take, CurrentPosition == number));
            }
            stackPanel.Children.Add(CreateButton("\u00A0>\u00A0", CurrentPosition < (Max - 1) ? CurrentPosition + 1 : Max, Count, Take));

        }

        public static SolidColorBrush Color = (SolidColorBrush)Application.Current.Resources["DarkColorBrush1"];
        public Label CreateLabel(string symbol)
        {
            Label but = new Label()
            {
                Foreground = Color
            };
            but.Content = symbol;
            return but;
        }
        public StackPanel getControl()
        {
            StackPanel stackPanel = new StackPanel();
            stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
            stackPanel.Orientation = Orientation.Horizontal;

            // Fewer than 10 pages lists every number; otherwise only a window around the current
            // page is shown.
            if (PagesCount < 10)
            {
                getControlLittle(stackPanel);
            }
            else
            {
                getControlBig(stackPanel);
            }

            return stackPanel;
        }
        public virtual ICommand getButtonCommand(int position, int count, int take)
        {
            // Each button captures its own position, count and take. Clicking passes a fresh
            // PaginationViewModel to getData, which uses its Skip and Take and keeps it as
            // PaginationBase. The count is the one captured when the button was built.
            return new BasicCommand(w => this.ISearchBarViewModel.getData(new PaginationViewModel(this.ISearchBarViewModel, position, count, take)));
        }
    }



}

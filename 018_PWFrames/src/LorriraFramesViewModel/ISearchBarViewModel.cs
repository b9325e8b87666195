/*
 * Base search bar view model for one entity type T, bound to a single column of it. The
 * constructor looks up metadata by T's type name: the table map gives the custom filter, icon,
 * message and reference column, with a resource lookup as the icon fallback. It also loads the
 * PDicoChamp row for the column. The Return, Left and Right commands drive selection and paging
 * while the popup is open. Related-table filters are kept as name and list pairs that callers add,
 * replace or remove.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Controls;
using EvbeRel.API;
using EvbeRel.Extended.ViewModel;
using EvbeRel.MVVM;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;

namespace PW.Frames.LorriraFramesViewModel
{
    public abstract class ISearchBarViewModel<T> : ISearchBarViewModel
    {
        public ISearchBarViewModel(string colName, int ordre = 0, Expression<Func<T, bool>> supExpression=null)
        {
            // The null-conditional leaves CustomExpression null when T has no table map.
            CustomExpression = TableMap.GetTable(typeof(T).Name)?.Expr;
            _relatedTableFilter = new List<Tuple<string,List<T>>>();
            TypeOfT = typeof(T);
            Ordre = ordre;
            SupExpression = supExpression;
            // GetProperty returns null when colName is not a public property of T, so Property can
            // be null.
            Property = typeof(T).GetProperty(colName);
            var maptable = TableMap.GetTable(typeof(T).Name);
            PDicoChamp = Repo<EvbeRel.Param.paramsEntities, EvbeRel.Param.PDicoChamp>.findElement(w => w.RefChamp == colName && w.RefTable == typeof(T).Name);
            // Libelle below reads IconeTable.Message, whichever branch filled IconeTable.
            if (maptable != null)
                IconeTable = new PRessourceViewModel() { Icone = PRessourceAPI.getImage(maptable.Image), Message=maptable.Message };
            else
                IconeTable = PRessourceAPI.getRessource(typeof(T).Name, TypeRessource.PDicoTable);

            Libelle = IconeTable.Message;
            DisplayColumn = colName;
            if (maptable != null)
            {
                // Only the first column flagged IsReference is used; with none, ReferenceColumn
                // stays unset.
                var a = maptable.ColumnMaps.FirstOrDefault(w => w.IsReference);
                if (a != null)
                    ReferenceColumn = a.ColumnMapObject;
            }

            Return = new BasicCommand(w =>
            {
                // Return does nothing while the popup is closed.
                if(PopOpen)
                    SelectionChangeCommand.Execute(null);
            });
            Left = new BasicCommand(w =>
            {
                // The command parameter is expected to be the bound TextBox; the direction is -1
                // for Left and +1 for Right.
                var tb = w as TextBox;
                LeftRightMove(tb, tb.Text.Length, -1);
            });
            Right = new BasicCommand(w =>
            {
                var tb = w as TextBox;
                LeftRightMove(tb, tb.Text.Length, 1);
            });
        }
        
        public void LeftRightMove(TextBox textBox, int textLength, int pm)
        {
            // Arrows change pages only when the popup is open, there are several pages and an item
            // is selected; every other case goes to LeftRightPosition.
            if (PopOpen && PaginationBase != null)
            {
                if (PaginationBase.PagesCount > 1)
                {
                    if (SelectedObject != null)
                    {
                        // With 5 pages, +1 from page 5 gives 6 and -1 from page 1 gives 0, so
                        // nothing happens, and there is no fallback to LeftRightPosition; -1 from
                        // page 2 loads page 1, keeping Count and Take.
                        if (PaginationBase != null && PaginationBase.CurrentPosition + pm <= PaginationBase.PagesCount && !(PaginationBase.CurrentPosition + pm < 1))
                        {
                            getData(new PaginationViewModel(this, PaginationBase.CurrentPosition + pm, PaginationBase.Count, PaginationBase.Take));
                        }
                    }
                    else
                    {
                        LeftRightPosition(textBox, textLength, pm);
                    }
                }
                else
                {
                    LeftRightPosition(textBox, textLength, pm);
                }
            }
            else
            {
                LeftRightPosition(textBox, textLength, pm);
            }
        }

        ObservableCollection<T> _CollectionT;

        public ObservableCollection<T> CollectionT
        {
            get { return _CollectionT; }
            set { _CollectionT = value; Raise(nameof(CollectionT)); }
        }

        internal Expression<Func<T, bool>> Expression;
        /// <summary>
        /// Set in the constructor from the table map's Expr.
        /// </summary>
        internal Expression<Func<T, bool>> CustomExpression;
        Expression<Func<T, bool>> _SupExpression;

        public Expression<Func<T, bool>> SupExpression
        {
            get { return _SupExpression; }
            set { _SupExpression = value; }
        }


        List<Tuple<string, List<T>>> _relatedTableFilter;

        public List<Tuple<string, List<T>>> relatedTableFilter
        {
            get { return _relatedTableFilter; }
            set { _relatedTableFilter = value; }
        }

        public void AddOrUpdateRelatedTableFilter(string relatedTable, List<T> elements)
        {
            if (relatedTableFilter == null)
                relatedTableFilter = new List<Tuple<string, List<T>>>();
            // Drops the first entry with this name and appends the new one, so a repeated name
            // moves to the end holding the new list.
            var a = relatedTableFilter.FirstOrDefault(w => w.Item1 == relatedTable);
            if (a != null)
                relatedTableFilter.Remove(a);
            relatedTableFilter.Add(new Tuple<string, List<T>>(relatedTable, elements));
        }

        public void RemoveRelatedTableFilter(string relatedTable)
        {
            // A null list is replaced by an empty one; an unknown name changes nothing.
            if (relatedTableFilter == null)
                relatedTableFilter = new List<Tuple<string, List<T>>>();
            var a = relatedTableFilter.FirstOrDefault(w => w.Item1 == relatedTable);
            if (a != null)
                relatedTableFilter.Remove(a);
        }

        public List<T> CreateListeOfT()
        {
            return new List<T>();
        }

        T _SelectedObject;

        /// <summary>
        /// A non-null selection turns Left and Right into page moves when the popup is open with
        /// several pages.
        /// </summary>
        public T SelectedObject
        {
            get { return _SelectedObject; }
            set { _SelectedObject = value; Raise("SelectedObject"); }
        }



        T _OverObject;

        public T OverObject
        {
            get { return _OverObject; }
            set { _OverObject = value; Raise("OverObject"); }
        }

        ItemSearchViewModel<T> _ItemSearchViewModel;

        public ItemSearchViewModel<T> ItemSearchViewModel
        {
            get { return _ItemSearchViewModel; }
            set { _ItemSearchViewModel = value; Raise("ItemSearchViewModel"); }
        }



    }
}

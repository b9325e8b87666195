/*
 * Fills the search bars of a weighing form from a movement record and sorts them into mandatory
 * and optional lists. Each AffectPeseeToForm overload calls, by name through ReflectionAPI, a
 * generic method typed by search.TypeOfT. That method selects the object TableMap finds in the
 * movement, or else shows a property value. CheckLevel fills the two lists that ActiviteComplement
 * then merges to attach change and focus-loss handlers.
 */
using EvbeRel;
using EvbeRel.Extended.ViewModel;
using EvbeRel.MVVM;
using EvbeRel.ReflectionApi;
using EvbeRel.Work;
using System;
using System.Linq;
using System.Reflection;

namespace PW.Frames.LorriraFramesViewModel
{
    public partial class FUniPeseeActiviteFichierViewModel : Notify
    {
        internal void AffectPeseeToForm(ISearchBarViewModel search)
        {
            // The method is looked up by its name string, so renaming the generic method breaks
            // this call only at run time.
            ReflectionAPI.invokeMethod(this, "AffectPeseeToFormGenerique",
                BindingFlags.Instance | BindingFlags.NonPublic, new Type[] { search.TypeOfT },
                new object[] { search });
        }
        internal void AffectPeseeToForm(ISearchBarViewModel search,
            FHMouvement fHMouvement)
        {
            ReflectionAPI.invokeMethod(this, "AffectUnePeseeToFormGenerique",
                BindingFlags.Instance | BindingFlags.NonPublic, new Type[] { search.TypeOfT },
                new object[] { search, fHMouvement });
        }
        internal void AffectPeseeToFormGenerique<T>(SearchBarViewModel<T> search)
            where T : class, new()
        {
            // Without a parent or a current movement, the bar is left untouched.
            if (Parent != null && Parent.FHMouvement != null)
            {
                object item = TableMap.ObjectFromItem(typeof(T).Name, Parent.FHMouvement);
                if (item != null)
                {
                    search.SelectedObject = (T)item;
                    // Running SelectionChangeCommand after setting SelectedObject lets the bar's
                    // selection handlers act on the preset value.
                    search.SelectionChangeCommand.Execute(null);

                    // The type is matched by name, so the parent also keeps the vehicle or badge
                    // found in the movement.
                    if (search.TypeOfT.Name == "FGVehicule")
                        Parent.FGVehicule = item as FGVehicule;

                    if (search.TypeOfT.Name == "FGBadge")
                        Parent.FGBadge = item as FGBadge;

                    // Bars with FullObject also receive the whole movement as edit item, in both
                    // branches.
                    if (search.FullObject)
                        search.SetEditItem(Parent.FHMouvement);
                }
                else
                {
                    // No linked object was found, so the bar shows the stored value instead, and a
                    // null value leaves BindingValue unchanged.
                    object propValue = TableMap.PropertyValueFromItem(typeof(T).Name, Parent.FHMouvement, search.FullObject);
                    if (propValue != null)
                    {
                        // ChangingBySelection is raised only around this assignment.
                        search.ChangingBySelection = true;
                        search.BindingValue = propValue;
                        search.ChangingBySelection = false;
                    }
                    if (search.FullObject)
                        search.SetEditItem(Parent.FHMouvement);
                }
            }
        }
        /// <summary>
        /// Same steps as AffectPeseeToFormGenerique, but on a given movement instead of the
        /// parent's, and a null movement does nothing.
        /// </summary>
        internal void AffectUnePeseeToFormGenerique<T>(SearchBarViewModel<T> search,
            FHMouvement fHMouvement)
           where T : class, new()
        {
            if (fHMouvement != null)
            {
                object item = TableMap.ObjectFromItem(typeof(T).Name, fHMouvement);
                if (item != null)
                {
                    search.SelectedObject = (T)item;
                    search.SelectionChangeCommand.Execute(null);
                    if (search.TypeOfT.Name == "FGVehicule")
                        Parent.FGVehicule = item as FGVehicule;

                    if (search.TypeOfT.Name == "FGBadge")
                        Parent.FGBadge = item as FGBadge;

                    if (search.FullObject)
                        search.SetEditItem(fHMouvement);
                }
                else
                {
                    object propValue = TableMap.PropertyValueFromItem(typeof(T).Name, fHMouvement, search.FullObject);
                    if (propValue != null)
                    {
                        search.ChangingBySelection = true;
                        search.BindingValue = propValue;
                        search.ChangingBySelection = false;
                    }
                    if (search.FullObject)
                        search.SetEditItem(fHMouvement);
                }
            }
        }
        /// <summary>Range la barre de recherche d'un fichier de l'activité : obligatoire ou facultatif selon le mode de pesée</summary>
        internal void CheckLevel(ISearchBarViewModel search, object activite)
        {
            // Because the value is dynamic, an activity object without one of the three flags
            // fails only at run time.
            dynamic fichier = activite;
            bool obligatoire;
            // Without a parent, mode is 0 and sortie is false, so the entry flag decides.
            int mode = Parent != null ? Parent.ModePeseeSelection.Key : 0;
            bool sortie = Parent != null && Parent.FUniPeseesEntreeViewModel != null && Parent.FUniPeseesEntreeViewModel.PeseeEntreeSelectionnee != null;
            // Mode key 2 is checked first: with an entry weighing selected, mode 2 reads the tare
            // flag and mode 1 reads the exit flag.
            if (mode == 2) obligatoire = fichier.ObligatoirePeseeAvecTareOperateur;
            else if (sortie) obligatoire = fichier.ObligatoirePeseeSortieOperateur;
            else obligatoire = fichier.ObligatoirePeseeEntreeOperateur;
            if (obligatoire) ActiviteFichiersObligatoires.Add(search);
            else ActiviteFichiersFacultatifs.Add(search);
        }

        internal void ActiviteComplement()
        {
            // Both lists are visited together in Ordre order.
            var source = ActiviteFichiersObligatoires.Concat(ActiviteFichiersFacultatifs).OrderBy(w => w.Ordre);
            foreach (ISearchBarViewModel item in source)
            {
                // Unsubscribing first keeps a repeated call from attaching the handler twice.
                item.ItemChanged -= UnderItem_ItemChanged;
                item.ItemChanged += UnderItem_ItemChanged;

                item.LostFocus = new EvbeRel.MVVM.BasicCommand(w =>
                {
                    try
                    {
                        switch (item)
                        {
                            case SearchBarViewModel<FGVehicule> btoItem:
                                if (!btoItem.IsFocused)
                                {
                                    // On focus loss with no resolved vehicle, the typed text is
                                    // kept in the parent, and it is cleared once a vehicle is
                                    // resolved.
                                    if (btoItem.ItemT == null)
                                    {
                                        if (btoItem.BindingValue == null)
                                            Parent.fGVehiculeBindingValue = null;
                                        else
                                            Parent.fGVehiculeBindingValue = btoItem.BindingValue.ToString();
                                    }
                                    else
                                        Parent.fGVehiculeBindingValue = null;
                                }
                                break;
                            case SearchBarViewModel<FGBadge> bdgItem:
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                });
            }
        }
    }
}

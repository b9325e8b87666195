/*
 * Propagates a change made in one search bar of a weighing activity form to the other search bars.
 * When a bar's item changes, vehicle and badge choices are copied to Parent. Related bars that are
 * still empty are filled by reading properties of the chosen item through reflection. Properties
 * that hold collections become related-table filters on the matching bars. When a product,
 * destination, origin or third-party bar changes, an activity record read from the database
 * decides which of those choices narrow the allowed CAP entries, and in some modes a lone match is
 * selected. Parent then refreshes its entries collection for the sender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using EvbeRel.Work;
using System.ComponentModel;
using EvbeRel.Params;
using EvbeRel.MVVM;

namespace PW.Frames.LorriraFramesViewModel
{
    public partial class FUniPeseeActiviteFichierViewModel : Notify
    {
        /// <summary>
        /// Handler for a search bar's property change. Every step depends on sender being an
        /// ISearchBarViewModel, so any other sender makes the method do nothing.
        /// </summary>
        private void UnderItem_ItemChanged(object sender, PropertyChangedEventArgs e)
        {
            // Deferred query, so both lists are enumerated and sorted again by Ordre on each
            // lookup below. When two bars share a generic type, FirstOrDefault returns the one
            // with the lower Ordre.
            var activites = ActiviteFichiersObligatoires.Concat(ActiviteFichiersFacultatifs).OrderBy(w => w.Ordre);

            // The as-cast yields null for senders that are not search bars, and every later block
            // checks for that null.
            var typeSearchBar = sender as ISearchBarViewModel;

            // Vehicle and badge choices are mirrored onto Parent, including null when the bar is
            // cleared.
            if (typeSearchBar is SearchBarViewModel<FGVehicule>)
            {
                Parent.FGVehicule = (typeSearchBar as SearchBarViewModel<FGVehicule>).ItemT;
            }
            if (typeSearchBar is SearchBarViewModel<FGBadge>)
            {
                Parent.FGBadge = (typeSearchBar as SearchBarViewModel<FGBadge>).ItemT;
            }

            if (typeSearchBar != null)
            {
                //pivot
                if (typeSearchBar.ItemT != null)
                {
                    // UnderSearchBar holds type names. Each is matched against the name of the
                    // first generic argument of an activity bar's runtime type, and names with no
                    // matching bar are dropped by the Where.
                    var searchBars2 = typeSearchBar.UnderSearchBar.Select(a => activites.FirstOrDefault(w => w.GetType().GetGenericArguments()[0].Name == a)).Where(w => w != null);
                    // Ascending sort by how many names a target shares with the sender's list. For
                    // example, a target sharing 0 names is filled before one sharing 2, and ties
                    // keep their Ordre order.
                    searchBars2 = searchBars2.OrderBy(w => w.UnderSearchBar.Intersect(typeSearchBar.UnderSearchBar).Count());
                    foreach (var t in searchBars2)
                    {
                        var inner_un = t;
                        if (inner_un != null)
                        {
                            // Only empty targets are filled, so a choice already made is not
                            // overwritten. The value comes from the sender item's property named
                            // like the target's TypeOfT. For example, a target typed FGTiers reads
                            // the sender item's FGTiers property.
                            if (inner_un.ItemT == null)
                            {
                                inner_un.ItemT = typeSearchBar.ItemT.GetType().GetProperty(t.TypeOfT.Name).GetValue(typeSearchBar.ItemT);
                            }
                        }
                    }
                }

                //is single item
                try
                {
                    // Each UnderIsSingleSearchBar pair holds a target type name in Item1 and a
                    // property name on the sender's item in Item2. Bars are matched and ordered
                    // the same way as in the block above.
                    var UnderTypeBar = typeSearchBar.UnderIsSingleSearchBar.Select(a => activites.FirstOrDefault(w => w.GetType().GetGenericArguments()[0].Name == a.Item1)).Where(w => w != null);
                    UnderTypeBar = UnderTypeBar.OrderBy(w => w.UnderIsSingleSearchBar.Intersect(typeSearchBar.UnderIsSingleSearchBar).Count());
                    foreach (var item in UnderTypeBar)
                    {
                        var inner = item;

                        if (inner != null)
                        {
                            // Recovers this target's pair, because Item2 names both the collection
                            // property to read and the key of the filter to set or remove.
                            var keyValuePair = typeSearchBar.UnderIsSingleSearchBar.FirstOrDefault(w => w.Item1 == item.TypeOfT.Name.ToString());
                            if (keyValuePair != null)
                            {
                                if (typeSearchBar.ItemT != null)
                                {
                                    // GetProperty returns null when the sender's item type has no
                                    // property of that name, and the target and its filter are
                                    // then left unchanged.
                                    var isSingleSearchBar = typeSearchBar.ItemT.GetType().GetProperty(keyValuePair.Item2);
                                    if (isSingleSearchBar != null)
                                    {
                                        // Declared dynamic so that Enumerable.Count and
                                        // FirstOrDefault bind at run time to whatever collection
                                        // type the property returns.
                                        dynamic value = isSingleSearchBar.GetValue(typeSearchBar.ItemT);

                                        if (inner.ItemT == null)
                                        {
                                            // When there is exactly one related row and the target
                                            // is empty, that row's property named after the target
                                            // type becomes the target's item.
                                            if (value != null && Enumerable.Count(value) == 1)
                                            {
                                                var list1 = Enumerable.FirstOrDefault(value);
                                                var list = list1.GetType().GetProperty(item.TypeOfT.Name);
                                                inner.ItemT = list.GetValue(list1);
                                            }
                                        }

                                        // Each related row adds its target-typed property to a new
                                        // list. For example, three rows give a three-element list,
                                        // stored as the filter under key Item2.
                                        if (value != null && Enumerable.Count(value) > 0)
                                        {
                                            // CreateListeOfT supplies a list typed for the
                                            // target's T so that Add accepts the values. A null
                                            // result skips the filter step entirely.
                                            dynamic valueIsList1 = inner.CreateListeOfT();
                                            if (valueIsList1 != null)
                                            {
                                                foreach (var item1 in (IEnumerable)value)
                                                {
                                                    var trr = item1.GetType().GetProperty(item.TypeOfT.Name);

                                                    var tr = trr.GetValue(item1);

                                                    valueIsList1.Add(tr);
                                                }

                                                inner.AddOrUpdateRelatedTableFilter(keyValuePair.Item2, valueIsList1);

                                                if (inner.ItemT != null)
                                                {
                                                    // After the filter is applied, a target that holds
                                                    // an item has it cleared through ClearItem.
                                                    inner.ClearItem();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A null or empty collection removes the filter stored
                                            // under the property name, so that property no longer
                                            // restricts the target.
                                            inner.RemoveRelatedTableFilter(keyValuePair.Item2);
                                        }
                                    }
                                }
                                else
                                {
                                    // The sender was cleared, so its filter is taken off each
                                    // related target.
                                    inner.RemoveRelatedTableFilter(keyValuePair.Item2);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A reflection or run-time binding failure skips the remaining targets of this
                    // block. Its message goes to the console and the method goes on to the CAP
                    // step.
                    Console.WriteLine(ex.Message);
                }
            }

            //Refresh
            try
            {
                // CAP candidates are recalculated only when the sender is one of the four criteria
                // bars. Any failure here, database errors included, is discarded silently.
                if ((typeSearchBar != null) && (typeSearchBar is SearchBarViewModel<FGProduit> || typeSearchBar is SearchBarViewModel<FGDestination> || typeSearchBar is SearchBarViewModel<FGOrigine> || typeSearchBar is SearchBarViewModel<FGTiers>))
                {
                    FGProduit fgProduit = null;
                    FGDestination fgDestination = null;
                    FGTiers fgTiers = null;
                    FGOrigine fgOrigine = null;
                    SearchBarViewModel<FGCAP> syncBindingCAP = null;


                    // Records the current item of each criteria type. The optional list is scanned
                    // second, so its bar wins when a type appears in both lists, and the last bar
                    // of a type within a list wins.
                    foreach (ISearchBarViewModel item in ActiviteFichiersObligatoires)
                    {
                        if (item is SearchBarViewModel<FGProduit>) fgProduit = (item as SearchBarViewModel<FGProduit>).ItemT;
                        else if (item is SearchBarViewModel<FGDestination>) fgDestination = (item as SearchBarViewModel<FGDestination>).ItemT;
                        else if (item is SearchBarViewModel<FGOrigine>) fgOrigine = (item as SearchBarViewModel<FGOrigine>).ItemT;
                        else if (item is SearchBarViewModel<FGTiers>) fgTiers = (item as SearchBarViewModel<FGTiers>).ItemT;
                        else if (item is SearchBarViewModel<FGCAP>) syncBindingCAP = item as SearchBarViewModel<FGCAP>;
                    }

                    foreach (ISearchBarViewModel item in ActiviteFichiersFacultatifs)
                    {
                        if (item is SearchBarViewModel<FGProduit>) fgProduit = (item as SearchBarViewModel<FGProduit>).ItemT;
                        else if (item is SearchBarViewModel<FGDestination>) fgDestination = (item as SearchBarViewModel<FGDestination>).ItemT;
                        else if (item is SearchBarViewModel<FGOrigine>) fgOrigine = (item as SearchBarViewModel<FGOrigine>).ItemT;
                        else if (item is SearchBarViewModel<FGTiers>) fgTiers = (item as SearchBarViewModel<FGTiers>).ItemT;
                        else if (item is SearchBarViewModel<FGCAP>) syncBindingCAP = item as SearchBarViewModel<FGCAP>;
                    }

                    // Nothing happens when neither list contains a CAP bar.
                    if (syncBindingCAP != null)
                    {
                        // Only recalculated while the CAP bar has neither an item nor a bound
                        // value, so an existing choice is never narrowed or replaced.
                        if (syncBindingCAP.ItemT == null && syncBindingCAP.BindingObjectValue == null)
                        {
                            // The context is disposed at the end of this block. The CAP entities
                            // handed to the filter or the item come from this context.
                            using (workEntities context = new workEntities())
                            {
                                List<FGCAP> cap = null;

                                bool result = false;

                                // ExpressionActivite selects the activity record. If none is found
                                // the switch is skipped, cap stays null and the CAP filter is
                                // removed.
                                var activité = context.PAActivite.FirstOrDefault(ExpressionActivite);
                                if (activité != null)
                                    switch (activité.FGCAP_ModeSelectionAutomatique)
                                    {
                                        // Mode 21: CAPs for this third party or with no third
                                        // party, narrowed to those linked to the product. For
                                        // example, third party gives {A,B,C}, product gives
                                        // {B,C,D}, and cap becomes {B,C}.
                                        case 21://Produit\Tiers
                                            if (fgProduit != null && fgTiers != null)
                                            {
                                                cap = context.FGCAP.Where(w => w.FGTiers.Id == fgTiers.Id || w.FGTiers == null).ToList();

                                                // Each narrowing step loads the full linked list and
                                                // keeps only entries already in cap, using Contains,
                                                // so the intersection is computed in memory.
                                                if (cap == null)
                                                    cap = context.FGCAP_Produit.Where(w => w.FGProduit.Id == fgProduit.Id).Select(w => w.FGCAP).ToList();
                                                else
                                                    cap = context.FGCAP_Produit.Where(w => w.FGProduit.Id == fgProduit.Id).Select(w => w.FGCAP).ToList().Where(i => cap.Contains(i)).ToList();
                                            }
                                            // If a required choice is missing, cap stays null and
                                            // the filter is removed below.
                                            break;
                                        // Mode 22: destination-linked CAPs intersected with
                                        // product-linked CAPs.
                                        case 22://Produit\Destination
                                            if (fgProduit != null && fgDestination != null)
                                            {
                                                cap = context.FGCAP_Destination.Where(w => w.FGDestination.Id == fgDestination.Id).Select(w => w.FGCAP).ToList();

                                                if (cap == null)
                                                    cap = context.FGCAP_Produit.Where(w => w.FGProduit.Id == fgProduit.Id).Select(w => w.FGCAP).ToList();
                                                else
                                                    cap = context.FGCAP_Produit.Where(w => w.FGProduit.Id == fgProduit.Id).Select(w => w.FGCAP).ToList().Where(i => cap.Contains(i)).ToList();
                                            }
                                            break;
                                        // Mode 23: origin-linked CAPs intersected with
                                        // product-linked CAPs.
                                        case 23://Produit\Origine
                                            if (fgProduit != null && fgOrigine != null)
                                            {
                                                cap = context.FGCAP_Origine.Where(w => w.FGOrigine.Id == fgOrigine.Id).Select(w => w.FGCAP).ToList();

                                                if (cap == null)
                                                    cap = context.FGCAP_Produit.Where(w => w.FGProduit.Id == fgProduit.Id).Select(w => w.FGCAP).ToList();
                                                else
                                                    cap = context.FGCAP_Produit.Where(w => w.FGProduit.Id == fgProduit.Id).Select(w => w.FGCAP).ToList().Where(i => cap.Contains(i)).ToList();
                                            }
                                            break;
                                        // Mode 31: third party (or none), then product, then
                                        // destination, each step narrowing the previous result.
                                        case 31://Tiers\Produit\Destination
                                            if (fgProduit != null && fgTiers != null && fgDestination != null)
                                            {
                                                cap = context.FGCAP.Where(w => w.FGTiers.Id == fgTiers.Id || w.FGTiers == null).ToList();

                                                if (cap == null)
                                                    cap = context.FGCAP_Produit.Where(w => w.FGProduit.Id == fgProduit.Id).Select(w => w.FGCAP).ToList();
                                                else
                                                    cap = context.FGCAP_Produit.Where(w => w.FGProduit.Id == fgProduit.Id).Select(w => w.FGCAP).ToList().Where(i => cap.Contains(i)).ToList();

                                                // Second narrowing step, keeping only
                                                // destination-linked CAPs.
                                                if (cap == null)
                                                    cap = context.FGCAP_Destination.Where(w => w.FGDestination.Id == fgDestination.Id).Select(w => w.FGCAP).ToList();
                                                else
                                                    cap = context.FGCAP_Destination.Where(w => w.FGDestination.Id == fgDestination.Id).Select(w => w.FGCAP).ToList().Where(i => cap.Contains(i)).ToList();
                                            }
                                            break;
                                        // Mode 32: same chain as mode 31, with origin in place of
                                        // destination.
                                        case 32://Tiers\Produit\Origine
                                            if (fgProduit != null && fgTiers != null && fgOrigine != null)
                                            {
                                                cap = context.FGCAP.Where(w => w.FGTiers.Id == fgTiers.Id || w.FGTiers == null).ToList();

                                                if (cap == null)
                                                    cap = context.FGCAP_Produit.Where(w => w.FGProduit.Id == fgProduit.Id).Select(w => w.FGCAP).ToList();
                                                else
                                                    cap = context.FGCAP_Produit.Where(w => w.FGProduit.Id == fgProduit.Id).Select(w => w.FGCAP).ToList().Where(i => cap.Contains(i)).ToList();

                                                if (cap == null)
                                                    cap = context.FGCAP_Origine.Where(w => w.FGOrigine.Id == fgOrigine.Id).Select(w => w.FGCAP).ToList();
                                                else
                                                    cap = context.FGCAP_Origine.Where(w => w.FGOrigine.Id == fgOrigine.Id).Select(w => w.FGCAP).ToList().Where(i => cap.Contains(i)).ToList();
                                            }
                                            break;
                                        // Any other mode: each chosen criterion narrows in the
                                        // order third party, product, destination, origin, and
                                        // criteria with no choice are skipped. With only a product
                                        // chosen, cap is the product-linked list. With no choice
                                        // at all, cap stays null.
                                        default://Aucun
                                            {
                                                if (fgTiers != null) cap = context.FGCAP.Where(w => w.FGTiers.Id == fgTiers.Id || w.FGTiers == null).ToList();

                                                if (fgProduit != null)
                                                {
                                                    if (cap == null)
                                                        cap = context.FGCAP_Produit.Where(w => w.FGProduit.Id == fgProduit.Id).Select(w => w.FGCAP).ToList();
                                                    else
                                                        cap = context.FGCAP_Produit.Where(w => w.FGProduit.Id == fgProduit.Id).Select(w => w.FGCAP).ToList().Where(i => cap.Contains(i)).ToList();
                                                }

                                                if (fgDestination != null)
                                                {
                                                    if (cap == null)
                                                        cap = context.FGCAP_Destination.Where(w => w.FGDestination.Id == fgDestination.Id).Select(w => w.FGCAP).ToList();
                                                    else
                                                        cap = context.FGCAP_Destination.Where(w => w.FGDestination.Id == fgDestination.Id).Select(w => w.FGCAP).ToList().Where(i => cap.Contains(i)).ToList();
                                                }

                                                if (fgOrigine != null)
                                                {
                                                    if (cap == null)
                                                        cap = context.FGCAP_Origine.Where(w => w.FGOrigine.Id == fgOrigine.Id).Select(w => w.FGCAP).ToList();
                                                    else
                                                        cap = context.FGCAP_Origine.Where(w => w.FGOrigine.Id == fgOrigine.Id).Select(w => w.FGCAP).ToList().Where(i => cap.Contains(i)).ToList();
                                                }
                                                // Marks this mode so that a single remaining CAP is
                                                // not auto-selected below.
                                                result = true;
                                                break;
                                            }
                                    }

                                // Filters are stored under the key "FGCAP". A non-null but empty
                                // list is still applied as a filter, which is different from
                                // removing the filter.
                                if (cap != null) syncBindingCAP.AddOrUpdateRelatedTableFilter("FGCAP", cap);
                                else syncBindingCAP.RemoveRelatedTableFilter("FGCAP");

                                // Auto-selection happens only in modes 21 to 32 and only with
                                // exactly one candidate. In the mode 21 example, {B,C} sets the
                                // filter without selecting, while {B} alone selects B.
                                if (!result)
                                    if (cap != null)
                                        if (cap.Count == 1)
                                        {
                                            syncBindingCAP.ItemT = cap.FirstOrDefault();
                                        }
                            }
                        }
                    }
                }
            }
            catch (Exception) { }


            // Runs for every search bar sender whatever happened above, after items and filters
            // have been updated.
            if (typeSearchBar != null) Parent.RefreshFUniPeseeEntreesViewModelCollection(typeSearchBar);

        }
    }


}

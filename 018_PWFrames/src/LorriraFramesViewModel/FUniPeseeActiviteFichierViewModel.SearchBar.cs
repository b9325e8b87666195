/*
 * Rebuilds the activity's file search bars whenever a search bar raises a property change, keeping
 * the values the user already entered. It first records each bar's label and value from the
 * optional, to-fill and mandatory collections, then clears the form. If the sender holds a
 * selection, it reads the configured file rows for the current activity type from the database in
 * Ordre order. Each row becomes either one generic search bar or a pair of entry and exit
 * multi-search bars for containers and trailers, which are filled from the parent's current
 * movement. Display settings for announced weight and delivery notes are then read from the
 * activity row, the recorded values are written back by label, and CheckVisibility runs last.
 */
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvbeRel.MVVM;
using EvbeRel.Extended;
using EvbeRel.MVVM;
using EvbeRel.Extended.ViewModel;
using EvbeRel.API;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using EvbeRel;
using EvbeRel.ViewModels;
using Microsoft.Win32;
using System.Drawing.Imaging;
using System.ComponentModel.DataAnnotations;

namespace PW.Frames.LorriraFramesViewModel
{
    public partial class FUniPeseeActiviteFichierViewModel : Notify
    {
        /// <summary>
        /// The sender is read through dynamic, so at run time it only needs an ItemT member. The
        /// event arguments are never inspected, so a change to any property of the sender triggers
        /// the full rebuild.
        /// </summary>
        internal void SearchBar_ItemChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            dynamic searchBarSender = sender;
            // Pairs of (Libelle, value) taken before ClearActiviteFichier runs, so values from the
            // old bars can be put back into the rebuilt ones. The list stays empty when the sender
            // is null.
            List<Tuple<string, object>> PeseeFiles = new List<Tuple<string, object>>();

            try
            {
                if (searchBarSender != null)
                {
                    // For each optional bar, a selected entity (ItemT) wins over the raw bound
                    // value, and a bar with neither adds no pair. A bar whose dynamic members fail
                    // to resolve is skipped silently, so one bad item does not stop the capture.
                    foreach (ISearchBarViewModel item in ActiviteFichiersFacultatifs)
                    {
                        try
                        {
                            dynamic itemT = ((dynamic)item).ItemT;
                            dynamic bindingValue = ((dynamic)item).BindingValue;
                            if (itemT != null)
                            {
                                PeseeFiles.Add(new Tuple<string, object>(item.Libelle, itemT));
                            }
                            else if (bindingValue != null)
                            {
                                PeseeFiles.Add(new Tuple<string, object>(item.Libelle, bindingValue));
                            }
                        }
                        catch (System.Exception)
                        {}
                    }

                    // Same capture for bars still to be filled in, appended after the optional
                    // ones. The restore takes the first pair with a matching label, so an optional
                    // bar's value wins over a to-fill bar with the same Libelle.
                    foreach (ISearchBarViewModel item in ActiviteFichiersARenseigner)
                    {
                        try
                        {
                            dynamic itemT = ((dynamic)item).ItemT;
                            dynamic bindingValue = ((dynamic)item).BindingValue;
                            if (itemT != null)
                            {
                                PeseeFiles.Add(new Tuple<string, object>(item.Libelle, itemT));
                            }
                            else if (bindingValue != null)
                            {
                                PeseeFiles.Add(new Tuple<string, object>(item.Libelle, bindingValue));
                            }
                        }
                        catch (System.Exception)
                        {}
                    }

                    foreach (ISearchBarViewModel item in ActiviteFichiersObligatoires)
                    {
                        try
                        {
                            dynamic itemT = ((dynamic)item).ItemT;
                            dynamic bindingValue = ((dynamic)item).BindingValue;
                            if (itemT != null)
                            {
                                PeseeFiles.Add(new Tuple<string, object>(item.Libelle, itemT));
                            }
                            else if (bindingValue != null)
                            {
                                // Unlike the two loops above, mandatory bars store their bound
                                // value as a string, so on restore it takes the BindingValue
                                // branch rather than being assigned to ItemT.
                                PeseeFiles.Add(new Tuple<string, object>(item.Libelle, bindingValue.ToString()));
                            }
                        }
                        catch (System.Exception)
                        {}
                    }
                }
            }
            catch (System.Exception msg)
            {
                // Only failures outside the per-item try blocks reach here; they are written to
                // the console and the handler carries on to the clear and rebuild.
                System.Console.WriteLine(msg.Message);
            }

            // Runs after the capture whether or not the sender holds a selection, so a cleared
            // selection leaves the form emptied with only CheckVisibility following.
            ClearActiviteFichier();
            // Bars are rebuilt only when the changed bar actually holds a selected entity.
            if (searchBarSender != null && searchBarSender.ItemT != null)
            {
                try
                {
                    EvbeRel.Work.workEntities db = new EvbeRel.Work.workEntities();
                    List<object> fichierList = new List<object>();

                    // Set when a configured row's table name contains FGContainer or FGRemorque;
                    // used after the build loop to drop container or trailer bars when the query
                    // named none.
                    Boolean containerFirst = false;
                    Boolean remorqueFirst = false;

                    // Each case queries a different configuration table with its own filter
                    // expression, ordered by Ordre. ActiviteFichierPesee and any unlisted value
                    // share the default query on PAActivite_Fichier.
                    switch (TypeActiviteFichier)
                    {
                        case ETypeActiviteFichier.ActiviteFichierAcces:
                            var ActiviteFichierAcces = db.PAActivite_Fichier_Acces.Where(ExpressionActiviteFichierAcces).OrderBy(w => w.Ordre);
                            foreach (var activite in ActiviteFichierAcces)
                            {
                                // A substring match on the table name, whereas the build loop
                                // below compares table names exactly.
                                if (activite.PGFichier.Table.Contains("FGContainer"))
                                    containerFirst = true;

                                if (activite.PGFichier.Table.Contains("FGRemorque"))
                                    remorqueFirst = true;

                                fichierList.Add(activite);
                            }
                            break;
                        case ETypeActiviteFichier.ActiviteFichierApports:
                            var ActiviteFichierAppports = db.PAActivite_Fichier_Apport.Where(ExpressionActiviteFichierApport).OrderBy(w => w.Ordre);
                            foreach (var activite in ActiviteFichierAppports)
                            {
                                if (activite.PGFichier.Table.Contains("FGContainer"))
                                    containerFirst = true;

                                if (activite.PGFichier.Table.Contains("FGRemorque"))
                                    remorqueFirst = true;

                                fichierList.Add(activite);
                            }
                            break;
                        case ETypeActiviteFichier.ActiviteFichierPesee:
                        default:
                            var ActiviteFichierPesees = db.PAActivite_Fichier.Where(ExpressionActiviteFichier).OrderBy(w => w.Ordre);
                            foreach (var activite in ActiviteFichierPesees)
                            {
                                if (activite.PGFichier.Table.Contains("FGContainer"))
                                    containerFirst = true;

                                if (activite.PGFichier.Table.Contains("FGRemorque"))
                                    remorqueFirst = true;

                                fichierList.Add(activite);
                            }
                            break;
                    }

                    // Display position given to each bar. It starts at 1 and advances once per
                    // row, plus once more for the exit bar of a container or trailer pair.
                    // Example: rows FGVehicule, FGContainer, FGBadge get 1, then entry 2 and exit
                    // 3, then 4.
                    Int32 Ordre = 1;
                    foreach (object activite in fichierList)
                    {
                        EvbeRel.Work.PGFichier PGFichier = null;

                        // The list holds rows of one of three entity types, depending on the query
                        // chosen above, and each exposes the same PGFichier link.
                        if (activite is EvbeRel.Work.PAActivite_Fichier)
                        {
                            PGFichier = (activite as EvbeRel.Work.PAActivite_Fichier).PGFichier;
                        }
                        else if (activite is EvbeRel.Work.PAActivite_Fichier_Acces)
                        {
                            PGFichier = (activite as EvbeRel.Work.PAActivite_Fichier_Acces).PGFichier;
                        }
                        else if (activite is EvbeRel.Work.PAActivite_Fichier_Apport)
                        {
                            PGFichier = (activite as EvbeRel.Work.PAActivite_Fichier_Apport).PGFichier;
                        }
                        else
                        {
                            // An object of none of the three types ends the whole loop, not just
                            // this row.
                            break;
                        }

                        // The tiers and product subclasses get no bar for their own table. Ordre
                        // still advances, so later bars keep the position they would otherwise
                        // have had.
                        if ((this is FUniPeseeActiviteFichierTiersViewModel && PGFichier.Table == "FGTiers")
                            || (this is FUniPeseeActiviteFichierProduitViewModel && PGFichier.Table == "FGProduit"))
                        {
                            Ordre++;
                            continue;
                        }

                        try
                        {
                            // Container and trailer tables get the two-bar treatment below; every
                            // other table gets one generic bar built from its table name.
                            if (PGFichier.Table != "FGContainer"
                                && PGFichier.Table != "FGRemorque")
                            {

                                ISearchBarViewModel SearchBarViewModel = CreateGenericSearchBar(PGFichier.Table);

                                if (PGFichier.Table == "FGVehicule" && Parent != null)
                                {
                                    // For vehicle and badge tables, the new bar is also kept on a
                                    // field and its current selection is copied to the parent. If
                                    // the bar is not of that exact generic type, the cast throws
                                    // and the catch below skips the rest of this row's setup,
                                    // while Ordre still advances.
                                    SearchBarViewModelFGVehicule = (SearchBarViewModel<EvbeRel.Work.FGVehicule>)SearchBarViewModel;
                                    if (SearchBarViewModelFGVehicule != null)
                                    {
                                        Parent.FGVehicule = SearchBarViewModelFGVehicule.ItemT;
                                    }
                                }

                                if (PGFichier.Table == "FGBadge" && Parent != null)
                                {
                                    SearchBarViewModelFGBadge = (SearchBarViewModel<EvbeRel.Work.FGBadge>)SearchBarViewModel;
                                    if (SearchBarViewModelFGBadge != null)
                                    {
                                        Parent.FGBadge = SearchBarViewModelFGBadge.ItemT;
                                    }
                                }

                                // The position, sub-bar settings from the TableMap entry for the
                                // same table name, and the level check are all applied before the
                                // bar is passed to AffectPeseeToForm.
                                SearchBarViewModel.Ordre = Ordre;
                                SearchBarViewModel.UnderSearchBar = TableMap.GetTable(PGFichier.Table).UnderToLoad;
                                SearchBarViewModel.UnderIsSingleSearchBar = TableMap.GetTable(PGFichier.Table).UnderToLoadIfSingle;

                                // CheckLevel receives the configuration row as well as the bar, so
                                // it can read settings the bar itself does not carry.
                                CheckLevel(SearchBarViewModel, activite);

                                AffectPeseeToForm(SearchBarViewModel);
                            }
                            else
                            {
                                if (PGFichier.Table == "FGContainer")
                                {
                                    // The entry bar takes the current Ordre and the exit bar the
                                    // next one through the pre-increment, so the pair uses two
                                    // consecutive positions. Their labels get messages 90031 and
                                    // 90032 appended.
                                    MultiSearchBarViewModelFGContainer = ISearchBarViewModel.NewMultiSearchBarViewModel<EvbeRel.Work.FGContainer>("CalcReference", Ordre, null);
                                    if (MultiSearchBarViewModelFGContainer != null)
                                    {
                                        MultiSearchBarViewModelFGContainer.Libelle = MultiSearchBarViewModelFGContainer.Libelle + " " + Messages.getMessage(90031);
                                    }
                                    MultiSearchBarViewModelSortieFGContainer = ISearchBarViewModel.NewMultiSearchBarViewModel<EvbeRel.Work.FGContainer>("CalcReference", ++Ordre, null);
                                    if (MultiSearchBarViewModelSortieFGContainer != null)
                                    {
                                        MultiSearchBarViewModelSortieFGContainer.Libelle = MultiSearchBarViewModelSortieFGContainer.Libelle + " " + Messages.getMessage(90032);
                                    }
                                }
                                else if (PGFichier.Table == "FGRemorque")
                                {
                                    // Trailers follow the same entry and exit pattern, with the
                                    // same use of two Ordre positions, as containers.
                                    MultiSearchBarViewModelFGRemorque = ISearchBarViewModel.NewMultiSearchBarViewModel<EvbeRel.Work.FGRemorque>("CalcReference", Ordre, null);
                                    if (MultiSearchBarViewModelFGRemorque != null)
                                    {
                                        MultiSearchBarViewModelFGRemorque.Libelle = MultiSearchBarViewModelFGRemorque.Libelle + " " + Messages.getMessage(90031);
                                    }
                                    MultiSearchBarViewModelSortieFGRemorque = ISearchBarViewModel.NewMultiSearchBarViewModel<EvbeRel.Work.FGRemorque>("CalcReference", ++Ordre, null);
                                    if (MultiSearchBarViewModelSortieFGRemorque != null)
                                    {
                                        MultiSearchBarViewModelSortieFGRemorque.Libelle = MultiSearchBarViewModelSortieFGRemorque.Libelle + " " + Messages.getMessage(90032);
                                    }
                                }
                            }
                        }
                        catch (System.Exception)
                        {}

                        // Advances after every handled row, including one whose setup threw inside
                        // the try above.
                        Ordre++;
                    }

                    // Containers and trailers already linked to the parent's movement are loaded
                    // back into the newly built bars. Without a parent or movement, the bars stay
                    // empty.
                    if (Parent != null && Parent.FHMouvement != null)
                    {
                        // Only the entry bar is checked for null here; the exit bar is created
                        // alongside it from the same table row.
                        if (Parent.FHMouvement.FHMouvement_Container.Count > 0 && MultiSearchBarViewModelFGContainer != null)
                        {
                            // The ids are turned into a list before being used in the database
                            // query's Contains filter.
                            List<string> items = Parent.FHMouvement.FHMouvement_Container.Select(w => w.FGContainer_Id).ToList();
                            var ContainerList = db.FGContainer.Where(w => items.Contains(w.Id));

                            foreach (var item in ContainerList)
                            {
                                var vMouvCont = Parent.FHMouvement.FHMouvement_Container.FirstOrDefault(w => w.FGContainer_Id == item.Id);
                                if (vMouvCont != null && vMouvCont.FHPesees_Type != null)
                                {
                                    // FHPesees_Type 1 puts the container in the entry bar only,
                                    // and 2 puts it in the exit bar only. Any other value, a null
                                    // type or a missing link puts it in both. Example: a link with
                                    // type 2 fills only the exit bar.
                                    switch (vMouvCont.FHPesees_Type.GetValueOrDefault())
                                    {
                                        case 1:
                                            MultiSearchBarViewModelFGContainer.AddElement(item);
                                            break;
                                        case 2:
                                            MultiSearchBarViewModelSortieFGContainer.AddElement(item);
                                            break;
                                        default:
                                            MultiSearchBarViewModelFGContainer.AddElement(item);
                                            MultiSearchBarViewModelSortieFGContainer.AddElement(item);
                                            break;
                                    }
                                }
                                else
                                {
                                    MultiSearchBarViewModelFGContainer.AddElement(item);
                                    MultiSearchBarViewModelSortieFGContainer.AddElement(item);
                                }
                            }
                        }

                        if (Parent.FHMouvement.FHMouvement_Remorque.Count > 0 && MultiSearchBarViewModelFGRemorque != null)
                        {
                            // Trailers are split between the entry and exit bars by FHPesees_Type
                            // in the same way as containers.
                            var items = Parent.FHMouvement.FHMouvement_Remorque.Select(w => w.FGRemorque_Id);
                            var RemorqueList = db.FGRemorque.Where(w => items.Contains(w.Id));
                            foreach (var item in RemorqueList)
                            {
                                var vMouvCont = Parent.FHMouvement.FHMouvement_Remorque.FirstOrDefault(w => w.FGRemorque_Id == item.Id);
                                if (vMouvCont != null && vMouvCont.FHPesees_Type != null)
                                {
                                    switch (vMouvCont.FHPesees_Type.GetValueOrDefault())
                                    {
                                        case 1:
                                            MultiSearchBarViewModelFGRemorque.AddElement(item);
                                            break;
                                        case 2:
                                            MultiSearchBarViewModelSortieFGRemorque.AddElement(item);
                                            break;
                                        default:
                                            MultiSearchBarViewModelFGRemorque.AddElement(item);
                                            MultiSearchBarViewModelSortieFGRemorque.AddElement(item);
                                            break;
                                    }
                                }
                                else
                                {
                                    MultiSearchBarViewModelFGRemorque.AddElement(item);
                                    MultiSearchBarViewModelSortieFGRemorque.AddElement(item);
                                }
                            }
                        }
                    }

                    // If no row of the current query named a container table, any container bars
                    // still held by these fields are dropped together with their exit pair.
                    if (!containerFirst && MultiSearchBarViewModelFGContainer != null)
                    {
                        MultiSearchBarViewModelFGContainer = null;
                        MultiSearchBarViewModelSortieFGContainer = null;
                    }

                    // Same rule for trailer bars, based on the FGRemorque flag.
                    if (!remorqueFirst && MultiSearchBarViewModelFGRemorque != null)
                    {
                        MultiSearchBarViewModelFGRemorque = null;
                        MultiSearchBarViewModelSortieFGRemorque = null;
                    }

                    // Runs once all bars exist and containers and trailers have been filled.
                    ActiviteComplement();

                    try
                    {
                        // Hidden by default, so it is shown only when the activity row found by
                        // ExpressionActivite has GestionPoidsAnnonce equal to true.
                        PoidsAnnonceVisibility = Visibility.Collapsed;
                        EvbeRel.Work.PAActivite vUniPeseesEntree = db.PAActivite.FirstOrDefault(ExpressionActivite);
                        if (vUniPeseesEntree != null)
                        {
                            if (vUniPeseesEntree.GestionPoidsAnnonce == true)
                            {
                                PoidsAnnonceVisibility = Visibility.Visible;
                            }
                            // With delivery-note handling on, the waiting area is shown and
                            // BPValider gets the resource's icon and type with message 21022. If
                            // the resource is missing, BPValider keeps its earlier value. When no
                            // activity row matches, neither setting is touched.
                            if (vUniPeseesEntree.GestionBL == true)
                            {
                                BPEnAttenteVisibility = Visibility.Visible;
                                PRessourceViewModel resIcone = PRessourceAPI.getRessource("BPValider");
                                if (resIcone != null)
                                {
                                    BPValider = new PRessourceViewModel()
                                        {
                                            Icone = resIcone.Icone,
                                            Message = Messages.getMessage(21022),
                                            Type = resIcone.Type,
                                        };
                                }
                            }
                            else
                            {
                                // With delivery-note handling off, the waiting area is hidden and
                                // the resource is used as stored, with its own message.
                                BPEnAttenteVisibility = Visibility.Collapsed;
                                BPValider = EvbeRel.API.PRessourceAPI.getRessource("BPValider");
                            }
                        }
                    }
                    catch (System.Exception)
                    { }
                }
                catch (System.Exception)
                { }

                try
                {
                    // The captured values are written back only when the entry view model's
                    // ChangeByElement flag is false and the weighing mode is not Simple; otherwise
                    // the rebuilt bars keep the values they were built with.
                    if (!Parent.FUniPeseesEntreeViewModel.ChangeByElement && Parent.ModePeseeSelection.Key != (int)EvbeRel.Work.EModePesee.Simple)
                    {
                        foreach (var item in ActiviteFichiersFacultatifs)
                        {
                            // Values are matched by Libelle across all captured pairs, not by
                            // collection, so a bar that now sits in a different list still gets
                            // its value back. A string goes to BindingValue unless the bar is
                            // JustObject, in which case it is not applied; anything else is
                            // assigned to ItemT.
                            Tuple<string, object> PeseeFile = PeseeFiles.FirstOrDefault(w => w.Item1 == item.Libelle);
                            if (PeseeFile != null)
                                if (PeseeFile.Item2 is string)
                                {
                                    if (!item.JustObject)
                                    {
                                        ((dynamic)item).BindingValue = PeseeFile.Item2;
                                    }
                                }
                                else
                                {
                                    ((dynamic)item).ItemT = (dynamic)PeseeFile.Item2;
                                }
                        }

                        foreach (var item in ActiviteFichiersARenseigner)
                        {
                            // Same label-based restore for the bars still to be filled in.
                            Tuple<string, object> PeseeFile = PeseeFiles.FirstOrDefault(w => w.Item1 == item.Libelle);
                            if (PeseeFile != null)
                                if (PeseeFile.Item2 is string)
                                {
                                    if (!item.JustObject)
                                    {
                                        ((dynamic)item).BindingValue = PeseeFile.Item2;
                                    }
                                }
                                else
                                {
                                    ((dynamic)item).ItemT = (dynamic)PeseeFile.Item2;
                                }
                        }

                        foreach (var item in ActiviteFichiersObligatoires)
                        {
                            // Same restore for mandatory bars, matched against every captured pair
                            // by label.
                            Tuple<string, object> PeseeFile = PeseeFiles.FirstOrDefault(w => w.Item1 == item.Libelle);
                            if (PeseeFile != null)
                                if (PeseeFile.Item2 is string)
                                {
                                    if (!item.JustObject)
                                    {
                                        ((dynamic)item).BindingValue = PeseeFile.Item2;
                                    }
                                }
                                else
                                {
                                    ((dynamic)item).ItemT = (dynamic)PeseeFile.Item2;
                                }
                        }
                    }
                }
                catch (System.Exception Ex)
                {
                    // A failure here, including a null Parent or entry view model, is logged and
                    // ends the restore; CheckVisibility still runs.
                    System.Console.WriteLine(Ex.Message);
                }
            }
            // Runs after the rebuild, or right after the clear when the sender has no selection.
            CheckVisibility();
        }
    }

}

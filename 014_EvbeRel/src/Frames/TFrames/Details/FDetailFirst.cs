/*
 * Drives the detail form for a top-level record opened from a list frame, in add, modify or
 * consult mode. The constructor sets button visibility and copies the breadcrumb from the parent
 * list. Valider checks required fields, looks the record up by its primary key, stamps audit
 * fields, lets each child tab run its ValidationParent, then adds or updates the record through
 * the repository with the checked sync sites. Annuler runs each tab's AnnulationParent, drops
 * untracked rows from the tab grids and calls reaffectObject on the edited object. Both buttons
 * first pass the action to ExtendedGeneric.Extended and do nothing more when it returns true.
 */
#region

using EvbeRel.Extended.Generics;
using EvbeRel.Frames.TFrames.Lists;
using EvbeRel.ENUMS;
using EvbeRel.InputControls;
using EvbeRel.MultiSite;
using EvbeRel.Param;
using EvbeRel.ReflectionApi;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using EvbeRel.Extended.ENUMS;
using EvbeRel.API;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;

#endregion

namespace EvbeRel.Frames.TFrames.Details
{
    public sealed class FDetailFirst<TDbContext, T> : TFrameDetail<TDbContext, T>
        where T : class, new()
        where TDbContext : DbContext, new()
    {
        /// <summary>
        /// Holds the action the form was opened with; the validation logic switches on the base
        /// Mode instead.
        /// </summary>
        public DetailActions DetailActions { get; set; }

        public FDetailFirst(DetailActions action, FList<TDbContext, T> parentList, T instance, PFenetre_Detail pFenetre_Detail, bool actionButton = true) : base(action, parentList, pFenetre_Detail.Id, instance, pFenetre_Detail, actionButton)
        {
            FenetreId = pFenetre_Detail.Id;

            DetailActions = action;
            // Valider is hidden in Consulter mode or when action buttons are disabled; Annuler
            // depends only on the actionButton flag.
            BPValider.Visibility = ActionButton && !Equals(action, DetailActions.Consulter) ? Visibility.Visible : Visibility.Hidden;
            BPAnnuler.Visibility = ActionButton ? Visibility.Visible : Visibility.Hidden;

            // Without a parent list the breadcrumb stays empty; with one it reuses the parent's
            // menu and table labels and records this action as the last step.
            if (parentList != null)
            {
                FilDAriane = new ArianeElement();

                FilDAriane.MenuUp = parentList.FilDAriane.MenuUp;
                FilDAriane.TableName = parentList.FilDAriane.TableName;
                FilDAriane.TableNamePerso = parentList.FilDAriane.TableNamePerso;
                FilDAriane.ActionName = (int)action;
            }
            else
            {
                FilDAriane = new ArianeElement();
            }
        }

        public override void fillData(bool refresh = false)
        {
            base.fillData(refresh);
        }

        public override void BPValider_Click(object sender, RoutedEventArgs e)
        {

            // A true return from ExtendedGeneric.Extended skips every default validation step
            // below.
            if (!ExtendedGeneric.Extended(FenetreId, FrameAction.Valider, this))
            {
                var isSynchro = false;

                // The click counts as a synchronisation when its sender is the parent list's
                // BPSynchro button. In that case modification audit fields are not stamped, and
                // nothing runs after the save: no navigation and no error popup.
                if (ParentControl != null && ParentControl is FrameList)
                    isSynchro = Equals(sender, (ParentControl as FrameList).BPSynchro);

                var isOtherContext = false;

                // Saving only proceeds when no control has IsRequire set to true; otherwise the
                // else branch further down shows messages 29301 and 29302.
                long count = Controls.Where(w => w.IsRequire == true).Count();

                if (count <= 0)
                {

                    var isChanged = false;

                    var primarykeyName = PrimaryEntityViewModel.KeyName;
                    // Builds a predicate on T matching the primary key against the key value
                    // currently held by the edited object; both the add and modify branches use it
                    // to test whether the record is stored.
                    var expressionSelector = ReflectionAPI.selectorObjectByT<T>(primarykeyName, "Equal", ReflectionAPI.getReflectedObject(ReflectedObject.getObject()).getPropertyValue(primarykeyName));

                    switch (Mode)
                    {
                        case DetailActions.Ajouter:

                            // In add mode isOtherContext is true when a record with this key
                            // already exists, which blocks the insert and shows message 29303.
                            isOtherContext = Repo<TDbContext, T>.exist(expressionSelector);

                            // For a T deriving from a class other than object and with a string
                            // key, when no stored record matches, clearOneLocalNonGeneric is
                            // called on the base type with a selector on the same key value
                            // against the write context.
                            if (typeof(T).BaseType != typeof(object) && typeof(T).BaseType != null)
                            {
                                if (PrimaryEntityViewModel.TypeName == "String")
                                {
                                    if (!isOtherContext)
                                        ReflectionAPI.clearOneLocalNonGeneric<TDbContext>(typeof(T).BaseType,
                                            new ReflectionSelector
                                            {
                                                Key = PrimaryEntityViewModel.KeyName,
                                                TypeOfExpression = "Equal",
                                                Value =
                                                    ReflectedObject.getPropertyValue(PrimaryEntityViewModel.KeyName, false)
                                            }, Repo<TDbContext>.WContext());
                                }
                            }

                            if (isOtherContext)
                                PopupApi.ShowModal(PopupType.Erreur, false, TypeOfFrame.Name, Messages.getMessage(29303), PopupSize.Little, false, null, false);
                            else
                            {
                                // Audit fields are set by property name; any exception while
                                // setting them is ignored and the save continues.
                                try
                                {
                                    ReflectedObject.setPropertyValue("DateCreation",
                                        DatetimeApi.TruncateMilliseconds(DateTime.Now), false, false);
                                    ReflectedObject.setPropertyValue("Z_UtilisateurCreation_Id", UserApi.CurrentUser.Id,
                                        false, false);
                                    ReflectedObject.setPropertyValue("V_SiteCreation_Id", SiteApi.CurrentSiteId, false,
                                        false);
                                    ReflectedObject.setPropertyValue("V_SiteCreation_Designation",
                                        SiteApi.CurrentSiteDesignation, false, false);
                                }
                                catch (Exception ex)
                                {
                                }
                                try
                                {
                                    // Each child tab's list runs ValidationParent before the
                                    // parent is saved; one try surrounds the whole loop, so a
                                    // failure stops the remaining tabs but not the save.
                                    Tabs.ForEach(w => w.FenetreListe.ValidationParent());
                                }
                                catch (Exception)
                                {

                                }
                                // Only sites ticked in the site view model are passed on; when
                                // SiteViewModel or its SyncSites is null, the list passed is null.
                                var List = SiteViewModel?.SyncSites?.Where(w => w.Checked).Select(w => w.Name).ToList();
                                var added = Repo<TDbContext, T>.addElement(ReflectedObject.getObject() as T, true, List);

                                // Only a null return from addElement refreshes every tab grid and
                                // sets isChanged.
                                if (added == null)
                                {
                                    Tabs.ForEach(w => w.FenetreListe.GenericDataGrid.Items.Refresh());
                                    isChanged = true;
                                }
                            }

                            break;
                        case DetailActions.Modifier:
                            // In modify mode the same key lookup must find the stored record; when
                            // it does not, nothing is saved and base validation is skipped.
                            isOtherContext = Repo<TDbContext, T>.findElement(expressionSelector) != null;

                            if (typeof(T).BaseType != typeof(object) && typeof(T).BaseType != null)
                            {
                                if (PrimaryEntityViewModel.TypeName == "String")
                                {
                                    if (!isOtherContext)
                                        ReflectionAPI.clearOneLocalNonGeneric<TDbContext>(typeof(T).BaseType,
                                            new ReflectionSelector
                                            {
                                                Key = PrimaryEntityViewModel.KeyName,
                                                TypeOfExpression = "Equal",
                                                Value =
                                                    ReflectedObject.getPropertyValue(PrimaryEntityViewModel.KeyName,
                                                        false)
                                            }, Repo<TDbContext>.WContext());
                                }
                            }

                            if (isOtherContext)
                            {
                                try
                                {

                                    // A synchronisation click leaves the modification date, user
                                    // and site untouched.
                                    if (!isSynchro)
                                    {
                                        ReflectedObject.setPropertyValue("DateModification",
                                        DatetimeApi.TruncateMilliseconds(DateTime.Now), false, false);
                                        ReflectedObject.setPropertyValue("Z_UtilisateurModification_Id",
                                            UserApi.CurrentUser.Id, false, false);

                                        ReflectedObject.setPropertyValue("V_SiteModification_Id",
                                            SiteApi.CurrentSiteId, false, false);
                                        ReflectedObject.setPropertyValue("V_SiteModification_Designation",
                                            SiteApi.CurrentSiteDesignation, false, false);
                                    }

                                }
                                catch (Exception)
                                {

                                }

                                try
                                {
                                    Tabs.ForEach(w => w.FenetreListe.ValidationParent());
                                }
                                catch (Exception)
                                {

                                }
                                var list = SiteViewModel?.SyncSites?.Where(w => w.Checked).Select(w => w.Name).ToList();
                                var changed = Repo<TDbContext, T>.changeElement(
                                    ReflectedObject.getObject() as T, list);

                                // As with addElement, only a null return refreshes the tab grids
                                // and sets isChanged.
                                if (changed == null)
                                {
                                    Tabs.ForEach(w => w.FenetreListe.GenericDataGrid.Items.Refresh());

                                    isChanged = true;
                                }
                            }



                            break;
                    }

                    // change is true when the add found no duplicate, the modify found its record,
                    // or in Consulter mode; a duplicate add or a missing record in modify leaves
                    // the form open without base validation.
                    if (!isSynchro)
                    {

                        var change =
                        (!isOtherContext && Mode == DetailActions.Ajouter) || (isOtherContext && Mode == DetailActions.Modifier)
                        || Mode == DetailActions.Consulter;

                        if (change)
                        {
                            base.BPValider_Click(sender, e);

                            // When the repository call did not return null, or nothing was saved
                            // as in Consulter, the view switches back to the parent list, which is
                            // refilled, and the entity is reloaded from the database.
                            if (!isChanged)
                            {
                                RALVALINWindow.changePFrame(ParentControl, true);
                                (ParentControl as FList<TDbContext, T>).fillData(true, true, true);
                                Repo<TDbContext>.ReloadEntity(ReflectedObject.getObject() as T);
                            }
                        }

                    }

                }
                else
                {
                    if (!isSynchro)
                    {
                        // Consult mode never shows the required-field error.
                        if (!Equals(Mode, DetailActions.Consulter))
                            PopupApi.ShowModal(PopupType.Erreur, false, Messages.getMessage(29301), Messages.getMessage(29302), PopupSize.Little, false, null, false);
                    }



                }
            }
        }

        /// <summary>
        /// Removes from a child tab's grid source each row that has no object state entry
        /// (GetObjectStateEntry throws) or whose EntityKey has no key values, as happens for added
        /// entities not yet saved. Rows are collected first and removed afterwards because a
        /// HashSet cannot be changed while it is enumerated.
        /// </summary>
        public void AnnulerModifications<ParentType>(FrameList fenetre) where ParentType : class
        {
            var hashsetCurrent = new HashSet<ParentType>();

            foreach (var itemList1 in ((fenetre.GenericDataGrid.ItemsSource as HashSet<ParentType>)))
            {
                try
                {
                    ObjectStateEntry objectStateEntry =
                          ObjectContextApi<TDbContext>.getObjectContext().ObjectStateManager
                               .GetObjectStateEntry(itemList1);

                    if (objectStateEntry.EntityKey.EntityKeyValues == null)
                        hashsetCurrent.Add(itemList1);
                }
                catch (Exception e)
                {

                    hashsetCurrent.Add(itemList1);

                }

            }

            hashsetCurrent.
                ToList().ForEach(w =>
                {
                    (fenetre.GenericDataGrid.ItemsSource as HashSet<ParentType>).Remove(w);
                }
                );
        }

        public override void BPAnnuler_Click(object sender, RoutedEventArgs e)
        {
            if (!ExtendedGeneric.Extended(FenetreId, FrameAction.Annuler, this))
            {


                // In Consulter mode the entity is only reloaded from the database; otherwise each
                // tab undoes its changes and loses its unsaved rows.
                if (Equals(Mode, DetailActions.Consulter))
                    Repo<TDbContext>.ReloadEntity(ReflectedObject.getObject());
                else
                {
                    Tabs.ForEach(w =>
                    {
                        try
                        {
                            // A failure in one tab's AnnulationParent is ignored, and that tab's
                            // unsaved rows are still removed.
                            w.FenetreListe.AnnulationParent();
                        }
                        catch (Exception ex)
                        {
                        }

                        // AnnulerModifications is generic on the tab's item type, held only as a
                        // Type in TypeOfFrame, so it is invoked by reflection with that type
                        // argument and the tab as its argument.
                        ReflectionAPI.invokeMethod(this, "AnnulerModifications", BindingFlags.Instance | BindingFlags.Public,
                              new object[] { w.FenetreListe.TypeOfFrame }, new object[] { w.FenetreListe });
                    }
                    );
                }


                try
                {
                    // Any exception from reaffectObject is ignored so the base cancel and the
                    // return to the parent still happen.
                    ReflectedObject.reaffectObject(false);
                }
                catch (Exception)
                {

                }

                base.BPAnnuler_Click(sender, e);
                // Switches the displayed frame back to the parent control.
                RALVALINWindow.changePFrame(ParentControl, true);
            }
        }
    }
}

/*
 * Drives the detail form for a child row shown in a tab of a parent detail form. Saving makes no
 * repository call: a new row joins the parent's relation collection and the tab grid, and a
 * modified row may be added to the tab's UpdateListOfObject. The parent form is then flagged as
 * changed and shown again. The constructor extends the tab's breadcrumb with a second level and
 * hides the controls named by the dependency list.
 */
#region

using EvbeRel.Extended.Generics;
using EvbeRel.Frames.TFrames.Lists;
using EvbeRel.InputControls;
using EvbeRel.Param;
using EvbeRel.ReflectionApi;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;
using EvbeRel.Extended.ENUMS;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using EvbeRel.API;
using EvbeRel.ENUMS;

#endregion

namespace EvbeRel.Frames.TFrames.Details
{
    public sealed class FDetailSecond<TDbContext, T, ParentType> : TFrameDetail<TDbContext, T>
        where T : class, new()
        where ParentType : class, new()
        where TDbContext : DbContext, new()
    {
        public FDetailSecond(DetailActions action, FTab<TDbContext, T, ParentType> parentList, T instance,
            PFenetre_Detail pFenetre_Detail, List<PDicoDependance> pDicoDependances = null) :
            base(action, parentList, parentList.POnglet_Liste.Id, instance, pFenetre_Detail, true)
        {
            FenetreId = pFenetre_Detail.Id;

            BPValider.Visibility = ActionButton && !Equals(action, DetailActions.Consulter) ? Visibility.Visible : Visibility.Hidden;

            // Keeps the tab's first-level breadcrumb and second-level table labels, and records
            // this action as the second-level action.
            if (parentList != null)
            {
                FilDAriane = new ArianeElement();

                FilDAriane.MenuUp = parentList.FilDAriane.MenuUp;
                FilDAriane.TableName = parentList.FilDAriane.TableName;
                FilDAriane.TableNamePerso = parentList.FilDAriane.TableNamePerso;
                FilDAriane.ActionName = parentList.FilDAriane.ActionName;
                FilDAriane.TableName2 = parentList.FilDAriane.TableName2;
                FilDAriane.TableName2Perso = parentList.FilDAriane.TableName2Perso;
                FilDAriane.ActionName2 = (int)action;
            }
            else
            {
                FilDAriane = new ArianeElement();
            }


            // A null dependency list becomes empty; each dependency hides the GridForm control
            // whose field and table match its RefChampNiveau2 and RefTableNiveau2.
            PDicoDependancesForChilds = pDicoDependances != null ? pDicoDependances : new List<PDicoDependance>();

            foreach (var item in PDicoDependancesForChilds)
            {
                var control = GridForm.Children.OfType<BaseControl>()
                    .FirstOrDefault(w => w.ComplementControl.FieldName == item.RefChampNiveau2
                                         && w.ComplementControl.TableName == item.RefTableNiveau2);

                if (control != null)
                    control.Visibility = Visibility.Hidden;
            }
        }

        public override void fillData(bool refresh = false)
        {
            base.fillData(refresh);
        }

        public override void BPValider_Click(object sender, RoutedEventArgs e)
        {
            if (!ExtendedGeneric.Extended(FenetreId, FrameAction.Valider, this))
            {
                long count = Controls.Where(w => w.IsRequire == true).Count();

                if (count <= 0)
                {

                    if (Mode == DetailActions.Ajouter)
                    {
                        var parent = ParentControl as FTab<TDbContext, T, ParentType>;
                        // The parent's relation collection is read from the parent detail's
                        // reflected object through the property named by RefChampRelation and must
                        // be a HashSet of T.
                        var hashset = ((parent.ParentControl as TFrameDetail<TDbContext, ParentType>)
                            .ReflectedObject.getPropertyValue(parent.POnglet_Liste.RefChampRelation) as HashSet<T>);

                        // When the tab has an ordering field, the new row takes the next position:
                        // with 3 rows already in the relation, it is set to 4.
                        if ((ParentControl as FTab<TDbContext, T, ParentType>).POnglet_Liste.RefChampBPHautBas != null)
                            ReflectedObject.setPropertyValue(
                                (ParentControl as FTab<TDbContext, T, ParentType>).POnglet_Liste.RefChampBPHautBas,
                                hashset.Count + 1);

                        // The same object goes into both the parent's collection and the grid's
                        // source set, so the tab shows it at once.
                        hashset.Add(ReflectedObject.getObject() as T);
                        ((ParentControl as FTab<TDbContext, T, ParentType>).GenericDataGrid.ItemsSource as HashSet<T>).Add(ReflectedObject.getObject() as T);
                    }
                    else if (Mode == DetailActions.Modifier)
                    {
                        try
                        {
                            // In modify mode a row is added to UpdateListOfObject only when that
                            // set exists, does not hold it yet, and the parent's relation
                            // collection does not contain it; any exception here is ignored.
                            var hashset =
                            (((ParentControl as
                              FTab<TDbContext, T, ParentType>).ParentControl
                              as
                              TFrameDetail<TDbContext, ParentType>).
                              ReflectedObject.getPropertyValue((ParentControl as FTab<TDbContext, T, ParentType>).POnglet_Liste.RefChampRelation)
                              as HashSet<T>);

                            if ((ParentControl as FTab<TDbContext, T, ParentType>).UpdateListOfObject != null)
                            {
                                if (
                                      !((ParentControl as FTab<TDbContext, T, ParentType>).
                                         UpdateListOfObject as HashSet<T>)
                                          .Contains(ReflectedObject.getObject() as T))
                                {
                                    if (hashset.Contains(ReflectedObject.getObject() as T))
                                    {
                                      
                                    }
                                    else
                                    {
                                        ((ParentControl as FTab<TDbContext, T, ParentType>).UpdateListOfObject as HashSet<T>).Add(ReflectedObject.getObject() as T);

                                    }
                                }
                              
                            }
                        }
                        catch (Exception)
                        {

                        }

                    }

                    (ParentControl as FTab<TDbContext, T, ParentType>).GenericDataGrid.Items.Refresh();

                    // The grandparent is flagged as changed only when it is an FDetailFirst;
                    // otherwise the resulting exception is ignored.
                    try
                    {
                        (((ParentControl as FTab<TDbContext, T, ParentType>).ParentControl) as FDetailFirst<TDbContext, ParentType>).FormulaireChanged = true;
                    }
                    catch (Exception)
                    {

                    }
                       
                    base.BPValider_Click(sender, e);

                    // Shows the parent detail form again, two levels up, past the tab.
                    RALVALINWindow.changePFrame(ParentControl.ParentControl, true);
                }
                else
                {
                    // Consult mode never shows the required-field error.
                    if (!Equals(Mode, DetailActions.Consulter))
                        PopupApi.ShowModal(PopupType.Erreur, false, Messages.getMessage(29301), Messages.getMessage(29302), PopupSize.Little, false, null, false);
                }
            }
        }

        public override void BPAnnuler_Click(object sender, RoutedEventArgs e)
        {
            if (!ExtendedGeneric.Extended(FenetreId, FrameAction.Annuler, this))
            {
                // reaffectObject(true) runs on the edited row and the tab grid is refreshed before
                // the base cancel, then the parent detail is shown again.
                ReflectedObject.reaffectObject(true);
                (ParentControl as FTab<TDbContext, T, ParentType>).GenericDataGrid.Items.Refresh();

                base.BPAnnuler_Click(sender, e);

                RALVALINWindow.changePFrame(ParentControl.ParentControl, true);
            }
        }
    }
}

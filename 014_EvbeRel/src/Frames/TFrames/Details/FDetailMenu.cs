/*
 * Drives a detail form opened straight from a menu rather than from a list, so the form is its own
 * parent and stays shown after saving or cancelling. The constructor builds the breadcrumb from
 * the menu button linked to the window, its first-level menu entry and any active custom table
 * label. On load, cancel and fillData the entity is reloaded, and ReflectedObject is replaced by a
 * clone wrapping whatever findElement returns with no selector; Valider saves it with
 * changeElement once no control is flagged required.
 */
#region

using EvbeRel.Extended.Generics;
using EvbeRel.Frames.TFrames.Lists;
using EvbeRel.Param;
using EvbeRel.ReflectionApi;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using EvbeRel.Extended.ENUMS;
using System;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using EvbeRel.API;
using EvbeRel.ENUMS;

#endregion

namespace EvbeRel.Frames.TFrames.Details
{
    public sealed class FDetailMenu<TDbContext, T> : TFrameDetail<TDbContext, T>
          where T : class, new()
          where TDbContext : DbContext, new()
    {
        public FDetailMenu(DetailActions action, FList<TDbContext, T> parentList, T instance, PFenetre_Detail pFenetre_Detail) :
            base(action, parentList, pFenetre_Detail.Id, instance, pFenetre_Detail, true)
        {
            FenetreId = pFenetre_Detail.Id;
            // The form is its own parent, so changePFrame after saving or cancelling keeps it on
            // screen.
            ParentControl = this;
            // The window settings are looked up again by the table name of TypeOfFrame, replacing
            // the ones passed in.
            PFenetre_Detail = Repo<paramsEntities, PFenetre_Detail>.findElement(w => w.RefTable == TypeOfFrame.Name);
            int? messageId = null;

            var menu = PFenetre_Detail.PMenuTabBouton.FirstOrDefault(w => w.PFenetre_Id == pFenetre_Detail.Id);

            if (menu != null)
            {
                // The first-level entry is the button at the same PositionNiveau1 with no
                // PositionNiveau2; its message id becomes MenuUp. With no linked button MenuUp
                // stays null.
                var menuNiveau2 =
                    Repo<paramsEntities, PMenuTabBouton>.findElement(
                        w => w.PositionNiveau1 == menu.PositionNiveau1 && w.PositionNiveau2 == null);

                messageId = menuNiveau2.PMessage_Id;
            }

            var zpersoTable = Repo<TDbContext, Z_PersoTable>.findElement(w => w.Id == TypeOfFrame.Name);
            FilDAriane = new ArianeElement();

            // The custom label is used only when the Z_PersoTable row is active and its Libelle is
            // not blank.
            if (zpersoTable != null && zpersoTable.Actif)
                FilDAriane.TableNamePerso = string.IsNullOrWhiteSpace(zpersoTable.Libelle)
                    ? null
                    : zpersoTable.Libelle;

            FilDAriane.TableName = PFenetre_Detail.PDicoTable.PMessage_Id;
            FilDAriane.MenuUp = messageId;
        }

        public override void fillData(bool refresh = false)
        {
            base.fillData(refresh);
            Repo<TDbContext>.ReloadEntity(ReflectedObject.getObject());

            // The edited object becomes a clone of the element findElement returns with no
            // selector, not the instance given to the constructor.
            ReflectedObject = ReflectionAPI.getReflectedObjectClone(Repo<TDbContext, T>.findElement());
        }

        public override void BPValider_Click(object sender, RoutedEventArgs e)
        {
            if (!ExtendedGeneric.Extended(FenetreId, FrameAction.Valider, this))
            {
                long count = Controls.Where(w => w.IsRequire == true).Count();

                if (count <= 0)
                {
                    base.BPValider_Click(sender, e);
                    Repo<TDbContext, T>.changeElement(ReflectedObject.getObject() as T);
                    FormulaireChanged = false;
                    RALVALINWindow.changePFrame(ParentControl, true);
                }
                else
                {
                    PopupApi.ShowModal(PopupType.Erreur, false, Messages.getMessage(29301), Messages.getMessage(29302), PopupSize.Little, false, null, false);
                }
            }
        }

        public override void BPAnnuler_Click(object sender, RoutedEventArgs e)
        {
            if (!ExtendedGeneric.Extended(FenetreId, FrameAction.Annuler, this))
            {
                base.BPAnnuler_Click(sender, e);
                fillData();
                initFenetreDetail();
                RALVALINWindow.changePFrame(ParentControl, true);
            }
        }

        public override void FenetreGenerique_Loaded(object sender, RoutedEventArgs e)
        {
            base.FenetreGenerique_Loaded(sender, e);

            if (!SavedFrame)
            {
                fillData();
                initFenetreDetail();
            }
        }
    }
}

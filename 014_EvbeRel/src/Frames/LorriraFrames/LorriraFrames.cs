/*
 * Orders export lines and gives every frame a breadcrumb computed at construction. The comparer
 * places displayed lines before hidden ones and then sorts by line number. The base frame
 * constructor uses its runtime type name to look up window and menu parameters. It then sets
 * FilDAriane.MenuUp and TableName from them.
 */
using System;
using EvbeRel.Param;
using EvbeRel.Repositories;

namespace EvbeRel.Frames.LorriraFrames
{
    public class Z_LigneExportComparer : IComparable
    {
        public bool EstAffiche;
        public int NoLigne;

        public Z_LigneExportComparer(bool EstAffiche, int NoLigne)
        {
            this.EstAffiche = EstAffiche;
            this.NoLigne = NoLigne;
        }

        /// <summary>
        /// A non-comparer argument returns 1. For example, this=(true,5) and other=(false,2) give
        /// value1=1 and value2=0, so the result is -1 and this sorts first; with equal flags, 3
        /// against 7 returns a negative number.
        /// </summary>
        public int CompareTo(object obj)
        {
            try
            {
                if (!(obj is Z_LigneExportComparer)) return 1;
                var value1 = EstAffiche ? 1 : 0;
                var value2 = (obj as Z_LigneExportComparer).EstAffiche ? 1 : 0;
                if (value1 == value2)
                {
                    return NoLigne.CompareTo((obj as Z_LigneExportComparer).NoLigne);
                }
                else
                {
                    return value2 - value1;
                }
            }
            catch (Exception)
            {
            }
            return 0;
        }
    }

    public abstract class LorriraFrame : BasicFrame
    {
        private bool _FormulaireChanged;
        public bool FormulaireChanged
        {
            get { return _FormulaireChanged; }
            set { _FormulaireChanged = value; }
        }
        private bool _CompletelyLoaded;
        public bool CompletelyLoaded
        {
            get { return _CompletelyLoaded; }
            set {  _CompletelyLoaded = value; }
        }

        public virtual void closeUserControl()
        {
        }

        public LorriraFrame()
        {
            //Fil d'ariane
            var type = this.GetType().Name;
            var pFenetre = Repo<paramsEntities, PFenetre_Unique>.findElement(w => w.Id == type);
            var pMenuTabBouton = Repo<paramsEntities, PMenuTabBouton>.findElement(w => w.PFenetre_Id == type);
            int? menuId = null;
            if (pMenuTabBouton != null)
            {
                // The parent block is the menu entry at the same first-level position with no
                // second-level position; its message id becomes MenuUp, and MenuUp stays null when
                // the frame has no menu button.
                var pBloc = Repo<paramsEntities, PMenuTabBouton>.findElement(w => w.PositionNiveau1 == pMenuTabBouton.PositionNiveau1 && w.PositionNiveau2 == null);
                menuId = pBloc.PMessage_Id;
            }
            FilDAriane.MenuUp = menuId;
            FilDAriane.TableName = pFenetre?.PMessage_Id;
        }
    }
}

/*
 * Each constructor passes its arguments to the base, reassigns the parent, mode, a reflected
 * object built from the instance and the window parameters, then calls initFenetreDetail;
 * getControl later looks up a control by name.
 */
using System.Linq;
using EvbeRel.ENUMS;
using EvbeRel.Frames.TFrames.Lists;
using EvbeRel.InputControls;
using EvbeRel.Param;
using EvbeRel.ReflectionApi;

namespace EvbeRel.Frames.TFrames.Details
{

    public class FrameDetailPartial<TDbContext, T> : TFrameDetail<TDbContext, T>
    where TDbContext : System.Data.Entity.DbContext, new()
    where T : class, new()
    {
        public FrameDetailPartial(DetailActions action, TFrameList<TDbContext, T> parentList, T instance,
            PFenetre_Detail pFenetre_Detail) : base(action, (TFrame)parentList, instance, pFenetre_Detail)
        {
            // The typed list is passed to the base as a TFrame, but is kept here as ParentControl.
            this.ParentControl = parentList;
            this.Mode = action;
            this.ReflectedObject = ReflectionAPI.getReflectedObjectClone(instance);
            this.PFenetre_Detail = pFenetre_Detail;
            // This runs last, after the four assignments above.
            this.initFenetreDetail(null);
        }

        public FrameDetailPartial(DetailActions action, TFrame parentList, T instance,
            PFenetre_Detail pFenetre_Detail) : base(action, parentList, instance, pFenetre_Detail)
        {
            this.ParentControl = parentList;
            this.Mode = action;
            this.ReflectedObject = ReflectionAPI.getReflectedObjectClone(instance);
            this.PFenetre_Detail = pFenetre_Detail;
            this.initFenetreDetail(null);
        }

        public BaseControl getControl(string controlName)
        {
            // Returns null when no control has that name; if several share it, the first in
            // Controls order wins.
            return Controls.FirstOrDefault(w => w.Name == controlName);
        }
    }
}

/*
 * Invokes a named public method by reflection on each active device of one type in a group that
 * matches a selection, and passes each call to GestionCommandes.ExecuteAsync as a
 * CommandePeripherique. The constructor turns two optional arguments into the Tous, NoPeripherique
 * and EnCoursDUtilisation fields that Execute reads to pick devices.
 */
using RalroTix.GroupesPeripheriques;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using RalroTix;
using ZennoTor.GestionPeripheriques;
using ZennoTor.Actions;

namespace ZennoTor.Actions
{
    public class ActionPeripherique : ActionEtape
    {
        public virtual ETypePeripherique TypePeripherique { get; set; }
        public virtual int NoPeripherique { get; set; }
        public virtual string Fonction { get; set; }
        public virtual object[] Parametres { get; set; }
        public virtual bool Tous { get; set; }
        public virtual bool EnCoursDUtilisation { get; set; }

        /// <summary>
        /// When both optional arguments are null, all devices of the type are selected, and
        /// NoPeripherique -1 marks that there is no Id filter. Example: EnCoursDUtilisation false
        /// with NoPeripherique null gives Tous false and NoPeripherique -1, so Execute selects only
        /// devices not in use.
        /// </summary>
        public ActionPeripherique(bool Avant, bool Apres, bool Echec, ETypePeripherique TypePeripherique, string Fonction, object[] Parametres = null, bool? EnCoursDUtilisation = null, int? NoPeripherique = null)
            : base(Avant, Apres, Echec)
        {
            this.TypePeripherique = TypePeripherique;
            this.Fonction = Fonction;
            this.Parametres = Parametres;

            if (NoPeripherique == null && EnCoursDUtilisation == null)
            {
                this.Tous = true;
                this.NoPeripherique = -1;
                this.EnCoursDUtilisation = false;
            }
            else if (EnCoursDUtilisation == null)
            {
                this.Tous = false;
                this.NoPeripherique = Convert.ToInt32(NoPeripherique);
                this.EnCoursDUtilisation = false;
            }
            else if (NoPeripherique == null)
            {
                this.EnCoursDUtilisation = Convert.ToBoolean(EnCoursDUtilisation);
                this.Tous = false;
                this.NoPeripherique = -1;

            }
            else
            {
                this.Tous = false;
                this.NoPeripherique = Convert.ToInt32(NoPeripherique);
                this.EnCoursDUtilisation = Convert.ToBoolean(EnCoursDUtilisation);
            }
        }

        public override bool Execute(GroupePeripherique groupePeripherique)
        {
            if (groupePeripherique == null)
                return false;

            IEnumerable<Peripherique> Peripherique = null;

            // A NoPeripherique of zero or below disables the Id filter. In the final branch this
            // falls back to devices whose EnCoursDUtilisation is false, not to all devices.
            if (Tous)
                Peripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique);
            else if (EnCoursDUtilisation)
            {
                if (NoPeripherique > 0)
                    Peripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique && w.Id == NoPeripherique && w.EnCoursDUtilisation);
                else
                    Peripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique && w.EnCoursDUtilisation);
            }
            else
            {
                if (NoPeripherique > 0)
                    Peripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique && w.Id == NoPeripherique);
                else
                    Peripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == TypePeripherique && w.EnCoursDUtilisation == false);
            }


            if (Peripherique != null)
            {
                foreach (var _Peripherique in Peripherique)
                {
                    // GetMethod looks up a public method named Fonction on each device's runtime
                    // type and returns null when that type has none. Parametres is passed
                    // unchanged and may be null.
                    GestionCommandes.ExecuteAsync(new CommandePeripherique(_Peripherique, _Peripherique.GetType().GetMethod(Fonction), Parametres));
                }
            }
            // Returns true for any non-null group, even when no device matched.
            return true;
        }
    }

}

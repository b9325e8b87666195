/*
 * Describes one print job for EtapeImpression, in one of two forms. The per-peripheral form turns
 * optional usage and number arguments into the Tous, EnCoursDUtilisation and NoPeripherique
 * filters. The named-printer form carries a single group-level callback. Only the callback that
 * matches ImprimantePeripherique is set; the other stays null.
 */
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ZennoTor.Actions;
using System;
using System.Collections.Generic;

namespace ZennoTor.Impressions
{
    public class Impression
    {
        public Func<GroupePeripherique, Peripherique, Tuple<bool, List<ActionEtape>>> FonctionImpressionPeripherique;
        public Func<GroupePeripherique, Tuple<bool, List<ActionEtape>>> FonctionImpression;

        public virtual Boolean ImprimantePeripherique { get; set; }
        public virtual Int32 NoPeripherique { get; set; }
        public virtual Boolean EnCoursDUtilisation { get; set; }
        public virtual Boolean Tous { get; set; }
        public virtual ETypePeripherique TypePeripherique { get; set; }
        public virtual String NomImprimante { get; set; }
        public virtual Int32 NombreEdition { get; set; }
        public Impression(ETypePeripherique TypePeripherique, Nullable<Boolean> EnCoursDUtilisation, Nullable<Int32> NoPeripherique, Int32 NombreEdition, Func<GroupePeripherique, Peripherique, Tuple<bool, List<ActionEtape>>> FonctionImpressionPeripherique)
        {
            this.ImprimantePeripherique = true;
            this.TypePeripherique = TypePeripherique;
            // Mapping: no arguments selects all; a number alone selects that Id whatever its
            // usage; both given selects by Id and, when usage is true, also requires the
            // peripheral to be in use. NoPeripherique is -1 whenever no number is given.
            if (NoPeripherique == null && EnCoursDUtilisation == null)
            {
                this.Tous = true;
                this.NoPeripherique = -1;
                this.EnCoursDUtilisation = false;
            }
            else
            if (EnCoursDUtilisation == null)
            {
                this.Tous = false;
                this.NoPeripherique = Convert.ToInt32(NoPeripherique);
                this.EnCoursDUtilisation = false;
            }
            else
            if (NoPeripherique == null)
            {
                this.EnCoursDUtilisation = Convert.ToBoolean(EnCoursDUtilisation);
                // Usage true gives Tous false, which selects every in-use peripheral; usage false
                // gives Tous true, which selects every active one.
                this.Tous = !this.EnCoursDUtilisation;
                this.NoPeripherique = -1;
            }
            else
            {
                this.Tous = false;
                this.NoPeripherique = Convert.ToInt32(NoPeripherique);
                this.EnCoursDUtilisation = Convert.ToBoolean(EnCoursDUtilisation);
            }
            this.NombreEdition = NombreEdition;
            this.FonctionImpressionPeripherique = FonctionImpressionPeripherique;
        }
        public Impression(String NomImprimante, Int32 NombreEdition, Func<GroupePeripherique, Tuple<bool, List<ActionEtape>>> FonctionImpression)
        {
            this.ImprimantePeripherique = false;
            this.NomImprimante = NomImprimante;
            this.NombreEdition = NombreEdition;
            this.FonctionImpression = FonctionImpression;
        }
    }
}

/*
 * Runs a print step on a device group, either once per matching active device or once for the
 * whole group. For each device, its task is asked to suspend, polled for up to about five seconds,
 * printed to, and then resumed. Each print delegate returns a tuple whose second item holds
 * follow-up steps, which run at once on the same group.
 */
using RalroTix.GroupesPeripheriques;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using RalroTix;
using ZennoTor.Impressions;
using ZennoTor.GestionPeripheriques;
using ZennoTor.Actions;

namespace ZennoTor.Actions
{
    public class ActionImpression : ActionEtape
    {
        private Impression Impression = null;
        public ActionImpression(bool Avant, bool Apres, bool Echec, Impression Impression)
            : base(Avant, Apres, Echec)
        {
            this.Impression = Impression;
        }

        /// <summary>
        /// Returns false only for a null group; otherwise it returns true, whatever the print
        /// delegates or follow-up steps return.
        /// </summary>
        public override bool Execute(GroupePeripherique groupePeripherique)
        {
            if (groupePeripherique == null)
                return false;

            if (Impression.ImprimantePeripherique)
            {
                IEnumerable<Peripherique> Peripherique = null;

                // Device filter: Tous takes every active device of the type. EnCoursDUtilisation
                // narrows the set to devices in use, and also filters by Id when NoPeripherique is
                // positive. In the last branch the Id must equal NoPeripherique, with no
                // positivity check.
                if (Impression.Tous)
                    Peripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == Impression.TypePeripherique);
                else if (Impression.EnCoursDUtilisation)
                {
                    if (Impression.NoPeripherique > 0)
                        Peripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == Impression.TypePeripherique && w.Id == Impression.NoPeripherique && w.EnCoursDUtilisation);
                    else
                        Peripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == Impression.TypePeripherique && w.EnCoursDUtilisation);
                }
                else
                {
                    Peripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == Impression.TypePeripherique && w.Id == Impression.NoPeripherique);
                }

                if (Peripherique != null)
                {
                    // The Where query is lazy, so the filter runs during iteration and sees any
                    // device state changed by earlier iterations.
                    foreach (var _Peripherique in Peripherique)
                    {
                        if (_Peripherique.SuspensionTache != null)
                            _Peripherique.SuspensionTache();

                        if (_Peripherique.TacheSuspendue != null)
                        {
                            // The do-while sleeps at least once and checks TacheSuspendue after
                            // each 250 ms step. 5000 / 250 gives at most 20 sleeps before printing
                            // goes ahead anyway.
                            int TempsAttenteBloqueTacheExterne = 5000;
                            do
                            {
                                System.Threading.Thread.Sleep(250);
                                TempsAttenteBloqueTacheExterne -= 250;
                                if (TempsAttenteBloqueTacheExterne <= 0)
                                    break;
                            }
                            while (!_Peripherique.TacheSuspendue());
                        }

                        // The finally calls RepriseTache even when the print delegate or a
                        // follow-up step throws, so a failure here does not leave the task
                        // suspended.
                        try
                        {
                            var Resultat = Impression.FonctionImpressionPeripherique.Invoke(groupePeripherique, _Peripherique);

                            // Follow-up steps run synchronously on the same group while the device
                            // is still suspended. Null entries are skipped and their results are
                            // ignored.
                            if (Resultat.Item2 != null)
                            {
                                foreach (ActionEtape ActionEtape in Resultat.Item2)
                                {
                                    if (ActionEtape != null)
                                        ActionEtape.Execute(groupePeripherique);
                                }
                            }
                        }
                        finally
                        {
                            if (_Peripherique.RepriseTache != null)
                                _Peripherique.RepriseTache();
                        }
                    }
                }
            }
            else
            {
                var Resultat = Impression.FonctionImpression.Invoke(groupePeripherique);

                if (Resultat.Item2 != null)
                {
                    foreach (ActionEtape ActionEtape in Resultat.Item2)
                    {
                        if (ActionEtape != null)
                            ActionEtape.Execute(groupePeripherique);
                    }
                }
            }
            return true;
        }
    }
}

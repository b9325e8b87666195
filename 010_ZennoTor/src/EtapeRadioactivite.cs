/*
 * Radioactivity check step whose test is supplied as a function of the group and its detector.
 * Execute runs that function on the group's first radioactivity detector, turning true into
 * success and false into failure. When there is no detector, the detector is inactive or no
 * function was given, the step succeeds. An exception makes it fail and queues an event.
 */
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ZennoTor.Actions;
using PellaBex;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoTor
{
    public class EtapeRadioactivite : Etape
    {
        /// <summary>
        /// The test is supplied by the caller; when it is null, the check is skipped and the step
        /// succeeds.
        /// </summary>
        Func<GroupePeripherique, Peripherique, bool> FonctionTestRadioactivite;
        public EtapeRadioactivite(bool RetenterSiEchec, List<ActionEtape> ActionEtape, Func<GroupePeripherique, Peripherique, bool> FonctionTestRadioactivite)
            : base(RetenterSiEchec, ActionEtape)
        {
            this.FonctionTestRadioactivite = FonctionTestRadioactivite;
        }
        public EtapeRadioactivite(Func<GroupePeripherique, Peripherique, bool> FonctionTestRadioactivite)
            : base(true, null)
        {
            this.FonctionTestRadioactivite = FonctionTestRadioactivite;
        }

        /// <summary>
        /// Permet de définir les actions spécifiques à l'étape en cours.
        /// </summary>
        /// <param name="groupePeripherique"></param>
        /// <returns></returns>
        public override EResultatEtape Execute(GroupePeripherique groupePeripherique)
        {
            EResultatEtape resu = EResultatEtape.EnCours;
            try
            {
                // Only the first detector is tested; FirstOrDefault followed by the cast gives
                // null when there is none.
                Detecteur detecteur = groupePeripherique.Peripherique.FirstOrDefault(w => w.TypePeripherique == ETypePeripherique.DetecteurRadioactivite) as Detecteur;
                if (detecteur != null)
                {
                    if (detecteur.Actif)
                    {
                        if(FonctionTestRadioactivite != null)
                        {
                            if(FonctionTestRadioactivite(groupePeripherique, detecteur))
                            {
                                resu = EResultatEtape.Reussie;
                            }
                            else
                            {
                                resu = EResultatEtape.Echec;
                            }
                        }
                    }
                }
                // Any case not decided above (no detector, inactive detector, no test function)
                // counts as success.
                if (resu == EResultatEtape.EnCours)
                    resu = EResultatEtape.Reussie;
            }
            catch (Exception ex )
            {
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
                resu = EResultatEtape.Echec;
            }
            return resu;
        }

        public override void Initialisation(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
            try
            {
            }
            catch (Exception ex)
            {
                // Nothing is prepared here; unlike the other handlers, this one logs without the
                // group id or type.
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), null, null, null, null, "", ex.Message));
            }
        }
    }
}

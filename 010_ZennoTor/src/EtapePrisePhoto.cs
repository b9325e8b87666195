/*
 * Runs a photo step over a device group: it picks the group's camera devices and calls a
 * caller-supplied callback for each active camera, merging the callbacks' true/false results into
 * one step result. One failing camera fails the step. A group with no active camera, or no
 * callback, counts as a success. Exceptions are queued as events and turn into failure.
 */
using EvbeNex;
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ZennoTor.Actions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ZennoTor
{
    public class EtapePrisePhoto : Etape
    {
        /// <summary>
        /// Called with the group and one camera; its boolean return is taken as whether that
        /// camera's photo succeeded.
        /// </summary>
        Func<GroupePeripherique, Peripherique, bool> FonctionEnregistrementPhoto;
        public EtapePrisePhoto(bool RetenterSiEchec, List<ActionEtape> ActionEtape, Func<GroupePeripherique, Peripherique, bool> FonctionEnregistrementPhoto)
            : base(RetenterSiEchec, ActionEtape)
        {
            this.FonctionEnregistrementPhoto = FonctionEnregistrementPhoto;
        }
        /// <summary>
        /// Retries on failure and passes no action list to the base step.
        /// </summary>
        public EtapePrisePhoto(Func<GroupePeripherique, Peripherique, bool> FonctionEnregistrementPhoto)
            : base(true, null)
        {
            this.FonctionEnregistrementPhoto = FonctionEnregistrementPhoto;
        }

        /// <summary>
        /// Permet de définir les actions spécifiques à l'étape en cours.
        /// </summary>
        /// <param name="groupePeripherique"></param>
        /// <returns></returns>
        public override EResultatEtape Execute(GroupePeripherique groupePeripherique)
        {
            // EnCours marks that no callback has run yet.
            EResultatEtape resu = EResultatEtape.EnCours;
            try
            {
                List<Peripherique> peripheriques = groupePeripherique.Peripherique.Where(w => w.TypePeripherique == ETypePeripherique.Camera).ToList();
                List<Image> listeImages = new List<Image>();
                if (peripheriques != null)
                {
                    // The loop casts each filtered device to Camera; a failed cast lands in the
                    // catch and returns Echec.
                    foreach (Camera camera in peripheriques)
                    {
                        if (camera.Actif)
                        {
                            if(FonctionEnregistrementPhoto != null)
                            {
                                if (FonctionEnregistrementPhoto(groupePeripherique, camera))
                                {
                                    // Echec is sticky: callbacks returning true, false, true give
                                    // Reussie, then Echec, then Echec stays.
                                    if (resu != EResultatEtape.Echec)
                                        resu = EResultatEtape.Reussie;
                                }
                                else
                                {
                                    resu = EResultatEtape.Echec;
                                }
                            }
                        }
                    }
                }
                // Still EnCours here means no active camera or no callback, which is treated as
                // success.
                if (resu == EResultatEtape.EnCours)
                    resu = EResultatEtape.Reussie;
            }
            catch (Exception ex)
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
                // Unlike Execute, this event passes only the step's type name and no group id or
                // group type.
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), null, null, null, null, "", ex.Message));
            }
        }
    }
}

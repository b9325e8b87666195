/*
 * Step that takes hold of a group's hardware at its start. Initialisation first clears every
 * peripheral's in-use flag. It then clears the badge and pending input on each active kiosk and
 * the tare on each active indicator. These commands use the synchronous Execute with the value
 * 1000 where other steps pass TimeoutCmdPeripherique, and their results are not checked.
 * Terminaison does nothing.
 */
using RalroTix;
using ZennoTor.Actions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoTor
{
    /// <summary>
    /// Etape de Réservation de Ressource : permet de se positionner en tant que Tache en cours d'utilisation des ressources matérielle
    /// </summary>
    public class EtapeReservationRessource : Etape
    {
        public EtapeReservationRessource(bool RetenterSiEchec, List<ActionEtape> ActionEtape)
            : base(RetenterSiEchec, ActionEtape)
        {
        }
        public EtapeReservationRessource()
            : base(true, null)
        {
        }

        public override void Initialisation(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
            try
            {
                // All peripherals, active or not, are marked free first.
                foreach (Peripherique p in groupePeripherique.Peripherique)
                {
                    p.EnCoursDUtilisation = false;
                }
                //remise à vide de badge des lecteurs rfid

                var bornePeripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Borne);
                if (bornePeripherique != null)
                {
                    foreach (Peripherique p in bornePeripherique)
                    {
                        // The badge and then the pending input are cleared on each kiosk; the
                        // boolean results are ignored.
                        GestionPeripheriques.GestionCommandes.Execute(new GestionPeripheriques.CommandePeripherique(p, p.GetType().GetMethod("EffaceBadge")), 1000);
                        GestionPeripheriques.GestionCommandes.Execute(new GestionPeripheriques.CommandePeripherique(p, p.GetType().GetMethod("AnnuleSaisie")), 1000);
                    }
                }
                //remise à vide des tares
                var indicateurPeripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Indicateur);
                if (indicateurPeripherique != null)
                {
                    foreach (Peripherique p in indicateurPeripherique)
                    {
                        // Unlike the free-bridge step, this writes no threshold or clock and only
                        // clears the tare.
                        GestionPeripheriques.GestionCommandes.Execute(new GestionPeripheriques.CommandePeripherique(p, p.GetType().GetMethod("EffacementTare")), 1000);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the remaining commands and is queued as an event.
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
            }
        }
        public override void Terminaison(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
            try
            {
            }
            catch (Exception ex)
            {
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
            }
        }
    }
}

/*
 * Weighing step: each Execute call asks the group's first indicator peripheral, through the
 * command manager and its PoidsImmobilite method looked up by name, whether the weight has
 * settled. It reports success, still waiting or failure. Initialisation restarts the wait clock
 * that Execute compares with MaxAttenteReussiteSeconde, so the wait is measured from construction
 * unless Initialisation ran first with an active indicator. A missing or inactive indicator, or
 * any exception, ends the step as failed, and exceptions are also queued as events.
 */
using ElroVex;
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ZennoTor.Actions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoTor
{
    public class EtapePesage : Etape
    {
        /// <summary>
        /// Seconds the settled-weight check may keep failing before Execute gives up; the
        /// parameterless constructor keeps the value 10.
        /// </summary>
        private int MaxAttenteReussiteSeconde = 10;
        /// <summary>
        /// Start of the wait, set at construction and reset by Initialisation only when an active
        /// indicator is present.
        /// </summary>
        private DateTime DebutEtapePesage = DateTime.Now;
        public EtapePesage(bool RetenterSiEchec, List<ActionEtape> ActionEtape, int MaxAttenteReussiteSeconde = 10)
            : base(RetenterSiEchec, ActionEtape)
        {
            this.MaxAttenteReussiteSeconde = MaxAttenteReussiteSeconde;
        }

        public EtapePesage()
            : base(true, null)
        {
        }

        /// <summary>
        /// Permet de définir les actions spécifiques à l'étape en cours.
        /// </summary>
        /// <param name="groupePeripherique"></param>
        /// <returns></returns>
        public override EResultatEtape Execute(GroupePeripherique groupePeripherique)
        {
            // EnCours means keep polling: it is returned when the command did not confirm success
            // and the wait has not yet expired.
            EResultatEtape resu = EResultatEtape.EnCours;
            try
            {
                Indicateur indicateur = groupePeripherique.Peripherique.FirstOrDefault(w => w.TypePeripherique == ETypePeripherique.Indicateur) as Indicateur;
                if (indicateur != null)
                {
                    if (indicateur.Actif)
                    {
                        GestionPeripheriques.CommandePeripherique cmd = new GestionPeripheriques.CommandePeripherique(indicateur, indicateur.GetType().GetMethod("PoidsImmobilite"));
                        if (GestionPeripheriques.GestionCommandes.Execute(cmd, Etape.TimeoutCmdPeripherique))
                        {
                            if (cmd.Retour != null)
                            {
                                // The reply is compared by its text with the FonctionReussie name,
                                // so any other reply, or a command that did not complete, leaves
                                // the result undecided.
                                if (cmd.Retour.ToString() == EReponseFonction.FonctionReussie.ToString())
                                {
                                    resu = EResultatEtape.Reussie;
                                }
                            }
                        }
                        if (resu != EResultatEtape.Reussie)
                        {
                            // Strictly greater: with the default 10 s, a call at 10.0 s still
                            // returns EnCours, while a call at 10.5 s returns Echec.
                            if ((DateTime.Now - DebutEtapePesage).TotalSeconds > MaxAttenteReussiteSeconde)
                            {
                                resu = EResultatEtape.Echec;
                            }
                        }
                    }
                    else
                    {
                        resu = EResultatEtape.Echec;
                    }
                }
                else
                {
                    resu = EResultatEtape.Echec;
                }
            }
            catch (Exception ex)
            {
                // The exception is queued with the step's type name and the group id and type, and
                // the step then fails.
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
                resu = EResultatEtape.Echec;
            }
            return resu;
        }

        public override void Initialisation(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
            try
            {
                Indicateur indicateur = groupePeripherique.Peripherique.FirstOrDefault(w => w.TypePeripherique == ETypePeripherique.Indicateur) as Indicateur;
                if (indicateur != null)
                {
                    if (indicateur.Actif)
                    {
                        DebutEtapePesage = System.DateTime.Now;
                    }
                }
            }
            catch (Exception ex)
            {
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
            }
        }
    }
}

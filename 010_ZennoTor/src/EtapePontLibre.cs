/*
 * Step that returns a group's peripherals to an idle, free state. Execute does no work and returns
 * EnCours. Initialisation does the work: it clears every peripheral's in-use flag, queues reset
 * commands to active kiosks and indicators, and blanks the group message. For Pont groups it also
 * releases the process barriers, and in any group it clears active barcode readers. Commands go
 * through the command manager by method name, mostly via ExecuteAsync, while barrier and reader
 * commands use the synchronous Execute with TimeoutCmdPeripherique.
 */
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ZennoTor.Actions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoTor
{
    /// <summary>
    /// Permet de réinitialiser les périphériques en tant que libre (ordonance, rotation écran associé...)
    /// </summary>
    public class EtapePontLibre : Etape
    {
        public EtapePontLibre(bool RetenterSiEchec, List<ActionEtape> ActionEtape)
            : base(RetenterSiEchec, ActionEtape)
        {
        }
        /// <summary>
        /// Parameterless form retries on failure and has no step actions.
        /// </summary>
        public EtapePontLibre()
            : base(true, null)
        {
        }

        /// <summary>
        /// Permet de définir les actions spécifiques à l'étape en cours.
        /// </summary>
        /// <param name="groupePeripherique"></param>
        /// <returns></returns>
        public override EResultatEtape Execute(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
            // The try block is empty, so this always returns EnCours.
            EResultatEtape resu = EResultatEtape.EnCours;
            try
            {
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
                // Every peripheral, active or not, is released before the active ones get their
                // reset commands.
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
                        // The three commands per kiosk are queued with ExecuteAsync and their
                        // outcome is not read here.
                        GestionPeripheriques.GestionCommandes.ExecuteAsync(new GestionPeripheriques.CommandePeripherique(p, p.GetType().GetMethod("EffaceBadge")), 0);
                        GestionPeripheriques.GestionCommandes.ExecuteAsync(new GestionPeripheriques.CommandePeripherique(p, p.GetType().GetMethod("AnnuleSaisie")), 0);
                        // The blank text is twice the display's line width, e.g. 40 spaces for a
                        // 20-character line; the cast assumes each active Borne peripheral is a
                        // ValmeTia.Borne.
                        GestionPeripheriques.GestionCommandes.ExecuteAsync(new GestionPeripheriques.CommandePeripherique(p, p.GetType().GetMethod("AfficheMessage"), new object[] { 1, new string(' ', ((p as ValmeTia.Borne).nbCaracteresLigneAfficheur * 2)) }), 0);
                    }
                }
                //Envoie message en fonction de la conf (peut etre faux si la conf à été changé depuis)
                try
                {
                    // This has its own try block so that a failing group message does not stop the
                    // tare, barrier and reader resets that follow; errors here are dropped without
                    // an event.
                    if (groupePeripherique != null)
                    {
                        groupePeripherique.setMessage(1, new string(' ', 32));
                    }
                }
                catch (Exception ex) { }
                //remise à vide des tares
                var indicateurPeripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Indicateur);
                if (indicateurPeripherique != null)
                {
                    foreach (Peripherique p in indicateurPeripherique)
                    {
                        //seuil bas et date du jour, en cas de redemarrage ou mise hors service
                        try
                        {
                            // The threshold and clock are written only when the group is a Pont,
                            // using its SeuilBas; failures are ignored so that EffacementTare
                            // below is still sent.
                            if (groupePeripherique is Pont)
                            {
                                GestionPeripheriques.GestionCommandes.ExecuteAsync(new GestionPeripheriques.CommandePeripherique(p, p.GetType().GetMethod("EcritureSeuilBas"), new object[] { ((groupePeripherique as Pont).SeuilBas) }), 0);
                                GestionPeripheriques.GestionCommandes.ExecuteAsync(new GestionPeripheriques.CommandePeripherique(p, p.GetType().GetMethod("EcritureDateHeure"), new object[] { DateTime.Now }), 0);
                            }
                        }
                        catch (Exception ex) { }
                        // The tare clear is sent to every active indicator, whatever the group
                        // type.
                        GestionPeripheriques.GestionCommandes.ExecuteAsync(new GestionPeripheriques.CommandePeripherique(p, p.GetType().GetMethod("EffacementTare")), 0);
                    }
                }
                //Fermeture barriere de process
                //remise a vide des clefs saisies
                try
                {
                    // Unlike the queued commands above, barrier commands go through the
                    // synchronous Execute with TimeoutCmdPeripherique, one barrier after another.
                    if (groupePeripherique is Pont)
                    {
                        var barrierePeripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.Barriere);
                        if (barrierePeripherique != null)
                        {
                            foreach (Peripherique p in barrierePeripherique)
                            {
                                GestionPeripheriques.GestionCommandes.Execute(new GestionPeripheriques.CommandePeripherique(p, p.GetType().GetMethod("FinBloquerFermeProcess")), TimeoutCmdPeripherique);
                            }
                        }
                    }
                }
                catch (Exception ex) { }

                try
                {
                    // Barcode readers are cleared in any group type, not only in a Pont.
                    var lecteurCodeBarrePeripherique = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == ETypePeripherique.LecteurCarteCodeBarre);
                    if (lecteurCodeBarrePeripherique != null)
                    {
                        foreach (Peripherique p in lecteurCodeBarrePeripherique)
                        {
                            GestionPeripheriques.GestionCommandes.Execute(new GestionPeripheriques.CommandePeripherique(p, p.GetType().GetMethod("Clear")), TimeoutCmdPeripherique);
                        }
                    }
                }
                catch (Exception ex) { }
            }
            catch (Exception ex)
            {
                // Reached only by failures outside the inner try blocks, such as a kiosk or tare
                // command throwing; the resets after that point are then skipped.
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
            }
        }

        /// <summary>
        /// Nothing is released at the end of this step.
        /// </summary>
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

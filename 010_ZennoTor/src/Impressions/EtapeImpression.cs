/*
 * Runs a print step: for each Impression it either picks matching peripherals from the group and
 * calls the per-peripheral callback on each of them, or calls the group-level callback once. It
 * then executes every non-null ActionEtape that the callback returns, against the same group.
 * Peripheral filtering combines the flags set by the Impression constructor (Tous,
 * EnCoursDUtilisation, NoPeripherique) with Actif and the peripheral type. An exception anywhere
 * in the loop stops the remaining impressions, goes to GestionEvenements.Enfile and makes the
 * result Echec; otherwise the result is Reussie.
 */
using RalroTix;
using RalroTix.GroupesPeripheriques;
using ZennoTor.Actions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoTor.Impressions
{
    public class EtapeImpression : Etape
    {
        /// <summary>
        /// Processed in list order by Execute; a null list makes the foreach throw inside the try,
        /// so the step ends as Echec.
        /// </summary>
        public virtual List<Impression> Impression { get; set; }

        public EtapeImpression(Boolean RetenterSiEchec, List<ActionEtape> ActionEtape, List<Impression> Impression) : base(RetenterSiEchec, ActionEtape)
        {
            this.Impression = Impression;
        }
        public EtapeImpression(List<Impression> Impression) : base(true, null)
        {
            this.Impression = Impression;
        }
        public override EResultatEtape Execute(GroupePeripherique groupePeripherique)
        {
            EResultatEtape Resultat = EResultatEtape.EnCours;
            try
            {
                foreach (Impression impression in Impression)
                {
                    if (impression.ImprimantePeripherique)
                    {
                        IEnumerable<Peripherique> peripheriques = null;
                        // Example: an Impression built with both NoPeripherique and
                        // EnCoursDUtilisation null has Tous set, so every active peripheral of the
                        // type is used. When neither Tous nor EnCoursDUtilisation is set, only the
                        // active peripheral whose Id equals NoPeripherique is taken, in use or
                        // not.
                        if (impression.Tous)
                            peripheriques = groupePeripherique.Peripherique.Where(w => w.Actif == true && w.TypePeripherique == impression.TypePeripherique);
                        else
                        if (impression.EnCoursDUtilisation)
                        {

                            // NoPeripherique is -1 when the constructor got no number, so only a
                            // value above zero narrows the choice to that one in-use peripheral.
                            if (impression.NoPeripherique > 0)
                                peripheriques = groupePeripherique.Peripherique.Where(w => w.Actif == true && w.TypePeripherique == impression.TypePeripherique && w.Id == impression.NoPeripherique && w.EnCoursDUtilisation == true);
                            else
                                peripheriques = groupePeripherique.Peripherique.Where(w => w.Actif == true && w.TypePeripherique == impression.TypePeripherique && w.EnCoursDUtilisation == true);
                        }
                        else
                            peripheriques = groupePeripherique.Peripherique.Where(w => w.Actif == true && w.TypePeripherique == impression.TypePeripherique && w.Id == impression.NoPeripherique);
                        if (peripheriques != null)
                        {
                            foreach (Peripherique peripherique in peripheriques)
                            {
                                // There is no catch, so an exception from one peripheral's
                                // callback or actions jumps to the outer catch and skips the
                                // remaining peripherals and impressions.
                                try
                                {
                                    // Only Item2 is read; the boolean in the tuple does not affect
                                    // the step result.
                                    Tuple<bool, List<ActionEtape>> resultatImpressionPeripherique = impression.FonctionImpressionPeripherique(groupePeripherique, peripherique);
                                    // Parcours de la liste des actions liées à l'impression de ce périphérique
                                    if (resultatImpressionPeripherique.Item2 != null)
                                    {
                                        foreach (var actionEtape in resultatImpressionPeripherique.Item2)
                                        {
                                            if (actionEtape != null)
                                                actionEtape.Execute(groupePeripherique);
                                        }
                                    }
                                }
                                finally
                                {

                                }
                            }
                        }
                    }
                    else
                    {
                        // The group-level callback runs once, and the peripheral filters are not
                        // consulted.
                        Tuple<bool, List<ActionEtape>> resultatImpression = impression.FonctionImpression(groupePeripherique);
                        // Parcours de la liste des actions liées à l'impression
                        if (resultatImpression.Item2 != null)
                        {
                            foreach (var actionEtape in resultatImpression.Item2)
                            {
                                if (actionEtape != null)
                                    actionEtape.Execute(groupePeripherique);
                            }
                        }
                    }
                }
                Resultat = EResultatEtape.Reussie;
            }
            catch (Exception ex)
            {
                // The message is queued with the step's runtime type name and the group's Id and
                // type.
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
                Resultat = EResultatEtape.Echec;
            }
            return Resultat;
        }

        public override void Initialisation(GroupePeripherique groupePeripherique)
        {
            try
            {
            }
            catch (Exception ex)
            {
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
            }
        }
    }
}

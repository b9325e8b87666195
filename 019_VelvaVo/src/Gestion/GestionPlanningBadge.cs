/*
 * Decides whether a badge planning allows use of the site at a given moment by loading the
 * planning's time ranges from the database and matching the time of day and the weekday against
 * each one. SiteOuvert runs that check on the planning held in the global parameters, using the
 * current local time. A missing planning grants access and an inactive one refuses it. An active
 * planning grants access only when at least one range covers the moment.
 */
using System;
using EvbeRel.Work;
using System.Collections.Generic;
using VelvaVo.Donnees;

namespace VelvaVo.Gestion
{
    public static class GestionPlanningBadge
    {
        #region Methodes

        /// <summary>
        /// Fonction qui test si le site est ouvert en fonction de sont planning
        /// </summary>
        /// <returns>booléen indiquant si le site est disponible à l'heure actuel</returns>
        public static bool SiteOuvert()
        {
            return AccesAutorise(Parametrage.Parametres.PBPlanning, DateTime.Now);
        }

        /// <summary>
        /// Fonction qui test si le planning permet d'utilser le site à l'heure actuel
        /// </summary>
        /// <param name="pBPlanning">Planning du Badge</param>
        /// <param name="dateTime">Date actuel</param>
        /// <returns>Booléen indiquant si le badge peut utiliser le site</returns>
        public static bool AccesAutorise(PBPlanning pBPlanning, DateTime dateTime)
        {

            // Access starts granted, so a null planning, which skips every test below, lets the
            // badge through.
            bool acces = true;
            if (pBPlanning != null)
            {
                if (pBPlanning.Actif == true)
                {
                    // Once the planning is active, access is refused unless a range matches, so an
                    // active planning with no ranges denies access.
                    acces = false;
                    DayOfWeek day = dateTime.DayOfWeek;
                    TimeSpan heureActuel = dateTime.TimeOfDay;

                    using (var context = new workEntities())
                    {
                        // Ranges are fetched by planning Id, so the result reflects the database
                        // at call time rather than the passed object.
                        List<PBPlanning_Plage> liste_pbplanning_plage = Repository<PBPlanning_Plage>.Get(context, w => w.PBPlanning.Id == pBPlanning.Id);
                        if (liste_pbplanning_plage != null && liste_pbplanning_plage.Count > 0)
                        {
                            foreach (PBPlanning_Plage pbpp in liste_pbplanning_plage)
                            {
                                PBPlage pbplage = pbpp.PBPlage;

                                TimeSpan heureDebut = new TimeSpan(0, 0, 0, 0);
                                // An empty start or end keeps these defaults, which together cover
                                // the whole day. Only the time-of-day part of a stored DateTime is
                                // used.
                                TimeSpan heureFin = new TimeSpan(23, 59, 59, 9999);

                                if (pbplage.HeureDebut != null)
                                    heureDebut = ((DateTime)pbplage.HeureDebut).TimeOfDay;
                                if (pbplage.HeureFin != null)
                                    heureFin = ((DateTime)pbplage.HeureFin).TimeOfDay;

                                // Both bounds are inclusive. A range whose end is earlier than its
                                // start, such as 22:00 to 06:00, never matches.
                                if (heureActuel >= heureDebut && heureActuel <= heureFin)
                                {
                                    switch (day)
                                    {
                                        case DayOfWeek.Sunday:
                                            acces = pbplage.Dimanche == true;
                                            break;
                                        case DayOfWeek.Monday:
                                            acces = pbplage.Lundi == true;
                                            break;
                                        case DayOfWeek.Tuesday:
                                            acces = pbplage.Mardi == true;
                                            break;
                                        case DayOfWeek.Wednesday:
                                            acces = pbplage.Mercredi == true;
                                            break;
                                        case DayOfWeek.Thursday:
                                            acces = pbplage.Jeudi == true;
                                            break;
                                        case DayOfWeek.Friday:
                                            acces = pbplage.Vendredi == true;
                                            break;
                                        case DayOfWeek.Saturday:
                                            acces = pbplage.Samedi == true;
                                            break;
                                    }
                                }
                                // The first matching range wins. A range covering the time but not
                                // the weekday sets access to false and the loop goes on. For
                                // example, Monday 10:00 with a range of 08:00 to 12:00 and Lundi
                                // set stops here with true.
                                if (acces == true)
                                    break;
                            }
                        }
                    }
                }
                else
                    acces = false;
            }

            return acces;
        }

        #endregion
    }
}

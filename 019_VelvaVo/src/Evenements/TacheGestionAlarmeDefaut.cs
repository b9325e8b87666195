/*
 * Raises a default-level alarm for each uncancelled entry weighing (Type 1) whose first timestamp
 * is more than nbMinutesAlarmePeseeEntree minutes old, restricted to the current site when one is
 * configured. A background task started in the constructor polls every second. Each pass moves a
 * cutoff of now minus that delay and queries only the weighings that crossed it since the previous
 * pass, so each weighing is reported once. The first pass only sets the cutoff and raises nothing.
 * Dispose sets the stop flag and waits for the loop to end.
 */
using System;
using System.Threading.Tasks;
using VelvaVo.Donnees;
using EvbeRel.Work;
using VelvaVo.Messages;
using static VelvaVo.Evenements.GestionAlarme;
using VelvaVo.Parametrage;
using System.Collections.Generic;

namespace VelvaVo.Evenements
{
    public class TacheGestionAlarmeDefaut : IDisposable
    {
        public int nbMinutesAlarmePeseeEntree { get; private set; } = 180;

        private Task Thread;
        private bool finTache;
        /// <summary>
        /// This holds the cutoff of the previous pass. MinValue means no query has run yet, which
        /// selects the query without a lower bound.
        /// </summary>
        private DateTime derniereDateHeureAlarmePeseeEntree = DateTime.MinValue;

        public TacheGestionAlarmeDefaut()
        {
            Thread = new Task(Run);
            Thread.Start();
        }

        public void Dispose()
        {
            finTache = true;
            Thread.Wait();
        }

        private void Run()
        {
            bool premiereIteration = true;

            while (!finTache)
            {
                try
                {
                    // Example: at 14:00 with a 180-minute delay, the cutoff is 11:00, and the
                    // window runs from the previous cutoff (about 10:59:59) up to 11:00.
                    DateTime dateHeureAlarmePeseeEntree = DateTime.Now.AddMinutes(-nbMinutesAlarmePeseeEntree);

                    if (dateHeureAlarmePeseeEntree > derniereDateHeureAlarmePeseeEntree)
                    {
                        List<FHPesees> FHPeseesEntreeAlarme = null;
                        
                        if (derniereDateHeureAlarmePeseeEntree == DateTime.MinValue)
                        {
                            if (Parametres.V_SiteId != null)
                            {
                                FHPeseesEntreeAlarme = Repository<FHPesees>.Get(w => w.Type == 1 && w.Annule == false &&  w.V_SiteCreation_Id == Parametres.V_SiteId && w.DateHeure1 <= dateHeureAlarmePeseeEntree);
                            }
                            else
                            {
                                FHPeseesEntreeAlarme = Repository<FHPesees>.Get(w => w.Type == 1 && w.Annule == false && w.DateHeure1 <= dateHeureAlarmePeseeEntree);
                            }
                        }
                        else
                        {
                            if (Parametres.V_SiteId != null)
                            {
                                FHPeseesEntreeAlarme = Repository<FHPesees>.Get(w => w.Type == 1 && w.Annule == false && w.V_SiteCreation_Id == Parametres.V_SiteId && w.DateHeure1 > derniereDateHeureAlarmePeseeEntree && w.DateHeure1 <= dateHeureAlarmePeseeEntree);
                            }
                            else
                            {
                                FHPeseesEntreeAlarme = Repository<FHPesees>.Get(w => w.Type == 1 && w.Annule == false && w.DateHeure1 > derniereDateHeureAlarmePeseeEntree && w.DateHeure1 <= dateHeureAlarmePeseeEntree);
                            }
                        }

                        // Weighings already past the delay at start-up fall in the first,
                        // unbounded window. Raising no alarms here and then moving the cutoff past
                        // them means they are never reported.
                        if (premiereIteration)
                        {
                            premiereIteration = false;
                        }
                        else
                        {
                            if (FHPeseesEntreeAlarme != null && FHPeseesEntreeAlarme.Count > 0)
                            {
                                foreach (FHPesees passage in FHPeseesEntreeAlarme)
                                {
                                    string information = String.Format(GestionMessages.getMessage(91094, true, "FR"), passage.FGVehicule_Id, nbMinutesAlarmePeseeEntree.ToString());

                                    AjoutAlarme(ENiveauAlarme.Defaut, GestionMessages.getMessage(91095, true, "FR"), passage.PMPointPassage1_Designation, information);
                                }
                            }
                        }

                        // The cutoff moves only after the alarms are raised. An exception earlier
                        // in the pass leaves it unchanged, so the same window is queried again on
                        // the next pass.
                        derniereDateHeureAlarmePeseeEntree = dateHeureAlarmePeseeEntree;
                    }
                }
                catch (Exception)
                {
                }

                // This waits on the task that is running this code, which cannot complete in the
                // meantime. The call therefore returns after its 1000 ms timeout and acts as a
                // one-second pause.
                Thread.Wait(1000);
            }
        }
    }
}

/*
 * Reads the last measurement of every radioactivity detector about once a second, on a
 * long-running task started when the single shared instance is first requested. A failed reading
 * is recorded as an exception event and the other detectors are still read.
 */
using System;
using System.Threading.Tasks;
using VelvaVo.Evenements;
using VelvaVo.Peripheriques;

namespace VelvaVo.GroupesPeripheriques
{
    public class GestionRadioactivite : IDisposable
    {
        private static GestionRadioactivite instance = null;

        private Task Thread;
        private bool finTache;

        public static GestionRadioactivite GetInstance()
        {
            if (instance == null)
            {
                instance = new GestionRadioactivite();
            }
            return instance;
        }

        private GestionRadioactivite()
        {
            Thread = new Task(Run, TaskCreationOptions.LongRunning);
            Thread.Start();
        }

        public void Dispose()
        {
            // The loop checks this flag once per pass, so Wait returns within about a second plus
            // the time of the current round of readings.
            finTache = true;
            Thread.Wait();
            instance = null;
        }

        private void Run()
        {
            while (!finTache)
            {
                foreach (Peripherique detecteur in GestionGroupesPeripheriques.getPeripheriques<DetecteurRadioactivite>())
                {
                    try
                    {
                        (detecteur as DetecteurRadioactivite).LectureDerniereMesure();
                    }
                    catch (Exception e)
                    {
                        GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, "GestionRadioactivite.Run");
                    }
                }
                // The task waits on itself with a timeout, which cannot end early, so this acts as
                // a one-second pause.
                Thread.Wait(1000);
            }
        }
    }
}

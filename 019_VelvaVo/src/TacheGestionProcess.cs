/*
 * On a long-running task, initialises parameters, activities, the base MessagesBorne list and the
 * peripheral groups, then checks every second for a reinitialisation request. The peripheral
 * service is stopped before each reinitialisation and once more when the loop ends on Dispose.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using VelvaVo.Evenements;
using VelvaVo.GroupesPeripheriques;
using VelvaVo.Messages;
using VelvaVo.Parametrage;

namespace VelvaVo
{
    public class TacheGestionProcess : IDisposable
    {
        public bool demandeInitialisationParametres = false;

        private Task Thread;
        private bool finTache;

        public TacheGestionProcess()
        {
            Thread = new Task(Run, TaskCreationOptions.LongRunning);
            Thread.Start();
        }

        public void Dispose()
        {
            finTache = true;
            Thread.Wait();
        }

        private void Initialisation()
        {
            try
            {
                // A failure is logged and skips the remaining steps, but the loop keeps running,
                // so a later request can retry.
                Parametres.Initialisation();
                GestionActivites.Initialisation();
                MessagesBorne.CreationListeMessageDeBase();
                GestionGroupesPeripheriques.Initialisation();
            }
            catch (Exception e)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }
        }

        private void Run()
        {
            Initialisation();
            while (!finTache)
            {
                if (demandeInitialisationParametres)
                {
                    // The flag is cleared before reinitialising, so a request made during the
                    // reinitialisation is not lost and triggers another one.
                    demandeInitialisationParametres = false;
                    GestionGroupesPeripheriques.ArretService();
                    Initialisation();
                }
                Thread.Wait(1000);
            }
            GestionGroupesPeripheriques.ArretService();
        }
    }
}

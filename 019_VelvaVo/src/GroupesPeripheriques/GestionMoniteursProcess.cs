/*
 * Keeps one shared list of process monitors, each built around a ProcessGeneral passed to
 * addProcess; adding and disposing lock the same list so they cannot interleave.
 */
using System;
using System.Collections.Generic;
using ZennoTor;

namespace VelvaVo.GroupesPeripheriques
{
    public class GestionMoniteursProcess : IDisposable
    {
        private static GestionMoniteursProcess instance = null;

        private List<MoniteurProcessGeneral> ListeMoniteurs = new List<MoniteurProcessGeneral>();

        public static GestionMoniteursProcess GetInstance()
        {
            if (instance == null)
            {
                instance = new GestionMoniteursProcess();
            }
            return instance;
        }

        public void addProcess(ProcessGeneral processGeneral)
        {
            lock (ListeMoniteurs)
            {
                ListeMoniteurs.Add(new MoniteurProcessGeneral(processGeneral));
            }
        }

        public void Dispose()
        {
            lock (ListeMoniteurs)
            {
                foreach (MoniteurProcessGeneral moniteur in ListeMoniteurs)
                {
                    moniteur.Dispose();
                }
                ListeMoniteurs.Clear();
            }
            // Clearing the shared instance makes the next GetInstance call build a new, empty
            // manager instead of returning this disposed one.
            instance = null;
        }
    }
}

/*
 * Keeps one process-wide cache of Liaison objects keyed by link id, so every peripheral that names
 * the same link id shares one Liaison and its connection object; it also holds the per-input
 * cached state that ModuleES polls.
 */
using EvbeRel.Work;
using VelvaVo.Donnees;
using VelvaVo.Evenements;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace VelvaVo.Peripheriques
{
    public static class GestionLiaisons
    {
        private static List<Liaison> ListeLiaisons = new List<Liaison>();

        /// <summary>
        /// Returns the cached link, or loads and caches it on first request; if loading throws, the
        /// error is logged, null is returned and nothing is cached, so the next call retries.
        /// </summary>
        public static Liaison getLiaison(int idLiaison)
        {
            Liaison liaison = ListeLiaisons.FirstOrDefault(w => w.Id == idLiaison);
            if (liaison == null)
            {
                try
                {
                    liaison = new Liaison(Repository<PMLiaison>.GetFirstOrDefault(w => w.Id == idLiaison));
                    ListeLiaisons.Add(liaison);
                }
                catch (Exception e)
                {
                    GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
                }
            }

            return liaison;
        }
    }

    public class EtatRelaisEntree
    {
        public bool actif;
        public DateTime dateMaj;

        public EtatRelaisEntree(int numero)
        {
            this.dateMaj = DateTime.MinValue;
            this.actif = false;
            this.numero = numero;
        }

        public int numero { get; private set; }
    }
}

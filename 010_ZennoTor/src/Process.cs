/*
 * Ordered list of steps making up a process, with lookup of the first step and of the step after a
 * given one, plus replacement of a step by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoTor
{
    public class Process
    {
        public virtual int Id { get; private set; }
        public virtual String Libelle { get; private set; }
        public virtual IEnumerable<Etape> ListeEtape { get; private set; }

        public Process(int Id, String Libelle, List<Etape> ListeEtape)
        {
            this.Id = Id;
            this.Libelle = Libelle;
            this.ListeEtape = ListeEtape;
        }

        /// <summary>
        /// Replaces in place; returns false for an index outside 0..Count-1 (with 3 steps, index 3
        /// fails) or on any exception, which is dropped.
        /// </summary>
        public bool modificationEtape(int index, Etape etape)
        {
            try
            {
                if (ListeEtape != null)
                {
                    if (index >= 0 && index < ListeEtape.Count())
                    {
                        (ListeEtape as List<Etape>)[index] = etape;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return false;
        }

        public Etape EtapeSuivante(Etape etapeReussie)
        {
            Etape resu = null;
            if (ListeEtape != null)
            {
                // The loop stops before the last element, so the last step, or a step not in the
                // list, gives null: with steps A, B, C, A gives B and C gives null. There is no
                // break, so a step listed twice gets the successor of its last match.
                for (int i = 0; i < ListeEtape.Count() - 1; i++)
                {
                    if (ListeEtape.ToList()[i] == etapeReussie)
                    {
                        resu = ListeEtape.ToList()[i + 1];
                    }
                }
            }
            return resu;
        }

        public Etape PremiereEtape()
        {
            if (ListeEtape != null)
            {
                // Null when the list is empty.
                return ListeEtape.FirstOrDefault();
            }
            return null; ;
        }
    }
}

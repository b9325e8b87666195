/*
 * Loads an apport's number and date from a stored FHApport and then fills the shared movement
 * data; a null record leaves every field unset.
 */
using EvbeRel.Work;
using System;

namespace VelvaVo.Historiques
{
    public class Apport : Mouvement
    {
        public int? Numero { get; set; }
        public DateTime? DateHeure { get; protected set; }
        public Apport(FHApport fHApport)
        {
            if(fHApport!=null)
            {
                Numero = fHApport.Numero;
                DateHeure = fHApport.DateHeure;

                AffectationDonneesGestion(fHApport, AvecRecherche: true);
            }
        }
    }
}

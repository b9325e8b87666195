/*
 * Simulates a detector with no device behind it. Every operation reports success, and
 * LectureMesure draws new random peak values on the first call and afterwards on roughly one call
 * in 99.
 */
using System;

namespace PellaBex
{
    public class DetecteurDemo : Detecteur
    {
        /// <summary>
        /// Makes the first LectureMesure fill in values instead of leaving them at zero.
        /// </summary>
        private bool PremiereLecture = true;

        public DetecteurDemo(int Id, string Libelle, NorreVel.Liaison Liaison, int NoStation, bool Actif) 
            : base(Id, Libelle, Liaison, NoStation, Actif)
        {
        }

        public override RalroTix.EReponseFonction AcquittementAlarme()
        {
            return RalroTix.EReponseFonction.FonctionReussie;
        }

        public override RalroTix.EReponseFonction LectureAlarme()
        {
            alarmeVoie1 = false;
            alarmeVoie2 = false;
            alarmeVoieSomme = false;

            return RalroTix.EReponseFonction.FonctionReussie;
        }

        public override RalroTix.EReponseFonction LectureMesure()
        {
            // Random.Next(1, 100) returns 1 to 99, so after the first call the values are
            // refreshed with a chance of 1 in 99 per call.
            Random rnd = new Random();

            if (PremiereLecture || (rnd.Next(1, 100) == 1))
            {
                PremiereLecture = false;

                alarmeVoie1 = false;
                alarmeVoie2 = false;
                alarmeVoieSomme = false;
                bruitFondVoie1 = -1;
                bruitFondVoie2 = -1;
                bruitFondVoieSomme = -1;
                seuilVoie1 = 1000;
                seuilVoie2 = 1000;
                seuilVoieSomme = 1000;

                // Next(800, 999) gives 800 to 998, always below the threshold of 1000, so the
                // alarm branches below are not entered with these bounds.
                mesureMaxVoie1 = rnd.Next(800, 999);
                mesureMaxVoie2 = rnd.Next(800, 999);

                // The summed channel is the average of the two; for example, 850 and 900 give 875.
                mesureMaxVoieSomme = (mesureMaxVoie1 + mesureMaxVoie2) / 2;

                if (mesureMaxVoie1 > seuilVoie1)
                {
                    alarmeVoie1 = true;
                    alarmeVoieSomme = true;
                }

                if (mesureMaxVoie2 > seuilVoie2)
                {
                    alarmeVoie2 = true;
                    alarmeVoieSomme = true;
                }
            }
            return RalroTix.EReponseFonction.FonctionReussie;
        }

        public override RalroTix.EReponseFonction TestLiaison()
        {
            return RalroTix.EReponseFonction.FonctionReussie;
        }
    }
}

/*
 * Simulates a weighing indicator with no serial link: the base receives a null link, and the gross
 * weight is pushed in through setPoidsBrut instead of being read from a device. The other
 * overrides only read or rewrite the inherited brut, tare and net fields and the status flags. A
 * caller therefore sets a weight first, then PoidsVolee or PoidsImmobilite reports it. Relay
 * inputs and outputs live in two four-slot arrays addressed from 1.
 */
using RalroTix;
using System;

namespace ElroVex
{
    public class IndicateurDemo : Indicateur
    {
        public IndicateurDemo(int Id, string Libelle, bool Actif, int NoStation, int NbDecimal = 0, UnitePoids unitePoids = UnitePoids.kilogramme)
            : base(Id, Libelle, null, NoStation, Actif)
        {
            // Decimal counts outside 0 to 3 fall back to 0, so 5 becomes 0.
            if (NbDecimal >= 0 && NbDecimal <= 3) nbDecimal = NbDecimal;
            else nbDecimal = 0;

            this.unitePoids = unitePoids;

            // Marks the function slots this simulator answers for; slots not set here keep their
            // prior value.
            fonctionDisponible[0] = true;
            fonctionDisponible[1] = true;
            fonctionDisponible[2] = true;
            fonctionDisponible[4] = true;
            fonctionDisponible[3] = true;
            fonctionDisponible[5] = true;
            fonctionDisponible[9] = true;
            fonctionDisponible[10] = true;
            fonctionDisponible[11] = true;

            // Four slots each. Relay number n maps to index n-1, and the relay methods bound n by
            // nbRelaisEntrees and nbRelaisSorties, not by these lengths.
            entrees = new bool[4];
            sorties = new bool[4];
        }

        /// <summary>
        /// With a zero spread, the given weight is used as is. Otherwise a value is drawn in
        /// thousandths between poids minus and plus the spread, then cut down to a multiple of
        /// echelon. Example: poids 10 and spread 0.5 give draws from 9500 to 10499; a draw of 10237
        /// gives 10.237, and with echelon 0.01 the remainder 0.007 is removed, leaving 10.23. In
        /// both cases the net is recomputed from the current tare.
        /// </summary>
        public void setPoidsBrut(decimal poids, decimal ecartAleatoire, decimal echelon)
        {
            if (ecartAleatoire == 0)
            {
                brut = poids; //Poids indiqué
            }
            else
            {
                Random r = new Random();
                int nmax = Convert.ToInt32((poids + Math.Abs(ecartAleatoire)) * 1000);
                int nmin = Convert.ToInt32((poids - Math.Abs(ecartAleatoire)) * 1000);
                int nRnd = r.Next(nmin, nmax);

                decimal poidsAleatoire = Convert.ToDecimal(nRnd / 1000M);
                //On prend en compte uniquement l'echelon de l'indicateur
                if (echelon > 0)
                {
                    if (poidsAleatoire % echelon != 0)
                    {
                        // Subtracting the remainder moves the value toward zero, because a
                        // negative value keeps a negative remainder.
                        poidsAleatoire = poidsAleatoire - (poidsAleatoire % echelon);
                    }
                }

                brut = poidsAleatoire;
            }

            net = brut - tare;
        }

        public override EReponseFonction TestLiaison()
        {
            return EReponseFonction.FonctionReussie;
        }

        public override EReponseFonction PoidsVolee()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {
                erreurReference = false;
                immobilite = true;
                // Zero is reported only when the gross weight is exactly 0; the reading is always
                // flagged as stable and as gross.
                zeroCorrect = brut == 0;
                detarage = false;
                surcharge = false;
                affichageBrut = true;

                retour = EReponseFonction.FonctionReussie;
            }
            catch (Exception) { }

            return retour;
        }

        public override EReponseFonction PoidsImmobilite()
        {
            EReponseFonction retour = EReponseFonction.FonctionReussie;

            // Snapshots the current weights with the local time; -1 means there is no dispatch
            // number.
            noDSD = -1;
            pBrut = brut;
            pTare = tare;
            pNet = net;
            pDateHeure = DateTime.Now;

            return retour;
        }

        public override EReponseFonction MiseAZero()
        {
            // Zeroes the gross weight but leaves the tare, so net becomes minus the tare.
            setPoidsBrut(0, 0, 0);

            return EReponseFonction.FonctionReussie;
        }

        public override EReponseFonction TareSemiAutomatique()
        {
            // Uses the current gross weight as the tare, which brings the net to 0.
            return TareManuelle(brut);
        }

        public override EReponseFonction TareManuelle(decimal tare)
        {
            this.tare = tare;
            net = brut - this.tare;

            return EReponseFonction.FonctionReussie;
        }

        public override EReponseFonction EffacementTare()
        {
            tare = 0M;
            net = brut;

            return EReponseFonction.FonctionReussie;
        }

        public override EReponseFonction LectureRelaisEntree(int noRelais, ref bool actif)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            if (noRelais >= 1 && noRelais <= nbRelaisEntrees)
            {
                actif = entrees[noRelais - 1];
                retour = EReponseFonction.FonctionReussie;
            }

            return retour;
        }

        public override EReponseFonction LectureRelaisSortie(int noRelais, ref bool actif)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            if (noRelais >= 1 && noRelais <= nbRelaisSorties)
            {
                actif = sorties[noRelais - 1];
                retour = EReponseFonction.FonctionReussie;
            }

            return retour;
        }

        public override EReponseFonction EcritureRelaisSortie(int noRelais, bool actif)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            if (noRelais >= 1 && noRelais <= nbRelaisSorties)
            {
                sorties[noRelais - 1] = actif;
                retour = EReponseFonction.FonctionReussie;
            }

            return retour;
        }

        public override EReponseFonction EcritureSeuilBas(decimal seuil)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction EcritureDateHeure(DateTime dateHeure)
        {
            return EReponseFonction.FonctionIndisponible;
        }
    }
}

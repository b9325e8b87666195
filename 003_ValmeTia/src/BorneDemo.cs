/*
 * Simulated terminal with no communication link. It passes a null link to the base and declares a
 * 4-line, 16-character display with no badge reader, keyboard, printer, list input or relays. Only
 * AfficheMessage stores anything, writing text into messageAffiche. Display-reading,
 * out-of-service and link-test calls report success without doing any work, and every other
 * operation reports FonctionIndisponible, so callers can run their flow without hardware.
 */
using RalroTix;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValmeTia
{
    public class BorneDemo : Borne
    {
        public BorneDemo(int Id, string Libelle, int NoStation, int NoBorne, bool Actif)
          : base(Id, Libelle, null, NoStation, NoBorne, Actif)
        {
            lecteurBadge = false;
            clavier = false;
            imprimante = false;
            // Setting the line count through the protected setter sizes the buffers that the base
            // constructor left empty.
            nbLignesAfficheur = 4;
            nbCaracteresLigneAfficheur = 16;
            nbRelaisEntrees = 0;
            nbRelaisSorties = 0;
            gestionListe = false;
            gestionListeBoutons = false;
            messageAffiche = Enumerable.Repeat("", nbLignesAfficheur).ToArray();
            dernierMessageAffiche = Enumerable.Repeat("", nbLignesAfficheur).ToArray();
        }

        public override EReponseFonction AfficheMessage(int noLigne, string message)
        {
            // Lines are 1-based: 1 to 4 are accepted, and 0, negative values or 5 and above return
            // ErreurCommandeImpossible without touching the buffer.
            if (noLigne > 0 && noLigne <= nbLignesAfficheur)
            {
                try
                {
                    if (message.Length > 16)
                    {
                        messageAffiche[noLigne - 1] = message.Substring(0, 16);
                        messageAffiche[noLigne] = message.Substring(16);
                    }
                    else
                    {
                        messageAffiche[noLigne - 1] = message;
                    }
                }
                catch (Exception)
                {
                }
                return EReponseFonction.FonctionReussie;
            }
            else
            {
                return EReponseFonction.ErreurCommandeImpossible;
            }
        }

        /// <summary>
        /// There is no real display to refresh or read back, so this call and LectureMessageAffiche
        /// succeed without doing anything.
        /// </summary>
        public override EReponseFonction AfficheDernierMessage(int noLigne)
        {
            return EReponseFonction.FonctionReussie;
        }

        public override EReponseFonction LectureMessageAffiche()
        {
            return EReponseFonction.FonctionReussie;
        }
        /// <summary>
        /// Without hardware, every badge, printer, key, input and relay call from here on reports
        /// FonctionIndisponible and leaves its ref arguments unchanged.
        /// </summary>
        public override EReponseFonction EffaceBadge()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction LectureBadge(ref byte[] codeBadge, ref int lgCodeBadge)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction LectureBadge(ref string codeBadge)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction Impression(string texte, bool finLigne)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction Impression(byte[] tableau, int longueur)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction ImpressionSautLigne(int nbLignes)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction ImpressionDecoupePapier(bool partielle)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction LectureTouche(ref byte touche, bool effacer)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction AnnuleSaisie()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction LanceSaisie(bool numerique, int nbCaracteresMax, int noLigne, int noColonne)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction LanceSaisieListe(List<string> liste, bool avecSaisieIntuitive, string valeurPreRenseignee)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction LanceSaisieBoutons(List<Tuple<string, byte[]>> liste)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction LectureEtatSaisieEnCours(ref bool enCours)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction LectureEtatSaisie(ref bool valider, ref bool annuler, ref bool enCours, ref string saisie)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction EcritureRelaisSortie(int noRelais, bool actif)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction LectureRelaisSortie(int noRelais, ref bool actif)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction LectureRelaisEntree(int noRelais, ref bool actif)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Reports success without reading anything, so horsService keeps its false default and the
        /// start and end flags are never raised.
        /// </summary>
        public override EReponseFonction LectureBorneHorsService()
        {
            return EReponseFonction.FonctionReussie;
        }

        public override EReponseFonction LectureDefautImprimante()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// With no link to test, since the base was given null, this check always succeeds.
        /// </summary>
        public override EReponseFonction TestLiaison()
        {
            return EReponseFonction.FonctionReussie;
        }
    }
}

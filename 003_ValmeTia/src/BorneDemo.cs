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
                return EReponseFonction.Ok;
            }
            else
            {
                return EReponseFonction.Erreur;
            }
        }

        public override EReponseFonction AfficheDernierMessage(int noLigne)
        {
            return EReponseFonction.Ok;
        }

        public override EReponseFonction LectureMessageAffiche()
        {
            return EReponseFonction.Ok;
        }
        public override EReponseFonction EffaceBadge()
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction LectureBadge(ref byte[] codeBadge, ref int lgCodeBadge)
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction LectureBadge(ref string codeBadge)
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction Impression(string texte, bool finLigne)
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction Impression(byte[] tableau, int longueur)
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction ImpressionSautLigne(int nbLignes)
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction ImpressionDecoupePapier(bool partielle)
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction LectureTouche(ref byte touche, bool effacer)
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction AnnuleSaisie()
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction LanceSaisie(bool numerique, int nbCaracteresMax, int noLigne, int noColonne)
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction LanceSaisieListe(List<string> liste, bool avecSaisieIntuitive, string valeurPreRenseignee)
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction LanceSaisieBoutons(List<Tuple<string, byte[]>> liste)
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction LectureEtatSaisieEnCours(ref bool enCours)
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction LectureEtatSaisie(ref bool valider, ref bool annuler, ref bool enCours, ref string saisie)
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction EcritureRelaisSortie(int noRelais, bool actif)
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction LectureRelaisSortie(int noRelais, ref bool actif)
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction LectureRelaisEntree(int noRelais, ref bool actif)
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction LectureBorneHorsService()
        {
            return EReponseFonction.Ok;
        }

        public override EReponseFonction LectureDefautImprimante()
        {
            return EReponseFonction.NonImplantee;
        }

        public override EReponseFonction TestLiaison()
        {
            return EReponseFonction.Ok;
        }
    }
}

// Stand-in for ValmeTia.SentinelleDirect (SENTINELLE kiosk driven directly over its link): the kiosk's wire
// protocol is in no file of the repo, so no command reaches the device. Every command answers
// FonctionIndisponible; the lines asked for are kept as the last messages (AfficheDernierMessage of Sentinelle).
using System;
using System.Collections.Generic;
using RalroTix;

namespace ValmeTia
{
    public class SentinelleDirect : Sentinelle
    {
        public SentinelleDirect(int Id, string Libelle, NorreVel.Liaison Liaison, int NoStation, int NoBorne, bool Actif, int TypeImprimante = 0)
            : base(Id, Libelle, Liaison, NoStation, NoBorne, Actif)
        {
            typeImprimante = TypeImprimante;
        }

        public override EReponseFonction AfficheMessage(int noLigne, string message)
        {
            if (noLigne > 0 && noLigne <= nbLignesAfficheur)
                dernierMessageAffiche[noLigne - 1] = message;
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction LectureMessageAffiche() => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction EffaceBadge() => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction LectureBadge(ref byte[] codeBadge, ref int lgCodeBadge) => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction LectureBadge(ref string codeBadge) => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction Impression(string texte, bool finLigne) => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction Impression(byte[] tableau, int longueur) => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction ImpressionSautLigne(int nbLignes) => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction ImpressionDecoupePapier(bool partielle) => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction LectureTouche(ref byte touche, bool effacer) => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction AnnuleSaisie() => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction LanceSaisie(bool numerique, int nbCaracteresMax, int noLigne, int noColonne) => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction LanceSaisieListe(List<string> liste, bool avecSaisieIntuitive, string valeurPreRenseignee) => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction LanceSaisieBoutons(List<Tuple<string, byte[]>> liste) => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction LectureEtatSaisieEnCours(ref bool enCours) => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction LectureEtatSaisie(ref bool valider, ref bool annuler, ref bool enCours, ref string saisie) => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction EcritureRelaisSortie(int noRelais, bool actif) => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction LectureRelaisSortie(int noRelais, ref bool actif) => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction LectureRelaisEntree(int noRelais, ref bool actif) => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction LectureBorneHorsService() => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction LectureDefautImprimante() => EReponseFonction.FonctionIndisponible;
        public override EReponseFonction TestLiaison() => EReponseFonction.FonctionIndisponible;
    }
}

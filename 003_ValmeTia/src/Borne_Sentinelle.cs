using System;

using RalroTix;

namespace ValmeTia
{
    /// <summary>
    /// Gestion des bornes SENTINELLE
    /// </summary>
    public abstract class Sentinelle : Borne
    {
        /// <summary>
        /// Sentinelle
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="Libelle"></param>
        /// <param name="Liaison"></param>
        /// <param name="NoStation"></param>
        /// <param name="NoBorne"></param>
        /// <param name="Actif"></param>
        public Sentinelle(int Id, string Libelle, NorreVel.Liaison Liaison, int NoStation, int NoBorne, bool Actif) : base(Id, Libelle, Liaison, NoStation, NoBorne, Actif)
        {
            derniereImpression = System.DateTime.Now;
            messageL3 = ""; //inconnu pour le moment
            messageL4 = ""; //inconnu pour le moment

            lecteurBadge = true;
            clavier = true;
            imprimante = true;
            nbLignesAfficheur = 2;
            nbCaracteresLigneAfficheur = 40;
            nbRelaisEntrees = 4;
            nbRelaisSorties = 8;
            gestionListe = false;
            gestionListeBoutons = false;

            noRelaisSeuilBas = 1;
            noRelaisFinPeseeEntree = null; // n'existe pas. Le relais du voyant s'allume à la fin de la pesée
            noRelaisFinPeseeSortie = null; // n'existe pas. Le relais du voyant s'allume à la fin de la pesée
            noRelaisFinPeseeAvecTare = null; // n'existe pas. Le relais du voyant s'allume à la fin de la pesée
            noRelaisFinPesee = 4;
            noRelaisPeseeEnCours = 2;
            noRelaisAccesAutorise = 4;
            noRelaisAccesRefuse = null; // n'existe pas
            noRelaisEnService = null; // n'existe pas


        }


        /// <summary>
        /// Réaffiche le dernier message sur l'afficheur donné
        /// </summary>
        /// <param name="noLigne"></param>
        /// <returns></returns>
        public override EReponseFonction AfficheDernierMessage(int noLigne)
        {
            if (noLigne > 0 && noLigne <= this.nbLignesAfficheur)
                return AfficheMessage(noLigne, this.dernierMessageAffiche[noLigne - 1]);
            else return EReponseFonction.ErreurCommandeImpossible;
        }

        /// <summary>
        /// delais d'impression permettant de laisser l'information à la généric de sauvegarder une pesée. Doit être de l'ordre de 100ms minimum
        /// </summary>
        public static int delaiImpression { get; private set; } = 100;
        protected DateTime derniereImpression;

        protected string messageL3;
        protected string messageL4;
    }

    public class SaisieSentinelle
    {
        public bool enCours => !valider && !annuler;
        public bool numerique = false;
        public int nbCaracteresMax = 40;
        public int noLigne = 2;
        public int noColonne = 1;
        public bool valider = false;
        public bool annuler = false;
        public string saisie = "";
    }

}

using RalroTix;

namespace LanbeNo
{
    public abstract class Barriere : Peripherique
    {
        #region Définition des propriétés

        /// <summary>
        /// Caractèrise l'ouverture complète de la barrière en utilisant la détection barrière en mouvement
        /// </summary>
        public bool ouverte { get; protected set; } = false;
        /// <summary>
        /// Caractèrise la fermeture complète de la barrière en utilisation la détection barrière en mouvement
        /// </summary>
        public bool fermee { get; protected set; } = false;
        /// <summary>
        ///  Caractèrise le blocage de la barrière ouverte par commande
        /// </summary>
        public bool bloqueeOuvert { get; protected set; } = false;
        /// <summary>
        ///  Caractèrise le blocage de la barrière fermée par commande
        /// </summary>
        public bool bloqueeFerme { get; protected set; } = false;
        /// <summary>
        ///  Caractèrise le mode automatique de la barrière la barrière peut faire des ouverture/fermeture d'elle-même si rien ne la bloque et si des véhicules s’approche
        /// </summary>
        public bool modeAutomatique { get; protected set; } = false;
        /// <summary>
        ///  Caractèrise un défaut sur la barrière
        /// </summary>
        public bool defaut { get; protected set; } = false;
        /// <summary>
        ///  Caractèrise le blocage de la barrière fermée par commande mais avec gestion de la détection
        /// </summary>
        public bool bloqueeFermeProcess { get; protected set; } = false;

        public enum ECommandeEnCours
        {
            NonDefini,
            ActiverModeAutomatique,
            BloquerFerme,
            BloquerOuvert,
            Ouvrir,
            Fermer
        }

        /// <summary>
        /// Caractérise la dernière commande effectuée calculé en fonction de l'état de la cible
        /// </summary>
        public ECommandeEnCours commandeEnCours { get; protected set; } = ECommandeEnCours.NonDefini;

        /// <summary>
        /// Caractérise la dernière commande effectuée en simulation pour gérer le fonctionnement
        /// </summary>
        public ECommandeEnCours simuDerniereCommandeEffectue { get; protected set; } = ECommandeEnCours.NonDefini;

        /// <summary>
        /// Variable utilise pour la tempo en simulation
        /// </summary>
        public int simuTempoResteOuvert = 0;

        #endregion

        #region Définition des méthodes

        /// <summary>
        /// Constructeur d'objet Barrière
        /// </summary>
        /// <param name="Id">Identificateur</param>
        /// <param name="Libelle">Nom pour le contrôleur des barrière</param>
        /// <param name="Liaison">Liaison physique</param>
        /// <param name="NoStation">Numéro de l'automate sur le bus</param>
        public Barriere(int Id, string Libelle, NorreVel.Liaison Liaison, int NoStation, bool Actif) : base(Id, Libelle, Liaison, NoStation, Actif)
        {
            TypePeripherique = RalroTix.ETypePeripherique.Barriere;
        }

        /// <summary>
        /// Ouvre la barrière
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public abstract EReponseFonction Ouvrir();


        /// <summary>
        /// Ferme la barrière
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public abstract EReponseFonction Fermer();

        /// <summary>
        /// Bloque la barrière sur la position ouverte
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public abstract EReponseFonction BloquerOuvert();


        /// <summary>
        /// Bloque la barrière sur la position fermée
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public abstract EReponseFonction BloquerFerme();

        /// <summary>
        /// Bloque la barrière sur la position fermée avec la detection des véhicules présents
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public abstract EReponseFonction BloquerFermeProcess();

        /// <summary>
        /// Met fin au bloquage bloquer fermé avec process, la barrière reviendra automatique en position normal
        /// </summary>
        /// <returns></returns>
        public virtual EReponseFonction FinBloquerFermeProcess()
        {
            if (bloqueeFermeProcess)
            {
                if (ActiverModeAutomatique() == EReponseFonction.FonctionReussie)
                    bloqueeFermeProcess = false;
            }
            return EReponseFonction.FonctionReussie;
        }

        /// <summary>
        /// Active le mode automatique pour la barrière
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public abstract EReponseFonction ActiverModeAutomatique();

        /// <summary>
        /// Ouvre la barrière uniquement si elle n'est pas bloquée
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public virtual EReponseFonction OuvrirSiNonBloquee()
        {
            if (!bloqueeOuvert && !bloqueeFerme)
                return Ouvrir();
            else
                return EReponseFonction.FonctionReussie;
        }

        /// <summary>
        /// Lecture de l'état de la barrière
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public abstract EReponseFonction LectureEtat();


        /// <summary>
        /// Lecture de la dernière commande envoyée
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public abstract EReponseFonction LectureCommande();

        /// <summary>
        /// Simulation du traitement de la commande d'une barrière automatique pour test
        /// </summary>
        /// <param name="defaut">défaut à simuler</param>
        /// <returns>retour de la fonction</returns>
        public abstract EReponseFonction SimuTraitementCommande(bool defaut);

        #endregion
    }
}

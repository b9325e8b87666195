using System;

using RalroTix.GroupesPeripheriques;

namespace ZennoTor.Actions
{
    /// <summary>
    /// Classe definissant une action écrivant un Evenement.
    /// </summary>
    public class ActionEcrireEvenement : ActionEtape
    {
        private Func<Boolean> FonctionActionEcrireEvenement;

        public virtual int MessageId { get; set; }



        /// <summary>
        /// Constructeur de l'action
        /// </summary>
        public ActionEcrireEvenement(Boolean Avant, Boolean Apres, Boolean Echec, Func<Boolean> FonctionActionEcrireEvenement)
            : base(Avant, Apres, Echec)
        {
            this.FonctionActionEcrireEvenement = FonctionActionEcrireEvenement;
        }

        /// <summary>
        /// Execute la fonction d'écriture de l'evenement.
        /// </summary>
        /// <returns>Resultat de la fonction d'écriture.</returns>
        public override bool Execute(GroupePeripherique groupePeripherique)
        {
            return FonctionActionEcrireEvenement();
        }
    }
}

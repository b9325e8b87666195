using System;

using RalroTix;
using RalroTix.GroupesPeripheriques;

using ZennoTor.Actions;
using ZennoTor;

namespace ZennoTor.Actions
{
    /// <summary>
    /// Classe représentant une action qui est appelé pendant le déroulé d'une étape.
    /// </summary>
    public abstract class ActionEtape
    {


        /// <summary>
        /// En cas d'arrivée sur l'état.
        /// </summary>
        public virtual Boolean Avant { get; protected set; }
        /// <summary>
        /// En cas d'appel à l'étape.
        /// </summary>
        public virtual Boolean Apres { get; protected set; }
        /// <summary>
        /// En cas d'erreur sur l'étape.
        /// </summary>
        public virtual Boolean Echec { get; protected set; }


        /// <summary>
        /// Durant toute la durée de l'étape.
        /// </summary>
        public virtual Boolean Pendant { get; protected set; }


        /// <summary>
        /// Constructeur par défault de l'action sur l'etape.
        /// </summary>
        public ActionEtape(Boolean Avant, Boolean Apres, Boolean Echec)
        {
            
            this.Avant = Avant;
            this.Apres = Apres;
            this.Echec = Echec;
            this.Pendant = false;

        }
        /// <summary>
        /// Constructeur par défault de l'action sur l'etape.
        /// </summary>
        public ActionEtape(Boolean Avant, Boolean Apres, Boolean Echec, Boolean Pendant)
        {

            this.Avant = Avant;
            this.Apres = Apres;
            this.Echec = Echec;
            this.Pendant = Pendant;

        }

        /// <summary>
        /// Execution de l'action.
        /// </summary>
        /// <returns>Resultat de l'action.</returns>
        public virtual Boolean Execute(GroupePeripherique groupePeripherique)
        {
            return false;
        }
    }
}

using EvbeRel.ENUMS;
using EvbeRel.Frames;
using EvbeRel.MVVM;
using EvbeRel.Repositories;
using EvbeRel.Work;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Détail d'un bordereau de suivi de déchets (BSDD) : le bordereau montré, et son enregistrement
    /// </summary>
    public class FUniDetFHBordereauViewModel : Notify
    {
        public DetailActions Action { get; private set; }
        public FHBordereau FHBordereau { get; private set; }

        public FUniDetFHBordereauViewModel(DetailActions action, FHBordereau fHBordereau, BasicFrame parent)
        {
            Action = action;
            // ajout depuis la liste : un bordereau neuf, numéroté à la suite
            if (fHBordereau == null && action == DetailActions.Ajouter)
                using (workEntities d = new workEntities())
                    fHBordereau = new FHBordereau { Numero = PW.Api.BordereauApi.getNumero(d), Emetteur_DateSignature = System.DateTime.Today };
            FHBordereau = fHBordereau;
        }

        /// <summary>
        /// Ajoute le bordereau s'il est nouveau, sinon enregistre ses modifications
        /// </summary>
        public bool Enregistrer()
        {
            if (FHBordereau == null || Action == DetailActions.Consulter)
                return false;
            if (Action == DetailActions.Ajouter)
                return Repo<workEntities, FHBordereau>.addElement(FHBordereau);
            return Repo<workEntities, FHBordereau>.changeElement(FHBordereau) != null;
        }
    }
}

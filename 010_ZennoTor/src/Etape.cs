using System.Collections.Generic;
using System.Linq;

namespace ZennoTor
{
    /// <summary>
    /// Défini une étape de Processus
    /// </summary>
    public abstract class Etape
    {
        private static int _TimeoutCmdPeripherique = 2500;
        /// <summary>
        /// Timeout executions des commandes concernant les périphériques 
        /// </summary>
        public static int TimeoutCmdPeripherique { get { return _TimeoutCmdPeripherique; } set { _TimeoutCmdPeripherique = value; } }
        /// <summary>
        /// Doit on relancer le processus en cas d'échec de ce dernier (par défaut on ne retente pas)
        /// </summary>
        public virtual bool RetenterSiEchec { get; set; }
        /// <summary>
        /// Liste des actions à prendre à certaines étape
        /// </summary>
        public virtual List<Actions.ActionEtape> ActionEtape { get; set; }

        /// <summary>
        /// Etape precedente
        /// </summary>
        public virtual Etape EtapeAvant { get; set; }

        /// <summary>
        /// Etape suivante
        /// </summary>
        public virtual Etape EtapeApres { get; set; }

        /// <summary>
        /// Constructeur principal
        /// </summary>
        /// <param name="RetenterSiEchec">Doit on relancer le processus en cas d'échec de ce dernier</param>
        /// <param name="ActionEtape">Liste des actions à prendre à certaines étape</param>
        public Etape(bool RetenterSiEchec, List<Actions.ActionEtape> ActionEtape)
        {
            EtapeAvant = null;
            EtapeApres = null;
            this.RetenterSiEchec = RetenterSiEchec;
            this.ActionEtape = ActionEtape;
        }
        /// <summary>
        /// Constructeur utilisé pour les serialisations (Xml)
        /// </summary>
        public Etape()
        {
            EtapeAvant = null;
            EtapeApres = null;
            RetenterSiEchec = false;
            ActionEtape = null;
        }
        /// <summary>
        /// Execution de l'étape
        /// </summary>
        /// <param name="groupePeripherique">Groupe de périphériques qui executent le processus</param>
        /// <returns>Resultat de l'execution (réussie, raté ou en cours)</returns>
        public virtual EResultatEtape Execute(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
            return EResultatEtape.Echec;
        }
        /// <summary>
        /// Initialisation avant le lancement (pas les actions avant)
        /// </summary>
        /// <param name="groupePeripherique">Groupe de périphériques qui executent le processus</param>
        public virtual void Initialisation(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
        }
        /// <summary>
        /// Terminaison (pas les actions après)
        /// </summary>
        /// <param name="groupePeripherique">Groupe de périphériques qui executent le processus</param>
        public virtual void Terminaison(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
        }
        /// <summary>
        /// Execution des actions à prendre avant l'étape
        /// </summary>
        /// <param name="groupePeripherique">Groupe de périphériques qui executent le processus</param>
        public virtual void ActionsAvantEtape(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
            if (ActionEtape != null)
            {
                foreach (var actionAvant in ActionEtape.Where(w => w.Avant))
                {
                    actionAvant.Execute(groupePeripherique);
                }
            }
        }
        /// <summary>
        /// Execution des actions à prendre après une étape réussie
        /// </summary>
        /// <param name="groupePeripherique">Groupe de périphériques qui executent le processus</param>
        public virtual void ActionsApresEtapeReussie(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
            if (ActionEtape != null)
            {
                foreach (var actionAvant in ActionEtape.Where(w => w.Apres))
                {
                    actionAvant.Execute(groupePeripherique);
                }
            }
        }
        /// <summary>
        /// Execution des actions à prendre après un échec
        /// </summary>
        /// <param name="groupePeripherique">Groupe de périphériques qui executent le processus</param>
        public virtual void ActionsApresEchec(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
            if (ActionEtape != null)
            {
                foreach (var actionAvant in ActionEtape.Where(w => w.Echec))
                {
                    actionAvant.Execute(groupePeripherique);
                }
            }
        }
        /// <summary>
        /// Execution des actions à prendre pendant l'étape
        /// </summary>
        /// <param name="groupePeripherique">Groupe de périphériques qui executent le processus</param>
        public virtual void ActionsPendant(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
            if (ActionEtape != null)
            {
                foreach (var actionAvant in ActionEtape.Where(w => w.Pendant))
                {
                    actionAvant.Execute(groupePeripherique);
                }
            }
        }
    }
}

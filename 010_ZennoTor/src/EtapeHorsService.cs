using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoTor
{
    /// <summary>
    /// Defini l'etape lorsque le groupe de peripherique est hors service
    /// </summary>
    public class EtapeHorsService : Etape
    {
        /// <summary>
        /// Constructeur principal
        /// </summary>
        /// <param name="RetenterSiEchec">Doit on relancer le processus en cas d'échec de ce dernier</param>
        /// <param name="ActionEtape">Liste des actions à prendre à certaines étape</param>
        public EtapeHorsService(bool RetenterSiEchec, List<Actions.ActionEtape> ActionEtape) : 
            base(RetenterSiEchec, ActionEtape) { }
        /// <summary>
        /// Constructeur sans sauvegarde possible
        /// </summary>
        public EtapeHorsService() : 
            base(true, null) { }
        /// <summary>
        /// Execution de l'étape
        /// </summary>
        /// <param name="groupePeripherique">Groupe de périphériques qui executent le processus</param>
        /// <returns>Resultat de l'execution (réussie, raté ou en cours)</returns>
        public override EResultatEtape Execute(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
            EResultatEtape Resultat = EResultatEtape.EnCours;
            //Reste en attente
            return Resultat;
        }
        /// <summary>
        /// Initialisation avant le lancement (pas les actions avant)
        /// </summary>
        /// <param name="groupePeripherique">Groupe de périphériques qui executent le processus</param>
        public override void Initialisation(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
            try
            {
                foreach (var per in groupePeripherique.Peripherique)
                {
                    per.EnCoursDUtilisation = false;
                }
                //On efface tout ce qui est en cours, tel que la saisie ou un badge présenté
                var Bornes = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == RalroTix.ETypePeripherique.Borne);
                if (Bornes != null)
                {
                    foreach (RalroTix.Peripherique borne in Bornes)
                    {
                        GestionPeripheriques.GestionCommandes.ExecuteAsync(new GestionPeripheriques.CommandePeripherique(borne, borne.GetType().GetMethod("EffaceBadge")));
                        GestionPeripheriques.GestionCommandes.ExecuteAsync(new GestionPeripheriques.CommandePeripherique(borne, borne.GetType().GetMethod("AnnuleSaisie")));
                    }
                }
            }
            catch (Exception ex)
            {
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
            }
        }
        /// <summary>
        /// Terminaison (pas les actions après)
        /// </summary>
        /// <param name="groupePeripherique">Groupe de périphériques qui executent le processus</param>
        public override void Terminaison(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
        }
    }
}

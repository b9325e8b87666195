using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoTor
{
    /// <summary>
    /// Défini l'etape d'enregistrement du pesage dans BDD
    /// </summary>
    public class EtapeEnregistrement : Etape
    {
        /// <summary>
        /// Methode d'enregistrement du pesage en BDD
        /// </summary>
        private Func<RalroTix.GroupesPeripheriques.GroupePeripherique, RalroTix.Peripherique, int/*noDSD*/, decimal/*pBrut*/, decimal/*pTare*/, decimal/*pNet*/, DateTime/*pDateHeure*/, bool> FonctionEnregistrement;

        /// <summary>
        /// Constructeur principal
        /// </summary>
        /// <param name="RetenterSiEchec">Doit on relancer le processus en cas d'échec de ce dernier</param>
        /// <param name="ActionEtape">Liste des actions à prendre à certaines étape</param>
        /// <param name="FonctionEnregistrement">Methode d'enregistrement du pesage en BDD (peut etre asynchrone</param>
        public EtapeEnregistrement(bool RetenterSiEchec, List<Actions.ActionEtape> ActionEtape, Func<RalroTix.GroupesPeripheriques.GroupePeripherique, RalroTix.Peripherique, int/*noDSD*/, decimal/*pBrut*/, decimal/*pTare*/, decimal/*pNet*/, DateTime/*pDateHeure*/, bool> FonctionEnregistrement)
            : base(RetenterSiEchec, ActionEtape)
        {
            this.FonctionEnregistrement = FonctionEnregistrement;
        }
        /// <summary>
        /// Constructeur sans sauvegarde possible
        /// </summary>
        /// <param name="FonctionEnregistrement">Methode d'enregistrement du pesage en BDD (peut etre asynchrone)</param>
        public EtapeEnregistrement(Func<RalroTix.GroupesPeripheriques.GroupePeripherique, RalroTix.Peripherique, int/*noDSD*/, decimal/*pBrut*/, decimal/*pTare*/, decimal/*pNet*/, DateTime/*pDateHeure*/, bool> FonctionEnregistrement)
            : base(true, null)
        {
            this.FonctionEnregistrement = FonctionEnregistrement;
        }
        /// <summary>
        /// Execution de l'étape
        /// </summary>
        /// <param name="groupePeripherique">Groupe de périphériques qui executent le processus</param>
        /// <returns>Resultat de l'execution (réussie, raté ou en cours)</returns>
        public override EResultatEtape Execute(RalroTix.GroupesPeripheriques.GroupePeripherique groupePeripherique)
        {
            EResultatEtape Resultat = EResultatEtape.EnCours;
            try
            {
                //Recherche le 1er indicateur du groupe peripherique
                ElroVex.Indicateur Indicateur = groupePeripherique.Peripherique.FirstOrDefault(w => w.TypePeripherique == RalroTix.ETypePeripherique.Indicateur) as ElroVex.Indicateur;
                if (Indicateur != null)
                {
                    if (Indicateur.Actif)
                    {
                        if (FonctionEnregistrement(groupePeripherique, Indicateur, Indicateur.noDSD, Indicateur.pBrut, Indicateur.pTare, Indicateur.pNet, Indicateur.pDateHeure))
                        {
                            Resultat = EResultatEtape.Reussie;
                        }
                        else
                        {
                            Resultat = EResultatEtape.Echec;
                        }
                    }
                    else
                    {
                        Resultat = EResultatEtape.Echec;
                    }
                }
                else
                {
                    Resultat = EResultatEtape.Echec;
                }
            }
            catch (Exception ex)
            {
                //Type,DateHeure,emetteur,IDGp,TypeGP,IdPeripherique,TypePer,CaseSelect,Message
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
                Resultat = EResultatEtape.Echec;
            }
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
            }
            catch (Exception ex)
            {
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, GetType().ToString(), null, null, null, null, "", ex.Message));
            }
        }
    }
}

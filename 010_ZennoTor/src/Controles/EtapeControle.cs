using System;
using System.Collections.Generic;
using System.Linq;

using RalroTix;
using RalroTix.GroupesPeripheriques;

using ZennoTor.Actions;
using ZennoTor;

namespace ZennoTor.Controles
{
    /// <summary>
    /// Classe qui permet de gérer des controles pour une étape.
    /// Classe permettant de definir les controles a effectuer entre deux etapes.
    /// </summary>
    public class EtapeControle : Etape
    {
        /// <summary>
        /// Liste des controles a effectuer pour cette etape.
        /// </summary>
        public virtual List<Controle> Controle { get; set; }
        

        public int indiceControleEnCours;

        /// <summary>
        /// Constructeur de l'etape correspondant à des controles.
        /// Controles effectués sur une etape.
        /// </summary>
        /// <param name="RetenterSiEchec">Booleen, permettant de savoir si en cas d'echec, on rejoue les controles pour refaire un passage.</param>
        /// <param name="ActionEtape">Liste des actions à effectuer.</param>
        /// <param name="Controle">Liste des controles à effectuer.</param>
        public EtapeControle(Boolean RetenterSiEchec, List<ActionEtape> ActionEtape, List<Controle> Controle)
            : base(RetenterSiEchec, ActionEtape)
        {
            this.Controle = Controle;
        }

        /// <summary>
        /// Constructeur par default de l'etape correspondant à des controles sans controle definie.
        /// </summary>
        public EtapeControle() : base(false, null)
        {
            this.Controle = null;
        }

        /// <summary>
        /// Execute le controle en cours de l'etape.
        /// Si le controle Controle[ indiceControleEnCours ] n'est pas null, il est executé et ses actions sont effectuées :
        ///    echec: retourne echec.
        ///    succes: passe au controle suivant.
        /// Si Controle[ indiceControleEnCours ] est null, on passe au controle suivant.
        /// Lorsque tous les controles ont été effectués, retourne succes.
        /// </summary>
        /// <returns>EResultat: Succes, Echec ou EnCours.</returns>
        public override EResultatEtape Execute(GroupePeripherique groupePeripherique)
        {
            EResultatEtape retour = EResultatEtape.EnCours;

            try{
                //Test si la liste de controle est null ou vide, on n'execute pas d'autre controle et on sort avec retour succes.
                if (Controle == null || Controle.Count==0)
                {
                    retour = EResultatEtape.Reussie;
                }
                else
                {
                    //recuperation du controle a effectué.
                    Controle controle = Controle.ElementAtOrDefault(indiceControleEnCours);

                    if (controle == null)
                    {
                        indiceControleEnCours++;
                    }
                    else if (controle is ControleUnique)
                    {
                        //Execution du controle.
                        Tuple<Boolean, List<ActionEtape>> listeActions = (controle as ControleUnique).ExecuteControle(groupePeripherique);
                        //Test du resultat du controle
                        if (listeActions != null)
                        {
                            if (listeActions.Item2 != null)
                                foreach (ActionEtape Action in listeActions.Item2)
                                {
                                    if (Action != null)
                                        Action.Execute(groupePeripherique);
                                }
                            if (listeActions.Item1)
                            {
                                //Passe aux controle suivant.
                                indiceControleEnCours++;
                            }
                            else
                            {
                                //Sortie des controles avec un resultat echec.
                                retour = EResultatEtape.Echec;
                            }
                        }
                        else
                        {
                            //Sortie des controles avec un resultat echec.
                            retour = EResultatEtape.Echec;
                        }
                    }
                    else if (controle is ControleDonnee)
                    {
                        //Execution du controle.
                        Tuple<Boolean, List<ActionEtape>> listeActions = (controle as ControleDonnee).ExecuteControle();
                        //Test du resultat du controle
                        if (listeActions != null)
                        {
                            if (listeActions.Item2 != null)
                                foreach (ActionEtape Action in listeActions.Item2)
                                {
                                    if (Action != null)
                                        Action.Execute(groupePeripherique);
                                }
                            if (listeActions.Item1)
                            {
                                //Passe aux controle suivant.
                                indiceControleEnCours++;
                            }
                            else
                            {
                                //Sortie des controles avec un resultat echec.
                                retour = EResultatEtape.Echec;
                            }
                        }
                        else
                        {
                            //Sortie des controles avec un resultat echec.
                            retour = EResultatEtape.Echec;
                        }
                    }
                    else
                    {
                        indiceControleEnCours++;
                    }
                    //Test si il reste des controles.
                    if (indiceControleEnCours >= Controle.Count())
                    {
                        //On sort des controle avec un retour a succes.
                        retour = EResultatEtape.Reussie;
                    }

                }
            }
            catch (Exception e)
            {
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), groupePeripherique.Id,groupePeripherique.GetType(), null, null, "", e.Message));
                retour = EResultatEtape.Echec; ;
            }


            return retour;
        }

        /// <summary>
        /// Cette methode ne fait rien pour cette classe.
        /// </summary>
        public override void Initialisation(GroupePeripherique groupePeripherique)
        {
            //Pas d'action a faire sur cette etape à l'initialisation.
            try
            {
                indiceControleEnCours = 0;
            }
            catch (Exception e)
            {
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, this.GetType().ToString(), groupePeripherique.Id,groupePeripherique.GetType(), null, null, "", e.Message));
            }
        }

    }
}

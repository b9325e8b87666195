using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoTor
{
    /// <summary>
    /// Défini l'etape d'attente de l'evacuation du véhicule.(Fin de processus normal)
    /// </summary>
    public class EtapeAttenteEvacuation : Etape
    {
        /// <summary>
        /// Touche qui valide l'evacuation du véhicule (par defaut, pas de validation d'évacuation via borne)
        /// </summary>
        public byte? ToucheFin { get; private set; }
        /// <summary>
        /// Definit un temps max avant de fermer le processus 
        /// </summary>
        public int? DelaiMaxSecondes { get; private set; }

        /// <summary>
        /// Constructeur principal
        /// </summary>
        /// <param name="RetenterSiEchec">Doit on relancer la fonction</param>
        /// <param name="ActionEtape">Liste des actions a prendre à certaines étapes</param>
        public EtapeAttenteEvacuation(bool RetenterSiEchec, List<Actions.ActionEtape> ActionEtape, byte? ToucheFin = null, int? DelaiMaxSecondes = null)
            : base(RetenterSiEchec, ActionEtape)
        {
            this.ToucheFin = ToucheFin;
            this.DelaiMaxSecondes = DelaiMaxSecondes;
        }
        /// <summary>
        /// Constructeur sans sauvegarde
        /// </summary>
        /// <param name="ToucheFin">Touche qui valide l'evacuation du véhicule</param>
        /// <param name="DelaiMaxSecondes">Definit un temps max avant de fermer le processus</param>
        public EtapeAttenteEvacuation(byte? ToucheFin = null, int? DelaiMaxSecondes = null)
            : base(true, null)
        {
            this.ToucheFin = ToucheFin;
            this.DelaiMaxSecondes = DelaiMaxSecondes;
        }
        //Debut de l'attentes d'evacuation
        DateTime DateHeureDebutAttenteEvacuation;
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
                if (DelaiMaxSecondes != null)
                {
                    if ((DateTime.Now - DateHeureDebutAttenteEvacuation).TotalSeconds > (double?)DelaiMaxSecondes)
                    {
                        Resultat = EResultatEtape.Reussie;
                    }
                }
                if (ToucheFin != null)
                {
                    var Bornes = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == RalroTix.ETypePeripherique.Borne && w.EnCoursDUtilisation);
                    if (Bornes != null)
                    {
                        foreach (RalroTix.Peripherique Borne in Bornes)
                        {
                            byte Touche = 0;
                            if (lectureTouche(Borne as ValmeTia.Borne, out Touche, true))
                            {
                                if (Touche == ToucheFin)
                                {
                                    Resultat = EResultatEtape.Reussie;
                                    break;
                                }
                            }
                        }
                    }
                }
                try
                {
                    var Barrieres = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == RalroTix.ETypePeripherique.Barriere);
                    if (Barrieres != null)
                    {
                        foreach (RalroTix.Peripherique Barriere in Barrieres)
                        {
                            relancerOuvrirBarriereOuverte(Barriere as LanbeNo.Barriere);
                        }
                    }
                }
                catch (Exception)
                {
                        //PAsse Suivante
                }
            }
            catch (Exception ex)
            {
                //Type,DateHeure,emetteur,IDGp,TypeGP),IdPeripherique,TypePer,CaseSelect,Message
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
                if (DelaiMaxSecondes != null)
                {
                    DateHeureDebutAttenteEvacuation = DateTime.Now;
                }
                if (ToucheFin != null)
                {
                    var Bornes = groupePeripherique.Peripherique.Where(w => w.Actif && w.TypePeripherique == RalroTix.ETypePeripherique.Borne && w.EnCoursDUtilisation);
                    if (Bornes != null)
                    {
                        foreach (RalroTix.Peripherique Borne in Bornes)
                        {
                            byte Touche = 0;
                            lectureTouche(Borne as ValmeTia.Borne, out Touche, true);//1- on lit les touches prealables éventuelles
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, GetType().ToString(), groupePeripherique.Id, groupePeripherique.GetType(), null, null, "", ex.Message));
            }
        }
        #region private
        /// <summary>
        /// Lecture de la derniere touche pressée sur une borne
        /// </summary>
        /// <param name="borne">Borne a tester</param>
        /// <param name="Touche">Touche pressée</param>
        /// <param name="effacer">Doit-on effacer la touche</param>
        /// <returns>Vrai si la requete a reussi</returns>
        private bool lectureTouche(ValmeTia.Borne borne, out byte Touche, bool effacer)
        {
            bool Resultat = false;
            Touche = 0;
            try
            {
                object[] parametres = { (byte)0, effacer };
                GestionPeripheriques.CommandePeripherique commande = new GestionPeripheriques.CommandePeripherique(borne, borne.GetType().GetMethod("LectureTouche", new Type[] { typeof(byte).MakeByRefType(), typeof(bool) }), parametres);//methode avec parametres OUT
                if (GestionPeripheriques.GestionCommandes.Execute(commande, TimeoutCmdPeripherique))
                {
                    if (commande.Retour != null)
                    {
                        if (commande.Retour.ToString() == RalroTix.EReponseFonction.FonctionReussie.ToString())
                        {
                            Touche = (byte)parametres[0];
                            Resultat = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GestionEvenements.Enfile(new Evenement(ETypeEvenement.Exception, DateTime.Now, GetType().ToString(), null, null, null, null, "", ex.Message));
            }
            return Resultat;
        }
        /// <summary>
        /// Relance l'ordre d'ouverture de la barrière si elle n'est pas fermée ou si elle est ouverte
        /// </summary>
        /// <param name="barriere">Barriere a tester</param>
        private void relancerOuvrirBarriereOuverte(LanbeNo.Barriere barriere)
        {
            try
            {
                if (!barriere.fermee || barriere.ouverte)
                {
                    GestionPeripheriques.GestionCommandes.ExecuteAsync(new GestionPeripheriques.CommandePeripherique(barriere, barriere.GetType().GetMethod("OuvrirSiNonBloquee")));
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}

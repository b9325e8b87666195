using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

using RalroTix;

namespace ValmeTia
{
    /// <summary>
    /// Pilotage des modules GARDIANE
    /// </summary>
    public class Gardiane : Borne
    {
        private byte[] adresseEtatBadge;
        private byte[] adresseLectureBadge;
        private byte[] adresseSorties;

        /// <summary>
        /// Borne Gardiane
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="Libelle"></param>
        /// <param name="Liaison"></param>
        /// <param name="NoStation"></param>
        /// <param name="NoBorne"></param>
        /// <param name="Actif"></param>
        public Gardiane(int Id, string Libelle, NorreVel.Liaison Liaison, int NoStation, int NoBorne, bool Actif) : base(Id, Libelle, Liaison, NoStation, NoBorne, Actif)
        {
            lecteurBadge = true;
            clavier = true;
            imprimante = false;
            nbLignesAfficheur = 0;
            nbCaracteresLigneAfficheur = 16;
            nbRelaisEntrees = 4;
            nbRelaisSorties = 4;
            gestionListe = false;
	        gestionListeBoutons = false;

            adresseEtatBadge =  new byte[2] { 0x30, 0x02 };
            adresseLectureBadge = new byte[2] { 0x30, 0x04 };
            adresseSorties = new byte[2] { 0x30, 0x00 };

            noRelaisSeuilBas = null;
            noRelaisFinPeseeEntree = null; // n'existe pas en gardiane
            noRelaisFinPeseeSortie = null; // n'existe pas en gardiane
            noRelaisFinPeseeAvecTare = null; // n'existe pas en gardiane
            noRelaisFinPesee = null;
            noRelaisPeseeEnCours = null; // plus de gestion de relais pour le voyant en gardiane
            noRelaisAccesAutorise = 1;
            noRelaisAccesRefuse = 2;
            noRelaisEnService = null; // délester en gardiane ! (plus de gestion de relais pour le voyant en gardiane)





            ecrireLog(new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, "Constructeur");
        }

        /// <summary>
        /// Réaffiche le dernier message sur l'afficheur donné (GARDIANE N'A PAS D'AFFICHEUR)
        /// </summary>
        /// <param name="noLigne"></param>
        /// <returns></returns>
        public override EReponseFonction AfficheDernierMessage(int noLigne)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Affiche le message sur l'afficheur donné (GARDIANE N'A PAS D'AFFICHEUR)
        /// </summary>
        /// <param name="noLigne"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public override EReponseFonction AfficheMessage(int noLigne, string message)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Retourne le dernier message affiché (GARDIANE N'A PAS D'AFFICHEUR)
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction LectureMessageAffiche()
        {
            return EReponseFonction.FonctionIndisponible;
        }


        /// <summary>
        /// EffaceBadge sur module GARDIANE
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction EffaceBadge()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            DateTime d = System.DateTime.Now;

            if (Liaison != null)
            {
                if (Liaison.verrouilleRessource(attenteVerrouRessourceLiaison, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name))
                {
                    /* écrit à l'adresse d'effacement d'un badge lu (ecriture du 1er byte de la zone à 0) */
                    byte[] datas = new byte[24];
                    for (int i = 0; i < datas.Length; i++) { datas[i] = 0x00; }

                    if (Liaison.ecrire(NoStation, adresseLectureBadge, datas, datas.Length))
                    {
                        /* efface l'état des codes */
                        if (Liaison.ecrire(NoStation, adresseEtatBadge, new byte[2], 2))
                            retour = EReponseFonction.FonctionReussie;
                        else
                            retour = EReponseFonction.ErreurCommunication;
                    }
                    else retour = EReponseFonction.ErreurCommunication;

                    Liaison.deverrouilleRessource();
                }

                TimeSpan t = System.DateTime.Now - d;
                if (t.TotalSeconds >= 1)
                {
                    ecrireLog(new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, t.TotalSeconds.ToString() + " s");
                    retour = EReponseFonction.ErreurCommunication;
                }

            }

            return retour;
        }

        /// <summary>
        /// LectureBadge sur module GARDIANE
        /// </summary>
        /// <param name="codeBadge"></param>
        /// <param name="lgCodeBadge"></param>
        /// <returns></returns>
        public override EReponseFonction LectureBadge(ref byte[] codeBadge, ref int lgCodeBadge)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            DateTime d = System.DateTime.Now;

            if (Liaison != null)
            {
                if (Liaison.verrouilleRessource(attenteVerrouRessourceLiaison, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name))
                {
                    byte[] etatBadge = new byte[2];
                    int lg = 0;

                    /* lit l'état des codes à l'adresse d'état de la GARDIANE */
                    if (Liaison.lire(NoStation, adresseEtatBadge, 2, ref etatBadge, ref lg))
                    {
                        if (lg == 2)
                        {
                            /* Teste l'état du code badge */
                            if((etatBadge[1] & 0x01) == 0x01)
                            {
                                /* lit le code badge à l'adresse de lecture des codes scannés de la GARDIANE */
                                if (Liaison.lire(NoStation, adresseLectureBadge, 24, ref codeBadge, ref lgCodeBadge))
                                {
                                    if (lgCodeBadge > 0)
                                        this.codeBadge = Encoding.Default.GetString(codeBadge, 0, lgCodeBadge);
                                    else this.codeBadge = "";
                                    retour = EReponseFonction.FonctionReussie;
                                }
                                else
                                {
                                    retour = EReponseFonction.ErreurCommunication;
                                }
                            }
                            else
                            {
                                this.codeBadge = "";
                                lgCodeBadge = 0;
                                retour = EReponseFonction.FonctionReussie;
                            }
                        }
                    }
                    else
                    {
                        retour = EReponseFonction.ErreurCommunication;
                    }
                    Liaison.deverrouilleRessource();
                }
                else
                {
                    retour = EReponseFonction.ErreurCommunication;
                }
                TimeSpan t = System.DateTime.Now - d;
                if (t.TotalSeconds >= 1)
                {
                    ecrireLog(new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, t.TotalSeconds.ToString() + " s");
                    retour = EReponseFonction.ErreurCommunication;
                }

            }

            return retour;
        }

        /// <summary>
        /// LectureBadge sur module GARDIANE
        /// </summary>
        /// <param name="codeBadge"></param>
        /// <returns></returns>
        public override EReponseFonction LectureBadge(ref string codeBadge)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            int lgCodeBadge = 0;
            byte[] datasBadge = new byte[255];

            retour = this.LectureBadge(ref datasBadge, ref lgCodeBadge);
            if (retour == EReponseFonction.FonctionReussie)
            {
                if (lgCodeBadge > 0)
                {
                    codeBadge = "";

                    for (int i = 0; i < lgCodeBadge; i++)
                        codeBadge += Convert.ToChar(datasBadge[i]).ToString();

                    this.codeBadge = codeBadge;
                }
            }
            return retour;
        }

        /// <summary>
        /// LectureSaisie sur module GARDIANE
        /// </summary>
        /// <param name="code"></param>
        /// <param name="lgCode"></param>
        /// <returns></returns>
		public EReponseFonction LectureSaisie(ref byte[] code, ref int lgCode)
		{
			EReponseFonction retour = EReponseFonction.ErreurInconnue;


			if (Liaison != null)
			{
			    if (Liaison.verrouilleRessource(attenteVerrouRessourceLiaison, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name))
			    {
	                byte[] etatBadge = new byte[2];
	                int lg = 0;

	                /* lit l'état des codes à l'adresse d'état de la GARDIANE */
	                if (Liaison.lire(NoStation, adresseEtatBadge, 2, ref etatBadge, ref lg))
	                {
	                    if (lg == 2)
	                    {
	                        /* Teste l'état du code clavier */
	                        if((etatBadge[1] & 0x02) == 0x02)
	                        {
                                /* lit le code clavier à l'adresse de lecture des codes saisis de la GARDIANE */
                                if (Liaison.lire(NoStation, adresseLectureBadge, 24, ref code, ref lgCode))
                                {
                                    retour = EReponseFonction.FonctionReussie;
                                }
                                else
                                {
                                    retour = EReponseFonction.ErreurCommunication;
                                }
	                        }
	                        else
	                        {
	                            lgCode = 0;
	                            retour = EReponseFonction.FonctionReussie;
	                        }
                        }
                    }
	                else
	                {
	                    retour = EReponseFonction.ErreurCommunication;
	                }
	            	Liaison.deverrouilleRessource();
				}
	            else
	            {
	                retour = EReponseFonction.ErreurCommunication;
	            }
			}
			else
			{
				retour = EReponseFonction.ErreurCommunication;
			}

			return retour;
		}


        /// <summary>
        /// Permet d'effacer le badge et le code saisi
        /// </summary>
        /// <returns></returns>
        public EReponseFonction EffaceCode()
        {
            return EffaceBadge();
        }

        /// <summary>
        /// Retourne le code de la touche appuyée sur le clavier numérique (GARDIANE NE POSSEDE PAS DE CLAVIER NUMERIQUE. Utilisation du lecteur de badge)
        /// </summary>
        /// <param name="touche"></param>
        /// <param name="effacer"></param>
        /// <returns></returns>
        public override EReponseFonction LectureTouche(ref byte touche, bool effacer = true)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Annule la saisie clavier commencée (GARDIANE NE POSSEDE PAS D'AFFICHEUR ET DE CLAVIER)
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction AnnuleSaisie()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Lance une saisie au clavier (GARDIANE NE POSSEDE PAS D'AFFICHEUR ET DE CLAVIER)
        /// </summary>
        /// <param name="numerique"></param>
        /// <param name="nbCaracteresMax"></param>
        /// <param name="noLigne"></param>
        /// <param name="noColonne"></param>
        /// <returns></returns>
        public override EReponseFonction LanceSaisie(bool numerique, int nbCaracteresMax, int noLigne, int noColonne)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Lance une saisie au clavier avec liste (GARDIANE NE POSSEDE PAS D'AFFICHEUR ET DE CLAVIER)
        /// </summary>
        /// <param name="liste"></param>
        /// <param name="avecSaisieIntuitive"></param>
        /// <param name="valeurPreRenseignee"></param>
        /// <returns></returns>
        public override EReponseFonction LanceSaisieListe(List<string> liste, bool avecSaisieIntuitive, string valeurPreRenseignee)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Lance une saisie au clavier avec liste (GARDIANE NE POSSEDE PAS D'AFFICHEUR ET DE CLAVIER)
        /// Chaque element de la liste contient le message a afficher et un tableau de byte permettant de définir la touche en fling a utiliser pour chaque element de la liste. 
        /// Ces bytes seront les retours de la fonction de lecture d'état de saisie : LectureEtatSaisie
        /// </summary>
        /// <param name="liste"></param>
        /// <returns></returns>
        public override EReponseFonction LanceSaisieBoutons(List<Tuple<string, byte[]>> liste)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Permet de savoir si l'alphanumerique est en cours de saisie (GARDIANE NE POSSEDE PAS DE CLAVIER ET D'AFFICHEUR)
        /// </summary>
        /// <param name="enCours"></param>
        /// <returns></returns>
        public override EReponseFonction LectureEtatSaisieEnCours(ref bool enCours)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Permet de savoir ou sont les valeurs de la saisie clavier (GARDIANE NE POSSEDE PAS DE CLAVIER ET D'AFFICHEUR)
        /// </summary>
        /// <param name="valider"></param>
        /// <param name="annuler"></param>
        /// <param name="enCours"></param>
        /// <param name="saisie"></param>
        /// <returns></returns>
        public override EReponseFonction LectureEtatSaisie(ref bool valider, ref bool annuler, ref bool enCours, ref string saisie)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Impression d'un texte sur l'imprimante du module (GARDIANE NE POSSEDE PAS D'IMPRIMANTE)
        /// </summary>
        /// <param name="texte"></param>
        /// <param name="finLigne"></param>
        /// <returns></returns>
        public override EReponseFonction Impression(string texte, bool finLigne=false)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Impression d'un tableau d'octets sur l'imprimante du module (GARDIANE NE POSSEDE PAS D'IMPRIMANTE)
        /// </summary>
        /// <param name="tableau"></param>
        /// <param name="longueur"></param>
        /// <returns></returns>
        public override EReponseFonction Impression(byte[] tableau, int longueur)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Saut de lignes de l'imprimante (GARDIANE NE POSSEDE PAS D'IMPRIMANTE)
        /// </summary>
        /// <param name="nbLignes"></param>
        /// <returns></returns>
        public override EReponseFonction ImpressionSautLigne(int nbLignes)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Découpe le ticket de l'imprimante (GARDIANE NE POSSEDE PAS D'IMPRIMANTE)
        /// </summary>
        /// <param name="partielle"></param>
        /// <returns></returns>
        public override EReponseFonction ImpressionDecoupePapier(bool partielle = true)
        {
            return EReponseFonction.FonctionIndisponible;
        }


        /// <summary>
        /// Ecrit le relais de sortie donné de la borne à l'état donné
        /// </summary>
        /// <param name="noRelais">entre 1 et 4</param>
        /// <param name="actif"></param>
        /// <returns></returns>
        public override EReponseFonction EcritureRelaisSortie(int noRelais, bool actif)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            DateTime d = System.DateTime.Now;

            if (noRelais > 0 && noRelais <= nbRelaisSorties)
            {
                if (Liaison != null)
                {
                    if (Liaison.verrouilleRessource(attenteVerrouRessourceLiaison, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name))
                    {
                        byte[] datas = new byte[2];
                        int lg = 0;
                        if (Liaison.lire(NoStation, adresseSorties, 2, ref datas, ref lg))
                        {
                            if (lg == 2)
                            {
                                switch (noRelais)
                                {
                                    case 1:
                                        if (actif)
                                        {
                                            datas[1] = Convert.ToByte(datas[1] | 0x01);
                                        }
                                        else
                                        {
                                            datas[1] = Convert.ToByte(datas[1] & 0x0E);
                                        }
                                        break;

                                    case 2:
                                        if (actif)
                                        {
                                            datas[1] = Convert.ToByte(datas[1] | 0x02);
                                        }
                                        else
                                        {
                                            datas[1] = Convert.ToByte(datas[1] & 0x0D);
                                        }
                                        break;

                                    case 3:
                                        if (actif)
                                        {
                                            datas[1] = Convert.ToByte(datas[1] | 0x04);
                                        }
                                        else
                                        {
                                            datas[1] = Convert.ToByte(datas[1] & 0x0B);
                                        }
                                        break;

                                    case 4:
                                        if (actif)
                                        {
                                            datas[1] = Convert.ToByte(datas[1] | 0x08);
                                        }
                                        else
                                        {
                                            datas[1] = Convert.ToByte(datas[1] & 0x07);
                                        }
                                        break;
                                    default:
                                        return EReponseFonction.ErreurCommandeImpossible;
                                }
                                if (Liaison.ecrire(NoStation, adresseSorties, datas, 2))
                                {
                                    retour = EReponseFonction.FonctionReussie;
                                }
                                else
                                {
                                    retour = EReponseFonction.ErreurCommunication;
                                }
                            }
                        }
                        else
                        {
                            retour = EReponseFonction.ErreurCommunication;
                        }

                        Liaison.deverrouilleRessource();
                    }
                    else
                    {
                        retour = EReponseFonction.ErreurCommunication;
                    }
                }
                else
                {
                    retour = EReponseFonction.ErreurCommunication;
                }
            }
            else retour = EReponseFonction.ErreurCommandeImpossible;

            TimeSpan t = System.DateTime.Now - d;
            if (t.TotalSeconds >= 1)
            {
                ecrireLog(new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, t.TotalSeconds.ToString() + " s");
                retour = EReponseFonction.ErreurCommunication;
            }

            return retour;
        }


        /// <summary>
        /// Permet de lire l'etat du relais de sortie
        /// </summary>
        /// <param name="noRelais"></param>
        /// <param name="actif"></param>
        /// <returns></returns>
        public override EReponseFonction LectureRelaisSortie(int noRelais, ref bool actif)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            DateTime d = System.DateTime.Now;
            if (noRelais > 0 && noRelais <= nbRelaisSorties)
            {
                if (Liaison != null)
                {
                    if (Liaison.verrouilleRessource(attenteVerrouRessourceLiaison, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name))
                    {
                        byte[] datas = new byte[2];
                        int lg = 0;
                        if (Liaison.lire(NoStation, adresseSorties, 2, ref datas, ref lg))
                        {
                            if (lg == 2)
                            {
                                switch (noRelais)
                                {
                                    case 1:
                                        actif = Convert.ToBoolean(datas[1] & 0x01);
                                        break;

                                    case 2:
                                        actif = Convert.ToBoolean(datas[1] & 0x02);
                                        break;

                                    case 3:
                                        actif = Convert.ToBoolean(datas[1] & 0x04);
                                        break;

                                    case 4:
                                        actif = Convert.ToBoolean(datas[1] & 0x08);
                                        break;
                                    default:
                                        return EReponseFonction.ErreurCommandeImpossible;
                                }
                                retour = EReponseFonction.FonctionReussie;
                            }
                        }
                        else
                        {
                            retour = EReponseFonction.ErreurCommunication;
                        }

                        Liaison.deverrouilleRessource();
                    }
                }
                else
                {
                    retour = EReponseFonction.ErreurCommunication;
                }
            }
            else retour = EReponseFonction.ErreurCommandeImpossible;

            TimeSpan t = System.DateTime.Now - d;
            if (t.TotalSeconds >= 1)
            {
                ecrireLog(new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, t.TotalSeconds.ToString() + " s");
                retour = EReponseFonction.ErreurCommunication;
            }

            return retour;
        }


        /// <summary>
        /// Permet de lire l'etat du relais d'entrée
        /// </summary>
        /// <param name="noRelais"></param>
        /// <param name="actif"></param>
        /// <returns></returns>
        public override EReponseFonction LectureRelaisEntree(int noRelais, ref bool actif)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            DateTime d = System.DateTime.Now;
            if (noRelais > 0 && noRelais <= nbRelaisEntrees)
            {
                if (Liaison != null)
                {
                    if (Liaison.verrouilleRessource(attenteVerrouRessourceLiaison, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name))
                    {

                        byte[] datas = new byte[2];
                        int lg = 0;
                        if (Liaison.lire(NoStation, adresseSorties, 2, ref datas, ref lg))
                        {
                            if (lg == 2)
                            {
                                switch (noRelais)
                                {
                                    case 1:
                                        actif = Convert.ToBoolean(datas[1] & 0x0A);
                                        break;

                                    case 2:
                                        actif = Convert.ToBoolean(datas[1] & 0x14);
                                        break;

                                    case 3:
                                        actif = Convert.ToBoolean(datas[1] & 0x28);
                                        break;

                                    case 4:
                                        actif = Convert.ToBoolean(datas[1] & 0x50);
                                        break;
                                    default:
                                        return EReponseFonction.ErreurCommandeImpossible;
                                }
                                retour = EReponseFonction.FonctionReussie;
                            }
                        }
                        else
                        {
                            retour = EReponseFonction.ErreurCommunication;
                        }

                        Liaison.deverrouilleRessource();
                    }
                }
                else
                {
                    retour = EReponseFonction.ErreurCommunication;
                }
            }
            else retour = EReponseFonction.ErreurCommandeImpossible;

            TimeSpan t = System.DateTime.Now - d;
            if (t.TotalSeconds >= 1)
            {
                ecrireLog(new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name, t.TotalSeconds.ToString() + " s");
                retour = EReponseFonction.ErreurCommunication;
            }

            return retour;
        }


        /// <summary>
        /// Permet de savoir si la borne est marquée comme hors service dans le berceau
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction LectureBorneHorsService()
        {
            return EReponseFonction.FonctionIndisponible;
        }


        /// <summary>
        /// Permet de lire l'etat de défaut papier de l'imprimante du module (GARDIANE NE POSSEDE PAS D'IMPRIMANTE)
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction LectureDefautImprimante()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Test la liaison avec le module
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction TestLiaison()
        {
            /* test la liaison à travers la lecture de l'état d'un badge */
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            if (Liaison != null)
            {
                if (Liaison.verrouilleRessource(attenteVerrouRessourceLiaison, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name))
                {
                    byte[] etatBadge = new byte[2];
                    int lg = 0;

                    /* lit l'état des codes à l'adresse d'état de la GARDIANE */
                    if (Liaison.lire(NoStation, adresseEtatBadge, 2, ref etatBadge, ref lg))
                        retour = EReponseFonction.FonctionReussie;
                    else
                        retour = EReponseFonction.ErreurCommunication;

                    Liaison.deverrouilleRessource();
                }
            }
            else retour = EReponseFonction.ErreurCommunication;

            return retour;
        }






    }
}

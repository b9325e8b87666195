/*
 * Drives a Diva terminal by sending named operations through its Liaison, modelling it as a Borne
 * with a badge reader, a keypad, a printer, a four-line display, and four input and four output
 * relays. Most device methods follow one pattern: check that Liaison is set and is a
 * WCFClient<IDivaServiceCommunication>, call execute with an operation name, a ref result and an
 * argument array, and map the outcome to an EReponseFonction. On success several methods also
 * refresh state kept on the object, such as display history, entry flags, the printer fault and
 * the screen capture, which callers read after the call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorreVel;
using RalroTix;
using ValmeTia.ServiceReferenceDiva;

namespace ValmeTia
{
    /// <summary>
    /// Classe de la borne Diva
    /// </summary>
    public class Diva : Borne
    {
        /// <summary>
        /// Mode autonome forcé de la borne.
        /// </summary>
        public bool modeAutonomeForce { get; private set; }

		/// <summary>
        /// Contructeur d'une borne
        /// </summary>
		/// <param name="Id">id base de donnée de la borne</param> 
		/// <param name="Libelle">libelle de la borne</param>
		/// <param name="Liaison">liaison de la borne</param>
		/// <param name="NoStation">no de la station de la borne</param>
		/// <param name="NoBorne">no de la borne dans la station</param>
		/// <param name="Actif">activité de la borne</param>
        public Diva(int Id, string Libelle, Liaison Liaison,  int NoStation, int NoBorne, bool Actif, int TypeImprimante = 0)
            : base (Id, Libelle, Liaison, NoStation, NoBorne, Actif)
        {
            // on assigne les champs de signalisation lecteurBadge, imprimante, clavier, afficheur propre au peripherique
            lecteurBadge = true;
            clavier = true;
            imprimante = true;
            nbLignesAfficheur = 4;
            nbCaracteresLigneAfficheur = 30;

            // Four relays each way are declared, but EcritureRelaisSortie, LectureRelaisSortie and
            // LectureRelaisEntree pass the relay number to the terminal without comparing it to
            // these counts.
            nbRelaisEntrees = 4;
            nbRelaisSorties = 4;
            // Both flags are set to true; this class overrides LanceSaisieListe and
            // LanceSaisieBoutons, which send a list of strings or a list of button images to the
            // terminal.
            gestionListe = true;
            gestionListeBoutons = true;

            // The printer type is stored as given by the caller, and is 0 when the argument is
            // omitted.
            this.typeImprimante = TypeImprimante;
            
            // assignation des variables de id des relais par défaut
            noRelaisSeuilBas                = 1;
            // Relay number per event, null where none is set: the low threshold uses relay 1, end
            // of weighing and access granted both use relay 2, and weighing in progress uses relay
            // 4. The entry, exit, tare, refused and in-service events have no relay.
            noRelaisFinPeseeEntree          = null;
            noRelaisFinPeseeSortie          = null;
            noRelaisFinPeseeAvecTare        = null;
            noRelaisFinPesee                = 2;
            noRelaisPeseeEnCours            = 4;
            noRelaisAccesAutorise           = 2;
            noRelaisAccesRefuse             = null;
            noRelaisEnService               = null;
        }

        /// <summary>
        /// Ecriture chaine de connexion base de données sur la borne.
        /// </summary>
        /// <param name="chaineConnexion">La chaine de connexion.</param>
        /// <returns>réponse sur l'écriture du dsn.</returns>
        public EReponseFonction EcritureChaineConnexion(string chaineConnexion)
        {
            // Returns FonctionIndisponible for any chaineConnexion, including null; nothing is
            // sent over Liaison.
            return EReponseFonction.FonctionIndisponible;
        }

        private void AuthentificationClientWCF()
        {
        }

		/// <summary>
        /// Cette fonction demande à la borne le mode de fonctionnement.
        /// </summary>
        public EReponseFonction LectureModeAutonomeForce()
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Cette fonction réaffiche le dernier message affiché sur la ligne demandée.
        /// </summary>
        /// <param name="noLigne">No de la ligne.</param>
        /// <returns>réponse.</returns>
        public override EReponseFonction AfficheDernierMessage(int noLigne)
        {
            if (noLigne > 0 && noLigne <= nbLignesAfficheur)
                return AfficheMessage(noLigne, dernierMessageAffiche[noLigne - 1]);
            else
                return EReponseFonction.ErreurCommandeImpossible;
        }

        /// <summary>
        /// Afficher un message sur une ligne de l'afficheur.
        /// </summary>
        /// <param name="noLigne">no de la ligne.</param>
        /// <param name="message">message à afficher.</param>
        /// <returns>réponse.</returns>
        public override EReponseFonction AfficheMessage(int noLigne, string message)
        {
            // A null message is replaced by an empty string, so neither the length checks further
            // down nor the argument sent to the terminal are ever null.
            if (message == null)
                message = "";
            // dernierMessageAffiche is updated before sending, whatever the outcome, so
            // AfficheDernierMessage replays the last requested text even if the terminal refused
            // it. An out-of-range noLigne throws here and is swallowed, and the message is still
            // sent with that line number.
            try
            {
                // maj de l'histo dernier message affiché
                dernierMessageAffiche[noLigne - 1] = message;
            }
            catch (Exception)
            {
            }

            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                // Only a WCFClient<IDivaServiceCommunication> link can carry these commands. Any
                // other Liaison type gets FonctionIndisponible, and a missing Liaison gets
                // ErreurCommunication; every method below uses the same split.
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    // tBoolReturn starts as false and execute replaces it with the terminal's
                    // answer, while execute's own return tells whether the exchange went through
                    // (false leads to ErreurCommunication). A reply that converts to false gives
                    // ErreurCommandeImpossible; Convert.ToBoolean also yields false for a null
                    // object.
                    object tBoolReturn = false;
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute("AfficheMessage", ref tBoolReturn, new object[] { noLigne, message }))
                        if (Convert.ToBoolean(tBoolReturn))
                        {
                            // messageAffiche, the record of what the terminal shows, is updated
                            // only after the terminal has accepted the text. Any exception raised
                            // while updating it, such as an index past the array end, is swallowed
                            // and never changes the returned code.
                            try
                            {
                                //maj de l'historique des message
                                if (message.Length > 30)
                                {
                                    // Texts longer than 30 characters are spread over two entries:
                                    // for a 40-character message, the first 16 characters go to
                                    // entry noLigne - 1 and the remaining 24 to entry noLigne.
                                    // When noLigne is the last line, the second write throws after
                                    // the first has happened, so only the first entry changes.
                                    messageAffiche[noLigne - 1] = message.Substring(0, 16);
                                    messageAffiche[noLigne] = message.Substring(16);
                                }
                                else if (message.Length > 0)
                                {
                                    // An empty message leaves messageAffiche untouched, so the
                                    // previous text for that line stays in the history even though
                                    // an empty string was sent.
                                    messageAffiche[noLigne - 1] = message;
                                }
                            }
                            catch (Exception)
                            {
                            }

                            // Success is reported as soon as the terminal accepts the text,
                            // whatever happened in the history update above.
                            return EReponseFonction.FonctionReussie;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Lire le message courant sur l'afficheur.
        /// </summary>
        /// <returns>réponse.</returns>
        public override EReponseFonction LectureMessageAffiche()
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                // Reads back what the terminal is showing and rebuilds messageAffiche from it,
                // whereas AfficheMessage only records what was sent.
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    // tReturn is seeded with an empty response and replaced by execute. A null
                    // reply after a successful exchange is treated as a refusal
                    // (ErreurCommandeImpossible), not as a communication failure.
                    object tReturn = new LectureMessageAfficheResponse();
                    object tParams = new LectureMessageAfficheRequest();
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute("LectureMessageAffiche", ref tReturn, new object[] { tParams }))
                        if (tReturn != null)
                        {
                            if ((tReturn as LectureMessageAfficheResponse).LectureMessageAfficheResult)
                            {
                                // maj de l'historique des message
                                try
                                {
                                    // Display lines are mapped by position: lignePoids goes to
                                    // messageAffiche[0], and ligne1 and ligne2 go to entries 2 and
                                    // 3. Entry 1 is not touched by this read.
                                    messageAffiche[0] = (tReturn as LectureMessageAfficheResponse).lignePoids;

                                    string retourBorne = (tReturn as LectureMessageAfficheResponse).ligne1;
                                    // When ligne1 exceeds 30 characters, it is split at 16 into
                                    // entries 2 and 3 and ligne2 is ignored; a 35-character ligne1
                                    // gives 16 and 19 characters. A null ligne1 throws on Length
                                    // after entry 0 has been written, the catch swallows it, and
                                    // success is still returned.
                                    if (retourBorne.Length > 30)
                                    {
                                        messageAffiche[2] = retourBorne.Substring(0, 16);
                                        messageAffiche[3] = retourBorne.Substring(16);
                                    }
                                    else
                                    {
                                        messageAffiche[2] = (tReturn as LectureMessageAfficheResponse).ligne1;
                                        messageAffiche[3] = (tReturn as LectureMessageAfficheResponse).ligne2;
                                    }
                                }
                                catch (Exception)
                                {
                                }

                                // Returned even when the history update failed, because any
                                // exception there is swallowed.
                                return EReponseFonction.FonctionReussie;
                            }
                            else
                                return EReponseFonction.ErreurCommandeImpossible;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Effacer le lecteur de badge.
        /// </summary>
        public override EReponseFonction EffaceBadge()
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();

                    // No arguments are sent; the result depends only on the boolean reply, and a
                    // null reply counts as a refusal.
                    object tBoolReturn = false;
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute("EffaceBadge", ref tBoolReturn, new object[0]))
                        if (Convert.ToBoolean(tBoolReturn))
                            return EReponseFonction.FonctionReussie;
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Lire un badge.
        /// </summary>
        /// <param name="codeBadge">le code du badge.</param>
        /// <param name="lgCodeBadge">la longueur du code du badge.</param>
        public override EReponseFonction LectureBadge(ref byte[] codeBadge, ref int lgCodeBadge)
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    object tReturn = new LectureBadgeResponse();
                    object tParams = new LectureBadgeRequest();
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute("LectureBadge", ref tReturn, new object[] { tParams }))
                        if (tReturn != null)
                        {
                            // A false LectureBadgeResult leaves codeBadge and lgCodeBadge exactly
                            // as the caller passed them.
                            if ((tReturn as LectureBadgeResponse).LectureBadgeResult)
                            {
                                //on remplit le code badge
                                string tCode = (tReturn as LectureBadgeResponse).codeBadge;
                                // The caller supplies the buffer. An empty buffer gives
                                // lgCodeBadge 0 and success without copying anything. Otherwise
                                // lgCodeBadge is the full code length even when the buffer is
                                // shorter, and only the characters that fit are copied. With code
                                // "12345678" and a 5-byte buffer, lgCodeBadge becomes 8 and bytes
                                // 0 to 4 receive the codes of '1' to '5', so callers compare
                                // lgCodeBadge with codeBadge.Length.
                                if (codeBadge.Length != 0)
                                {
                                    lgCodeBadge = tCode.Length;
                                    for (int i = 0; i < tCode.Length; i++)
                                        if (codeBadge.Length > i)
                                        {
                                            // Convert.ToByte on a char takes its character code
                                            // and throws OverflowException above 255, which is not
                                            // caught here, so every character of the code must be
                                            // 255 or below for the copy to complete. Buffer
                                            // positions past the code length keep their previous
                                            // contents.
                                            codeBadge[i] = Convert.ToByte(tCode[i]);

                                        }
                                }
                                else
                                    lgCodeBadge = 0;

                                return EReponseFonction.FonctionReussie;
                            }
                            else
                                return EReponseFonction.ErreurCommandeImpossible;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }


        /// <summary>
        /// Lire un badge.
        /// </summary>
        /// <param name="codeBadge">le code du badge.</param>
        public override EReponseFonction LectureBadge(ref string codeBadge)
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    object tReturn = new LectureBadgeResponse();
                    object tParams = new LectureBadgeRequest();
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute("LectureBadge", ref tReturn, new object[] { tParams }))
                        if (tReturn != null)
                        {
                            if ((tReturn as LectureBadgeResponse).LectureBadgeResult)
                            {
                                //on remplit le code badge
                                codeBadge = (tReturn as LectureBadgeResponse).codeBadge;
                                return EReponseFonction.FonctionReussie;
                            }
                            else
                                return EReponseFonction.ErreurCommandeImpossible;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Impression d'une chaine de caractère
        /// </summary>
        /// <param name="texte">le texte à imprimer texte.</param>
        /// <param name="finLigne">si on termine la ligne.</param>
        public override EReponseFonction Impression(string texte, bool finLigne)
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    // texte and finLigne are sent as given. The explicit null test on the reply
                    // leads to the same ErreurCommandeImpossible that a null would give through
                    // Convert.ToBoolean.
                    object tBoolReturn = false;
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute(
                        "ImpressionTexte",
                        ref tBoolReturn,
                        new object[] { texte, finLigne }))
                    {
                        if (tBoolReturn != null)
                        {
                            if (Convert.ToBoolean(tBoolReturn))
                                return EReponseFonction.FonctionReussie;
                            else
                                return EReponseFonction.ErreurCommandeImpossible;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    }
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Impression d'un tableau d'octets.
        /// </summary>
        /// <param name="tableau">le tableau.</param>
        /// <param name="longueur">la longueur à imprimer.</param>
        public override EReponseFonction Impression(byte[] tableau, int longueur)
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    // The whole array is sent together with longueur; nothing is trimmed or
                    // checked against the array length before sending.
                    object tBoolReturn = false;
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute(
                        "ImpressionTableau",
                        ref tBoolReturn,
                        new object[] { tableau, longueur }))
                    {
                        if (tBoolReturn != null)
                        {
                            if (Convert.ToBoolean(tBoolReturn))
                                return EReponseFonction.FonctionReussie;
                            else
                                return EReponseFonction.ErreurCommandeImpossible;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    }
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Impression de saut de ligne sur l'imprimante du module.
        /// </summary>
        /// <param name="nbLignes">Nb de lignes à imprimer.</param>
        public override EReponseFonction ImpressionSautLigne(int nbLignes)
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    // nbLignes is forwarded without a range check, so zero or negative values
                    // reach the terminal as they are.
                    object tBoolReturn = false;
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute(
                        "ImpressionSautLigne",
                        ref tBoolReturn,
                        new object[] { nbLignes }))
                    {
                        if (tBoolReturn != null)
                        {
                            if (Convert.ToBoolean(tBoolReturn))
                                return EReponseFonction.FonctionReussie;
                            else
                                return EReponseFonction.ErreurCommandeImpossible;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    }
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Impression d'une découpe de papier sur l'imprimante du module.
        /// </summary>
        /// <param name="partielle">si la découpe est partielle.</param>
        public override EReponseFonction ImpressionDecoupePapier(bool partielle)
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    // partielle is the only argument; the reply is interpreted like the other
                    // printer commands, with null or false meaning ErreurCommandeImpossible.
                    object tBoolReturn = false;
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute(
                        "ImpressionDecoupePapier",
                        ref tBoolReturn,
                        new object[] { partielle }))
                    {
                        if (tBoolReturn != null)
                        {
                            if (Convert.ToBoolean(tBoolReturn))
                                return EReponseFonction.FonctionReussie;
                            else
                                return EReponseFonction.ErreurCommandeImpossible;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    }
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Lire une touche.
        /// </summary>
        /// <param name="touche"></param>
        /// <param name="effacer"></param>
        public override EReponseFonction LectureTouche(ref byte touche, bool effacer)
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    object tReturn = new LectureToucheResponse();
                    // The request carries both effacer and the caller's current touche value. On
                    // success touche is overwritten with the key returned by the terminal; on any
                    // failure it keeps its incoming value.
                    object tParams = new LectureToucheRequest();
                    (tParams as LectureToucheRequest).effacer = effacer;
                    (tParams as LectureToucheRequest).touche = touche;
                    // envoie de la commande au client wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute("LectureTouche", ref tReturn, new object[] { tParams }))
                        if (tReturn != null)
                        {
                            if ((tReturn as LectureToucheResponse).LectureToucheResult)
                            {
                                touche = (tReturn as LectureToucheResponse).touche;
                                return EReponseFonction.FonctionReussie;
                            }
                            else
                                return EReponseFonction.ErreurCommandeImpossible;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Annuler la saisie en cours.
        /// </summary>
        public override EReponseFonction AnnuleSaisie()
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    object tBoolReturn = false;
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute("AnnuleSaisie", ref tBoolReturn, new object[0]))
                        if (Convert.ToBoolean(tBoolReturn))
                        {
                            // The local SaisieEnCours flag is cleared only when the terminal
                            // confirms the cancellation; on refusal or communication failure it
                            // keeps its previous value.
                            SaisieEnCours = false;
                            return EReponseFonction.FonctionReussie;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Lancer la saisie indiquée.
        /// </summary>
        /// <param name="numerique">true si on éxige au plus une décimale sinon elle sera ignorée.</param>
        /// <param name="nbCaracteresMax">Nb max de caractères à saisir.</param>
        /// <param name="noLigne">No de la ligne où on lance la saisie sauf si on utilise la saisie intuitive.</param>
        /// <param name="noColonne">No de la colonne où on lance la saisie sauf si on utilise la saisie intuitive.</param>
        public override EReponseFonction LanceSaisie(bool numerique, int nbCaracteresMax, int noLigne, int noColonne)
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    // Only numerique and nbCaracteresMax are sent; noLigne and noColonne do not
                    // reach the terminal. This method does not set SaisieEnCours, which changes
                    // through LectureEtatSaisieEnCours or AnnuleSaisie.
                    object tBoolReturn = false;
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute(
                        "LanceSaisie",
                        ref tBoolReturn,
                        new object[] { numerique, nbCaracteresMax }))
                        if (Convert.ToBoolean(tBoolReturn))
                            return EReponseFonction.FonctionReussie;
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Lancer la saisie d'une liste.
        /// </summary>
        /// <param name="liste">liste des éléments.</param>
        /// <param name="avecSaisieIntuitive">avec la saisie intuitive.</param>
        /// <param name="valeurPreRenseignee">la valeur à afficher par défaut. si vide ou null, la saisie intuitive sera enclenchée</param>
        public override EReponseFonction LanceSaisieListe(List<string> liste, bool avecSaisieIntuitive, string valeurPreRenseignee = "")
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    // ToArray is called on liste before anything is sent, so liste must not be
                    // null. valeurPreRenseignee, empty by default, is forwarded as given.
                    object tBoolReturn = false;
                    // envoie de la commande au client wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute(
                        "LanceSaisieListe",
                        ref tBoolReturn,
                        new object[] { liste.ToArray(), avecSaisieIntuitive, valeurPreRenseignee }))
                        if (Convert.ToBoolean(tBoolReturn))
                            return EReponseFonction.FonctionReussie;
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Lancer la saisie d'une liste de boutons.
        /// </summary>
        /// <param name="liste">liste des images pour les boutons.</param>
        public override EReponseFonction LanceSaisieBoutons(List<Tuple<string, byte[]>> liste)
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    object tBoolReturn = false;
                    // The button list is wrapped in a DataListeBoutonImage whose ListeBoutonImage
                    // receives each (string, byte[]) pair in list order. A null liste throws on
                    // ToArray before any exchange.
                    DataListeBoutonImage tArg = new DataListeBoutonImage();
                    tArg.ListeBoutonImage = liste.ToArray();
                    // envoie de la commande au client wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute(
                        "LanceSaisieBoutons",
                        ref tBoolReturn,
                        new object[] { tArg }))
                        if (Convert.ToBoolean(tBoolReturn))
                            return EReponseFonction.FonctionReussie;
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Lire état saisie en cours.
        /// </summary>
        /// <param name="enCours">saisie en cours?</param>
        public override EReponseFonction LectureEtatSaisieEnCours(ref bool enCours)
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    object tReturn = new LectureEtatSaisieEnCoursResponse();
                    object tParams = new LectureEtatSaisieEnCoursRequest();
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute("LectureEtatSaisieEnCours", ref tReturn, new object[] { tParams }))
                        if (tReturn != null)
                        {
                            if ((tReturn as LectureEtatSaisieEnCoursResponse).LectureEtatSaisieEnCoursResult)
                            {
                                // enCours is written only on success and then copied into
                                // SaisieEnCours, so the flag reflects the terminal's last answer.
                                // On failure both keep their previous values.
                                enCours = (tReturn as LectureEtatSaisieEnCoursResponse).enCours;

                                try
                                {
                                    SaisieEnCours = enCours;
                                }
                                catch (Exception)
                                {
                                }

                                return EReponseFonction.FonctionReussie;
                            }
                            else
                                return EReponseFonction.ErreurCommandeImpossible;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Lire état saisie.
        /// </summary>
        /// <param name="valider">bouton valider appuyé?</param>
        /// <param name="annuler">bouton annuler appuyé?</param>
        /// <param name="enCours">saisie en cours?</param>
        /// <param name="saisie">valeur saisie.</param>
        public override EReponseFonction LectureEtatSaisie(
            ref bool valider,
            ref bool annuler,
            ref bool enCours,
            ref string saisie)
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    object tReturn = new LectureEtatSaisieResponse();
                    object tParams = new LectureEtatSaisieRequest();
                    // envoie de la commande au client wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute("LectureEtatSaisie", ref tReturn, new object[] { tParams }))
                        if (tReturn != null)
                        {
                            if ((tReturn as LectureEtatSaisieResponse).LectureEtatSaisieResult)
                            {
                                // valider, annuler and saisie are written as soon as the first
                                // reply is accepted, before the second call. If that second call
                                // fails, they keep these new values while enCours does not change.
                                valider = (tReturn as LectureEtatSaisieResponse).valider;
                                annuler = (tReturn as LectureEtatSaisieResponse).annuler;
                                saisie = (tReturn as LectureEtatSaisieResponse).saisie;

                                // enCours is not part of this reply, so a second exchange through
                                // LectureEtatSaisieEnCours fetches it and also updates
                                // SaisieEnCours. Its return code becomes this method's result, so
                                // a failure there hides the success of the first read.
                                EReponseFonction tRetourEnCours = LectureEtatSaisieEnCours(ref enCours);
                                if (tRetourEnCours == EReponseFonction.FonctionReussie)
                                {
                                    try
                                    {
                                        // ValeurSaisieEnCours holds the typed value only while
                                        // entry is still running: with enCours true and saisie
                                        // "12" it becomes "12". Once entry ends it is reset to an
                                        // empty string, although saisie is still returned to the
                                        // caller.
                                        if (enCours)
                                            ValeurSaisieEnCours = saisie;
                                        else
                                            ValeurSaisieEnCours = "";
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }

                                return tRetourEnCours;
                            }
                            else
                                return EReponseFonction.ErreurCommandeImpossible;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Ecrire l'état d'un relais de sortie.
        /// </summary>
        /// <param name="noRelais">No du relais.</param>
        /// <param name="actif">true si actif false sinon.</param>
        public override EReponseFonction EcritureRelaisSortie(int noRelais, bool actif)
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    // noRelais and actif are sent as given; the relay number is not checked
                    // against nbRelaisSorties.
                    object tBoolReturn = false;
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute("EcritureRelaisSortie", ref tBoolReturn, new object[] { noRelais, actif }))
                        if (tBoolReturn != null)
                        {
                            if (Convert.ToBoolean(tBoolReturn))
                                return EReponseFonction.FonctionReussie;
                            else
                                return EReponseFonction.ErreurCommandeImpossible;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Lire l'état d'un relais de sortie.
        /// </summary>
        /// <param name="noRelais">No du relais.</param>
        /// <param name="actif">true si actif false sinon.</param>
        public override EReponseFonction LectureRelaisSortie(int noRelais, ref bool actif)
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    object tReturn = new LectureRelaisSortieResponse();
                    // The request carries the relay number and the caller's current actif value;
                    // actif is replaced only when the terminal reports success.
                    LectureRelaisSortieRequest tParams = new LectureRelaisSortieRequest();
                    tParams.noRelais = noRelais;
                    tParams.actif = actif;
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute("LectureRelaisSortie", ref tReturn, new object[] { tParams }))
                        if (tReturn != null)
                        {
                            if ((tReturn as LectureRelaisSortieResponse).LectureRelaisSortieResult)
                            {
                                actif = (tReturn as LectureRelaisSortieResponse).actif;
                                return EReponseFonction.FonctionReussie;
                            }
                            else
                                return EReponseFonction.ErreurCommandeImpossible;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Lire l'état d'un relais d'entrée.
        /// </summary>
        /// <param name="noRelais">No du relais.</param>
        /// <param name="actif">true si actif false sinon.</param>
        public override EReponseFonction LectureRelaisEntree(int noRelais, ref bool actif)
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    object tReturn = new LectureRelaisEntreeResponse();
                    // Same exchange as LectureRelaisSortie but for input relays, with the request
                    // type for entries; noRelais is not checked against nbRelaisEntrees.
                    LectureRelaisEntreeRequest tParams = new LectureRelaisEntreeRequest();
                    tParams.noRelais = noRelais;
                    tParams.actif = actif;
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute("LectureRelaisEntree", ref tReturn, new object[] { tParams }))
                        if (tReturn != null)
                        {
                            if ((tReturn as LectureRelaisEntreeResponse).LectureRelaisEntreeResult)
                            {
                                actif = (tReturn as LectureRelaisEntreeResponse).actif;
                                return EReponseFonction.FonctionReussie;
                            }
                            else
                                return EReponseFonction.ErreurCommandeImpossible;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Permet d'obtenir, sans bloquer l'application appelante,
        /// l'information indiquant que la borne est hors service.
        /// </summary>
        /// <returns>EReponseFonction.Ok si demmande traitée OK.</returns>
        public override EReponseFonction LectureBorneHorsService()
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    // Uses the TestLiaison operation. A true reply clears horsService, and no path
                    // in this method sets it to true, so on failure the flag keeps its previous
                    // value and only the return code shows the problem.
                    object tBoolReturn = false;
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute("TestLiaison", ref tBoolReturn, new object[0]))
                        if (Convert.ToBoolean(tBoolReturn))
                        {
                            horsService = false;
                            return EReponseFonction.FonctionReussie;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Lire défaut imprimante.
        /// </summary>
        public override EReponseFonction LectureDefautImprimante()
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    object tReturn = new LectureDefautImprimanteResponse();
                    LectureDefautImprimanteRequest tParams = new LectureDefautImprimanteRequest();
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute("LectureDefautImprimante", ref tReturn, new object[] { tParams }))
                        if (tReturn != null)
                        {
                            if ((tReturn as LectureDefautImprimanteResponse).LectureDefautImprimanteResult)
                            {
                                // The fault state is not returned through a parameter. It is
                                // stored in defautImprimante for callers to read after a
                                // FonctionReussie result, and left unchanged on every other
                                // outcome.
                                defautImprimante = (tReturn as LectureDefautImprimanteResponse).defaut;
                                return EReponseFonction.FonctionReussie;
                            }
                            else
                                return EReponseFonction.ErreurCommandeImpossible;
                        }
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }

        /// <summary>
        /// Réalise un test de liaison avec la borne.
        /// Récupère aussi l'image en cours sur la borne.
        /// </summary>
        public override EReponseFonction TestLiaison()
        {
            // Gestion du WCF ----------------------------------------
            if (Liaison != null)
            {
                if (Liaison is WCFClient<IDivaServiceCommunication>)
                {
                    AuthentificationClientWCF();
                    // A first call tests the link. When it goes through, whatever its boolean
                    // answer, a second call fetches the screen capture before that answer is
                    // evaluated, so one test costs two exchanges.
                    object tBoolReturn = false;
                    // envoie de la commande au clien wcf
                    if ((Liaison as WCFClient<IDivaServiceCommunication>).execute("TestLiaison", ref tBoolReturn, new object[0]))
                    {
                        // on mémorise la capture d'écran
                        try
                        {
                            // Failures of the capture request are swallowed and do not change the
                            // result of the test, which depends only on the first reply.
                            // CaptureEcran keeps its previous value unless a non-null response
                            // comes back.
                            object tReturn = new LectureCaptureEcranResponse();
                            object tParams = new LectureCaptureEcranRequest();
                            (tParams as LectureCaptureEcranRequest).CaptureEcran = null;
                            // envoie de la commande au clien wcf
                            if ((Liaison as WCFClient<IDivaServiceCommunication>).execute("LectureCaptureEcran", ref tReturn, new object[] { tParams }))
                                if (tReturn != null)
                                {
                                    // A non-null response always overwrites CaptureEcran, even
                                    // when the response's own CaptureEcran is null.
                                    CaptureEcran = (tReturn as LectureCaptureEcranResponse).CaptureEcran;
                                }
                        }
                        catch (Exception)
                        {
                        }

                        // Evaluated after the capture step: a false or null reply gives
                        // ErreurCommandeImpossible, even though CaptureEcran may already have been
                        // refreshed.
                        if (Convert.ToBoolean(tBoolReturn))
                            return EReponseFonction.FonctionReussie;
                        else
                            return EReponseFonction.ErreurCommandeImpossible;
                    }
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                    return EReponseFonction.FonctionIndisponible;
            }
            else
                return EReponseFonction.ErreurCommunication;
            //-----------------------------------------------------------
        }
    }
}

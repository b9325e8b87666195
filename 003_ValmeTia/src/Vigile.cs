using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using RalroTix;

namespace ValmeTia
{
    /// <summary>
    /// Terminal with a badge reader, keypad, printer, a 4×16 display, four input relays and four
    /// output relays. It is driven only by reading and writing fixed byte zones through Liaison at
    /// station NoStation. Bits of the 2-byte state zone used here: in byte 0, 0x04 means input in
    /// progress, 0x08 and 0x80 feed out-of-service, 0x10 means a badge is ready, and 0x40 means the
    /// printer has no fault. In byte 1, output relays 1-4 are the low nibble and input relays 1-4
    /// the high nibble. A short read, with fewer bytes than asked, usually leaves the result at
    /// ErreurInconnue.
    /// </summary>
    public class Vigile : Borne
    {
        //Mémorisation des adresses des zones mémoires
        protected byte[] adresseEtat;
        protected byte[] adresseLectureTouche;
        protected byte[] adresseLectureBadge;
        protected byte[] adresseImpression;
        protected byte[] adresseLigneHautes;
        protected byte[] adresseLigneBasses;
        protected byte[] adresseGestionSaisies;
        protected byte[] adresseSorties;

        //Mémorisation de ce qu'il se passe coté master...
        public bool VigileTerm { get; private set; }

        /// <summary>
        /// Set only when relay 2 is switched on with VigileTerm false. Cleared only when relay 2 is
        /// switched off with VigileTerm false. While it is true, every output write forces byte 0
        /// of the output zone to 0x4, whichever relay is being changed.
        /// </summary>
        public bool feuxRP75HLVert { get; private set; } = false;


        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="Id">Identifiant de l'IHM de vigile (clé primaire bdd)</param>
        /// <param name="Libelle">Description de l'IHM de vigile</param>
        /// <param name="Liaison">Lien WCF vers l'automate</param>
        /// <param name="NoStation">Station associée au lien WCF</param>
        /// <param name="TypeImprimante">Type d'imprimante</param>
        public Vigile(int Id, String Libelle, NorreVel.Liaison Liaison, int NoStation, int NoBorne, bool Actif, bool VigileTerm, int TypeImprimante = 0)
            : base(Id, Libelle, Liaison, NoStation, NoBorne, Actif)
        {
            this.lecteurBadge = true;
            this.clavier = true;
            this.imprimante = true;
            this.nbLignesAfficheur = 4;
            this.nbCaracteresLigneAfficheur = 16;
            this.nbRelaisEntrees = 4;
            this.nbRelaisSorties = 4;
            this.gestionListe = false;
            this.gestionListeBoutons = false;
            this.typeImprimante = TypeImprimante;
            // VigileTerm is only set here. When it is true, feuxRP75HLVert never becomes true, and
            // byte 0 of the output zone is always written back as it was read.
            this.VigileTerm = VigileTerm;

            //Mémorisation des adresses mémoires des divers emplacements
            adresseEtat = new byte[2];
            adresseLectureTouche = new byte[2];
            adresseLectureBadge = new byte[2];
            adresseImpression = new byte[2];
            adresseLigneHautes = new byte[2];
            adresseLigneBasses = new byte[2];
            adresseGestionSaisies = new byte[2];
            adresseSorties = new byte[2];
            switch (NoBorne)
            {
                // Each address is a two-byte pair that behaves as high byte then low byte. For
                // terminal 4 the lower display zone is 21:234 + 32 = 22:10, which shows the carry
                // into the first byte. The spacing between terminals matches the zone sizes used
                // below: display zones step by 32, badge and input zones by 24, state, key and
                // output zones by 2, and print zones by 256. Any NoBorne other than 2, 3 or 4,
                // including 0 or a negative value, gets terminal 1's addresses.
                case 1:
                default:
                    adresseEtat[0] = (byte)22; adresseEtat[1] = (byte)162;
                    adresseLectureTouche[0] = (byte)22; adresseLectureTouche[1] = (byte)170;
                    adresseLectureBadge[0] = (byte)22; adresseLectureBadge[1] = (byte)178;
                    adresseImpression[0] = (byte)17; adresseImpression[1] = (byte)42;
                    adresseLigneHautes[0] = (byte)21; adresseLigneHautes[1] = (byte)42;
                    adresseLigneBasses[0] = (byte)21; adresseLigneBasses[1] = (byte)170;
                    adresseGestionSaisies[0] = (byte)22; adresseGestionSaisies[1] = (byte)42;
                    adresseSorties[0] = (byte)22; adresseSorties[1] = (byte)138;
                break;
                case 2:
                    adresseEtat[0] = (byte)22; adresseEtat[1] = (byte)164;
                    adresseLectureTouche[0] = (byte)22; adresseLectureTouche[1] = (byte)172;
                    adresseLectureBadge[0] = (byte)22; adresseLectureBadge[1] = (byte)202;
                    adresseImpression[0] = (byte)18; adresseImpression[1] = (byte)42;
                    adresseLigneHautes[0] = (byte)21; adresseLigneHautes[1] = (byte)74;
                    adresseLigneBasses[0] = (byte)21; adresseLigneBasses[1] = (byte)202;
                    adresseGestionSaisies[0] = (byte)22; adresseGestionSaisies[1] = (byte)66;
                    adresseSorties[0] = (byte)22; adresseSorties[1] = (byte)140;
                    break;
                case 3:
                    adresseEtat[0] = (byte)22; adresseEtat[1] = (byte)166;
                    adresseLectureTouche[0] = (byte)22; adresseLectureTouche[1] = (byte)174;
                    adresseLectureBadge[0] = (byte)22; adresseLectureBadge[1] = (byte)226;
                    adresseImpression[0] = (byte)19; adresseImpression[1] = (byte)42;
                    adresseLigneHautes[0] = (byte)21; adresseLigneHautes[1] = (byte)106;
                    adresseLigneBasses[0] = (byte)21; adresseLigneBasses[1] = (byte)234;
                    adresseGestionSaisies[0] = (byte)22; adresseGestionSaisies[1] = (byte)90;
                    adresseSorties[0] = (byte)22; adresseSorties[1] = (byte)142;
                    break;
                case 4:
                    adresseEtat[0] = (byte)22; adresseEtat[1] = (byte)168;
                    adresseLectureTouche[0] = (byte)22; adresseLectureTouche[1] = (byte)176;
                    adresseLectureBadge[0] = (byte)22; adresseLectureBadge[1] = (byte)250;
                    adresseImpression[0] = (byte)20; adresseImpression[1] = (byte)42;
                    adresseLigneHautes[0] = (byte)21; adresseLigneHautes[1] = (byte)138;
                    adresseLigneBasses[0] = (byte)22; adresseLigneBasses[1] = (byte)10;
                    adresseGestionSaisies[0] = (byte)22; adresseGestionSaisies[1] = (byte)114;
                    adresseSorties[0] = (byte)22; adresseSorties[1] = (byte)144;
                    break;
            }

            // EcritureRelaisSortie maps relay numbers 1 to 4 to bits, and null leaves a function
            // without a relay. Relay 2 serves both end of weighing and granted access, and it is
            // also the relay tied to feuxRP75HLVert.
            this.noRelaisSeuilBas = 1;
            this.noRelaisFinPeseeEntree = null;
            this.noRelaisFinPeseeSortie = null;
            this.noRelaisFinPeseeAvecTare = null;
            this.noRelaisFinPesee = 2;
            this.noRelaisPeseeEnCours = 4;
            this.noRelaisAccesAutorise = 2;
            this.noRelaisAccesRefuse = null;
            this.noRelaisEnService = null;

        }

        /// <summary>
        /// Affiche un message sur la borne paramétrée
        /// </summary>
        /// <param name="noLigne">Ligne d'affichage</param>
        /// <param name="message">Message à afficher</param>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.erreurParametres : noLigne est soit <= 0, soit > au nombre de lignes de l'afficheur, EReponseFonction.liaisonAbsente : liaison non renseignée ou message non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction AfficheMessage(int noLigne, string message)
        {
            EReponseFonction resultat = EReponseFonction.ErreurInconnue;

            if (Liaison != null)
            {
                if (noLigne > 0 && noLigne <= nbLignesAfficheur)
                {
                    //Mémorisation du dernier message affiché sur chaque ligne
                    try
                    {
                        // Recorded before the message or the link is checked.
                        // AfficheDernierMessage therefore replays what was asked even if this call
                        // later fails, and a null message is stored too. Exceptions from the array
                        // are swallowed.
                        dernierMessageAffiche[noLigne - 1] = message;
                    }
                    catch (Exception e)
                    {
                    }

                    // One 32-byte display zone holds two 16-character half-lines.
                    byte[] tableauAEcrire = new byte[32];
                    int nbLus = 0;
                    byte[] adresseEcriture = new byte[2];
                    int noDemiLigne = 1;
                    if (noLigne == 1 || noLigne == 2)
                    {
                        adresseEcriture[0] = adresseLigneHautes[0];
                        adresseEcriture[1] = adresseLigneHautes[1];
                        noDemiLigne = noLigne;
                    }
                    else if (noLigne == 3 || noLigne == 4)
                    {
                        adresseEcriture[0] = adresseLigneBasses[0];
                        adresseEcriture[1] = adresseLigneBasses[1];
                        noDemiLigne = noLigne - 2;
                    }
                    else
                    {
                        // Only reachable if nbLignesAfficheur is raised above 4.
                        return EReponseFonction.ErreurCommandeImpossible;
                    }
                    // A null message is refused. An empty string writes sixteen zero bytes and so
                    // blanks the half-line, which AnnuleSaisie relies on.
                    if (message != null)
                    {
                        if ((noLigne == 1 || noLigne == 3) && message.Length > 16)
                        {
                            //On est sur la première ligne et le message fait plus de 16 caractères
                            for (int i = 0; i < tableauAEcrire.Length; i++)
                            {
                                if (i < message.Length)
                                {
                                    // Convert.ToByte throws OverflowException for a character
                                    // above U+00FF, and nothing in this method catches it.
                                    tableauAEcrire[i] = Convert.ToByte(message[i]);
                                }
                                else
                                {
                                    tableauAEcrire[i] = 0;
                                }
                            }
                            if (Liaison.ecrire(NoStation, adresseEcriture, tableauAEcrire, tableauAEcrire.Length))
                            {
                                //Mémorisation de ce qui a été affiché sur les 2 demi-lignes
                                try
                                {
                                    messageAffiche[noLigne - 1] = message.Substring(0, 16);
                                    messageAffiche[noLigne] = message.Substring(16);
                                }
                                catch (Exception e)
                                {
                                }

                                resultat = EReponseFonction.FonctionReussie;
                            }
                            else
                            {
                                resultat = EReponseFonction.ErreurCommunication;
                            }
                        }
                        else
                        {
                            // The other half-line in this zone must survive. So the zone is read,
                            // one half is patched, and the whole zone is written back. The Liaison
                            // lock, named after this class and method, keeps other users of the
                            // link from writing between the read and the write.
                            if (Liaison.verrouilleRessource(attenteVerrouRessourceLiaison, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name))
                            {
                                try
                                {
                                if (Liaison.lire(NoStation, adresseEcriture, tableauAEcrire.Length, ref tableauAEcrire, ref nbLus))
                                {
                                    // A short read leaves the result at ErreurInconnue and writes
                                    // nothing.
                                    if (tableauAEcrire.Length == nbLus)
                                    {
                                        for (int i = 0; i < tableauAEcrire.Length / 2; i++)
                                        {
                                            if (i < message.Length)
                                            {
                                                // The offset is i + 16 × (noDemiLigne − 1), so half
                                                // 1 covers bytes 0-15 and half 2 bytes 16-31. Text
                                                // is cut at 16 characters and the rest of the half
                                                // is zero-filled.
                                                tableauAEcrire[i + (tableauAEcrire.Length / 2) * (noDemiLigne - 1)] = Convert.ToByte(message[i]);
                                            }
                                            else
                                            {
                                                tableauAEcrire[i + (tableauAEcrire.Length / 2) * (noDemiLigne - 1)] = 0;
                                            }
                                        }
                                        if (Liaison.ecrire(NoStation, adresseEcriture, tableauAEcrire, tableauAEcrire.Length))
                                        {
                                            //Mémorisation de ce qui a été affiché sur la ligne
                                            try
                                            {
                                                messageAffiche[noLigne - 1] = message;
                                            }
                                            catch (Exception e)
                                            {
                                            }

                                            resultat = EReponseFonction.FonctionReussie;
                                        }
                                        else
                                        {
                                            resultat = EReponseFonction.ErreurCommunication;
                                        }
                                    }
                                }
                                else
                                {
                                    resultat = EReponseFonction.ErreurCommunication;
                                }
                                }
                                finally
                                {
                                    // Released in finally, so an OverflowException from the
                                    // conversion does not leave the link locked.
                                    Liaison.deverrouilleRessource();
                                }
                            }
                            else
                            {
                                resultat = EReponseFonction.ErreurCommunication;
                            }
                        }
                    }
                    else
                    {
                        resultat = EReponseFonction.ErreurCommandeImpossible;
                    }
                }
                else
                {
                    resultat = EReponseFonction.ErreurCommandeImpossible;
                }
            }
            else
            {
                resultat = EReponseFonction.ErreurCommunication;
            }
            return resultat;
        }

        /// <summary>
        /// Affiche le dernier message sur la ligne d'affichage paramétrée
        /// </summary>
        /// <param name="noLigne">Ligne d'affichage</param>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.erreurParametres : noLigne est soit <= 0, soit > au nombre de lignes de l'afficheur, EReponseFonction.liaisonAbsente : liaison non renseignée ou message non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction AfficheDernierMessage(int noLigne)
        {
            // A stored entry that is null makes AfficheMessage return ErreurCommandeImpossible.
            if (noLigne > 0 && noLigne <= nbLignesAfficheur)
                return AfficheMessage(noLigne, dernierMessageAffiche[noLigne - 1]);
            else
                return EReponseFonction.ErreurCommandeImpossible;
        }

        public override EReponseFonction LectureMessageAffiche()
        {
            EReponseFonction resultat = EReponseFonction.ErreurInconnue;
            if (Liaison != null)
            {
                // Steps by 2 because each read returns a whole zone holding two lines.
                for (int noLigne = 1; noLigne <= nbLignesAfficheur; noLigne += 2)
                {
                    if (noLigne > 0 && noLigne <= nbLignesAfficheur)
                    {
                        byte[] tableauALire = new byte[32];
                        int nbLus = 0;
                        byte[] adresseEcriture = new byte[2];
                        int noDemiLigne = 1;
                        if (noLigne == 1 || noLigne == 2)
                        {
                            adresseEcriture[0] = adresseLigneHautes[0];
                            adresseEcriture[1] = adresseLigneHautes[1];
                            noDemiLigne = noLigne;
                        }
                        else if (noLigne == 3 || noLigne == 4)
                        {
                            adresseEcriture[0] = adresseLigneBasses[0];
                            adresseEcriture[1] = adresseLigneBasses[1];
                            noDemiLigne = noLigne - 2;
                        }
                        else
                        {
                            return EReponseFonction.ErreurCommandeImpossible;
                        }
                        if (Liaison.lire(NoStation, adresseEcriture, tableauALire.Length, ref tableauALire, ref nbLus))
                        {
                            resultat = EReponseFonction.FonctionReussie;
                            if (tableauALire.Length == nbLus)
                            {
                                // Zero padding written by AfficheMessage stays as '\0' characters
                                // in the decoded strings.
                                string ligne1 = Encoding.UTF8.GetString(tableauALire, 0, tableauALire.Length / 2);
                                string ligne2 = Encoding.UTF8.GetString(tableauALire, tableauALire.Length / 2, tableauALire.Length / 2);
                                try
                                {
                                    messageAffiche[noLigne - 1] = ligne1;
                                    messageAffiche[noLigne] = ligne2;
                                }
                                catch (Exception e)
                                {
                                }
                            }
                        }
                        else
                        {
                            resultat = EReponseFonction.ErreurCommunication;
                        }
                    }
                    else
                    {
                        resultat = EReponseFonction.ErreurCommandeImpossible;
                    }
                }
            }
            else
            {
                resultat = EReponseFonction.ErreurCommunication;
            }
            return resultat;
        }


        /// <summary>
        /// Efface le badge associé à la borne
        /// </summary>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.liaisonAbsente : liaison non renseignée ou message non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction EffaceBadge()
        {
            // 24 zero bytes, the same size as the badge zone read by LectureBadge. No lock is
            // taken.
            byte[] tabEffacement = new byte[24];

            for (int i = 0; i < tabEffacement.Length; i++)
            {
                tabEffacement[i] = 0;
            }
            if (Liaison == null)
                return EReponseFonction.ErreurCommunication;
            if (Liaison.ecrire(NoStation, adresseLectureBadge, tabEffacement, tabEffacement.Length))
            {
                return EReponseFonction.FonctionReussie;
            }
            else
            {
                return EReponseFonction.ErreurCommunication;
            }
        }

        /// <summary>
        /// Lit le badge associé à la borne
        /// </summary>
        /// <param name="codeBadge">Tableau de byte à renseigner</param>
        /// <param name="lgCodeBadge">Nb d'octets renseignés dans le tableau</param>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.erreurCommunication : erreur de communication avec l'automate,EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction LectureBadge(ref byte[] codeBadge, ref int lgCodeBadge)
        {
            EReponseFonction resultat = EReponseFonction.ErreurInconnue;
            if (Liaison == null)
                return EReponseFonction.ErreurCommunication;

            byte[] tabEauLue = new byte[2];
            int nbOctetsLus = 0;

            // On verrouille la ressource pour empecher d'autres process de faire quoi que ce soit
            if (Liaison.verrouilleRessource(attenteVerrouRessourceLiaison, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name))
            {
                //On lit l’état de la gestion de bit de validation
                if (Liaison.lire(NoStation, adresseEtat, 2, ref tabEauLue, ref nbOctetsLus))
                {
                    // A short read of the state zone leaves ErreurInconnue and the badge
                    // untouched. The lock is still released below.
                    if (nbOctetsLus == 2)
                    {
                        //On regarde le flag correspondant à la validation
                        if (Convert.ToBoolean(tabEauLue[0] & 0x10))
                        {
                            //flag de validation mis à 1
                            //On va chercher le code badge
                            if (Liaison.lire(NoStation, adresseLectureBadge, 24, ref codeBadge, ref lgCodeBadge))
                            {
                                // lire fills the caller's buffer with up to 24 bytes. lgCodeBadge
                                // bytes of it are decoded with Encoding.Default. The badge is not
                                // cleared after reading; EffaceBadge does that separately.
                                if (lgCodeBadge > 0)
                                    this.codeBadge = System.Text.Encoding.Default.GetString(codeBadge, 0, lgCodeBadge);
                                else
                                    this.codeBadge = "";
                                resultat = EReponseFonction.FonctionReussie;
                            }
                            else
                            {
                                resultat = EReponseFonction.ErreurCommunication;
                            }
                        }
                        else
                        {
                            //flag de validation mis à 0 : pas de badge lu
                            this.codeBadge = "";
                            // With the ready flag clear, the caller's buffer is left as it was;
                            // only lgCodeBadge and codeBadge are reset.
                            resultat = EReponseFonction.FonctionReussie;
                            lgCodeBadge = 0;
                        }
                    }
                }
                else
                {
                    resultat = EReponseFonction.ErreurCommunication;
                }
                Liaison.deverrouilleRessource();
            }
            else
            {
                resultat = EReponseFonction.ErreurCommunication;
            }
            return resultat;
        }

        /// <summary>
        /// Lit le badge associé à la borne
        /// </summary>
        /// <param name="resultat">Code badge lu sur la borne</param>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.liaisonAbsente : liaison non renseignée ou message non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate,EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction LectureBadge(ref string codeBadge)
        {
            EReponseFonction resultat = EReponseFonction.ErreurInconnue;
            int nbOctetsLus = 0;
            // 255 bytes is more than the 24 that the byte overload asks for.
            byte[] tabBadgeLu = new byte[255];

            resultat = LectureBadge(ref tabBadgeLu, ref nbOctetsLus);
            if (resultat == EReponseFonction.FonctionReussie)
            {
                // When no badge is present, the ref argument keeps the caller's previous value,
                // while this.codeBadge has already been set to "" by the call above.
                if (nbOctetsLus > 0)
                {
                    codeBadge = "";
                    for (int i = 0; i < nbOctetsLus; i++)
                    {
                        // Each byte becomes the character with the same code. For bytes above 0x7F
                        // this can differ from the Encoding.Default decoding in the byte overload,
                        // and this.codeBadge ends up with this version.
                        codeBadge += Convert.ToChar(tabBadgeLu[i]);
                    }
                    this.codeBadge = codeBadge;
                }
            }

            return resultat;
        }

        /// <summary>
        /// Affiche le texte transmis puis passage du texte à la ligne : donc attention pour les texte plus grand que 126 octets
        /// Attention le texte envoyé est toujours converti en ASCII --> les accents disparaîssent
        /// Renvoie EReponseFonction.erreurParametres si le texte est null ou vide : aucune impression ne sera faite
        /// </summary>
        /// <param name="texte">texte à imprimer</param>
        /// <param name="finLigne">Passage à la ligne en fin d'impression</param>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.exécution : erreur de paramètre (texte null), EReponseFonction.liaisonAbsente : liaison non renseignée ou impression non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction Impression(string texte, bool finLigne)
        {
            // Only null is refused. An empty string is still sent, and with finLigne it prints
            // just CR LF.
            if (texte != null)
            {
                byte[] tabAImprimer = new byte[128];
                // Not capped at 128, so a longer text passes on its full length.
                // Impression(byte[], int) copies at most 128 bytes anyway.
                int nbCaracteresAImprimer = texte.Length;
                for (int i = 0; i < tabAImprimer.Length; i++) tabAImprimer[i] = 0x00;
                for (int i = 0; i < texte.Length && i < tabAImprimer.Length; i++)
                {
                    try
                    {
                        // Characters up to U+00FF are sent as their code value. Anything above
                        // makes Convert.ToByte throw and becomes a space.
                        tabAImprimer[i] = Convert.ToByte(texte[i]);
                    }
                    catch (Exception e)
                    {
                        tabAImprimer[i] = Convert.ToByte(' ');
                    }
                }
                if (finLigne)
                {
                    //On passe à la ligne en utilisant la méthode pour sol R300 ;-)
                    if (nbCaracteresAImprimer >= tabAImprimer.Length - 2)
                    {
                        tabAImprimer[tabAImprimer.Length - 2] = 0x0D;
                        tabAImprimer[tabAImprimer.Length - 1] = 0x0A;
                    }
                    else
                    {
                        tabAImprimer[nbCaracteresAImprimer++] = 0x0D;
                        tabAImprimer[nbCaracteresAImprimer++] = 0x0A;
                    }
                }

                return Impression(tabAImprimer, nbCaracteresAImprimer);
            }
            else
            {
                return EReponseFonction.ErreurCommandeImpossible;
            }
        }

        /// <summary>
        /// Impression d'une suite d'octets passés en paramètre
        /// </summary>
        /// <param name="tableau">Tableau des octets à écrire</param>
        /// <param name="longueur">Nb d'octets du tableau à écrire à l'imprimante</param>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.liaisonAbsente : liaison non renseignée ou impression non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction Impression(byte[] tableau, int longueur)
        {
            if (Liaison != null)
            {
                // Always writes the full 128 bytes, zero-padded; longueur only limits how much of
                // tableau is copied. tableau must hold at least min(longueur, 128) bytes. A zero
                // or negative longueur sends 128 zeros.
                byte[] tabAImprimer = new byte[128];
                for (int i = 0; i < 128; i++) tabAImprimer[i] = 0x00;
                for (int i = 0; i < longueur && i < tabAImprimer.Length; i++)
                {
                    tabAImprimer[i] = tableau[i];
                }
                if (Liaison.ecrire(NoStation, adresseImpression, tabAImprimer, 128))
                {
                    return EReponseFonction.FonctionReussie;
                }
                else
                {
                    return EReponseFonction.ErreurCommunication;
                }
            }
            else
            {
                return EReponseFonction.ErreurCommunication;
            }
        }

        /// <summary>
        /// Impression de sauts de lignes
        /// </summary>
        /// <param name="nbLignes">Nb de lignes à sauter</param>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.liaisonAbsente : liaison non renseignée ou impression non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction ImpressionSautLigne(int nbLignes)
        {
            byte[] tabAImprimer = new byte[128];

            // One CR, then nbLignes LF, capped at 127. nbLignes = 3 gives 0D 0A 0A 0A and a length
            // of 4; nbLignes = 0 sends the CR alone.
            tabAImprimer[0] = 0x0D;
            for (int i = 0; i < nbLignes && i < tabAImprimer.Length - 1; i++)
            {
                tabAImprimer[i + 1] = 0x0A;
            }
            return Impression(tabAImprimer, nbLignes + 1);
        }

        /// <summary>
        /// Coupe le papier. Format pour polypaper sinon partielle = coupe totale
        /// </summary>
        /// <param name="partielle">Coupe partielle ou non. true = partielle</param>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.liaisonAbsente : liaison non renseignée ou impression non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction ImpressionDecoupePapier(bool partielle)
        {
            byte[] tabAImprimer = new byte[3];

            // The third byte selects the cut: 0x01 for partial, 0xFF for total. Impression pads
            // the three bytes to 128 with zeros.
            tabAImprimer[0] = 0x1B;
            tabAImprimer[1] = 0x50;
            if (partielle)
                tabAImprimer[2] = 0x01;
            else
                tabAImprimer[2] = 0xFF;
            return Impression(tabAImprimer, 3);
        }

        /// <summary>
        /// Lecture de la touche tapée au clavier
        /// </summary>
        /// <param name="touche">Adresse de la variable qui récupère le code de la touche et vaut EReponseFonction.aucune_touche si aucune touche enfoncée</param>
        /// <param name="effacer">Doit-on effacer la touche dans la borne</param>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.liaisonAbsente : liaison non renseignée ou message non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction LectureTouche(ref byte touche, bool effacer)
        {
            EReponseFonction resultat = EReponseFonction.ErreurInconnue;

            if (Liaison != null)
            {
                if (Liaison.verrouilleRessource(attenteVerrouRessourceLiaison, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name))
                {
                    byte[] tabLecture = new byte[2];
                    int nbOctetsLus = 0;
                    // The key code is in the second byte of the key zone. A short read leaves
                    // touche unchanged and the result at ErreurInconnue.
                    if (Liaison.lire(NoStation, adresseLectureTouche, 2, ref tabLecture, ref nbOctetsLus))
                    {
                        if (nbOctetsLus == 2)
                        {
                            if (effacer)
                            {
                                // The read and the clear happen under one lock, so no other user
                                // of this Liaison can read the same key between them. A failed
                                // clear returns ErreurCommunication without setting touche.
                                if (Liaison.ecrire(NoStation, adresseLectureTouche, new byte[2], 2))
                                {
                                    resultat = EReponseFonction.FonctionReussie;
                                    touche = tabLecture[1];
                                    this.touche = touche;
                                }
                                else
                                {
                                    resultat = EReponseFonction.ErreurCommunication;
                                }
                            }
                            else
                            {
                                // Without clearing, touche is returned but this.touche is not
                                // updated.
                                touche = tabLecture[1];
                                resultat = EReponseFonction.FonctionReussie;
                            }
                        }
                    }
                    else
                    {
                        resultat = EReponseFonction.ErreurCommunication;
                    }
                    Liaison.deverrouilleRessource();
                }
                else
                {
                    resultat = EReponseFonction.ErreurCommunication;
                }
            }
            else
            {
                resultat = EReponseFonction.ErreurCommunication;
            }
            return resultat;
        }

        /// <summary>
        /// Envoie la commande pour annuler la saisie en cours et réaffiche le message initial en même temps
        /// </summary>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.liaisonAbsente : liaison non renseignée ou message non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction AnnuleSaisie()
        {
            bool enCours = false;
            // Called before Liaison is checked for null; that method itself returns
            // ErreurCommunication when Liaison is null.
            EReponseFonction resultat = LectureEtatSaisieEnCours(ref enCours);
            byte[] tabEcriture;
            int nbEcrits = 0;
            int noLigneSaisie;

            if (Liaison == null)
                return EReponseFonction.ErreurCommunication;

            // With no input in progress, nothing is written and the result of the state read is
            // returned.
            if (resultat == EReponseFonction.FonctionReussie)
            {
                if (enCours)
                {
                    if (Liaison.verrouilleRessource(attenteVerrouRessourceLiaison, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name))
                    {
                        //On va écrire une commande effacement de la saisie
                        tabEcriture = new byte[24];

                        //On veut récupérer l'adresse de la ligne pour pouvoir réaffiche le message initial
                        if (Liaison.lire(NoStation, adresseGestionSaisies, tabEcriture.Length, ref tabEcriture, ref nbEcrits))
                        {
                            // Byte 3 holds the line number that LanceSaisie wrote. A short read
                            // writes nothing and still returns the FonctionReussie from the state
                            // read.
                            if (nbEcrits == tabEcriture.Length)
                            {
                                noLigneSaisie = 4;
                                try
                                {
                                    noLigneSaisie = Convert.ToInt32(tabEcriture[3]);
                                }
                                catch (Exception e)
                                {

                                }

                                // 'A','A' followed by 22 zeros is the cancel command, just as 'S'
                                // plus a type starts input in LanceSaisie.
                                tabEcriture[0] = (byte)'A';
                                tabEcriture[1] = (byte)'A';
                                for (int i = 2; i < tabEcriture.Length; i++)
                                {
                                    tabEcriture[i] = 0;
                                }

                                if (Liaison.ecrire(NoStation, adresseGestionSaisies, tabEcriture, tabEcriture.Length))
                                {
                                    try
                                    {
                                        //Réaffichage du message initial
                                        string dernierMessageAffiche = messageAffiche[noLigneSaisie - 1];
                                        // The line is blanked first, then the text kept in
                                        // messageAffiche is restored. AfficheMessage asks for the
                                        // Liaison lock again while this method still holds it. A
                                        // stored line number of 0 makes the index −1, which throws
                                        // and skips the redisplay, but SaisieEnCours is still
                                        // cleared.
                                        AfficheMessage(noLigneSaisie, "");
                                        if (dernierMessageAffiche.Length > 0)
                                            AfficheMessage(noLigneSaisie, dernierMessageAffiche);
                                    }
                                    catch (Exception e) { }

                                    SaisieEnCours = false;
                                    resultat = EReponseFonction.FonctionReussie;
                                }
                                else
                                    resultat = EReponseFonction.ErreurCommunication;
                            }
                        }
                        // Reached on every path once the lock is held, including short reads and
                        // failed writes.
                        Liaison.deverrouilleRessource();
                    }
                    else
                    {
                        return EReponseFonction.ErreurCommunication;
                    }
                }
            }
            return resultat;
        }

        /// <summary>
        /// Envoie la requête de saisie
        /// </summary>
        /// <param name="numerique">Saisie numérique ou alphanumérique</param>
        /// <param name="noLigne">No de la ligne d'affichage</param>
        /// <param name="noColonne">No de la colonne d'affichage</param>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.liaisonAbsente : liaison non renseignée ou message non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction LanceSaisie(bool numerique, int nbCaracteresMax, int noLigne, int noColonne)
        {
            // Command layout: [0] 'S', [1] 'N' for numeric or 'A' for alphanumeric, [2] maximum
            // length capped at 16, [3] line, [4] column, [5..23] zero. LectureEtatSaisie later
            // reads the end key from byte 5 and the typed text from byte 8. AnnuleSaisie reads the
            // line back from byte 3.
            byte[] tabEcriture = new byte[24];
            tabEcriture[0] = (byte)'S';
            if (numerique)
                tabEcriture[1] = (byte)'N';
            else
                tabEcriture[1] = (byte)'A';
            // Convert.ToByte throws OverflowException for a negative length, or for a line or
            // column outside 0-255. This happens before Liaison is checked.
            if (nbCaracteresMax > 16)
                tabEcriture[2] = 16;
            else
                tabEcriture[2] = Convert.ToByte(nbCaracteresMax);
            tabEcriture[3] = Convert.ToByte(noLigne);
            tabEcriture[4] = Convert.ToByte(noColonne);
            tabEcriture[5] = 0;
            tabEcriture[6] = 0;
            tabEcriture[7] = 0;
            for (int i = 8; i < tabEcriture.Length; i++)
            {
                tabEcriture[i] = 0;
            }
            if (Liaison != null)
            {
                // No lock and no prior read: the 24 bytes replace the whole input zone.
                // SaisieEnCours is only updated by the state reads.
                if (Liaison.ecrire(NoStation, adresseGestionSaisies, tabEcriture, tabEcriture.Length))
                    return EReponseFonction.FonctionReussie;
                else
                    return EReponseFonction.ErreurCommunication;
            }
            else
            {
                return EReponseFonction.ErreurCommunication;
            }
        }

        /// <summary>
        /// Envoie la requête de saisie
        /// </summary>
        /// <param name="liste">Liste des colonnes d'affichage avec les images associées</param>
        public override EReponseFonction LanceSaisieBoutons(List<Tuple<string, byte[]>> liste)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Lecture des valeurs saisies
        /// </summary>
        /// <param name="valider">true : saisie à valider</param>
        /// <param name="annuler">true : saisie à annuler</param>
        /// <param name="enCours">true : saisie en cours</param>
        /// <param name="saisie">valeur saisie</param>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.liaisonAbsente : liaison non renseignée ou message non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction LectureEtatSaisie(ref bool valider, ref bool annuler, ref bool enCours, ref string saisie)
        {
            EReponseFonction resultat = EReponseFonction.ErreurInconnue;
            if (Liaison != null)
            {
                byte[] tabLus = new byte[24];
                int nbEcrits = 0;

                if (Liaison.lire(NoStation, adresseGestionSaisies, tabLus.Length, ref tabLus, ref nbEcrits))
                {
                    // A short read leaves every ref argument unchanged and the result at
                    // ErreurInconnue.
                    if (nbEcrits == tabLus.Length)
                    {
                        // Byte 5 holds the key that ended the input: 0x0D validates, 0x1B cancels,
                        // and anything else means neither.
                        switch (tabLus[5])
                        {
                            case 0x0D:
                                valider = true;
                                annuler = false;
                                break;
                            case 0x1B:
                                valider = false;
                                annuler = true;
                                break;
                            default:
                                valider = false;
                                annuler = false;
                                break;
                        }
                        saisie = "";

                        // Reads as many characters as byte 2 gives, starting at byte 8, and stops
                        // at the first zero. With 16, the most LanceSaisie allows, the loop ends
                        // at index 23, the last byte of the buffer. It stays inside the buffer
                        // only while byte 2 is 16 or less.
                        for (int i = 8; i < Convert.ToInt32(tabLus[2]) + 8; i++)
                        {
                            if (tabLus[i] == 0)
                            {
                                //On a une chaine de caractères terminée par un Null
                                break;
                            }
                            saisie += Convert.ToChar(tabLus[i]);
                        }

                        // The result now comes from this second state read. A failure here reports
                        // ErreurCommunication even though valider, annuler and saisie are already
                        // set.
                        resultat = LectureEtatSaisieEnCours(ref enCours);
                        try
                        {
                            if (enCours)
                            {
                                ValeurSaisieEnCours = saisie;
                            }
                            else
                            {
                                ValeurSaisieEnCours = "";
                            }
                        }
                        catch (Exception e)
                        {

                        }
                    }
                }
                else
                {
                    resultat = EReponseFonction.ErreurCommunication;
                }
            }
            else
            {
                resultat = EReponseFonction.ErreurCommunication;
            }
            return resultat;
        }

        /// <summary>
        /// Envoie la requête de saisie
        /// </summary>
        /// <param name="resultat">true/false</param>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.liaisonAbsente : liaison non renseignée ou message non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction LectureEtatSaisieEnCours(ref bool enCours)
        {
            EReponseFonction resultat = EReponseFonction.ErreurInconnue;
            if (Liaison != null)
            {
                byte[] tabLire = new byte[2];
                int nbOctetsLus = 0;

                if (Liaison.lire(NoStation, adresseEtat, tabLire.Length, ref tabLire, ref nbOctetsLus))
                {
                    if (nbOctetsLus == tabLire.Length)
                    {
                        // Bit 0x4 of state byte 0 means input is in progress.
                        enCours = Convert.ToBoolean(tabLire[0] & 0x4);
                        resultat = EReponseFonction.FonctionReussie;
                        //Mémorisation dans le flag saisieEnCours
                        try
                        {
                            SaisieEnCours = enCours;
                        }
                        catch (Exception e)
                        {

                        }
                    }
                }
                else
                {
                    resultat = EReponseFonction.ErreurCommunication;
                }
            }
            else
            {
                resultat = EReponseFonction.ErreurCommunication;
            }

            return resultat;
        }

        /// <summary>
        /// Envoie la requête de saisie
        /// </summary>
        /// <param name="liste">Liste des colonnes d'affichage</param>
        /// <param name="avecSaisieIntuitive">true/false</param>
        /// <param name="valeurPreRenseignee">valeur à afficher dans la saisie au lancement de la saisie</param>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.liaisonAbsente : liaison non renseignée ou message non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction LanceSaisieListe(List<string> liste, bool avecSaisieIntuitive, string valeurPreRenseignee)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="noRelais">No du relais</param>
        /// <param name="actif">true : on active le relais, false : on le désactive</param>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.liaisonAbsente : liaison non renseignée ou message non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction EcritureRelaisSortie(int noRelais, bool actif)
        {
            EReponseFonction resultat = EReponseFonction.ErreurInconnue;
            if (Liaison != null)
            {
                if (Liaison.verrouilleRessource(attenteVerrouRessourceLiaison, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name))
                {
                    byte[] tabEcriture = new byte[2];
                    int nbOctetsLus = 0;
                    //On lit l’état des sorties
                    if (Liaison.lire(NoStation, adresseSorties, tabEcriture.Length, ref tabEcriture, ref nbOctetsLus))
                    {
                        // Read-modify-write under the lock, so the other relay bits in byte 1 are
                        // kept. Relay n uses bit 1 << (n − 1): relay 3 is set with | 0x4 and
                        // cleared with & 0xFB.
                        if (nbOctetsLus == tabEcriture.Length)
                        {
                            if (actif)
                            {
                                //Activation du relais en paramètre
                                switch (noRelais)
                                {
                                    case 1:
                                        tabEcriture[1] = Convert.ToByte(tabEcriture[1] | 0x1);
                                        break;
                                    case 2:
                                        if (!VigileTerm)
                                        {
                                            // The flag changes before the write and stays changed
                                            // if the write fails.
                                            feuxRP75HLVert = true;
                                        }
                                        tabEcriture[1] = Convert.ToByte(tabEcriture[1] | 0x2);
                                        break;
                                    case 3:
                                        tabEcriture[1] = Convert.ToByte(tabEcriture[1] | 0x4);
                                        break;
                                    case 4:
                                        tabEcriture[1] = Convert.ToByte(tabEcriture[1] | 0x8);
                                        break;
                                    default:
                                        // The lock is released here because this early return
                                        // skips the release at the end of the method.
                                        Liaison.deverrouilleRessource();
                                        return EReponseFonction.ErreurCommandeImpossible;
                                }

                                // Checked after the switch, so turning relay 2 on puts 0x4 in byte
                                // 0 in this same write. While the flag is false, byte 0 is written
                                // back as it was read.
                                if (feuxRP75HLVert) tabEcriture[0] = 0x4;
                            }
                            else
                            {
                                //Désactivation du relais en paramètre
                                switch (noRelais)
                                {
                                    case 1:
                                        tabEcriture[1] = Convert.ToByte(tabEcriture[1] & 0xFE);
                                        break;
                                    case 2:
                                        if (!VigileTerm)
                                        {
                                            tabEcriture[0] = 0x2;
                                            feuxRP75HLVert = false;
                                        }
                                        tabEcriture[1] = Convert.ToByte(tabEcriture[1] & 0xFD);
                                        break;
                                    case 3:
                                        tabEcriture[1] = Convert.ToByte(tabEcriture[1] & 0xFB);
                                        break;
                                    case 4:
                                        tabEcriture[1] = Convert.ToByte(tabEcriture[1] & 0xF7);
                                        break;
                                    default:
                                        Liaison.deverrouilleRessource();
                                        return EReponseFonction.ErreurCommandeImpossible;
                                }
                                // When relay 2 is switched off with VigileTerm false, the flag has
                                // just been cleared, so the 0x2 set above is what gets written.
                                // For any other relay, 0x4 replaces byte 0 while the flag is true.
                                if (feuxRP75HLVert) tabEcriture[0] = 0x4;
                            }
                            if (Liaison.ecrire(NoStation, adresseSorties, tabEcriture, 2))
                                resultat = EReponseFonction.FonctionReussie;
                            else
                                resultat = EReponseFonction.ErreurCommunication;
                        }
                    }
                    else
                    {
                        resultat = EReponseFonction.ErreurCommunication;
                    }
                    Liaison.deverrouilleRessource();
                }
                else
                {
                    resultat = EReponseFonction.ErreurCommunication;
                }
            }
            else
            {
                resultat = EReponseFonction.ErreurCommunication;
            }
            return resultat;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="noRelais">No du relais</param>
        /// <param name="actif">true : on active le relais, false : on le désactive</param>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.liaisonAbsente : liaison non renseignée ou message non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction LectureRelaisSortie(int noRelais, ref bool actif)
        {
            EReponseFonction resultat = EReponseFonction.ErreurInconnue;
            if (Liaison != null)
            {
                byte[] tabEcriture = new byte[2];
                int nbOctetsLus = 0;
                //On lit l’état des sorties
                if (Liaison.lire(NoStation, adresseEtat, tabEcriture.Length, ref tabEcriture, ref nbOctetsLus))
                {
                    if (nbOctetsLus == tabEcriture.Length)
                    {
                        // Reads the state zone, not adresseSorties. The low nibble of byte 1 uses
                        // the same bit per relay as EcritureRelaisSortie.
                        switch (noRelais)
                        {
                            case 1:
                                actif = Convert.ToBoolean(tabEcriture[1] & 0x1);
                                break;
                            case 2:
                                actif = Convert.ToBoolean(tabEcriture[1] & 0x2);
                                break;
                            case 3:
                                actif = Convert.ToBoolean(tabEcriture[1] & 0x4);
                                break;
                            case 4:
                                actif = Convert.ToBoolean(tabEcriture[1] & 0x8);
                                break;
                            // An unknown relay number reads as off and still returns
                            // FonctionReussie.
                            default:
                                actif = false;
                                break;
                        }
                        resultat = EReponseFonction.FonctionReussie;
                    }
                }
                else
                {
                    resultat = EReponseFonction.ErreurCommunication;
                }
            }
            else
            {
                resultat = EReponseFonction.ErreurCommunication;
            }
            return resultat;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="noRelais">No du relais</param>
        /// <param name="actif">true : on active le relais, false : on le désactive</param>
        /// <returns>EReponseFonction.terminee : ok, EReponseFonction.liaisonAbsente : liaison non renseignée ou message non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction LectureRelaisEntree(int noRelais, ref bool actif)
        {
            EReponseFonction resultat = EReponseFonction.ErreurInconnue;
            if (Liaison != null)
            {
                byte[] tabEcriture = new byte[2];
                int nbOctetsLus = 0;
                //On lit l’état des sorties
                if (Liaison.lire(NoStation, adresseEtat, tabEcriture.Length, ref tabEcriture, ref nbOctetsLus))
                {
                    if (nbOctetsLus == tabEcriture.Length)
                    {
                        // Input relays sit in the high nibble of state byte 1. Relay n is bit 0x10
                        // << (n − 1), so relay 3 is 0x40. An unknown number reads as off and still
                        // returns FonctionReussie.
                        switch (noRelais)
                        {
                            case 1:
                                actif = Convert.ToBoolean(tabEcriture[1] & 0x10);
                                break;
                            case 2:
                                actif = Convert.ToBoolean(tabEcriture[1] & 0x20);
                                break;
                            case 3:
                                actif = Convert.ToBoolean(tabEcriture[1] & 0x40);
                                break;
                            case 4:
                                actif = Convert.ToBoolean(tabEcriture[1] & 0x80);
                                break;
                            default:
                                actif = false;
                                break;
                        }
                        resultat = EReponseFonction.FonctionReussie;
                    }
                }
                else
                {
                    resultat = EReponseFonction.ErreurCommunication;
                }
            }
            else
            {
                resultat = EReponseFonction.ErreurCommunication;
            }
            return resultat;
        }

        /// <summary>
        /// La borne associée est-elle en hors service
        /// </summary>
        /// <returns>EReponseFonction.terminee : resultat mis à jour sinon valeur précédente, EReponseFonction.liaisonAbsente : liaison non renseignée ou message non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction LectureBorneHorsService()
        {
            EReponseFonction resultat = EReponseFonction.ErreurInconnue;
            if (Liaison != null)
            {
                byte[] tabEcriture = new byte[2];
                int nbOctetsLus = 0;
                //On lit l’état des sorties
                if (Liaison.lire(NoStation, adresseEtat, tabEcriture.Length, ref tabEcriture, ref nbOctetsLus))
                {
                    // Out of service when bit 0x08 of byte 0 is set or bit 0x80 is clear. A short
                    // read leaves horsService unchanged and the result at ErreurInconnue.
                    if (nbOctetsLus == tabEcriture.Length)
                    {
                        //HorsService = Mode Exploitation déconnecté ou Mode Vigile Hors service
                        bool horsServ = Convert.ToBoolean(tabEcriture[0] & 0x8) || !Convert.ToBoolean(tabEcriture[0] & 0x80);
                        resultat = EReponseFonction.FonctionReussie;
                        horsService = horsServ;
                    }
                }
                else
                {
                    resultat = EReponseFonction.ErreurCommunication;
                }
            }
            else
            {
                resultat = EReponseFonction.ErreurCommunication;
            }
            return resultat;
        }

        /// <summary>
        /// Existe-t-il un défaut de l'imprimante (n'existe pas, pas de papier...) mais défaut que l'imprimante existe bien
        /// </summary>
        /// <returns>EReponseFonction.terminee : resultat mis à jour sinon valeur précédente, EReponseFonction.liaisonAbsente : liaison non renseignée ou message non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction LectureDefautImprimante()
        {
            EReponseFonction resultat = EReponseFonction.ErreurInconnue;
            if (Liaison != null)
            {
                byte[] tabEcriture = new byte[2];
                int nbOctetsLus = 0;
                //On lit l’état des sorties
                if (Liaison.lire(NoStation, adresseEtat, tabEcriture.Length, ref tabEcriture, ref nbOctetsLus))
                {
                    if (nbOctetsLus == tabEcriture.Length)
                    {
                        // A fault is reported when bit 0x40 of byte 0 is clear.
                        bool defaut = !Convert.ToBoolean(tabEcriture[0] & 0x40);
                        resultat = EReponseFonction.FonctionReussie;
                        defautImprimante = defaut;
                    }
                }
                else
                {
                    resultat = EReponseFonction.ErreurCommunication;
                }
            }
            else
            {
                resultat = EReponseFonction.ErreurCommunication;
            }
            return resultat;
        }

        /// <summary>
        /// Test de la liaison avec la borne
        /// </summary>
        /// <returns>EReponseFonction.terminee : resultat mis à jour sinon valeur précédente, EReponseFonction.liaisonAbsente : liaison non renseignée ou message non émis, EReponseFonction.erreurCommunication : erreur de communication avec l'automate, EReponseFonction.non_gere : Non géré</returns>
        public override EReponseFonction TestLiaison()
        {
            if (Liaison != null)
            {
                byte[] tabEcriture = new byte[2];
                int nbOctetsLus = 0;
                //On lit l’état des sorties
                if (Liaison.lire(NoStation, adresseEtat, tabEcriture.Length, ref tabEcriture, ref nbOctetsLus))
                {
                    if (nbOctetsLus == tabEcriture.Length)
                    {
                        // Even though the link answered, a clear bit 0x80 still returns
                        // ErreurCommandeImpossible; the same clear bit makes
                        // LectureBorneHorsService report out of service. Failed and short reads
                        // fall through to ErreurCommunication.
                        bool paramDefaut = Convert.ToBoolean(tabEcriture[0] & 0x80);
                        if (paramDefaut)
                        {
                            return EReponseFonction.FonctionReussie;
                        }
                        else
                        {
                            return EReponseFonction.ErreurCommandeImpossible;
                        }
                    }
                }
            }
            return EReponseFonction.ErreurCommunication;
        }
    }
}

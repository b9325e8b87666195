/*
 * Drives a weighing indicator through Liaison by sending two-letter ASCII commands that end in a
 * carriage return, then parsing fixed-length replies that end in CR LF. Each exchange follows the
 * same pattern: clear the receive buffer, write the command, read an exact byte count, then check
 * the length and the trailer bytes before any inherited field is changed. Results go into
 * inherited fields such as the unit, gross weight, tare, status flags and the pesée fields, and
 * each method reports its outcome as an EReponseFonction instead of throwing. PoidsVolee first
 * refreshes the status through LectureEtat. PoidsImmobilite first releases any pending locked
 * weighing through LiberePeseeImmobilite, then requests a checksummed MP frame. The unit read from
 * a reply is stored before ToKilogramme is called, because that method and ToPoidsIndicateur both
 * scale by the current unit.
 */
using System;
using System.Text;

using NorreVel;
using RalroTix;

namespace ElroVex
{
    public class BilanciaiD410 : Indicateur
    {
        /// <summary>
        /// Starts in kilograms with zero net and tare, and marks six functions as available.
        /// Date/time and low-threshold writes are implemented below to return FonctionIndisponible.
        /// </summary>
        public BilanciaiD410(int Id, string Libelle, Liaison Liaison, bool Actif) : base(Id, Libelle, Liaison, 0, Actif)
        {
            unitePoids = UnitePoids.kilogramme;

            net = 0;
            tare = 0;

            fonctionDisponible[(byte)FonctionIndicateur.poidsVolee] = true;
            fonctionDisponible[(byte)FonctionIndicateur.poidsImmobilite] = true;
            fonctionDisponible[(byte)FonctionIndicateur.miseAZero] = true;
            fonctionDisponible[(byte)FonctionIndicateur.effacementTare] = true;
            fonctionDisponible[(byte)FonctionIndicateur.tareManuelle] = true;
            fonctionDisponible[(byte)FonctionIndicateur.tareSemiAutomatique] = true;
        }

        // Test de la liaison avec l'indicateur
        public override EReponseFonction TestLiaison()
        {
            // The status read also serves as the link test: success means XZ was sent and a
            // well-formed 6-byte reply came back.
            return LectureEtat();
        }

        // Première étape : Déclenchement de la volée et lecture du poids brut
        public override EReponseFonction PoidsVolee()
        {
            // The status is refreshed first. If that fails for any reason, including a malformed
            // status reply, XB is not sent and the method reports ErreurCommunication.
            EReponseFonction retour = LectureEtat();

            try
            {
                if (retour == EReponseFonction.FonctionReussie && Liaison != null)
                {
                    byte[] ecritureTrame = { Convert.ToByte('X'), Convert.ToByte('B'), 0x0D };     // XB + <CR>
                    // From here the result stays ErreurInconnue unless a valid frame is parsed, so
                    // a reply with the wrong length or wrong trailer bytes gives ErreurInconnue
                    // rather than a communication error.
                    retour = EReponseFonction.ErreurInconnue;

                    // The receive buffer is cleared before writing so that leftover bytes are not
                    // read as the answer to this command.
                    Liaison.videBufferReception();
                    if (Liaison.ecrire(ecritureTrame, ecritureTrame.Length))
                    {
                        // Attente de la réponse des 16 caractères (réception XB)
                        //      XXXXXXXX XB[CR][LF] avec XXXXXXXX le poids et l'unité : k pour kg, t pour tonne, g pour gramme
                        byte[] trameAttendue = new byte[16];
                        int nbOctets = 0;

                        // lire is asked for exactly 16 bytes. The frame is accepted only if all 16
                        // arrived, byte 13 echoes the command's second letter 'B', and bytes 14
                        // and 15 are CR and LF.
                        if (Liaison.lire(trameAttendue.Length, ref trameAttendue, ref nbOctets))
                        {
                            //  Lecture du reçu
                            if (nbOctets == trameAttendue.Length && trameAttendue[13] == ecritureTrame[1] && trameAttendue[14] == 0x0D && trameAttendue[15] == 0x0A)
                            {
                                //  Maj des informations sur l'état de l'indicateur
                                switch (trameAttendue[10])
                                {
                                    // A space at byte 10 means a one-letter unit, and byte 11 then
                                    // gives 'g' or 't'. If byte 11 is neither, the previous unit
                                    // is kept. Any other byte at position 10 means kilograms.
                                    case 0x20:   //      gramme ou tonne
                                        if (trameAttendue[11] == 'g') unitePoids = UnitePoids.gramme;
                                        else if (trameAttendue[11] == 't') unitePoids = UnitePoids.tonne;
                                        break;
                                    default:     //      kilogramme
                                        unitePoids = UnitePoids.kilogramme;
                                        break;
                                }
                                try
                                {
                                    // The unit must be set before this call because ToKilogramme
                                    // scales by it. Bytes 0 to 8 hold the space-padded weight
                                    // text, e.g. "    1.250" with unit tonne becomes 1.250 × 1000
                                    // = 1250 kg.
                                    brut = ToKilogramme(System.Text.Encoding.ASCII.GetString(trameAttendue, 0, 9));

                                    retour = EReponseFonction.FonctionReussie;
                                }
                                catch (Exception)
                                {
                                    // ToKilogramme rethrows parse errors. They end here as
                                    // ErreurInconnue, and brut keeps its previous value.
                                    retour = EReponseFonction.ErreurInconnue;
                                }
                            }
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
                else
                {
                    retour = EReponseFonction.ErreurCommunication;
                }
            }
            catch (Exception)
            {
            }

            // Exceptions raised during the exchange are swallowed by the empty catch above, so the
            // caller gets whatever result was last assigned.
            return retour;
        }

        // Deuxième étape (optionnelle) : Lecture du poids net et de la référence peseur
        public override EReponseFonction PoidsImmobilite()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {   //      Déblocage du poids si nécessaire
                // Any result other than FonctionReussie from the release step is returned
                // unchanged, and no MP request is sent.
                retour = LiberePeseeImmobilite();
                if (retour == EReponseFonction.FonctionReussie)
                {
                    retour = EReponseFonction.ErreurInconnue;

                    if (Liaison != null)
                    {   //  Envoi requête de pesée MP
                        byte[] trameXB = { Convert.ToByte('M'), Convert.ToByte('P'), 0x0D };     // MP + <CR>

                        Liaison.videBufferReception();
                        if (Liaison.ecrire(trameXB, trameXB.Length))
                        {   //  Lecture de la réponse de l'indicateur
                            // A short pause gives the indicator time to answer before the 4-byte
                            // OK is read.
                            System.Threading.Thread.Sleep(100);
                            byte[] premiereTrame = new byte[4];     //  OK<CR><LF>
                            int nbOctets = 0;
                            // If the OK is missing, malformed or unreadable, nothing more is sent
                            // and the result stays ErreurInconnue.
                            if (Liaison.lire(premiereTrame.Length, ref premiereTrame, ref nbOctets))
                            {
                                if (nbOctets == premiereTrame.Length && premiereTrame[0] == 0x4F && premiereTrame[1] == 0x4B && premiereTrame[2] == 0x0D && premiereTrame[3] == 0x0A)
                                {
                                    //  Attente de la trame de réponse, on réessaie en renvoyant la requête toutes les 250 ms, si réponse pas obtenue, erreur
                                    Liaison.videBufferReception();
                                    // MP is sent a second time after the acknowledgement, and the
                                    // measurement frame is read as the reply to this repeat.
                                    if (Liaison.ecrire(trameXB, trameXB.Length))
                                    {   //      Lecture
                                        byte[] trame = new byte[22];
                                        nbOctets = 0;
                                        // nbEssai counts down from 5, and the loop runs while it
                                        // is at least 0, so up to six reads are tried. A frame
                                        // with the $MP header sets it to -1 to stop. If every try
                                        // fails, the result stays ErreurInconnue.
                                        int nbEssai = 5;
                                        do
                                        {
                                            trame = new byte[22];
                                            nbOctets = 0;
                                            if (Liaison.lire(trame.Length, ref trame, ref nbOctets))
                                            {
                                                // The 22-byte frame starts with '$', 'M', 'P'. A
                                                // frame with that header ends the loop even when its
                                                // checksum fails, and in that case the result stays
                                                // ErreurInconnue.
                                                if (nbOctets == trame.Length && trame[0] == 0x24 && trame[1] == 0x4D && trame[2] == 0x50)
                                                {
                                                    nbEssai = -1;

                                                    // The last two bytes carry the checksum of bytes 0
                                                    // to 19 as two hexadecimal characters.
                                                    if (verificationChecksum(trame, 22))
                                                    {
                                                        //  Réponse $MPNO : pesée refusée (STAB ou VAL)
                                                        if (trame[3] == 0x4E && trame[4] == 0x4F)
                                                        {   //  Maj des informations sur l'état de l'indicateur
                                                            // STAB in bytes 6 to 9 clears immobilite. VAL in
                                                            // bytes 6 to 8 sets both surcharge and detarage. For
                                                            // these and for any other refusal text, the request
                                                            // is reported as ErreurCommandeImpossible.
                                                            if (trame[6] == 0x53 && trame[7] == 0x54 && trame[8] == 0x41 && trame[9] == 0x42)
                                                            {
                                                                immobilite = false;
                                                            }
                                                            else if (trame[6] == 0x56 && trame[7] == 0x41 && trame[8] == 0x4C)
                                                            {
                                                                surcharge = true;
                                                                detarage = true;
                                                            }

                                                            retour = EReponseFonction.ErreurCommandeImpossible;
                                                        }
                                                        else
                                                        {   //      Lecture de la référence peseur
                                                            // Bytes 3 to 9 hold the space-padded reference.
                                                            // After the spaces are removed it must parse as an
                                                            // integer; otherwise Convert throws and the outer
                                                            // catch returns ErreurInconnue.
                                                            string reference = System.Text.Encoding.ASCII.GetString(trame, 3, 7);
                                                            reference = reference.Replace(" ", "");
                                                            noDSD = Convert.ToInt32(reference);

                                                            // Uses the same unit encoding as the XB reply, moved
                                                            // to bytes 18 and 19. If byte 19 is neither 'g' nor
                                                            // 't', the previous unit is kept.
                                                            switch (trame[18])
                                                            {
                                                                case 0x20:   //      gramme ou tonne
                                                                    if (trame[19] == 'g') unitePoids = UnitePoids.gramme;
                                                                    else if (trame[19] == 't') unitePoids = UnitePoids.tonne;
                                                                    break;
                                                                default:     //      kilogramme
                                                                    unitePoids = UnitePoids.kilogramme;
                                                                    break;
                                                            }

                                                            // Bytes 10 to 17 hold the 8-character weight. The MP
                                                            // frame carries no tare, so net is set equal to
                                                            // gross and tare to zero.
                                                            pBrut = ToKilogramme(System.Text.Encoding.ASCII.GetString(trame, 10, 8));
                                                            pNet = pBrut;
                                                            pTare = 0;
                                                            // The timestamp is the PC's local time when the
                                                            // frame is parsed; no time is read from the frame.
                                                            pDateHeure = System.DateTime.Now;

                                                            retour = EReponseFonction.FonctionReussie;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // A frame without the $MP header causes a pause and
                                                    // a new MP request. A failed read only pauses, then
                                                    // reads again without resending.
                                                    System.Threading.Thread.Sleep(250);
                                                    nbEssai--;

                                                    Liaison.ecrire(trameXB, trameXB.Length);
                                                }
                                            }
                                            else
                                            {
                                                System.Threading.Thread.Sleep(250);
                                                nbEssai--;
                                            }
                                        } while (nbEssai >= 0);
                                    }
                                }
                            }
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
            }
            catch (Exception)
            {
                // Any exception, including a failed conversion of the reference or the weight,
                // ends as ErreurInconnue.
                retour = EReponseFonction.ErreurInconnue;
            }

            return retour;
        }

        //  Envoi de la date et l'horaire courant à l'indicateur
        public override EReponseFonction EcritureDateHeure(DateTime dateHeure)
        {
            //  Fonction non disponible
            return EReponseFonction.FonctionIndisponible;
        }

        //  Ecriture du seuil bas dans l'indicateur
        public override EReponseFonction EcritureSeuilBas(decimal seuil)
        {
            //  Fonction non disponible
            return EReponseFonction.FonctionIndisponible;
        }

        //  Lecture de l'état courant de l'indicateur : immobilité, surcharge, zéro, etc...
        public EReponseFonction LectureEtat()
        {
            // With a null Liaison this method has no branch of its own, so the result stays
            // ErreurInconnue. The other commands report ErreurCommunication in that case.
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {
                if (Liaison != null)
                {
                    byte[] ecritureTrame = { Convert.ToByte('X'), Convert.ToByte('Z'), 0x0D };     // XZ + <CR>

                    Liaison.videBufferReception();
                    if (Liaison.ecrire(ecritureTrame, ecritureTrame.Length))
                    {
                        //  XXXX[CR][LF] avec XXXX l'état courant de l'indicateur
                        byte[] trameAttendue = new byte[6];
                        int nbOctets = 0;

                        if (Liaison.lire(trameAttendue.Length, ref trameAttendue, ref nbOctets))
                        {   //  Vérification trame
                            // The reply is four status characters followed by CR LF. A reply of
                            // the wrong length or with other trailer bytes leaves ErreurInconnue
                            // and keeps the previous flags.
                            if (nbOctets == trameAttendue.Length && trameAttendue[4] == 0x0D && trameAttendue[5] == 0x0A)
                            {   //  Maj des informations sur l'état de l'indicateur
                                byte[] etatDocompose = new byte[4];

                                // Each status character is read as one hexadecimal digit, 0-9 or
                                // uppercase A-F, and turned into its 4-bit value. Lowercase
                                // letters and any other byte count as 0.
                                for (int i = 0; i < 4; i++)
                                {
                                    switch (trameAttendue[i])
                                    {
                                        case 0x31: // 1
                                            etatDocompose[i] = 1;
                                            break;
                                        case 0x32: // 2
                                            etatDocompose[i] = 2;
                                            break;
                                        case 0x33: // 3
                                            etatDocompose[i] = 3;
                                            break;
                                        case 0x34: // 4
                                            etatDocompose[i] = 4;
                                            break;
                                        case 0x35: // 5
                                            etatDocompose[i] = 5;
                                            break;
                                        case 0x36: // 6
                                            etatDocompose[i] = 6;
                                            break;
                                        case 0x37: // 7
                                            etatDocompose[i] = 7;
                                            break;
                                        case 0x38: // 8
                                            etatDocompose[i] = 8;
                                            break;
                                        case 0x39: // 9
                                            etatDocompose[i] = 9;
                                            break;
                                        case 0x41: // A
                                            etatDocompose[i] = 10;
                                            break;
                                        case 0x42: // B
                                            etatDocompose[i] = 11;
                                            break;
                                        case 0x43: // C
                                            etatDocompose[i] = 12;
                                            break;
                                        case 0x44: // D
                                            etatDocompose[i] = 13;
                                            break;
                                        case 0x45: // E
                                            etatDocompose[i] = 14;
                                            break;
                                        case 0x46: // F
                                            etatDocompose[i] = 15;
                                            break;
                                        default: // 0
                                            etatDocompose[i] = 0;
                                            break;
                                    }
                                }

                                // The flags are bits of the decoded digits. For example, a second
                                // character '6' is 0110 in binary, so bit 0x02 sets immobilite and
                                // bit 0x04 sets surcharge. Bit 0x08 of the first digit gives
                                // zeroCorrect, and bit 0x04 of the third digit gives detarage.
                                immobilite = Convert.ToBoolean(etatDocompose[1] & 0x02);
                                surcharge = Convert.ToBoolean(etatDocompose[1] & 0x4);
                                detarage = Convert.ToBoolean(etatDocompose[2] & 0x4);
                                zeroCorrect = Convert.ToBoolean(etatDocompose[0] & 0x8);
                                // affichageBrut is set to true for every accepted reply, whatever
                                // its content.
                                affichageBrut = true;
                                // erreurReference is set when bit 0x04 of the third digit or bit
                                // 0x02 of the fourth digit is set.
                                erreurReference = (Convert.ToBoolean(etatDocompose[2] & 0x4) || Convert.ToBoolean(etatDocompose[3] & 0x2));

                                retour = EReponseFonction.FonctionReussie;
                            }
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
            }
            catch (Exception)
            {
            }

            return retour;
        }

        //  Envoi de la mise à zéro
        public override EReponseFonction MiseAZero()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {
                if (Liaison != null)
                {
                    byte[] ecritureTrame = { Convert.ToByte('A'), Convert.ToByte('Z'), 0x0D };     // AZ + <CR>

                    Liaison.videBufferReception();
                    if (Liaison.ecrire(ecritureTrame, ecritureTrame.Length))
                    {
                        byte[] trameAttendue = new byte[4];
                        int nbOctets = 0;
                        // Only an exact OK CR LF reply counts as success. Any other reply, or a
                        // failed read, leaves ErreurInconnue and changes no field.
                        if (Liaison.lire(trameAttendue.Length, ref trameAttendue, ref nbOctets))
                        {
                            if (nbOctets == trameAttendue.Length && trameAttendue[0] == 0x4F && trameAttendue[1] == 0x4B && trameAttendue[2] == 0x0D && trameAttendue[3] == 0x0A)
                            {
                                retour = EReponseFonction.FonctionReussie;
                            }
                        }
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
            catch (Exception)
            {
            }

            return retour;
        }

        //  Envoi de la tare semi-automatique
        public override EReponseFonction TareSemiAutomatique()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {
                if (Liaison != null)
                {
                    byte[] ecritureTrame = { Convert.ToByte('A'), Convert.ToByte('T'), 0x0D };     // AT + <CR>

                    Liaison.videBufferReception();
                    if (Liaison.ecrire(ecritureTrame, ecritureTrame.Length))
                    {
                        byte[] trameAttendue = new byte[4];
                        int nbOctets = 0;
                        if (Liaison.lire(trameAttendue.Length, ref trameAttendue, ref nbOctets))
                        {
                            if (nbOctets == trameAttendue.Length && trameAttendue[0] == 0x4F && trameAttendue[1] == 0x4B && trameAttendue[2] == 0x0D && trameAttendue[3] == 0x0A)
                            {
                                retour = EReponseFonction.FonctionReussie;
                                // Once the indicator accepts AT, the tare it took is read back
                                // into the tare field. The result of that read is ignored, so the
                                // method still reports success if XT fails.
                                LectureTare();
                            }
                        }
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
            catch (Exception)
            {
            }

            return retour;
        }

        //  Envoi de la tare manuelle
        public override EReponseFonction TareManuelle(decimal tare)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {
                if (Liaison != null)
                {
                    byte[] ecritureTrame = new byte[10];   //  POIDS en 7 + 'A' + 'T' + <CR>

                    // The tare is converted into the indicator's current unit and left-padded to
                    // at least 7 characters, and only the first 7 are sent. For example, 250 kg
                    // with unit kilogramme gives "    250", so the frame is "    250AT" followed
                    // by CR.
                    string poidsIndicateur = ToPoidsIndicateur(tare);
                    for (int i = 0; i < 7; i++)
                    {
                        ecritureTrame[i] = Convert.ToByte(poidsIndicateur[i]);
                    }

                    ecritureTrame[7] = Convert.ToByte('A');
                    ecritureTrame[8] = Convert.ToByte('T');
                    ecritureTrame[9] = 0x0D;

                    Liaison.videBufferReception();
                    if (Liaison.ecrire(ecritureTrame, ecritureTrame.Length))
                    {
                        byte[] trameAttendue = new byte[4];
                        int nbOctets = 0;
                        if (Liaison.lire(trameAttendue.Length, ref trameAttendue, ref nbOctets))
                        {
                            if (nbOctets == trameAttendue.Length && trameAttendue[0] == 0x4F && trameAttendue[1] == 0x4B && trameAttendue[2] == 0x0D && trameAttendue[3] == 0x0A)
                            {
                                // The parameter shadows the field, hence this.tare. The stored
                                // tare changes only after the indicator answers OK.
                                this.tare = tare;
                                retour = EReponseFonction.FonctionReussie;
                            }
                        }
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
            catch (Exception)
            {
            }

            return retour;
        }

        //  Envoi de l'effacement de la tare
        public override EReponseFonction EffacementTare()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {
                if (Liaison != null)
                {
                    byte[] ecritureTrame = { Convert.ToByte('C'), Convert.ToByte('T'), 0x0D };     // CT + <CR>

                    Liaison.videBufferReception();
                    if (Liaison.ecrire(ecritureTrame, ecritureTrame.Length))
                    {
                        byte[] trameAttendue = new byte[4];
                        int nbOctets = 0;
                        if (Liaison.lire(trameAttendue.Length, ref trameAttendue, ref nbOctets))
                        {
                            if (nbOctets == trameAttendue.Length && trameAttendue[0] == 0x4F && trameAttendue[1] == 0x4B && trameAttendue[2] == 0x0D && trameAttendue[3] == 0x0A)
                            {   //  Maj des informations sur l'état de l'indicateur
                                // net and tare are cleared locally only once the indicator
                                // confirms with OK.
                                net = 0;
                                tare = 0;
                                retour = EReponseFonction.FonctionReussie;
                            }
                        }
                    }
                    else retour = EReponseFonction.ErreurCommunication;
                }
                else retour = EReponseFonction.ErreurCommunication;
            }
            catch (Exception)
            {
            }

            return retour;
        }

        //  Lecture de la tare
        protected EReponseFonction LectureTare()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {
                if (Liaison != null)
                {
                    byte[] ecritureTrame = { Convert.ToByte('X'), Convert.ToByte('T'), 0x0D };     // XT + <CR>

                    Liaison.videBufferReception();
                    if (Liaison.ecrire(ecritureTrame, ecritureTrame.Length))
                    {
                        //  XXXXXXXX XT[CR][LF] avec XXXXXXXX la tare
                        byte[] trameAttendue = new byte[16];
                        int nbOctets = 0;

                        if (Liaison.lire(trameAttendue.Length, ref trameAttendue, ref nbOctets))
                        {   //  Vérification trame
                            // Uses the same 16-byte layout as the XB reply, with 'T' echoed at
                            // byte 13 and the tare text in bytes 0 to 8. The unit bytes are not
                            // read here, so the tare is scaled by the unit last stored.
                            if (nbOctets == trameAttendue.Length && trameAttendue[13] == ecritureTrame[1] && trameAttendue[14] == 0x0D && trameAttendue[15] == 0x0A)
                            {   //  Maj des informations sur l'état de l'indicateur
                                try
                                {
                                    tare = ToKilogramme(System.Text.Encoding.ASCII.GetString(trameAttendue, 0, 9));

                                    retour = EReponseFonction.FonctionReussie;
                                }
                                catch (Exception)
                                {
                                    retour = EReponseFonction.ErreurInconnue;
                                }
                            }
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
                else
                {
                    retour = EReponseFonction.ErreurCommunication;
                }
            }
            catch (Exception)
            {
            }

            return retour;
        }

        //  Envoi de la commande débloquer une pesée immobilité sur l'indicateur
        protected EReponseFonction LiberePeseeImmobilite()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {
                if (Liaison != null)
                {
                    byte[] ecritureTrame = { Convert.ToByte('M'), Convert.ToByte('C'), 0x0D };     // MC + <CR>

                    Liaison.videBufferReception();
                    if (Liaison.ecrire(ecritureTrame, ecritureTrame.Length))
                    {
                        // XX[CR][LF]
                        //  OK ou ?? suivant action (déblocage ou pas de blocage en cours)
                        byte[] trameAttendue = new byte[4];
                        int nbOctets = 0;
                        if (Liaison.lire(trameAttendue.Length, ref trameAttendue, ref nbOctets))
                        {
                            // OK and ?? both count as success so that PoidsImmobilite can go on.
                            // Any other reply leaves ErreurInconnue, and PoidsImmobilite then
                            // stops before sending MP.
                            if (nbOctets == trameAttendue.Length && trameAttendue[0] == 0x4F && trameAttendue[1] == 0x4B && trameAttendue[2] == 0x0D && trameAttendue[3] == 0x0A)
                            {
                                retour = EReponseFonction.FonctionReussie;
                            }
                            else if (nbOctets == trameAttendue.Length && trameAttendue[0] == 0x3F && trameAttendue[1] == 0x3F && trameAttendue[2] == 0x0D && trameAttendue[3] == 0x0A)
                            {
                                retour = EReponseFonction.FonctionReussie;
                            }
                        }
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
            catch (Exception)
            {
            }

            return retour;
        }

        //  Transforme l'affichage indicateur en poids en kg
        protected Decimal ToKilogramme(string sPoids)
        {
            decimal retour = new decimal();

            // Parse failures, including empty or non-numeric text, are rethrown to the caller,
            // which maps them to ErreurInconnue.
            try
            {   // Formatage de la chaine en fonction du séparateur décimal courant du système
                // The weight text uses '.' as its decimal point. Spaces are removed and '.' is
                // replaced by the current culture's separator, so Convert.ToDecimal, which parses
                // with the current culture, reads it correctly.
                string separateurDecimal = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                string poids = sPoids.Replace(" ", "").Replace(".", separateurDecimal);

                retour = Convert.ToDecimal(poids);
                Decimal coef = 1;

                // Scales from the stored unit to kilograms: grams × 0.001, tonnes × 1000, anything
                // else × 1. For example, "  500" in grams gives 500 × 0.001 = 0.5 kg.
                switch (unitePoids)
                {
                    case UnitePoids.gramme:
                        coef = (Decimal)0.001;
                        break;
                    case UnitePoids.tonne:
                        coef = (Decimal)1000;
                        break;
                    default:
                        coef = 1;
                        break;
                }

                retour = coef * retour;
            }
            catch (Exception)
            { throw; }

            return retour;
        }

        //  Convertir le poids sous forme numérique en caractère (pour affichage indicateurs)
        protected string ToPoidsIndicateur(decimal poids)
        {
            // Returned if anything below throws: seven characters with a right-aligned 0.
            string retour = "      0";
            try
            {
                decimal coef = 1;
                // Inverse of ToKilogramme: kilograms become grams × 1000 or tonnes × 0.001.
                switch (unitePoids)
                {
                    case UnitePoids.gramme:
                        coef = 1000;
                        break;
                    case UnitePoids.tonne:
                        coef = (decimal)0.001;
                        break;
                    default:
                        coef = 1;
                        break;
                }

                decimal poidsUnite = coef * poids;
                // The sign is dropped, a ',' decimal separator is turned into '.', and the text is
                // left-padded with spaces to at least 7 characters; longer text is kept as is. For
                // example, 1.5 kg with unit gramme gives 1500.0, which becomes " 1500.0".
                retour = Math.Abs(poidsUnite).ToString().Replace(",", ".");
                while (retour.Length < 7) retour = retour.Insert(0," ");
            }
            catch (Exception)
            {
            }

            return retour;
        }

        //  Vérification du checksum d'une trame (filtre parasite électrique)
        protected bool verificationChecksum(byte[] trame, int lgTrame)
        {
            try
            {
                // XOR of every byte except the last two, which hold the expected value.
                int xor_ = 0;
                for (int i = 0; i < lgTrame - 2; i++)
                {
                    xor_ = xor_ ^ Convert.ToInt32(trame[i]);
                }

                // An XOR of bytes fits in one byte, so the uppercase hexadecimal text has one or
                // two digits, and a single digit is paired with '0' as the high character. For
                // example, XOR 0x05 gives "5" and expects '0','5', while 0x3A expects '3','A'.
                string xorAscii = xor_.ToString("X");
                byte xorHigh = 0x30;            //  "0" Ascii
                byte xorLow = 0x30;             //  "0" Ascii
                if (xorAscii.Length > 1)
                {
                    xorLow = Convert.ToByte(xorAscii[1]);
                    xorHigh = Convert.ToByte(xorAscii[0]);
                }
                else if (xorAscii.Length > 0)
                    xorLow = Convert.ToByte(xorAscii[0]);

                // Both characters must match the frame's last two bytes. Any mismatch, or an
                // exception such as an index past the array, returns false.
                if ((xorHigh == trame[lgTrame - 2]) && (xorLow == trame[lgTrame - 1]))
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }
    }
}

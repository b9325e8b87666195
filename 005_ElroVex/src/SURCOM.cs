/*
 * Reads a stable weight from an indicator that uses the framed SUR/COM exchange over a Liaison
 * link; the three other overrides here report FonctionIndisponible. PoidsImmobilite calls
 * DemandePoidsImmobilite with an ENQ request and, when that returns ErreurInconnue, repeats it
 * once with NAK. Requests and replies each carry two checks over their leading bytes: checksum1 is
 * a plain XOR, and checksum2 is an XOR followed by a one-bit right rotation after each byte. The
 * emitter, station and channel numbers fixed in the constructor go into every request. The reply
 * must echo them before its date, dispatch number and weight are decoded into the pesée fields.
 */
using System;
using RalroTix;
using NorreVel;

namespace ElroVex
{
    public class SURCOM : Indicateur
    {
        /// <summary>
        /// The channel is kept as the ASCII code of its digit (49 is '1'), whereas NoEmetteur and
        /// NoStation are sent as their plain numeric values 0 to 9.
        /// </summary>
        private int NoVoie = 49;
        private int NoEmetteur = 1;

        /// <summary>
        /// A station or emitter number outside 0..9 falls back to 1. A channel other than 2 or 3
        /// becomes 0x31, so NoVoie 5 is stored as '1'. NbDecimal outside 0..3 becomes 0.
        /// </summary>
        public SURCOM(int Id, string Libelle, Liaison Liaison, bool Actif, int NoEmetteur, int NoStation, int NoVoie, 
            int NbDecimal, UnitePoids UnitePoids)
            : base(Id, Libelle, Liaison, NoStation, Actif)
        {
            if (NoStation >= 0 && NoStation <= 9)
                this.NoStation = NoStation;
            else
                this.NoStation = 1;

            if (NoEmetteur >= 0 && NoEmetteur <= 9)
                this.NoEmetteur = NoEmetteur;
            else
                this.NoEmetteur = 1;

            switch (NoVoie)
            {
                case 2:
                    this.NoVoie = 0x32;  // '2'
                    break;
                case 3:
                    this.NoVoie = 0x33;  // '3'
                    break;
                case 1:
                default:
                    this.NoVoie = 0x31;  // '1'
                    break;
            }

            if (NbDecimal >= 0 && NbDecimal <= 3)
                nbDecimal = NbDecimal;
            else
                nbDecimal = 0;

            unitePoids = UnitePoids;

            fonctionDisponible[1] = true;
        }

        /// <summary>
        /// The retry happens only for ErreurInconnue. That result comes from a reply shorter than
        /// 39 bytes, failed checks, a mismatched header, an unparseable dispatch number or a
        /// swallowed exception. ErreurCommunication and ErreurCommandeImpossible are returned
        /// without a retry.
        /// </summary>
        public override EReponseFonction PoidsImmobilite()
        {
            EReponseFonction reponse = DemandePoidsImmobilite(false);
            if (reponse == EReponseFonction.ErreurInconnue)
                reponse = DemandePoidsImmobilite(true);

            return reponse;
        }

        /// <summary>
        /// Builds the 9-byte request ENQ-or-NAK, emitter, station, STX, 'P', channel, checksum1,
        /// checksum2, EOT. The 39-byte reply is 0x01, emitter, station, 0x20, 'P', channel, then
        /// date DDMMYYYY at bytes 6 to 13 and time HHMMSS at 14 to 19. Then come the dispatch
        /// number at 20 to 25, status at 26, weight at 27 to 35, the checks at 36 and 37 and EOT at
        /// 38.
        /// </summary>
        private EReponseFonction DemandePoidsImmobilite(bool reinterrogation)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {
                if (Liaison != null)
                {
                    //trame de demande du poids
                    byte[] msgSend = new byte[9];
                    if (reinterrogation)
                        msgSend[0] = 0x15;  //NAK en SUR/COM
                    else
                        msgSend[0] = 0x05;  //ENQ en SUR/COM
                    msgSend[1] = Convert.ToByte(NoEmetteur);
                    msgSend[2] = Convert.ToByte(NoStation);
                    msgSend[3] = 0x02;  //STX
                    msgSend[4] = 0x50;  // 'P'
                    msgSend[5] = Convert.ToByte(NoVoie);
                    // Both checks cover bytes 0 to 5, including the ENQ/NAK byte, so they must
                    // follow the first six assignments, and the ENQ and NAK frames carry different
                    // checks.
                    msgSend[6] = checksum1(msgSend);
                    msgSend[7] = checksum2(msgSend);
                    msgSend[8] = 0x04;  //EOT
                    if (Liaison.ecrire(msgSend, msgSend.Length))
                    {
                        byte[] msgResp = new byte[39];
                        int n = 0;

                        if (Liaison.lire(msgResp.Length, ref msgResp, ref n))
                        {
                            if (n == msgResp.Length)
                            {
                                if (verificationChecksum(msgResp))
                                {
                                    // A reply that fails any header test leaves retour at
                                    // ErreurInconnue, which triggers the single NAK retry.
                                    if (msgResp[0] == 0x01 &&
                                        msgResp[1] == Convert.ToByte(NoEmetteur) &&
                                        msgResp[2] == Convert.ToByte(NoStation) &&
                                        msgResp[3] == 0x20 &&
                                        msgResp[4] == 0x50 &&  // 'P'
                                        msgResp[5] == Convert.ToByte(NoVoie) &&
                                        msgResp[38] == 0x04)   //EOT
                                    {
                                        //Décodage de la trame de retour
                                        switch (msgResp[26])
                                        {
                                            //Poids Brut calibré
                                            case 0x30:
                                                //Poids
                                                string strPoids = "";
                                                // Only status 0x30 records a weight: nine characters
                                                // from bytes 27 to 35, with tare 0 and net equal to
                                                // gross.
                                                for (int i = 27; i < 36; i++)
                                                {
                                                    strPoids += Convert.ToChar(msgResp[i]).ToString();
                                                }
                                                pBrut = ToKilogramme(strPoids);
                                                pTare = 0;
                                                pNet = pBrut;

                                                //numéro de dispatch
                                                string sNoDSD = "";
                                                // The dispatch number uses six characters, bytes 20
                                                // to 25. If it fails to parse, noDSD is -1 and the
                                                // result stays ErreurInconnue, so a retry follows.
                                                for (int i = 20; i < 26; i++)
                                                {
                                                    sNoDSD += Convert.ToChar(msgResp[i]).ToString();
                                                }
                                                int noDSDInt = -1;
                                                if (Int32.TryParse(sNoDSD, out noDSDInt))
                                                {
                                                    noDSD = noDSDInt;
                                                    retour = EReponseFonction.FonctionReussie;
                                                }
                                                else
                                                {
                                                    noDSD = -1;
                                                    retour = EReponseFonction.ErreurInconnue;
                                                }

                                                //Date / Heure
                                                string sDate = "";
                                                string sHeure = "";
                                                for (int i = 6; i < 14; i++)
                                                {
                                                    sDate += Convert.ToChar(msgResp[i]).ToString();
                                                }
                                                for (int i = 14; i < 20; i++)
                                                {
                                                    sHeure += Convert.ToChar(msgResp[i]).ToString();
                                                }
                                                try
                                                {
                                                    // Day, month and year come from the date text, and
                                                    // hours, minutes and seconds from the time text. A
                                                    // non-numeric or impossible field throws, and
                                                    // pDateHeure falls back to tick 0 without changing
                                                    // the result code.
                                                    pDateHeure = new DateTime(Convert.ToInt32(sDate.Substring(4, 4)),    //annee
                                                        Convert.ToInt32(sDate.Substring(2, 2)),     //mois 
                                                        Convert.ToInt32(sDate.Substring(0, 2)),     //jour
                                                        Convert.ToInt32(sHeure.Substring(0, 2)),    //heure
                                                        Convert.ToInt32(sHeure.Substring(2, 2)),    //minute
                                                        Convert.ToInt32(sHeure.Substring(4, 2)),    //seconde
                                                        DateTimeKind.Local);
                                                }
                                                catch (Exception)
                                                {
                                                    pDateHeure = new DateTime(0);
                                                }
                                                break;
                                            //Non immobile
                                            case 0x31:
                                                // Statuses other than 0x30 set only their own flag.
                                                // Flags not named in a case keep their previous
                                                // values, and 0x34, 0x35 or an unlisted status
                                                // change nothing.
                                                immobilite = false;
                                                break;
                                            //Détaré
                                            case 0x32:
                                                detarage = true;
                                                break;
                                            //Surcharge
                                            case 0x33:
                                                surcharge = true;
                                                break;
                                            //Poids Brut non calibré
                                            case 0x34:
                                                break;
                                            //Erreur de calibration
                                            case 0x35:
                                                break;
                                        }

                                        // Assigning ErreurCommandeImpossible here also keeps such
                                        // replies out of the NAK retry.
                                        if (msgResp[26] != 0x30)
                                            retour = EReponseFonction.ErreurCommandeImpossible;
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

        private byte checksum1(byte[] trame)
        {
            return checksum1(trame, 0, 6);
        }

        private byte checksum2(byte[] trame)
        {
            return checksum2(trame, 0, 6);
        }

        /// <summary>
        /// XORs lg bytes starting at index. For example, 0x05 and 0x01 give 0x04.
        /// </summary>
        private byte checksum1(byte[] trame, int index, int lg)
        {
            byte chk = 0;

            for (int i = index; i < lg + index; i++)
            {
                chk = Convert.ToByte(chk ^ trame[i]);
            }

            return chk;
        }

        /// <summary>
        /// XORs each byte in, then rotates the result right by one bit. Starting at 0, byte 0x03
        /// gives 0x03 and then 0x81; byte 0x01 next gives 0x80 and then 0x40. The &amp; 0xff keeps
        /// the value within a byte, so Convert.ToByte accepts it.
        /// </summary>
        private byte checksum2(byte[] trame, int index, int lg)
        {
            byte chk = 0;

            for (int i = index; i < lg + index; i++)
            {
                chk = Convert.ToByte(chk ^ trame[i]);
                try
                {
                    chk = Convert.ToByte(((chk >> 1) | (chk << 7)) & 0xff);
                }
                catch (Exception e)
                {
                    string message = e.Message;
                }
            }

            return chk;
        }

        /// <summary>
        /// Both checks cover reply bytes 0 to 35 and are compared with bytes 36 and 37.
        /// </summary>
        private bool verificationChecksum(byte[] trame)
        {
            return verificationChecksum(trame, 0, 36, 36, 37);
        }

        private bool verificationChecksum(byte[] trame, int index, int lg, int indexChk1, int indexChk2)
        {
            return checksum1(trame, index, lg) == trame[indexChk1] && checksum2(trame, index, lg) == trame[indexChk2];
        }

        /// <summary>
        /// Scales like the PT6S3 conversion. For example, "000000152" in tonne with nbDecimal 2
        /// gives 1000 / 100 × 152 = 1520. An unparseable field returns 0.
        /// </summary>
        protected decimal ToKilogramme(string sPoids)
        {
            decimal poidsDecimal = default(decimal);

            try
            {
                int poidsInt = Convert.ToInt32(sPoids);
                decimal poidsMultiplicateur = 1;

                switch (unitePoids)
                {
                    case UnitePoids.gramme:
                        poidsMultiplicateur = 0.001M;
                        break;
                    case UnitePoids.tonne:
                        poidsMultiplicateur = 1000;
                        break;
                    default:
                        break;
                }

                switch (nbDecimal)
                {
                    case 1:
                        poidsMultiplicateur = poidsMultiplicateur / 10;
                        break;
                    case 2:
                        poidsMultiplicateur = poidsMultiplicateur / 100;
                        break;
                    case 3:
                        poidsMultiplicateur = poidsMultiplicateur / 1000;
                        break;
                    default:
                        break;
                }

                poidsDecimal = poidsMultiplicateur * Convert.ToDecimal(poidsInt);
            }
            catch (Exception)
            {
            }

            return poidsDecimal;
        }

        /// <summary>
        /// No clock, threshold or link-test request is built here, so these calls report
        /// FonctionIndisponible.
        /// </summary>
        public override EReponseFonction EcritureDateHeure(DateTime dateHeure)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction EcritureSeuilBas(decimal seuil)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction TestLiaison()
        {
            return EReponseFonction.FonctionIndisponible;
        }
    }
}

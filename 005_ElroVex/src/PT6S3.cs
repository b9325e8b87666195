/*
 * Reads weights from an indicator over a Liaison link using one-letter ASCII commands: 'p' for the
 * current weight, 'q' for a stable weight with a dispatch number, and 'm' for zeroing. Every
 * exchange runs in the same order. It checks that the link exists, calls videBufferReception,
 * writes the command and reads a reply of fixed length. It then requires exactly that many bytes
 * and validates the final checksum byte with verificationChecksum before decoding. Status letters
 * set the weighing flags, and weight digits pass through ToKilogramme, which scales them by the
 * unitePoids and nbDecimal chosen in the constructor.
 */
using System;
using RalroTix;
using NorreVel;

namespace ElroVex
{
    public class PT6S3 : Indicateur
    {
        /// <summary>
        /// The base constructor gets the raw NoStation, and the property is then overwritten: a
        /// value outside 0..9 becomes 0, so 12 is stored as 0. NbDecimal outside 0..3 becomes 0,
        /// and ToKilogramme then applies no decimal division.
        /// </summary>
        public PT6S3(int Id, string Libelle, Liaison Liaison, bool Actif, int NoStation, int NbDecimal,
                            UnitePoids UnitePoids)
            : base(Id, Libelle, Liaison, NoStation, Actif)
        {
            if (NoStation >= 0 && NoStation <= 9)
                this.NoStation = NoStation;
            else
                this.NoStation = 0;

            if (NbDecimal >= 0 && NbDecimal <= 3)
                nbDecimal = NbDecimal;
            else
                nbDecimal = 0;

            unitePoids = UnitePoids;

            // Only entries 0, 1 and 2 of fonctionDisponible are set here; SURCOM sets entry 1
            // alone.
            fonctionDisponible[0] = true;
            fonctionDisponible[1] = true;
            fonctionDisponible[2] = true;
        }

        /// <summary>
        /// Sends the same 'p' request as PoidsVolee but only checks that a full 8-byte frame with a
        /// valid checksum arrives. No byte of the reply is decoded, so no weight or flag changes.
        /// Every failure, including a null Liaison, maps to ErreurCommunication.
        /// </summary>
        public override EReponseFonction TestLiaison()
        {
            // Every branch below assigns retour, so ErreurInconnue is returned only when an
            // exception is thrown inside the try and swallowed.
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {
                if (Liaison != null)
                {
                    // The buffer has two bytes, but lgSend limits the write to the single command
                    // byte at index 0.
                    byte[] msgSend = new byte[2];
                    msgSend[0] = Convert.ToByte('p');
                    int lgSend = 1;
                    Liaison.videBufferReception();

                    if (Liaison.ecrire(msgSend, lgSend))
                    {
                        byte[] msgResp = new byte[8];
                        int n = 0;

                        // lire is asked for msgResp.Length bytes and reports in n how many
                        // arrived. A true result with n below 8 is still rejected by the length
                        // test that follows.
                        if (Liaison.lire(msgResp.Length, ref msgResp, ref n))
                        {
                            if (n == msgResp.Length)
                            {
                                if (verificationChecksum(msgResp, n))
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

        /// <summary>
        /// Reads the live weight. The 8-byte reply holds a status letter at byte 1, five weight
        /// characters at bytes 2 to 6 and the checksum at byte 7. The results go to brut, tare and
        /// net, not to the pesée fields that PoidsImmobilite fills. Here a bad length or checksum
        /// returns ErreurCommandeImpossible, while a failed write or read returns
        /// ErreurCommunication.
        /// </summary>
        public override EReponseFonction PoidsVolee()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {
                if (Liaison != null)
                {
                    //trame pour lire le poids en volee
                    byte[] msgSend = new byte[2];
                    msgSend[0] = Convert.ToByte('p');
                    int lgSend = 1;
                    Liaison.videBufferReception();

                    if (Liaison.ecrire(msgSend, lgSend))
                    {
                        byte[] msgResp = new byte[8];
                        int n = 0;

                        if (Liaison.lire(msgResp.Length, ref msgResp, ref n))
                        {
                            if (n == msgResp.Length)
                            {
                                if (verificationChecksum(msgResp, n))
                                {
                                    bool negatif = false;

                                    // Each branch assigns all five flags, so no flag keeps a value
                                    // from an earlier call. Traces: 'i' gives a negative stable
                                    // weight, '-' or 'b' a negative unstable one, and 'n' a
                                    // negative net with affichageBrut false. Any unlisted letter
                                    // falls to default and is handled like 'B', an unstable gross
                                    // reading.
                                    switch (msgResp[1])
                                    {
                                        case (byte)'D':  //Detare
                                            immobilite = false;
                                            surcharge = false;
                                            detarage = true;
                                            zeroCorrect = false;
                                            affichageBrut = true;
                                            break;
                                        case (byte)'S':  //Surcharge
                                            immobilite = false;
                                            surcharge = true;
                                            detarage = false;
                                            zeroCorrect = false;
                                            affichageBrut = true;
                                            break;
                                        case (byte)'Z':  //Zero
                                        case (byte)'z':  //Zero
                                            zeroCorrect = true;
                                            immobilite = true;
                                            surcharge = false;
                                            detarage = false;
                                            affichageBrut = true;
                                            break;
                                        case (byte)'I':  //Poids net immobilisé (dans la pratique immobilité sans écart-mini ...)
                                            immobilite = true;
                                            surcharge = false;
                                            detarage = false;
                                            zeroCorrect = false;
                                            affichageBrut = true;
                                            break;
                                        case (byte)'i':  //Negatif
                                            negatif = true;
                                            immobilite = true;
                                            surcharge = false;
                                            detarage = false;
                                            zeroCorrect = false;
                                            affichageBrut = true;
                                            break;
                                        case (byte)'-':  //Negatif
                                        case (byte)'b':  //Negatif
                                            negatif = true;
                                            immobilite = false;
                                            surcharge = false;
                                            detarage = false;
                                            zeroCorrect = false;
                                            affichageBrut = true;
                                            break;
                                        case (byte)'N':  //Poids net non immobilisé
                                            affichageBrut = false;
                                            immobilite = false;
                                            surcharge = false;
                                            detarage = false;
                                            zeroCorrect = false;
                                            break;
                                        case (byte)'n':  //Negatif
                                            negatif = true;
                                            affichageBrut = false;
                                            immobilite = false;
                                            surcharge = false;
                                            detarage = false;
                                            zeroCorrect = false;
                                            break;
                                        case (byte)' ':  //Poids Brut non immobilisé
                                        case (byte)'B':  //Poids Brut non immobilisé
                                        default:
                                            affichageBrut = true;
                                            immobilite = false;
                                            surcharge = false;
                                            detarage = false;
                                            zeroCorrect = false;
                                            break;
                                    }

                                    //Construction du poids
                                    string spoids = "";
                                    // Bytes 2 to 6 give five characters, leaving out the status at
                                    // byte 1 and the checksum at byte 7. With a unit other than
                                    // gramme or tonne and nbDecimal 1, "00125" becomes 12.5.
                                    for (int i = 2; i < 7; i++)
                                    {
                                        spoids += Convert.ToChar(msgResp[i]).ToString();
                                    }
                                    //ConversionPoids
                                    if (negatif)
                                        brut = ToKilogramme(spoids) * -1;
                                    else
                                        brut = ToKilogramme(spoids);
                                    // The sign comes from the status letter, not from the digits.
                                    // For example, 'n' with "00300" at nbDecimal 0 gives -300. The
                                    // frame carries no tare, so tare is forced to 0 and net equals
                                    // brut.
                                    tare = 0;
                                    net = brut;
                                    // erreurReference is cleared on every frame that passes the
                                    // length and checksum tests, whatever its status letter.
                                    erreurReference = false;

                                    retour = EReponseFonction.FonctionReussie;
                                }
                                else
                                {
                                    retour = EReponseFonction.ErreurCommandeImpossible;
                                }
                            }
                            else
                            {
                                retour = EReponseFonction.ErreurCommandeImpossible;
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

        /// <summary>
        /// Requests a stable weight with 'q'. The 14-byte reply holds the status at byte 1, weight
        /// at bytes 2 to 6, a dispatch number at bytes 8 to 12 and the checksum at byte 13; byte 7
        /// is never read. The method fills pBrut, pTare, pNet, noDSD and pDateHeure. Unlike
        /// PoidsVolee, it returns ErreurInconnue for a bad length or checksum.
        /// </summary>
        public override EReponseFonction PoidsImmobilite()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {
                if (Liaison != null)
                {
                    //trame pour lire le poids immobilise
                    byte[] msgSend = new byte[2];
                    msgSend[0] = Convert.ToByte('q');
                    int lgSend = 1;
                    Liaison.videBufferReception();

                    if (Liaison.ecrire(msgSend, lgSend))
                    {
                        // The reply is 14 bytes, six more than the 8-byte replies to 'p' and 'm',
                        // so verificationChecksum sums the first 13 bytes here.
                        byte[] msgResp = new byte[14];
                        int n = 0;

                        if (Liaison.lire(msgResp.Length, ref msgResp, ref n))
                        {
                            if (n == msgResp.Length)
                            {
                                if (verificationChecksum(msgResp, n))
                                {
                                    bool negatif = false;
                                    // Only '!' and '#' set this. Those two cases leave every
                                    // status flag as the previous call left it, but the test below
                                    // still rejects the frame.
                                    bool poidsNonAffiche = false;

                                    switch (msgResp[1])
                                    {
                                        case (byte)'D':  //Detare
                                            immobilite = false;
                                            surcharge = false;
                                            detarage = true;
                                            zeroCorrect = false;
                                            affichageBrut = true;
                                            break;
                                        case (byte)'S':  //Surcharge
                                            immobilite = false;
                                            surcharge = true;
                                            detarage = false;
                                            zeroCorrect = false;
                                            affichageBrut = true;
                                            break;
                                        case (byte)'Z':  //Zero
                                        case (byte)'z':  //Zero
                                            zeroCorrect = true;
                                            immobilite = true;
                                            surcharge = false;
                                            detarage = false;
                                            affichageBrut = true;
                                            break;
                                        case (byte)'I':  //Poids net immobilisé (dans la pratique immobilité sans écart-mini ...)
                                            immobilite = true;
                                            surcharge = false;
                                            detarage = false;
                                            zeroCorrect = false;
                                            affichageBrut = true;
                                            break;
                                        case (byte)'i':  //Negatif
                                            negatif = true;
                                            immobilite = true;
                                            surcharge = false;
                                            detarage = false;
                                            zeroCorrect = false;
                                            affichageBrut = true;
                                            break;
                                        case (byte)'-':  //Negatif
                                        case (byte)'b':  //Negatif
                                            negatif = true;
                                            immobilite = false;
                                            surcharge = false;
                                            detarage = false;
                                            zeroCorrect = false;
                                            affichageBrut = true;
                                            break;
                                        case (byte)'N':  //Poids net non immobilisé
                                            affichageBrut = false;
                                            immobilite = false;
                                            surcharge = false;
                                            detarage = false;
                                            zeroCorrect = false;
                                            break;
                                        case (byte)'n':  //Negatif
                                            negatif = true;
                                            affichageBrut = false;
                                            immobilite = false;
                                            surcharge = false;
                                            detarage = false;
                                            zeroCorrect = false;
                                            break;
                                        case (byte)'!':
                                        case (byte)'#':  //Poids non affiche
                                            poidsNonAffiche = true;
                                            break;
                                        case (byte)' ':  //Poids Brut non immobilisé
                                        case (byte)'B':  //Poids Brut non immobilisé
                                        default:
                                            affichageBrut = true;
                                            immobilite = false;
                                            surcharge = false;
                                            detarage = false;
                                            zeroCorrect = false;
                                            break;
                                    }

                                    // A weight is recorded only when it is displayed, stable, not
                                    // overloaded and not detared. Traces: 'I', 'Z', 'z' or 'i' set
                                    // immobilite true and are accepted, 'i' as a negative weight.
                                    // 'N', 'B', 'S', 'D' or an unknown letter set it false and are
                                    // rejected with ErreurCommandeImpossible.
                                    if (!poidsNonAffiche && immobilite && !surcharge && !detarage)
                                    {
                                        //Construction du poids
                                        string spoids = "";
                                        for (int i = 2; i < 7; i++)
                                        {
                                            spoids += Convert.ToChar(msgResp[i]).ToString();
                                        }
                                        //ConversionPoids
                                        if (negatif)
                                            pBrut = ToKilogramme(spoids) * -1;
                                        else
                                            pBrut = ToKilogramme(spoids);

                                        pTare = 0;
                                        pNet = pBrut;

                                        //numéro de dispatch
                                        string sNoDSD = "";
                                        // Bytes 8 to 12 give five characters. If they do not parse
                                        // as an integer, the weight stays recorded, but noDSD is
                                        // -1 and the result is ErreurInconnue.
                                        for (int i = 8; i < 13; i++)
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

                                        // The timestamp comes from the local clock when the frame
                                        // is decoded, because none of the bytes read here holds a
                                        // time. It is set even when the dispatch number failed to
                                        // parse.
                                        pDateHeure = DateTime.Now;
                                    }
                                    else
                                    {
                                        // On rejection every pesée field is reset (noDSD -1,
                                        // weights 0, pDateHeure at tick 0, which is
                                        // DateTime.MinValue), so nothing from an earlier weighing
                                        // remains.
                                        noDSD = -1;
                                        pBrut = 0;
                                        pNet = 0;
                                        pTare = 0;
                                        pDateHeure = new DateTime(0);
                                        retour = EReponseFonction.ErreurCommandeImpossible;
                                    }
                                }
                                else
                                {
                                    retour = EReponseFonction.ErreurInconnue;
                                }
                            }
                            else
                            {
                                retour = EReponseFonction.ErreurInconnue;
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

        /// <summary>
        /// Sends 'm' and succeeds only on an 8-byte reply with a valid checksum whose byte 1 echoes
        /// 'm'. Any other byte 1 yields ErreurCommandeImpossible. No weight or flag field is
        /// touched.
        /// </summary>
        public override EReponseFonction MiseAZero()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {
                if (Liaison != null)
                {
                    //trame pour mise a zero
                    byte[] msgSend = new byte[2];
                    msgSend[0] = Convert.ToByte('m');
                    int lgSend = 1;
                    Liaison.videBufferReception();

                    if (Liaison.ecrire(msgSend, lgSend))
                    {
                        byte[] msgResp = new byte[8];
                        int n = 0;

                        if (Liaison.lire(msgResp.Length, ref msgResp, ref n))
                        {
                            if (n == msgResp.Length)
                            {
                                if (verificationChecksum(msgResp, n))
                                {
                                    if (msgResp[1] == (byte)'m')
                                        retour = EReponseFonction.FonctionReussie;
                                    else
                                        retour = EReponseFonction.ErreurCommandeImpossible;
                                }
                                else
                                {
                                    retour = EReponseFonction.ErreurInconnue;
                                }
                            }
                            else
                            {
                                retour = EReponseFonction.ErreurInconnue;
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

        /// <summary>
        /// Tare, threshold and clock writes have no command in this class and always report
        /// FonctionIndisponible.
        /// </summary>
        public override EReponseFonction TareSemiAutomatique()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction EffacementTare()
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction EcritureSeuilBas(decimal seuil)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        public override EReponseFonction EcritureDateHeure(DateTime dateHeure)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Adds every byte except the last, keeps the low 7 bits and compares the result with the
        /// last byte, also accepting that value plus 0x20. Example: bytes summing to 0x1A5 give
        /// 0x25, so a final byte of 0x25 or 0x45 passes. The 0x7F mask keeps the value under 128,
        /// so Convert.ToByte cannot overflow. An lgTrame of 0 indexes -1, which throws inside the
        /// try, and the method returns false.
        /// </summary>
        private bool verificationChecksum(byte[] trame, int lgTrame)
        {
            try
            {
                int sum = 0;

                for (int i = 0; i < lgTrame - 1; i++)
                {
                    sum += Convert.ToInt32(trame[i]);
                }

                sum = Convert.ToByte(sum & 0x7F);

                if (sum == trame[lgTrame - 1] || sum + 0x20 == trame[lgTrame - 1])
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Parses the text as an integer and multiplies it by a factor built from the unit and the
        /// implied decimals. The factor starts at 0.001 for gramme, 1000 for tonne and 1 for any
        /// other unit, then is divided by 10, 100 or 1000 for nbDecimal 1, 2 or 3. Example: "01234"
        /// in gramme with nbDecimal 1 gives 0.0001 × 1234 = 0.1234 kg. Text that Convert.ToInt32
        /// cannot parse is caught and returns 0, the same as a real zero reading.
        /// </summary>
        private decimal ToKilogramme(string sPoids)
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
    }
}

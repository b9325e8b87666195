/*
 * Talks to a weighing indicator through a Liaison link using short command frames. Each frame is a
 * command letter, optionally followed by a station digit, or by a station digit and a channel
 * digit when NoVoie is above zero. The reading methods clear the receive buffer, write the frame
 * and read a fixed-length reply that must start with byte 13 and end with a 7-bit checksum. They
 * then decode six-character weight fields through ToKilogramme into the inherited brut, tare, net
 * and status fields. The zero, tare and tare-clear commands read no reply of their own: they wait
 * 250 ms, call PoidsVolee and judge success from the new weights. TestLiaison and PoidsVolee share
 * a counter that logs only some consecutive successes, while every failure is logged.
 */
using NorreVel;
using RalroTix;
using System;

namespace ElroVex
{
    /// <summary>
    /// Overrides the base Indicateur command methods. Every method catches all exceptions, so
    /// callers learn the outcome only through the returned EReponseFonction value.
    /// </summary>
    public class ERIC : Indicateur
    {
        /// <summary>
        /// When above zero, commands use the channel form (command letter, station digit, channel
        /// digit) and PoidsVolee expects the 23-byte signed reply. At zero, the station form is
        /// used. NoVoie + 48 gives a single digit byte only for values 1 to 9.
        /// </summary>
        protected int NoVoie = 0;

        /// <summary>
        /// The base constructor receives the raw NoStation, and the body then overwrites
        /// this.NoStation with a clamped value. A station of 12 therefore becomes 0, and no station
        /// byte is sent. Keeping it in 0..9 is what lets Convert.ToChar(NoStation.ToString()) in
        /// the station frames work, since that call needs a one-character string.
        /// </summary>
        public ERIC(int Id, string Libelle, Liaison Liaison, bool Actif, int NoStation, int NbDecimal, UnitePoids UnitePoids) : base(Id, Libelle, Liaison, NoStation, Actif)
        {
            if (NoStation >= 0 && NoStation <= 9)
                this.NoStation = NoStation;
            else
                this.NoStation = 0;
            // The range 0..3 matches the cases handled in ToKilogramme. A value of 5 becomes 0, so
            // raw counts are read as whole units.
            if (NbDecimal >= 0 && NbDecimal <= 3)
                nbDecimal = NbDecimal;
            else
                nbDecimal = 0;
            unitePoids = UnitePoids;
            // Marks these functions as available in the inherited table indexed by
            // FonctionIndicateur.
            fonctionDisponible[(int)FonctionIndicateur.poidsVolee] = true;
            fonctionDisponible[(int)FonctionIndicateur.poidsImmobilite] = true;
            fonctionDisponible[(int)FonctionIndicateur.tareSemiAutomatique] = true;
            fonctionDisponible[(int)FonctionIndicateur.effacementTare] = true;
            fonctionDisponible[(int)FonctionIndicateur.testLiaison] = true;
            // Logging is wrapped so that a failure while writing the log cannot abort
            // construction.
            try
            {
                string s = "NoStation=" + this.NoStation.ToString() + ";";
                s = s + "nbDecimal=" + nbDecimal.ToString() + ";";
                ecrireLog("Constructeur ERIC", s);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sends 'B' (plus the station digit if any) and checks only the shape and checksum of the
        /// 9-byte reply; its content is not decoded. The result is ErreurCommunication when the
        /// link is missing or the write or read fails. It is ErreurInconnue when a reply arrives
        /// with the wrong length, wrong first byte or a bad checksum.
        /// </summary>
        public override EReponseFonction TestLiaison()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            byte[] trameEmission = new byte[3];
            int lgTrameEmission = 1;
            DateTime debut = DateTime.Now;
            string receptionTrame = "";

            try
            {
                if (Liaison != null)
                {
                    // In channel mode the test is a weight read. Returning from inside the try
                    // skips this method's logging block, so only PoidsVolee's throttled log is
                    // written.
                    if (NoVoie > 0)
                    {   //gestion d'une voie
                        return PoidsVolee();
                    }

                    trameEmission[0] = Convert.ToByte('B');
                    if (NoStation > 0)
                    {   //gestion d'une station
                        // Adding 48 turns 0..9 into the ASCII digit byte. Station 3 gives 51,
                        // which is '3', the same byte that the
                        // Convert.ToChar(NoStation.ToString()) form produces in the other methods.
                        trameEmission[1] = Convert.ToByte(NoStation + 48);
                        lgTrameEmission++;
                    }
                    // Clearing before the write keeps bytes left over from an earlier exchange
                    // from being taken as this reply.
                    Liaison.videBufferReception();
                    if (Liaison.ecrire(trameEmission, lgTrameEmission))
                    {
                        byte[] trameReponse = new byte[9];
                        int lgReponse = 0;
                        // Asks for exactly the expected reply length. lgReponse reports how many
                        // bytes arrived and is logged whether or not the read succeeded.
                        if (Liaison.lire(trameReponse.Length, ref trameReponse, ref lgReponse))
                        {
                            receptionTrame = "True;";
                            receptionTrame += "LgReponse=" + lgReponse.ToString() + ";";
                            receptionTrame += "Reponse=" + FichierLog.ToHexString(trameReponse, lgReponse, 0) + ";";
                            // A reply counts only when it has full length and starts with byte 13.
                            // A short or misaligned reply leaves retour at ErreurInconnue, which
                            // differs from the ErreurCommunication given for a failed read.
                            if (lgReponse == trameReponse.Length && trameReponse[0] == 13)
                            {    //trame valide
                                if (verificationChecksum(trameReponse, lgReponse) == true)
                                {   //checksum OK
                                    retour = EReponseFonction.FonctionReussie;
                                }
                                else
                                {
                                    receptionTrame += "verificationChecksum=False;";
                                }
                            }
                        }
                        else
                        {
                            retour = EReponseFonction.ErreurCommunication;
                            receptionTrame = "False;";
                            receptionTrame += "LgReponse=" + lgReponse.ToString() + ";";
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
            catch (Exception) { }

            try
            {
                bool ecrire = true;
                // nbTrameTropCycliqueReussie is post-decremented on each success, and logging
                // happens only when its old value was below 1, after which it is reloaded with
                // trameTropCyclique1TrameSurX. With a reload value of 10, the first success logs
                // and reloads 10. The next ten successes count down silently, and the eleventh
                // logs again. Any failure resets the counter to 0, so the next success is logged
                // as well.
                if (retour == EReponseFonction.FonctionReussie)
                {
                    if (nbTrameTropCycliqueReussie-- < 1)
                        nbTrameTropCycliqueReussie = trameTropCyclique1TrameSurX;
                    else
                        ecrire = false;
                }
                else
                    nbTrameTropCycliqueReussie = 0;
                if (ecrire)
                {
                    // The duration covers the whole call from the start of the method, including
                    // the write and the wait for the reply.
                    TimeSpan Duree = DateTime.Now - debut;
                    string param = "retour=" + retour.ToString() + ";";
                    param += "Duree=" + Duree.TotalMilliseconds.ToString() + " ms;";
                    param += "Reception=" + receptionTrame;
                    // Only the lgTrameEmission bytes actually sent are logged, not the unused tail
                    // of the 3-byte buffer.
                    string emission = FichierLog.ToHexString(trameEmission, lgTrameEmission, 0);
                    ecrireLog("TestLiaison: " + emission, param);
                }
            }
            catch (Exception) { }

            return retour;
        }

        /// <summary>
        /// Reads the current gross, tare, net and status without waiting for standstill, using the
        /// channel layout or the station layout. On success erreurReference is cleared. On any
        /// failure the weight and status fields keep their previous values and the caller sees only
        /// the return code.
        /// </summary>
        public override EReponseFonction PoidsVolee()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            byte[] trameEmission = new byte[3];
            trameEmission[0] = Convert.ToByte('A');
            int lgTrameEmission = 1;
            DateTime debut = DateTime.Now;
            string receptionTrame = "";

            try
            {
                if (Liaison != null)
                {
                    if (NoVoie > 0)
                    {   //gestion d'une voie
                        // The channel frame is always three bytes: 'N', station digit and channel
                        // digit. It includes the station digit even when NoStation is 0, in which
                        // case that byte is 48.
                        trameEmission[0] = Convert.ToByte('N');
                        trameEmission[1] = Convert.ToByte(NoStation + 48);
                        trameEmission[2] = Convert.ToByte(NoVoie + 48);
                        lgTrameEmission += 2;
                        Liaison.videBufferReception();
                        if (Liaison.ecrire(trameEmission, lgTrameEmission))
                        {
                            // Layout of the 23-byte channel reply. Byte 0 is 13, byte 1 is status,
                            // byte 2 is the gross sign, bytes 3..8 are gross, bytes 9..14 are
                            // tare, byte 15 is the net sign, bytes 16..21 are net and byte 22 is
                            // the checksum.
                            byte[] trameReponse = new byte[23];
                            int lgReponse = 0;
                            if (Liaison.lire(trameReponse.Length, ref trameReponse, ref lgReponse))
                            {
                                receptionTrame = "True;";
                                receptionTrame += "LgReponse=" + lgReponse.ToString() + ";";
                                receptionTrame += "Reponse=" + FichierLog.ToHexString(trameReponse, lgReponse, 0) + ";";
                                if (lgReponse == trameReponse.Length && trameReponse[0] == 13)
                                {    //trame valide
                                    if (verificationChecksum(trameReponse, lgReponse) == true)
                                    {   //checksum OK
                                        // Status byte 73 sets immobilite, 83 sets surcharge and 68
                                        // sets detarage. Any other value clears all three, so
                                        // after a good read at most one flag is true.
                                        switch (trameReponse[1])
                                        {
                                            case 73:
                                                immobilite = true;
                                                surcharge = false;
                                                detarage = false;
                                                break;
                                            case 83:
                                                immobilite = false;
                                                surcharge = true;
                                                detarage = false;
                                                break;
                                            case 68:
                                                immobilite = false;
                                                surcharge = false;
                                                detarage = true;
                                                break;
                                            default:
                                                immobilite = false;
                                                surcharge = false;
                                                detarage = false;
                                                break;
                                        }
                                        string sBrut = "";
                                        // The six characters at indices 3..8 form the gross field.
                                        // ToKilogramme returns 0 for text that is not an integer,
                                        // so a garbled field reads as zero weight rather than as a
                                        // failure.
                                        for (int Idx = 3; Idx < 9; Idx++)
                                        {
                                            sBrut += Convert.ToChar(trameReponse[Idx]);
                                        }
                                        // A sign byte equal to 45 negates the parsed magnitude,
                                        // and any other byte leaves it as parsed. Tare has no sign
                                        // byte of its own.
                                        if (trameReponse[2] == 45)
                                            brut = ToKilogramme(sBrut) * -1;
                                        else
                                            brut = ToKilogramme(sBrut);

                                        string sTare = "";
                                        for (int Idx = 9; Idx < 15; Idx++)
                                        {
                                            sTare += Convert.ToChar(trameReponse[Idx]);
                                        }
                                        tare = ToKilogramme(sTare);

                                        string sNet = "";
                                        // The net field starts at 16 because index 15 holds its
                                        // sign byte.
                                        for (int Idx = 16; Idx < 22; Idx++)
                                        {
                                            sNet += Convert.ToChar(trameReponse[Idx]);
                                        }
                                        if (trameReponse[15] == 45)
                                            net = ToKilogramme(sNet) * -1;
                                        else
                                            net = ToKilogramme(sNet);
                                        // erreurReference is cleared only after a reply has passed
                                        // the length, start-byte and checksum checks and has been
                                        // decoded.
                                        erreurReference = false;
                                        retour = EReponseFonction.FonctionReussie;
                                    }
                                    else
                                    {
                                        receptionTrame += "verificationChecksum=False;";
                                    }
                                }
                            }
                            else
                            {
                                retour = EReponseFonction.ErreurCommunication;
                                receptionTrame = "False;";
                                receptionTrame += "LgReponse=" + lgReponse.ToString() + ";";
                            }
                        }
                        else
                        {
                            retour = EReponseFonction.ErreurCommunication;
                        }
                    }
                    else
                    {
                        // Station form: 'A' alone, or 'A' followed by the station digit when
                        // NoStation is above zero.
                        if (NoStation > 0)
                        {   //gestion d'une station
                            trameEmission[1] = Convert.ToByte(Convert.ToChar(NoStation.ToString()));
                            lgTrameEmission++;
                        }
                        Liaison.videBufferReception();
                        if (Liaison.ecrire(trameEmission, lgTrameEmission))
                        {
                            // Layout of the 21-byte station reply. Byte 0 is 13, byte 1 is status,
                            // bytes 2..7 are gross, bytes 8..13 are tare, bytes 14..19 are net and
                            // byte 20 is the checksum. There are no separate sign bytes, so each
                            // value is whatever ToKilogramme parses from its six characters.
                            byte[] trameReponse = new byte[21];
                            int lgReponse = 0;
                            if (Liaison.lire(trameReponse.Length, ref trameReponse, ref lgReponse))
                            {
                                receptionTrame = "True;";
                                receptionTrame += "LgReponse=" + lgReponse.ToString() + ";";
                                receptionTrame += "Reponse=" + FichierLog.ToHexString(trameReponse, lgReponse, 0) + ";";
                                if (lgReponse == trameReponse.Length && trameReponse[0] == 13)
                                {    //trame valide
                                    if (verificationChecksum(trameReponse, lgReponse) == true)
                                    {   //checksum OK
                                        // Same status mapping as the channel form: 73, 83 and 68
                                        // each set one flag, and anything else clears all three.
                                        switch (trameReponse[1])
                                        {
                                            case 73:
                                                immobilite = true;
                                                surcharge = false;
                                                detarage = false;
                                                break;
                                            case 83:
                                                immobilite = false;
                                                surcharge = true;
                                                detarage = false;
                                                break;
                                            case 68:
                                                immobilite = false;
                                                surcharge = false;
                                                detarage = true;
                                                break;
                                            default:
                                                immobilite = false;
                                                surcharge = false;
                                                detarage = false;
                                                break;
                                        }
                                        string sBrut = "";
                                        for (int Idx = 2; Idx < 8; Idx++)
                                        {
                                            sBrut += Convert.ToChar(trameReponse[Idx]);
                                        }
                                        brut = ToKilogramme(sBrut);

                                        string sTare = "";
                                        for (int Idx = 8; Idx < 14; Idx++)
                                        {
                                            sTare += Convert.ToChar(trameReponse[Idx]);
                                        }
                                        tare = ToKilogramme(sTare);

                                        string sNet = "";
                                        for (int Idx = 14; Idx < 20; Idx++)
                                        {
                                            sNet += Convert.ToChar(trameReponse[Idx]);
                                        }
                                        net = ToKilogramme(sNet);
                                        erreurReference = false;
                                        retour = EReponseFonction.FonctionReussie;
                                    }
                                    else
                                    {
                                        receptionTrame += "verificationChecksum=False;";
                                    }
                                }
                            }
                            else
                            {
                                retour = EReponseFonction.ErreurCommunication;
                                receptionTrame = "False;";
                                receptionTrame += "LgReponse=" + lgReponse.ToString() + ";";
                            }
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
            }
            catch (Exception) { }

            try
            {
                bool ecrire = true;
                // This counter is shared with TestLiaison, so successes of either method count
                // down the same value and decide which call logs next.
                if (retour == EReponseFonction.FonctionReussie)
                {
                    if (nbTrameTropCycliqueReussie-- < 1)
                        nbTrameTropCycliqueReussie = trameTropCyclique1TrameSurX;
                    else
                        ecrire = false;
                }
                else
                    nbTrameTropCycliqueReussie = 0;
                if (ecrire)
                {
                    TimeSpan Duree = DateTime.Now - debut;
                    string param = "retour=" + retour.ToString() + ";";
                    param += "Duree=" + Duree.TotalMilliseconds.ToString() + " ms;";
                    param += "Reception=" + receptionTrame;
                    string emission = FichierLog.ToHexString(trameEmission, lgTrameEmission, 0);
                    ecrireLog("PoidsVolee: " + emission, param);
                }
            }
            catch (Exception) { }

            return retour;
        }

        /// <summary>
        /// Reads the weighing the indicator records at standstill, together with a reference number
        /// and a timestamp, into pBrut, pTare, pNet, noDSD and pDateHeure. It ignores NoVoie: the
        /// frame is always 'I' with an optional station digit. Unlike PoidsVolee, it writes a log
        /// entry on every call.
        /// </summary>
        public override EReponseFonction PoidsImmobilite()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            DateTime debut = DateTime.Now;
            string receptionTrame = "";
            byte[] trameEmission = new byte[3];
            trameEmission[0] = Convert.ToByte('I');
            int lgTrameEmission = 1;

            try
            {
                if (Liaison != null)
                {
                    if (NoStation > 0)
                    {   //gestion d'une station
                        trameEmission[1] = Convert.ToByte(Convert.ToChar(NoStation.ToString()));
                        lgTrameEmission++;
                    }
                    Liaison.videBufferReception();
                    if (Liaison.ecrire(trameEmission, lgTrameEmission))
                    {
                        // Layout of the 39-byte reply. Byte 0 is 13, byte 1 is status, bytes 2..7
                        // are gross, 8..13 are tare, 14..19 are net, 20..25 are the reference
                        // number, 26..31 are the date, 32..37 are the time and byte 38 is the
                        // checksum.
                        byte[] trameReponse = new byte[39];
                        int lgReponse = 0;
                        if (Liaison.lire(trameReponse.Length, ref trameReponse, ref lgReponse))
                        {
                            receptionTrame = "True;";
                            receptionTrame += "LgReponse=" + lgReponse.ToString() + ";";
                            receptionTrame += "Reponse=" + FichierLog.ToHexString(trameReponse, lgReponse, 0) + ";";
                            if (lgReponse == trameReponse.Length && trameReponse[0] == 13)
                            {    //trame valide
                                if (verificationChecksum(trameReponse, lgReponse) == true)
                                {   //checksum OK
                                    switch (trameReponse[1])
                                    {
                                        case 73:
                                            immobilite = true;
                                            surcharge = false;
                                            detarage = false;
                                            break;
                                        case 83:
                                            immobilite = false;
                                            surcharge = true;
                                            detarage = false;
                                            break;
                                        case 68:
                                            immobilite = false;
                                            surcharge = false;
                                            detarage = true;
                                            break;
                                        default:
                                            immobilite = false;
                                            surcharge = false;
                                            detarage = false;
                                            break;
                                    }
                                    // The switch makes the three flags mutually exclusive, so this
                                    // test passes exactly when the status byte was 73.
                                    if (immobilite && !surcharge && !detarage)
                                    {   //réponse = immobilité
                                        string s = "";
                                        for (int Idx = 2; Idx < 8; Idx++)
                                        {
                                            s += Convert.ToChar(trameReponse[Idx]);
                                        }
                                        pBrut = ToKilogramme(s);

                                        s = "";
                                        for (int Idx = 8; Idx < 14; Idx++)
                                        {
                                            s += Convert.ToChar(trameReponse[Idx]);
                                        }
                                        pTare = ToKilogramme(s);

                                        s = "";
                                        for (int Idx = 14; Idx < 20; Idx++)
                                        {
                                            s += Convert.ToChar(trameReponse[Idx]);
                                        }
                                        pNet = ToKilogramme(s);

                                        s = "";
                                        for (int Idx = 20; Idx < 26; Idx++)
                                        {
                                            s += Convert.ToChar(trameReponse[Idx]);
                                        }
                                        // If the reference field is not an integer, noDSD becomes
                                        // -1 and the result is ErreurInconnue. The weights have
                                        // already been stored by then, so pBrut, pTare and pNet
                                        // still hold the new values.
                                        int i = -1;
                                        if (int.TryParse(s, out i))
                                        {
                                            noDSD = i;
                                            retour = EReponseFonction.FonctionReussie;
                                        }
                                        else
                                        {
                                            noDSD = -1;
                                            retour = EReponseFonction.ErreurInconnue;
                                        }

                                        // The date characters are read as day, month and two-digit
                                        // year, and the time characters as hours, minutes and
                                        // seconds. The year is added to 2000.
                                        string date = "", heure = "";
                                        for (int Idx = 26; Idx < 32; Idx++)
                                        {
                                            date += Convert.ToChar(trameReponse[Idx]);
                                        }
                                        for (int Idx = 32; Idx < 38; Idx++)
                                        {
                                            heure += Convert.ToChar(trameReponse[Idx]);
                                        }
                                        try
                                        {
                                            // If any part is non-numeric or out of range, the
                                            // DateTime constructor throws and pDateHeure becomes
                                            // DateTime(0). The return code is not affected. A time
                                            // field of "143005" gives 14:30:05.
                                            pDateHeure = new DateTime(2000 + Convert.ToInt32(date.Substring(4, 2)),
                                                Convert.ToInt32(date.Substring(2, 2)),
                                                Convert.ToInt32(date.Substring(0, 2)),
                                                Convert.ToInt32(heure.Substring(0, 2)),
                                                Convert.ToInt32(heure.Substring(2, 2)),
                                                Convert.ToInt32(heure.Substring(4, 2)),
                                                DateTimeKind.Local);
                                        }
                                        catch (Exception)
                                        {
                                            pDateHeure = new DateTime(0);
                                        }
                                    }
                                    else
                                    {   //réponse != immobilité
                                        // Any status other than standstill clears all stored
                                        // weighing values and reports ErreurCommandeImpossible.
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
                                    receptionTrame += "verificationChecksum=False;";
                                }
                            }
                        }
                        else
                        {
                            retour = EReponseFonction.ErreurCommunication;
                            receptionTrame = "False;";
                            receptionTrame += "LgReponse=" + lgReponse.ToString() + ";";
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
            catch (Exception) { }

            try
            {
                TimeSpan Duree = DateTime.Now - debut;
                string param = "retour=" + retour.ToString() + ";";
                param += "Duree=" + Duree.TotalMilliseconds.ToString() + " ms;";
                param += "Reception=" + receptionTrame;
                string emission = FichierLog.ToHexString(trameEmission, lgTrameEmission, 0);
                ecrireLog("PoidsImmobilite: " + emission, param);
            }
            catch (Exception) { }

            return retour;
        }

        /// <summary>
        /// Sends 'Z' in channel form (3 bytes), station form (2 bytes) or bare (1 byte), and reads
        /// no reply to it. After 250 ms, PoidsVolee clears the buffer, which discards anything the
        /// indicator answered to 'Z', and re-reads the weights. Success requires brut to be exactly
        /// 0; any other gross value gives ErreurCommandeImpossible. If PoidsVolee fails, the result
        /// stays ErreurInconnue instead of taking PoidsVolee's code.
        /// </summary>
        public override EReponseFonction MiseAZero()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {
                if (Liaison != null)
                {
                    byte[] trameEmission = new byte[3];
                    trameEmission[0] = Convert.ToByte('Z');
                    int lgTrameEmission = 1;
                    if (NoVoie > 0)
                    {   //gestion d'une voie
                        trameEmission[1] = Convert.ToByte(NoStation + 48);
                        trameEmission[2] = Convert.ToByte(NoVoie + 48);
                        lgTrameEmission += 2;
                    }
                    else if (NoStation > 0)
                    {   //gestion d'une station
                        trameEmission[1] = Convert.ToByte(Convert.ToChar(NoStation.ToString()));
                        lgTrameEmission++;
                    }
                    Liaison.videBufferReception();
                    if (Liaison.ecrire(trameEmission, lgTrameEmission))
                    {
                        // The pause gives the indicator time to apply the command before the
                        // weights are re-read. A reading taken before the command has taken effect
                        // would give ErreurCommandeImpossible.
                        System.Threading.Thread.Sleep(250);
                        if (PoidsVolee() == EReponseFonction.FonctionReussie)
                        {
                            if (brut == 0)
                            {
                                retour = EReponseFonction.FonctionReussie;
                            }
                            else
                            {
                                retour = EReponseFonction.ErreurCommandeImpossible;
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
            catch (Exception) { }

            return retour;
        }

        /// <summary>
        /// Sends 'T', built as in MiseAZero, then verifies through PoidsVolee. Success means the
        /// whole gross became tare. A 12.5 kg load should read brut 12.5, tare 12.5 and net 0; a
        /// leftover net gives ErreurCommandeImpossible.
        /// </summary>
        public override EReponseFonction TareSemiAutomatique()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {
                if (Liaison != null)
                {
                    byte[] trameEmission = new byte[3];
                    trameEmission[0] = Convert.ToByte('T');
                    int lgTrameEmission = 1;
                    if (NoVoie > 0)
                    {   //gestion d'une voie
                        trameEmission[1] = Convert.ToByte(NoStation + 48);
                        trameEmission[2] = Convert.ToByte(NoVoie + 48);
                        lgTrameEmission += 2;
                    }
                    else if (NoStation > 0)
                    {   //gestion d'une station
                        trameEmission[1] = Convert.ToByte(Convert.ToChar(NoStation.ToString()));
                        lgTrameEmission++;
                    }
                    Liaison.videBufferReception();
                    if (Liaison.ecrire(trameEmission, lgTrameEmission))
                    {
                        System.Threading.Thread.Sleep(250);
                        if (PoidsVolee() == EReponseFonction.FonctionReussie)
                        {
                            if (brut == tare && net == 0)
                            {
                                retour = EReponseFonction.FonctionReussie;
                            }
                            else
                            {
                                retour = EReponseFonction.ErreurCommandeImpossible;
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
            catch (Exception) { }

            return retour;
        }

        /// <summary>
        /// Sends 'E', built as in MiseAZero, then verifies through PoidsVolee. Success requires
        /// tare to be 0 and net equal to gross. A failed read leaves the result at ErreurInconnue.
        /// </summary>
        public override EReponseFonction EffacementTare()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            try
            {
                if (Liaison != null)
                {
                    byte[] trameEmission = new byte[3];
                    trameEmission[0] = Convert.ToByte('E');
                    int lgTrameEmission = 1;
                    if (NoVoie > 0)
                    {   //gestion d'une voie
                        trameEmission[1] = Convert.ToByte(NoStation + 48);
                        trameEmission[2] = Convert.ToByte(NoVoie + 48);
                        lgTrameEmission += 2;
                    }
                    else if (NoStation > 0)
                    {   //gestion d'une station
                        trameEmission[1] = Convert.ToByte(Convert.ToChar(NoStation.ToString()));
                        lgTrameEmission++;
                    }
                    Liaison.videBufferReception();
                    if (Liaison.ecrire(trameEmission, lgTrameEmission))
                    {
                        System.Threading.Thread.Sleep(250);
                        if (PoidsVolee() == EReponseFonction.FonctionReussie)
                        {
                            if (brut == net && tare == 0)
                            {
                                retour = EReponseFonction.FonctionReussie;
                            }
                            else
                            {
                                retour = EReponseFonction.ErreurCommandeImpossible;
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
            catch (Exception) { }

            return retour;
        }

        /// <summary>
        /// Not supported by this indicator; returns at once with no link traffic.
        /// </summary>
        public override EReponseFonction EcritureSeuilBas(decimal seuil)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Not supported by this indicator; returns at once with no link traffic.
        /// </summary>
        public override EReponseFonction EcritureDateHeure(DateTime dateHeure)
        {
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Sums bytes from index 1 to lgTrame - 2, which skips the leading 13 and the trailing
        /// checksum byte. It keeps the low 7 bits of the sum and compares them with the last byte.
        /// For the frame 13, 65, 66, 3, the sum is 131 and 131 &amp; 0x7f is 3, which matches. An
        /// lgTrame of 0 makes trame[-1] throw, and the catch returns false.
        /// </summary>
        protected bool verificationChecksum(byte[] trame, int lgTrame)
        {
            try
            {
                int checksum = 0;
                for (int i = 1; i < lgTrame - 1; i++)
                {
                    checksum += Convert.ToInt32(trame[i]);
                }
                checksum = Convert.ToByte(checksum & 0x7f);
                if (checksum == trame[lgTrame - 1])
                {   //ok
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Converts a six-character integer field to kilograms. The factor is 0.001 for grams, 1000
        /// for tonnes and 1 for any other unit, divided by 10 to the power nbDecimal. For "001234"
        /// in grams with 2 decimals, the factor is 0.00001 and the result is 0.01234 kg. For
        /// "000125" in tonnes with 1 decimal, the factor is 100 and the result is 12500 kg.
        /// </summary>
        protected decimal ToKilogramme(string sPoids)
        {
            decimal kg = 0;
            try
            {
                // Text that is not an integer makes Convert.ToInt32 throw. The catch then leaves
                // kg at 0, so callers cannot tell a bad field from a true zero.
                int value = Convert.ToInt32(sPoids);
                decimal facteur = 1;
                switch (unitePoids)
                {
                    case Indicateur.UnitePoids.gramme:
                        facteur = 0.001M;
                        break;
                    case Indicateur.UnitePoids.tonne:
                        facteur = 1000;
                        break;
                }
                // nbDecimal is kept in 0..3 by the constructor, so one of these cases always
                // applies; case 0 leaves the unit factor unchanged.
                switch (nbDecimal)
                {
                    case 1:
                        facteur /= 10;
                        break;
                    case 2:
                        facteur /= 100;
                        break;
                    case 3:
                        facteur /= 1000;
                        break;
                    case 0:
                        break;
                }
                kg = facteur * value;
            }
            catch (Exception) { }

            return kg;
        }
    }
}

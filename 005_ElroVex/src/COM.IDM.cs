/*
 * Runs a weighing indicator over the inherited Liaison link using a framed ASCII protocol,
 * offering zeroing, tares, weight reads, clock setting and a link test. Each operation that talks
 * to the device first claims the bus with priseDeLigne, which addresses the station by a single
 * digit. It then sends a frame of 0x02, a command letter, any ASCII payload, 0x03, two checksum
 * characters from checksum, and CR LF. It expects a 3-byte reply starting with 0x06, reads a
 * fixed-length answer whose checksum it verifies, and releases the bus with relacheLaLigne.
 * Weights pass between the indicator's integer digits and kilograms through ToKilogramme and
 * ToPoidsIndicateur, which both depend on unitePoids and nbDecimal, and PoidsVolee refreshes those
 * two fields from each reply.
 */
using System;
using System.IO.Ports;
using System.Threading;
using NorreVel;
using RalroTix;

namespace ElroVex
{
    /// <summary>
    /// The device is reached only through the inherited Liaison. Every exchange sits between
    /// priseDeLigne and relacheLaLigne, so the addressed station is selected before any command
    /// frame goes out.
    /// </summary>
    public class COMIDM : ElroVex.Indicateur
    {
        #region Constructeur
        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="Libelle"></param>
        /// <param name="Liaison"></param>
        /// <param name="NoStation"></param>
        /// <param name="Actif"></param>
        public COMIDM(int Id, string Libelle, Liaison Liaison, int NoStation, bool Actif) : base(Id, Libelle, Liaison, NoStation, Actif)
        {
            // The station number must fit in one ASCII digit, because priseDeLigne sends it as
            // 0x30 plus NoStation. For example, 7 becomes 0x37, while 12 or -1 fall back to
            // station 0.
            if (NoStation >= 0 && NoStation <= 9) this.NoStation = NoStation;
            else this.NoStation = 0;
            // These flags advertise which base-class operations this indicator supports.
            // EcritureSeuilBas is not among them and answers FonctionIndisponible.
            fonctionDisponible[(int)FonctionIndicateur.testLiaison] = true;
            fonctionDisponible[(int)FonctionIndicateur.miseAZero] = true;
            fonctionDisponible[(int)FonctionIndicateur.tareManuelle] = true;
            fonctionDisponible[(int)FonctionIndicateur.effacementTare] = true;
            fonctionDisponible[(int)FonctionIndicateur.poidsImmobilite] = true;
            fonctionDisponible[(int)FonctionIndicateur.poidsVolee] = true;
            fonctionDisponible[(int)FonctionIndicateur.ecritureDateHeure] = true;
        }
        #endregion

        #region Méthodes Publiques
        /// <summary>
        /// Lancement d'une mise à zéro
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction MiseAZero()
        {
            // The result stays ErreurInconnue unless every step below succeeds, so a refused bus,
            // a short read, a bad checksum or an exception all give the same answer.
            EReponseFonction erreur = EReponseFonction.ErreurInconnue;
            try
            {
                // No frame is sent unless the station acknowledged selection. In that case the bus
                // is not released either, since it was never taken.
                if (priseDeLigne() == true)
                {
                    // The 7-byte command frame is 0x02, the letter 'M', 0x03, two checksum
                    // characters and CR LF.
                    byte[] data = new byte[7];
                    data[0] = 0x02;
                    data[1] = Convert.ToByte('M');
                    data[2] = 0x03;
                    // The checksum covers bytes 0 to 2, from 0x02 through 0x03 inclusive. For
                    // 0x02, 0x4D, 0x03 the XOR is 0x4C, sent as 0x34 and 0x3C.
                    Tuple<byte, byte> tupleChecksum = checksum(data, 0, 3);
                    data[3] = tupleChecksum.Item1;
                    data[4] = tupleChecksum.Item2;
                    data[5] = 0x0d;
                    data[6] = 0x0a;
                    // Clearing pending input first keeps leftover bytes from an earlier exchange
                    // from being read as this command's acknowledgement.
                    Liaison.videBufferReception();
                    if (Liaison.ecrire(data, data.Length) == true)
                    {
                        bool ok = false;
                        // The first reply is exactly 3 bytes, and only its first byte is checked
                        // for 0x06. The other two bytes are read so they do not shift the answer
                        // that follows.
                        byte[] reponse = new byte[3];
                        int nblu = 0;
                        if (Liaison.lire(reponse.Length, ref reponse, ref nblu) == true)
                        {
                            if (nblu == reponse.Length)
                            {
                                if (reponse[0] == 0x06)
                                {
                                    ok = true;
                                }
                            }
                        }
                        // The answer frame is read only after a valid acknowledgement. Without
                        // one, the bus is released straight away.
                        if (ok == true)
                        {
                            nblu = 0;
                            // The 7-byte answer has a status character at byte 1, its checksum at
                            // bytes 3 and 4, and the last two bytes are not inspected.
                            reponse = new byte[7];
                            if (Liaison.lire(reponse.Length, ref reponse, ref nblu) == true)
                            {
                                if (reponse.Length == nblu)
                                {
                                    // The checksum is recomputed over answer bytes 0 to 2 and must
                                    // match both characters. Success is then granted only when
                                    // byte 1 is 'O' or 'o'.
                                    tupleChecksum = checksum(reponse, 0, 3);
                                    if (reponse[3] == tupleChecksum.Item1 && reponse[4] == tupleChecksum.Item2)
                                    {
                                        // c'est c'est bon !
                                        if (reponse[1] == 'O' || reponse[1] == 'o') erreur = EReponseFonction.FonctionReussie;
                                    }
                                }
                            }
                        }
                    }
                    // The bus is released whether or not the command succeeded, as long as
                    // priseDeLigne had acquired it.
                    relacheLaLigne();
                }
            }
            catch (Exception)
            {
            }
            // Exceptions are swallowed by the empty catch, so callers only ever see an
            // EReponseFonction value.
            return erreur;
        }

        /// <summary>
        /// Effectue une tare semi-automatique
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction TareSemiAutomatique()
        {
            // Same exchange as MiseAZero, differing only in the command letter 'T'. Success again
            // needs the acknowledgement, a matching checksum and an 'O' or 'o' status byte.
            EReponseFonction erreur = EReponseFonction.ErreurInconnue;
            try
            {
                // The bus must be claimed first. If all three selection attempts fail, the method
                // returns ErreurInconnue without sending the tare command.
                if (priseDeLigne() == true)
                {
                    byte[] data = new byte[7];
                    data[0] = 0x02;
                    // The command letter 'T' takes the place of 'M'. The frame length, checksum
                    // span and reply handling are unchanged.
                    data[1] = Convert.ToByte('T');
                    data[2] = 0x03;
                    Tuple<byte, byte> tupleChecksum = checksum(data, 0, 3);
                    data[3] = tupleChecksum.Item1;
                    data[4] = tupleChecksum.Item2;
                    data[5] = 0x0d;
                    data[6] = 0x0a;
                    // Pending input is flushed so the 3-byte acknowledgement read next belongs to
                    // this command.
                    Liaison.videBufferReception();
                    if (Liaison.ecrire(data, data.Length) == true)
                    {
                        bool ok = false;
                        byte[] reponse = new byte[3];
                        int nblu = 0;
                        if (Liaison.lire(reponse.Length, ref reponse, ref nblu) == true)
                        {
                            if (nblu == reponse.Length)
                            {
                                if (reponse[0] == 0x06)
                                {
                                    ok = true;
                                }
                            }
                        }
                        if (ok == true)
                        {
                            nblu = 0;
                            // The answer is the same 7-byte status frame used by MiseAZero and
                            // checked the same way.
                            reponse = new byte[7];
                            if (Liaison.lire(reponse.Length, ref reponse, ref nblu) == true)
                            {
                                if (reponse.Length == nblu)
                                {
                                    tupleChecksum = checksum(reponse, 0, 3);
                                    if (reponse[3] == tupleChecksum.Item1 && reponse[4] == tupleChecksum.Item2)
                                    {
                                        // c'est c'est bon !
                                        if (reponse[1] == 'O' || reponse[1] == 'o') erreur = EReponseFonction.FonctionReussie;
                                    }
                                }
                            }
                        }
                    }
                    // The line is released after the exchange, whether it succeeded or not.
                    relacheLaLigne();
                }
            }
            catch (Exception)
            {
            }
            return erreur;
        }

        /// <summary>
        /// Effectue une tare manuelle
        /// </summary>
        /// <param name="tare"></param>
        /// <returns></returns>
        public override EReponseFonction TareManuelle(decimal tare)
        {
            // The result is ErreurInconnue unless the indicator acknowledges the frame and returns
            // a valid 'O' or 'o' status.
            EReponseFonction erreur = EReponseFonction.ErreurInconnue;
            try
            {
                if (priseDeLigne() == true)
                {
                    // The 12-byte frame is 0x02, 'X', five weight digits at bytes 2 to 6, 0x03 at
                    // byte 7, checksum at bytes 8 and 9, then CR LF.
                    byte[] data = new byte[12];
                    data[0] = 0x02;
                    data[1] = Convert.ToByte('X');
                    // The kilogram tare is converted into the indicator's own digits using the
                    // current unit and decimal count. For example, 12.5 kg in kilograms with one
                    // decimal becomes "00125".
                    string s = ToPoidsIndicateur(tare);
                    data[2] = Convert.ToByte(s[0]);
                    data[3] = Convert.ToByte(s[1]);
                    data[4] = Convert.ToByte(s[2]);
                    data[5] = Convert.ToByte(s[3]);
                    data[6] = Convert.ToByte(s[4]);
                    data[7] = 0x03;
                    // The checksum spans bytes 0 to 7, so it covers the five weight digits as well
                    // as the framing bytes.
                    Tuple<byte, byte> tupleChecksum = checksum(data, 0, 8);
                    data[8] = tupleChecksum.Item1;
                    data[9] = tupleChecksum.Item2;
                    data[10] = 0x0d;
                    data[11] = 0x0a;
                    // Stale input is discarded before the write so the acknowledgement read below
                    // matches this frame.
                    Liaison.videBufferReception();
                    if (Liaison.ecrire(data, data.Length) == true)
                    {
                        bool ok = false;
                        byte[] reponse = new byte[3];
                        int nblu = 0;
                        if (Liaison.lire(reponse.Length, ref reponse, ref nblu) == true)
                        {
                            if (nblu == reponse.Length)
                            {
                                if (reponse[0] == 0x06)
                                {
                                    ok = true;
                                }
                            }
                        }
                        if (ok == true)
                        {
                            nblu = 0;
                            // The reply to a manual tare uses the same 7-byte status frame as the
                            // other set commands.
                            reponse = new byte[7];
                            if (Liaison.lire(reponse.Length, ref reponse, ref nblu) == true)
                            {
                                if (reponse.Length == nblu)
                                {
                                    // The answer is accepted only if its bytes 0 to 2 hash to the
                                    // characters at bytes 3 and 4.
                                    tupleChecksum = checksum(reponse, 0, 3);
                                    if (reponse[3] == tupleChecksum.Item1 && reponse[4] == tupleChecksum.Item2)
                                    {
                                        // c'est c'est bon !
                                        if (reponse[1] == 'O' || reponse[1] == 'o') erreur = EReponseFonction.FonctionReussie;
                                    }
                                }
                            }
                        }
                    }
                    // The bus is released after the tare exchange, even when the answer was
                    // rejected.
                    relacheLaLigne();
                }
            }
            catch (Exception)
            {
            }
            return erreur;
        }

        /// <summary>
        /// Effacement de la tare
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction EffacementTare()
        {
            // Clearing the tare is done by sending a manual tare of zero. ToPoidsIndicateur turns
            // that into "00000" whatever the unit or decimal count.
            return TareManuelle(0M);
        }

        /// <summary>
        /// Interrogation de la balance en mode immobilité
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction PoidsImmobilite()
        {
            // The result is ErreurInconnue unless a full 41-byte reply with a valid checksum
            // arrives.
            EReponseFonction enumReponse = EReponseFonction.ErreurInconnue;
            try
            {
                if (priseDeLigne() == true)
                {
                    byte[] data = new byte[7];
                    data[0] = 0x02;
                    // The 'I' command asks for a reading, and its answer is decoded into pBrut,
                    // pTare, pNet, noDSD and pDateHeure.
                    data[1] = Convert.ToByte('I');
                    data[2] = 0x03;
                    Tuple<byte, byte> tupleChecksum = checksum(data, 0, 3);
                    data[3] = tupleChecksum.Item1;
                    data[4] = tupleChecksum.Item2;
                    data[5] = 0x0d;
                    data[6] = 0x0a;
                    // Input is flushed before the request so the acknowledgement and the 41-byte
                    // answer line up.
                    Liaison.videBufferReception();
                    if (Liaison.ecrire(data, data.Length) == true)
                    {
                        bool ok = false;
                        byte[] reponse = new byte[3];
                        int nblu = 0;
                        if (Liaison.lire(reponse.Length, ref reponse, ref nblu) == true)
                        {
                            if (nblu == reponse.Length)
                            {
                                if (reponse[0] == 0x06)
                                {
                                    ok = true;
                                }
                            }
                        }
                        if (ok == true)
                        {
                            nblu = 0;
                            // The 41-byte answer carries the gross sign at byte 1 and gross digits
                            // at 2 to 6, tare digits at 7 to 11, net sign at 12 and net digits at
                            // 13 to 17. A six-character number sits at 18 to 23, date digits at 24
                            // to 29 and time digits at 30 to 35.
                            reponse = new byte[41];
                            if (Liaison.lire(reponse.Length, ref reponse, ref nblu) == true)
                            {
                                if (reponse.Length == nblu)
                                {
                                    // The checksum covers bytes 0 to 36 and is compared with bytes
                                    // 37 and 38. Bytes 39 and 40 are read but not checked.
                                    tupleChecksum = checksum(reponse, 0, 37);
                                    if (reponse[37] == tupleChecksum.Item1 && reponse[38] == tupleChecksum.Item2)
                                    {
                                        // c'est c'est bon !
                                        string s = "";
                                        // The five gross digits are gathered into a string and
                                        // scaled by ToKilogramme. This uses whatever unitePoids
                                        // and nbDecimal were last set, for example by PoidsVolee,
                                        // because this answer does not carry them.
                                        for (int i = 2; i < 7; i++)
                                        {
                                            s += Convert.ToChar(reponse[i]).ToString();
                                        }
                                        // Byte 1 carries the sign. Only '-' negates the value, and
                                        // any other byte leaves it positive.
                                        if (reponse[1] == Convert.ToByte('-')) this.pBrut = (-1) * this.ToKilogramme(s);
                                        else this.pBrut = this.ToKilogramme(s);
                                        string stare = "";
                                        for (int i = 7; i < 12; i++)
                                        {
                                            stare += Convert.ToChar(reponse[i]).ToString();
                                        }
                                        // The tare has no sign byte in this layout, so it is
                                        // always stored as non-negative. A non-numeric field
                                        // becomes 0 through ToKilogramme.
                                        this.pTare = this.ToKilogramme(stare);
                                        string snet = "";
                                        for (int i = 13; i < 18; i++)
                                        {
                                            snet += Convert.ToChar(reponse[i]).ToString();
                                        }
                                        if (reponse[12] == Convert.ToByte('-')) this.pNet = (-1) * this.ToKilogramme(snet);
                                        else this.pNet = this.ToKilogramme(snet);
                                        // Bytes 18 to 23 form the number stored in noDSD.
                                        string sno_dsd = "";
                                        for (int i = 18; i < 24; i++)
                                        {
                                            sno_dsd += Convert.ToChar(reponse[i]).ToString();
                                        }
                                        int dsd = -1;
                                        // When the six characters do not parse as an integer,
                                        // noDSD is set to -1 rather than left with its previous
                                        // value.
                                        if (Int32.TryParse(sno_dsd, out dsd))
                                        {
                                            this.noDSD = dsd;
                                            enumReponse = EReponseFonction.FonctionReussie;
                                        }
                                        else
                                        {
                                            this.noDSD = -1;
                                            enumReponse = EReponseFonction.ErreurInconnue;
                                        }
                                        string sdate = "";
                                        string sheure = "";
                                        // The date is read as day, month and two-digit year
                                        // (ddMMyy), and the time as hour, minute and second
                                        // (HHmmss).
                                        for (int i = 24; i < 30; i++)
                                        {
                                            sdate += Convert.ToChar(reponse[i]).ToString();
                                        }
                                        for (int i = 30; i < 36; i++)
                                        {
                                            sheure += Convert.ToChar(reponse[i]).ToString();
                                        }
                                        try
                                        {
                                            // The two-digit year is placed in the 2000s, and the
                                            // result is marked as local time.
                                            this.pDateHeure = new DateTime(2000 + Convert.ToInt32(sdate.Substring(4, 2)), Convert.ToInt32(sdate.Substring(2, 2)), Convert.ToInt32(sdate.Substring(0, 2)), Convert.ToInt32(sheure.Substring(0, 2)), Convert.ToInt32(sheure.Substring(2, 2)), Convert.ToInt32(sheure.Substring(4, 2)), DateTimeKind.Local);
                                        }
                                        catch (Exception)
                                        {
                                            // Digits that are not numeric or form an impossible
                                            // date fall back to the default DateTime rather than
                                            // failing the whole read.
                                            this.pDateHeure = new DateTime();
                                        }

                                        // Indicateur accessible = poids bons
                                        enumReponse = EReponseFonction.FonctionReussie;
                                    }
                                }
                            }
                        }
                    }
                    // The line is released once the reading has been decoded or rejected.
                    relacheLaLigne();
                }
            }
            catch (Exception)
            {
            }
            return enumReponse;
        }

        /// <summary>
        /// Interrogation du pense personne en monitoring
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction PoidsVolee()
        {
            // The result is ErreurInconnue unless a 30-byte reply with a valid checksum arrives.
            EReponseFonction enumReponse = EReponseFonction.ErreurInconnue;
            try
            {
                if (priseDeLigne() == true)
                {
                    byte[] data = new byte[7];
                    data[0] = 0x02;
                    // The 'P' command returns weights plus unit, decimal count and status flags.
                    // It is the only method here that refreshes unitePoids and nbDecimal.
                    data[1] = Convert.ToByte('P');
                    data[2] = 0x03;
                    Tuple<byte, byte> tupleChecksum = checksum(data, 0, 3);
                    data[3] = tupleChecksum.Item1;
                    data[4] = tupleChecksum.Item2;
                    data[5] = 0x0d;
                    data[6] = 0x0a;
                    // Pending bytes are dropped before sending so the reads below see only this
                    // command's replies.
                    Liaison.videBufferReception();
                    if (Liaison.ecrire(data, data.Length) == true)
                    {
                        bool ok = false;
                        byte[] reponse = new byte[3];
                        int nblu = 0;
                        if (Liaison.lire(reponse.Length, ref reponse, ref nblu) == true)
                        {
                            if (nblu == reponse.Length)
                            {
                                if (reponse[0] == 0x06)
                                {
                                    ok = true;
                                }
                            }
                        }
                        if (ok == true)
                        {
                            nblu = 0;
                            // The 30-byte answer has the same sign and digit layout as
                            // PoidsImmobilite for bytes 1 to 17. Byte 18 holds the decimal code,
                            // byte 19 the unit, bytes 22 to 24 the status letters, and bytes 26
                            // and 27 the checksum.
                            reponse = new byte[30];
                            if (Liaison.lire(reponse.Length, ref reponse, ref nblu) == true)
                            {
                                if (reponse.Length == nblu)
                                {
                                    // The checksum spans bytes 0 to 25.
                                    tupleChecksum = checksum(reponse, 0, 26);
                                    if (reponse[26] == tupleChecksum.Item1 && reponse[27] == tupleChecksum.Item2)
                                    {
                                        // c'est c'est bon !
                                        try
                                        {
                                            // Only the low nibble of byte 18 is used, and
                                            // nbDecimal is 5 minus it. For example, '3' (0x33)
                                            // gives 3, so nbDecimal is 2; the possible results run
                                            // from -10 to 5.
                                            this.nbDecimal = 5 - Convert.ToInt32((int)(reponse[18] & 0x0f));
                                        }
                                        catch (Exception)
                                        {
                                            this.nbDecimal = 0;
                                        }
                                        // The unit is decoded before any weight so that
                                        // ToKilogramme scales this reply with this reply's unit.
                                        // Only 't' or 'T' selects tonnes, and every other byte
                                        // means kilograms.
                                        switch (reponse[19])
                                        {
                                            case (byte)'k':
                                            case (byte)'K':
                                            default:
                                                this.unitePoids = Indicateur.UnitePoids.kilogramme;
                                                break;
                                            case (byte)'t':
                                            case (byte)'T':
                                                this.unitePoids = Indicateur.UnitePoids.tonne;
                                                break;
                                        }
                                        // Gross, tare and net are decoded exactly as in
                                        // PoidsImmobilite, but into brut, tare and net, using the
                                        // nbDecimal and unitePoids just updated.
                                        string s = "";
                                        for (int i = 2; i < 7; i++)
                                        {
                                            s += Convert.ToChar(reponse[i]).ToString();
                                        }
                                        if (reponse[1] == Convert.ToByte('-')) this.brut = (-1) * this.ToKilogramme(s);
                                        else this.brut = this.ToKilogramme(s);
                                        string stare = "";
                                        for (int i = 7; i < 12; i++)
                                        {
                                            stare += Convert.ToChar(reponse[i]).ToString();
                                        }
                                        this.tare = this.ToKilogramme(stare);
                                        string snet = "";
                                        for (int i = 13; i < 18; i++)
                                        {
                                            snet += Convert.ToChar(reponse[i]).ToString();
                                        }
                                        if (reponse[12] == Convert.ToByte('-')) this.net = (-1) * this.ToKilogramme(snet);
                                        else this.net = this.ToKilogramme(snet);
                                        // Byte 22 sets at most one of immobilite, detarage and
                                        // surcharge. Any unknown letter clears all three.
                                        switch (reponse[22])
                                        {
                                            case (byte)'I':
                                            case (byte)'i':
                                                this.immobilite = true;
                                                this.surcharge = false;
                                                this.detarage = false;
                                                break;
                                            case (byte)'D':
                                            case (byte)'d':
                                                this.immobilite = false;
                                                this.surcharge = false;
                                                this.detarage = true;
                                                break;
                                            case (byte)'S':
                                            case (byte)'s':
                                                this.immobilite = false;
                                                this.surcharge = true;
                                                this.detarage = false;
                                                break;
                                            default:
                                                this.immobilite = false;
                                                this.surcharge = false;
                                                this.detarage = false;
                                                break;
                                        }
                                        // zeroCorrect is true only for 'Z' or 'z' at byte 23.
                                        switch (reponse[23])
                                        {
                                            case (byte)'Z':
                                            case (byte)'z':
                                                this.zeroCorrect = true;
                                                break;
                                            default:
                                                this.zeroCorrect = false;
                                                break;
                                        }
                                        // affichageBrut is true only for 'B' or 'b' at byte 24.
                                        // 'N', 'n' and anything else select net display.
                                        switch (reponse[24])
                                        {
                                            case (byte)'B':
                                            case (byte)'b':
                                                this.affichageBrut = true;
                                                break;
                                            case (byte)'N':
                                            case (byte)'n':
                                            default:
                                                this.affichageBrut = false;
                                                break;
                                        }
                                        // A successfully checked reply clears erreurReference.
                                        this.erreurReference = false;

                                        // Indicateur accessible = poids bons
                                        enumReponse = EReponseFonction.FonctionReussie;
                                    }
                                }
                            }
                        }
                    }
                    // The bus is released after decoding or rejecting the reply.
                    relacheLaLigne();
                }
            }
            catch (Exception)
            {
            }
            return enumReponse;
        }

        /// <summary>
        /// Initialisation de la date et de l'heure
        /// </summary>
        /// <param name="dateHeure"></param>
        /// <returns></returns>
        public override EReponseFonction EcritureDateHeure(DateTime dateHeure)
        {
            // The result is ErreurInconnue unless the indicator returns an 'O' or 'o' status in a
            // valid 7-byte answer.
            EReponseFonction enumReponse = EReponseFonction.ErreurInconnue;
            try
            {
                if (priseDeLigne() == true)
                {
                    byte[] data = new byte[19];
                    data[0] = 0x02;
                    // The 19-byte frame is 0x02, 'D', twelve clock digits at bytes 2 to 13, 0x03
                    // at byte 14, checksum at bytes 15 and 16, then CR LF.
                    data[1] = Convert.ToByte('D');
                    // The twelve digits are day, month, two-digit year, hour, minute and second,
                    // in the same order PoidsImmobilite reads them back.
                    string sDateHeure = dateHeure.ToString("ddMMyyHHmmss");
                    data[2] = Convert.ToByte(sDateHeure[0]);
                    data[3] = Convert.ToByte(sDateHeure[1]);
                    data[4] = Convert.ToByte(sDateHeure[2]);
                    data[5] = Convert.ToByte(sDateHeure[3]);
                    data[6] = Convert.ToByte(sDateHeure[4]);
                    data[7] = Convert.ToByte(sDateHeure[5]);
                    data[8] = Convert.ToByte(sDateHeure[6]);
                    data[9] = Convert.ToByte(sDateHeure[7]);
                    data[10] = Convert.ToByte(sDateHeure[8]);
                    data[11] = Convert.ToByte(sDateHeure[9]);
                    data[12] = Convert.ToByte(sDateHeure[10]);
                    data[13] = Convert.ToByte(sDateHeure[11]);
                    data[14] = 0x03;
                    // The checksum spans bytes 0 to 14, so it covers all twelve clock digits.
                    Tuple<byte, byte> tupleChecksum = checksum(data, 0, 15);
                    data[15] = tupleChecksum.Item1;
                    data[16] = tupleChecksum.Item2;
                    data[17] = 0x0d;
                    data[18] = 0x0a;
                    // Stale input is flushed so the acknowledgement belongs to this clock command.
                    Liaison.videBufferReception();
                    if (Liaison.ecrire(data, data.Length) == true)
                    {
                        bool ok = false;
                        byte[] reponse = new byte[3];
                        int nblu = 0;
                        if (Liaison.lire(reponse.Length, ref reponse, ref nblu) == true)
                        {
                            if (nblu == reponse.Length)
                            {
                                if (reponse[0] == 0x06)
                                {
                                    ok = true;
                                }
                            }
                        }
                        if (ok == true)
                        {
                            nblu = 0;
                            // The reply is the same 7-byte status frame as the other set commands.
                            reponse = new byte[7];
                            if (Liaison.lire(reponse.Length, ref reponse, ref nblu) == true)
                            {
                                if (reponse.Length == nblu)
                                {
                                    tupleChecksum = checksum(reponse, 0, 3);
                                    if (reponse[3] == tupleChecksum.Item1 && reponse[4] == tupleChecksum.Item2)
                                    {
                                        // c'est c'est bon !
                                        if (reponse[1] == 'O' || reponse[1] == 'o') enumReponse = EReponseFonction.FonctionReussie;
                                    }
                                }
                            }
                        }
                    }
                    // The bus is released after the clock exchange.
                    relacheLaLigne();
                }
            }
            catch (Exception)
            {
            }
            return enumReponse;
        }

        /// <summary>
        /// Initialisation du poids de seuil bas
        /// </summary>
        /// <param name="seuil"></param>
        /// <returns></returns>
        public override EReponseFonction EcritureSeuilBas(decimal seuil)
        {
            // Setting a low threshold is not supported on this indicator, so no frame is sent and
            // the bus is never claimed.
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Test de la liaison
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction TestLiaison()
        {
            // The result is ErreurInconnue unless a checksum-valid 13-byte answer arrives.
            EReponseFonction erreur = EReponseFonction.ErreurInconnue;
            try
            {
                if (priseDeLigne() == true)
                {
                    byte[] data = new byte[7];
                    data[0] = 0x02;
                    // Lowercase 'p' is a different command from the 'P' used by PoidsVolee.
                    data[1] = Convert.ToByte('p');
                    data[2] = 0x03;
                    Tuple<byte, byte> tupleChecksum = checksum(data, 0, 3);
                    data[3] = tupleChecksum.Item1;
                    data[4] = tupleChecksum.Item2;
                    data[5] = 0x0d;
                    data[6] = 0x0a;
                    // Input is flushed so the acknowledgement read next belongs to this test.
                    Liaison.videBufferReception();
                    if (Liaison.ecrire(data, data.Length) == true)
                    {
                        bool ok = false;
                        byte[] reponse = new byte[3];
                        int nblu = 0;
                        if (Liaison.lire(reponse.Length, ref reponse, ref nblu) == true)
                        {
                            if (nblu == reponse.Length)
                            {
                                if (reponse[0] == 0x06)
                                {
                                    ok = true;
                                }
                            }
                        }
                        if (ok == true)
                        {
                            nblu = 0;
                            // Only the framing of the 13-byte answer matters here. Its content is
                            // not decoded or stored.
                            reponse = new byte[13];
                            if (Liaison.lire(reponse.Length, ref reponse, ref nblu) == true)
                            {
                                if (reponse.Length == nblu)
                                {
                                    // The checksum covers bytes 0 to 8 and is compared with bytes
                                    // 9 and 10. A match is enough to report the link as working.
                                    tupleChecksum = checksum(reponse, 0, 9);
                                    if (reponse[9] == tupleChecksum.Item1 && reponse[10] == tupleChecksum.Item2)
                                    {
                                        // c'est c'est bon !
                                        erreur = EReponseFonction.FonctionReussie;
                                    }
                                }
                            }
                        }
                    }
                    // The bus is released at the end of the test, whatever its outcome.
                    relacheLaLigne();
                }
            }
            catch (Exception)
            {
            }
            return erreur;
        }
        #endregion

        #region Méthodes Privées
        /// <summary>
        /// Fonction de prise du bus à l'indicateur
        /// </summary>
        /// <returns></returns>
        private bool priseDeLigne()
        {
            // Returns false without any I/O when no Liaison is set. Each public method then gives
            // ErreurInconnue.
            bool ok = false;
            if (Liaison != null)
            {
                // The 4-byte selection frame is 0x05, the station digit, and CR LF.
                byte[] data = new byte[4];
                data[0] = 0x05;
                data[1] = Convert.ToByte(0x30 + Convert.ToByte(NoStation));
                data[2] = 0x0d;
                data[3] = 0x0a;
                Liaison.videBufferReception();

                // Up to three attempts are made, with a one-second pause only before the second
                // and third. A station that never answers therefore costs about two seconds plus
                // the link's read time.
                int essai = 3;
                do
                {
                    if (essai < 3) System.Threading.Thread.Sleep(1000);
                    if (Liaison.ecrire(data, data.Length) == true)
                    {
                        // Selection counts as acknowledged when a 3-byte reply arrives whose first
                        // byte is 0x06.
                        byte[] reponse = new byte[3];
                        int nblu = 0;
                        if (Liaison.lire(reponse.Length, ref reponse, ref nblu) == true)
                        {
                            if (nblu == reponse.Length)
                            {
                                if (reponse[0] == 0x06)
                                {
                                    ok = true;
                                }
                            }
                        }
                    }
                    // The loop stops at the first acknowledgement or when the attempts run out.
                    essai--;
                } while (ok == false && essai > 0);
            }
            return ok;
        }

        /// <summary>
        /// Fonction de libération du bus
        /// </summary>
        private void relacheLaLigne()
        {
            // Sends 0x04 followed by CR LF to free the bus. No reply is read, and the write result
            // is ignored.
            if (Liaison != null)
            {
                byte[] data = new byte[3];
                data[0] = 0x04;
                data[1] = 0x0d;
                data[2] = 0x0a;
                // Flushing here drops any unread bytes from the finished exchange before the
                // release frame is written.
                Liaison.videBufferReception();
                Liaison.ecrire(data, data.Length);
            }
        }

        /// <summary>
        /// Calcul du checksum XOR module 256
        /// </summary>
        /// <param name="trame"></param>
        /// <param name="index"></param>
        /// <param name="lg"></param>
        /// <returns></returns>
        private Tuple<byte, byte> checksum(byte[] trame, int index, int lg)
        {
            // The checksum is a running XOR of trame[index] through trame[index + lg - 1].
            byte bchecksum = 0x00;
            for (int i = index; i < index + lg; i++)
            {
                bchecksum = Convert.ToByte(bchecksum ^ trame[i]);
            }
            // Each nibble is ORed with 0x30, so values 0 to 15 become characters 0x30 to 0x3F. For
            // example, 0x4C gives 0x34 and 0x3C.
            byte bhigh = Convert.ToByte(0x30 | (bchecksum >> 4));
            byte bloq = Convert.ToByte(0x30 | (bchecksum & 0x0f));
            return new Tuple<byte, byte>(bhigh, bloq);
        }

        /// <summary>
        /// Conversion du poids de l'indicateur en poids en kg
        /// </summary>
        /// <param name="sPoids"></param>
        /// <returns></returns>
        protected decimal ToKilogramme(string sPoids)
        {
            // Any conversion failure, such as non-numeric or empty digits, returns 0.
            decimal poids = 0M;
            try
            {
                // The digit string is parsed as a plain integer. Placement of the decimal point
                // comes only from nbDecimal below.
                int ipoids = Convert.ToInt32(sPoids);
                decimal coefUnite = 1M;
                // The unit factor maps to kilograms: grams multiply by 0.001 and tonnes by 1000.
                // Any other unit is treated as kilograms.
                switch (this.unitePoids)
                {
                    case Indicateur.UnitePoids.gramme:
                        coefUnite = 0.001M;
                        break;
                    case Indicateur.UnitePoids.tonne:
                        coefUnite = 1000M;
                        break;
                }
                // Only 0 to 3 decimals are recognised. Other values, which PoidsVolee can produce,
                // apply no decimal scaling.
                switch (nbDecimal)
                {
                    case 3:
                        coefUnite = coefUnite / 1000;
                        break;
                    case 2:
                        coefUnite = coefUnite / 100;
                        break;
                    case 1:
                        coefUnite = coefUnite / 10;
                        break;
                    case 0:
                        break;
                }
                // For example, "01234" in kilograms with two decimals gives 12.34, and "00125" in
                // tonnes with one decimal gives 100 * 125 = 12500 kg.
                poids = coefUnite * ipoids;
            }
            catch (Exception)
            {
                // Valeur Par defaut
            }
            return poids;
        }

        /// <summary>
        /// Conversion du poids en kg en poids à envoyer à l'indicateur
        /// </summary>
        /// <param name="poids"></param>
        /// <returns></returns>
        protected string ToPoidsIndicateur(decimal poids)
        {
            // "00000" is returned if the conversion throws.
            string sPoids = "00000";
            try
            {
                decimal coefUnite = 1M;
                // Applies the inverse of ToKilogramme's unit factor, so kilograms are turned back
                // into the indicator's unit.
                switch (this.unitePoids)
                {
                    case Indicateur.UnitePoids.gramme:
                        coefUnite = 1000M;
                        break;
                    case Indicateur.UnitePoids.tonne:
                        coefUnite = 0.001M;
                        break;
                }
                // Multiplying by the power of ten for nbDecimal turns the value into an integer
                // count of the indicator's smallest step. Decimal counts outside 0 to 3 apply no
                // scaling.
                switch (nbDecimal)
                {
                    case 3:
                        coefUnite = coefUnite * 1000;
                        break;
                    case 2:
                        coefUnite = coefUnite * 100;
                        break;
                    case 1:
                        coefUnite = coefUnite * 10;
                        break;
                    case 0:
                        break;
                }
                decimal dPoids = coefUnite * poids;
                // The "00000" format rounds to a whole number and zero-pads to at least five
                // digits. For example, 12.34 kg with one decimal gives 123.4, which becomes
                // "00123".
                sPoids = dPoids.ToString("00000");
            }
            catch (Exception)
            {
                // Valeur Par defaut
            }
            return sPoids;
        }
        #endregion
    }
}

/*
 * Drives a weighing indicator over the `Liaison` link using short byte frames. `envoieTrame` wraps
 * every request in a start byte, an optional station header, an optional checksum and CR LF, and
 * `recoitTrame`/`recoitAcquittement` read the replies. Weights are read either as one fixed
 * four-block response (`PoidsVolee`) or from a cyclic DSD reply (`PoidsImmobilite`). Zeroing and
 * tare commands go through `ExecuteCommande`, which polls until the indicator confirms;
 * `TareManuelle` checks its result by reading the tare back through `PoidsVolee`. The framing
 * options `checksumActif`, `acquittementActif` and `longueurTrameReponseDSD` are shared by all
 * these methods and can only be changed by `InitialisationCommunication`, which the first
 * `PoidsVolee` call runs; until then the defaults false, false and 54 apply.
 */
using NorreVel;
using RalroTix;
using System;
using System.Text;
using System.Linq;
using System.Threading;

namespace ElroVex
{
    /// <summary>
    /// Indicator driver whose read methods set the inherited weight, status and unit members from
    /// parsed replies. Any method that talks to the device returns `ErreurCommunication` when
    /// `Liaison` is null.
    /// </summary>
    public class EsclaveAPlus : Indicateur
    {
        #region Attributs
        //Attente du status stable (Immobilité) ou inconnu ("_")
        private static int sleepDemandeStatus = 500;
        //Attente en cas de pesée non stable
        private static int attentePeseeImmobilite = 8000;
        //Attente après l'envoie d'une trame
        private static int sleepApresEnvoieTrame = 500;
        //Timeout lock
        private static int lockTimeoutFctDemarrage = 10;
        //Lock fonction de démarrage
        private static object lockFctDemarrage = new object();

        /// <summary>
        /// Enable Checksum : True / false Par défaut : false
        /// </summary>
        public bool checksumActif { get; private set; } = false;
        /// <summary>
        /// Enable Acknowledgement : True / false Par défaut : false
        /// </summary>
        public bool acquittementActif { get; private set; } = false;
        /// <summary>
        /// Longueur de la trame DSD ou demande de poids cyclique : (avec ou sans checksum) Par défaut : 54
        /// </summary>
        public int longueurTrameReponseDSD { get; private set; } = 54;

        //Les indices varient en fonction de l'activation aquittement/checksum, ne peuvent pas être initialisés ici
        public int? trameReponseDSDIndicePoidsBrut { get; private set; } = null;
        public int? trameReponseDSDIndicePoidsTare { get; private set; } = null;
        public int? trameReponseDSDIndicePoidsNet { get; private set; } = null;
        public int? trameReponseDSDIndiceStatus { get; private set; } = null;
        #endregion

        #region Constructeurs
        /// <summary>
        /// The base constructor takes `NoStation` before `Actif`, in the opposite order to this
        /// constructor's parameters. Only the six functions flagged here are marked available.
        /// </summary>
        public EsclaveAPlus(int Id, string Libelle, Liaison Liaison, bool Actif, int NoStation) : base(Id, Libelle, Liaison, NoStation, Actif)
        {
            //Les autres fonctions ne sont pas disponibles
            this.fonctionDisponible[(int)FonctionIndicateur.poidsVolee] = true;
            this.fonctionDisponible[(int)FonctionIndicateur.poidsImmobilite] = true;
            this.fonctionDisponible[(int)FonctionIndicateur.miseAZero] = true;
            this.fonctionDisponible[(int)FonctionIndicateur.tareManuelle] = true;
            this.fonctionDisponible[(int)FonctionIndicateur.tareSemiAutomatique] = true;
            this.fonctionDisponible[(int)FonctionIndicateur.effacementTare] = true;

            // Logs the three timing settings so each session's log shows the waits in force. The
            // settings are static, so every instance logs the same values.
            ecrireLog("Constructeur EsclaveAPlus", "");
            String message = "sleepDemandeStatus=" + sleepDemandeStatus.ToString() + " ms;";
            message += "attentePeseeImmobilite=" + attentePeseeImmobilite.ToString() + " ms;";
            message += "sleepApresEnvoieTrame=" + sleepApresEnvoieTrame.ToString() + " ms;";
            ecrireLog("Paramètres", message);
        }
        #endregion

        #region Propriétés

        /// <summary>
        /// S'il n'y a pas d'erreur de démarrage déjà renseigné
        /// </summary>
        public bool fonctionDemarrageReussie { get; private set; } = false;
        #endregion

        #region Fonctions

        /// <summary>
        /// Date/time writing, low-threshold writing and link testing are not supported: each of
        /// these three overrides returns `FonctionIndisponible` without touching the link.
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

        /// <summary>
        /// Le poids volé et le poids de l'immobilité sont identique.
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction PoidsVolee()
        {
            // The first call only runs the protocol discovery and sets the started flag when it
            // succeeds. It returns `ErreurCommunication` even on success, so a caller gets weights
            // only from a later call. A failed discovery is retried on the next call.
            if (!this.fonctionDemarrageReussie)
            {
                if (InitialisationCommunication())
                {
                    this.fonctionDemarrageReussie = true;
                }
                return EReponseFonction.ErreurCommunication;
            }
            // The 16 bytes are four 4-byte block requests in a row, in the same layout
            // `LectureBloc` builds for a single block: 0x05, two block bytes, then 0x4C. They ask
            // for blocks 01 to 04, which come back as one 46-byte payload.
            Byte[] trame = new Byte[16];
            int lgReponseAttendu = 46;
            Byte[] reponse = new Byte[lgReponseAttendu];
            trame[0] = 0X5;
            trame[1] = 0X30;
            trame[2] = 0X31;
            trame[3] = 0X4C;
            trame[4] = 0X5;
            trame[5] = 0X30;
            trame[6] = 0X32;
            trame[7] = 0X4C;
            trame[8] = 0X5;
            trame[9] = 0X30;
            trame[10] = 0X33;
            trame[11] = 0X4C;
            trame[12] = 0X5;
            trame[13] = 0X30;
            trame[14] = 0X34;
            trame[15] = 0X4C;

            // On success the 46 useful bytes are at the start of `reponse`. Blocks start at
            // offsets 0 (gross), 13 (tare), 26 (net) and 39 (status), and each begins with 0x02
            // and its two block bytes.
            EReponseFonction retour = LectureNBloc(trame, trame.Length, lgReponseAttendu, ref reponse);

            if (retour == EReponseFonction.FonctionReussie)
            {
                erreurReference = false;
                // Weights arrive with a dot. It is swapped for the current culture's separator so
                // that `Convert.ToDecimal`, which parses with the current culture, reads "012.50"
                // as 12.5 on a comma-decimal system too.
                String decimalSep = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                Boolean boolNegatif = false;
                Boolean tarePeseeException = false;
                int nbDecimal = 0;
                //Analyse de l'indicateur

                //Information sur le status
                if ((reponse[39] == 2) && (reponse[40] == 0x30) && (reponse[41] == 0x34))
                {
                    // Bit 0x08 of byte 42 is the sign flag. It is applied to the net weight below,
                    // and to the gross weight only when tare plus net is negative.
                    tarePeseeException = (Convert.ToByte(reponse[42] & 0X01) == 0X01);
                    boolNegatif = (Convert.ToByte(reponse[42] & 0X08) == 0X08);
                    // Bits 0x08 and 0x04 of byte 43 encode the decimal count: both set gives 3,
                    // 0x08 alone gives 2, 0x04 alone gives 1 and neither gives 0.
                    if ((Convert.ToByte((reponse[43] & 0X08)) == 0X08) && (Convert.ToByte(reponse[43] & 0X04) == 0X04)) nbDecimal = 3;
                    else if (Convert.ToByte((reponse[43] & 0X08)) == 0X08) nbDecimal = 2;
                    else if (Convert.ToByte((reponse[43] & 0X04)) == 0X04) nbDecimal = 1;
                    this.nbDecimal = nbDecimal;
                    // Bit 0x02 of byte 43 is the stability flag; bit 0x08 of byte 44 sets
                    // `zeroCorrect`.
                    this.immobilite = (Convert.ToByte(reponse[43] & 0X02) == 0X02);
                    this.zeroCorrect = (Convert.ToByte(reponse[44] & 0X08) == 0X08);
                    // Gross display is reported only when both low bits of byte 45 are clear, e.g.
                    // 0x30 yields true and 0x31 yields false.
                    this.affichageBrut = (Convert.ToByte(reponse[45] & 0X03) == 0X00);
                    //Indicateur indisponible
                    if ((Convert.ToByte(reponse[44] & 0X01) == 0X01) && (Convert.ToByte(reponse[44] & 0X02) == 0X02))
                    {
                        // Bit 0x02 of byte 44 sets `surcharge` and bit 0x01 sets `detarage`; the
                        // four branches cover every combination, so both flags are always
                        // rewritten.
                        this.surcharge = true;
                        this.detarage = true;
                    }
                    else if ((Convert.ToByte(reponse[44] & 0X02) == 0X02))
                    {
                        this.surcharge = true;
                        this.detarage = false;
                    }
                    else if ((Convert.ToByte(reponse[44] & 0X01) == 0X01))
                    {
                        this.surcharge = false;
                        this.detarage = true;
                    }
                    else
                    {
                        this.surcharge = false;
                        this.detarage = false;
                    }
                }
                else
                {
                    // The status block header did not match. The three header bytes are logged in
                    // hex and the call fails before any weight member is changed.
                    String log = "ERREUR STATUS;39=<" + reponse[39].ToString("X2") + ">;";
                    log += "40=<" + reponse[40].ToString("X2") + ">;";
                    log += "41=<" + reponse[41].ToString("X2") + ">;";
                    ecrireLog("PoidsVolee", log);
                    return EReponseFonction.ErreurInconnue;
                }

                // Tare and net are parsed before gross on purpose: the gross sign test further
                // down reads the freshly stored `tare` and `net`.
                if ((reponse[13] == 0x2) && (reponse[14] == 0x30) && (reponse[15] == 0x32))
                {
                    // Each value is 7 ASCII characters right after the 3-byte header, e.g. bytes
                    // 16 to 22 for the tare. A non-numeric value throws out of this method, since
                    // `PoidsVolee` has no catch.
                    String wTare = System.Text.Encoding.ASCII.GetString(reponse, 16, 7);
                    wTare = wTare.Replace(".", decimalSep);
                    this.tare = Convert.ToDecimal(wTare);
                }
                else return EReponseFonction.ErreurInconnue;

                if ((reponse[26] == 0x2) && (reponse[27] == 0x30) && (reponse[28] == 0x33))
                {
                    String wNet = System.Text.Encoding.ASCII.GetString(reponse, 29, 7);
                    wNet = wNet.Replace(".", decimalSep);
                    decimal d = Convert.ToDecimal(wNet);
                    // The net weight carries no sign of its own; the status flag decides it, so
                    // digits "002.500" with the flag set give -2.5.
                    if (boolNegatif) net = d * decimal.MinusOne;
                    else net = d;
                }
                else return EReponseFonction.ErreurInconnue;

                // If a block header check fails after earlier blocks were parsed, those earlier
                // members keep their new values while the call returns `ErreurInconnue`.
                if ((reponse[0] == 0x2) && (reponse[1] == 0x30) && (reponse[2] == 0x31))
                {
                    // Only the exact three unit bytes 0x20 0x67 0x20 select grams; any other unit
                    // bytes are taken as kilograms.
                    Boolean bUniteGr = (reponse[10] == 0x20) && (reponse[11] == 0x67) && (reponse[12] == 0x20);
                    if (bUniteGr) unitePoids = UnitePoids.gramme;
                    else unitePoids = UnitePoids.kilogramme;

                    String wBrut = System.Text.Encoding.ASCII.GetString(reponse, 3, 7);
                    wBrut = wBrut.Replace(".", decimalSep);
                    decimal d = Convert.ToDecimal(wBrut);
                    // Example: with the flag set, tare 0 and net -2.5, the sum is negative, so a
                    // gross of 2.5 becomes -2.5. With tare 5 and net -2.5 the sum is 2.5, and the
                    // gross stays positive.
                    if (boolNegatif && ((tare + net) < 0M)) brut = d * decimal.MinusOne;
                    else brut = d;
                }
                else return EReponseFonction.ErreurInconnue;
            }
            // Returns whatever `LectureNBloc` reported when the read itself failed, so link and
            // checksum errors pass through unchanged.
            return retour;
        }

        public override EReponseFonction PoidsImmobilite()
        {
            // Stays `ErreurInconnue` unless a DSD frame is parsed or the link fails. Any exception
            // inside, such as a non-numeric DSD or weight, also ends as `ErreurInconnue`.
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            DateTime debutFonction = DateTime.Now;
            ecrireLog("PoidsImmobilite Début", "");
            try
            {
                // Uses the framing options as they stand. Until `PoidsVolee` has run the
                // discovery, these are the defaults: no checksum, no acknowledgement and 54-byte
                // replies.
                if (Liaison != null)
                {
                    int noDSD = 0;
                    decimal brut = default(decimal); decimal tare = default(decimal); decimal net = default(decimal);
                    // Same cyclic request frame that `InitialisationCommunication` sends to
                    // measure the DSD reply length.
                    Byte[] demandePoidsCyclique = new Byte[4];
                    int lgDemandePoidsCyclique = 4;

                    Boolean traitementReussi = false;
                    // Up to 5 attempts. An attempt uses one up only when a frame arrives but fails
                    // the checksum, DSD or parse checks, or when the send fails; a receive timeout
                    // ends the loop at once.
                    int limit = 5;
                    Byte[] buffer = new Byte[100];
                    int bufferCounter = 0;
                    // `recoitTrame` accepts any read at least this long. A longer frame is
                    // accepted as well, and only the first `lgReponseAttendu - 10` bytes are
                    // scanned for weight blocks.
                    int lgReponseAttendu = this.longueurTrameReponseDSD;
                    do
                    {
                        String messageLog = "";
                        DateTime debutEssai = DateTime.Now;

                        // The request bytes are rewritten on every attempt, although they never
                        // change between attempts.
                        demandePoidsCyclique[0] = 0X10;
                        demandePoidsCyclique[1] = 0X39;
                        demandePoidsCyclique[2] = 0X39;
                        demandePoidsCyclique[3] = 0X4D;

                        // `envoieTrame` clears the receive buffer first, so a stale reply from an
                        // earlier attempt cannot be mistaken for this one.
                        if (envoieTrame(demandePoidsCyclique, lgDemandePoidsCyclique))
                        {
                            System.Threading.Thread.Sleep(sleepApresEnvoieTrame);

                            Boolean wErreur = false;
                            // A missing or negative acknowledgement returns straight away, so the
                            // summary log below is not written for that call.
                            if (acquittementActif)
                            {
                                if (!recoitAcquittement()) return EReponseFonction.ErreurCommandeImpossible;
                            }
                            if (!wErreur)
                            {
                                Boolean validationTrame = false;
                                Boolean silenceRadio = false;
                                // Waiting budget in milliseconds. Each failed read costs the 500
                                // ms sleep plus `Liaison.timeout`, so with a timeout of 1000 the
                                // budget goes 8000, 6500, 5000, 3500, 2000, 500, -1000, which
                                // allows six failed reads.
                                Int32 attenteRadio = attentePeseeImmobilite;
                                do
                                {
                                    // `buffer` holds 100 bytes and `bufferCounter` receives the
                                    // number of bytes actually read.
                                    validationTrame = recoitTrame(lgReponseAttendu, ref buffer, ref bufferCounter);
                                    if (validationTrame) silenceRadio = true;
                                    else
                                    {
                                        System.Threading.Thread.Sleep(500);
                                        attenteRadio -= 500 + Liaison.timeout;
                                        if (attenteRadio < 0) silenceRadio = true;
                                    }
                                }
                                while (!silenceRadio);

                                // A frame of sufficient length counts as one attempt even if it is
                                // rejected later, so a run of bad frames uses up `limit`.
                                if (validationTrame)
                                {
                                    messageLog = "Reponse=";
                                    messageLog += FichierLog.ToHexString(buffer, bufferCounter, 0);
                                    messageLog += ";";

                                    // With checksum on, the two checksum characters sit just
                                    // before the last two bytes, as `verificationChk` expects.
                                    if ((checksumActif && verificationChk(buffer, bufferCounter)) || (!checksumActif))
                                    {
                                        // The DSD block is taken to be the 10 bytes just before
                                        // the end, or 12 with a checksum. For the default 54 bytes
                                        // it starts at index 44: 0x02, two block bytes, then 5
                                        // ASCII digits.
                                        int wIndice = lgReponseAttendu - 10;
                                        if (checksumActif) wIndice -=2;
                                        //Validation DSD
                                        if ((buffer[wIndice] == 0x2) && (buffer[wIndice + 1] == 0x39) && (buffer[wIndice + 2] == 0x39))
                                        {
                                            String wDSD = System.Text.Encoding.ASCII.GetString(buffer, wIndice + 3, 5);
                                            // A DSD of zero is rejected and logged, and the loop
                                            // tries again. A non-numeric DSD throws and ends the
                                            // whole call as `ErreurInconnue`.
                                            if (Convert.ToInt32(wDSD) > 0)
                                            {
                                                noDSD = Convert.ToInt32(wDSD);
                                                String decimalSep = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                                                Boolean bNeg = false;
                                                // A first pass finds the status block so the sign
                                                // flag is known before any weight is parsed,
                                                // whatever order the blocks arrive in.
                                                for (int s = 0; s < lgReponseAttendu - 10; s++) if ((buffer[s] == 0x2) && (buffer[s + 1] == 0x30) && (buffer[s + 2] == 0x34)) bNeg = (Convert.ToByte(buffer[s + 3] & 0X08) == 0X08);
                                                // The loop bound stops before the DSD block. Each
                                                // header is matched at any byte position, so the
                                                // blocks need no fixed offsets in this frame.
                                                for (int k = 0; k < lgReponseAttendu - 10; k++)
                                                {
                                                    // Only the gross block marks the attempt as
                                                    // successful; a frame holding tare and net but no
                                                    // gross is retried.
                                                    if ((buffer[k] == 0x2) && (buffer[k + 1] == 0x30) && (buffer[k + 2] == 0x31))
                                                    {
                                                        //Poids Brut
                                                        String wBrut = System.Text.Encoding.ASCII.GetString(buffer, k + 3, 7);
                                                        wBrut = wBrut.Replace(".", decimalSep);
                                                        brut = Convert.ToDecimal(wBrut);
                                                        // Tare and net may not be parsed yet at this point,
                                                        // so this early sign test can miss. The check after
                                                        // the loop repeats it once every block is known.
                                                        if(bNeg && ((tare + net) < 0M)) brut = brut * decimal.MinusOne;
                                                        retour = EReponseFonction.FonctionReussie;
                                                        traitementReussi = true;
                                                    }
                                                    else if ((buffer[k] == 0x2) && (buffer[k + 1] == 0x30) && (buffer[k + 2] == 0x32))
                                                    {
                                                        //tare
                                                        String wTare = System.Text.Encoding.ASCII.GetString(buffer, k + 3, 7);
                                                        wTare = wTare.Replace(".", decimalSep);
                                                        tare = Convert.ToDecimal(wTare);
                                                    }
                                                    else if ((buffer[k] == 0x2) && (buffer[k + 1] == 0x30) && (buffer[k + 2] == 0x33))
                                                    {
                                                        //net
                                                        String wNet = System.Text.Encoding.ASCII.GetString(buffer, k + 3, 7);
                                                        wNet = wNet.Replace(".", decimalSep);
                                                        net = Convert.ToDecimal(wNet);
                                                        if (bNeg) net = net * decimal.MinusOne;
                                                    }
                                                    else if ((buffer[k] == 0x2) && (buffer[k + 1] == 0x30) && (buffer[k + 2] == 0x34))
                                                    {
                                                        //Status
                                                        bNeg = (Convert.ToByte(buffer[k + 3] & 0X08) == 0X08);
                                                    }
                                                }
                                                if (bNeg && ((tare + net) < 0M) && (brut > 0M)) brut = brut * decimal.MinusOne;
                                            }
                                            else
                                            {
                                                messageLog += "DSD=" + wDSD + ";";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        messageLog += "verificationChk=False;";
                                    }
                                    // Any frame that got through reception uses one attempt here,
                                    // whether or not it was parsed.
                                    limit -= 1;
                                }
                                else
                                {
                                    messageLog = "Reponse=";
                                    if (bufferCounter > 0) messageLog += FichierLog.ToHexString(buffer, bufferCounter, 0);
                                    messageLog += ";";
                                    messageLog += "LgReponse=" + bufferCounter.ToString() + ";";
                                    // No frame within the waiting budget: further attempts are
                                    // abandoned and the call reports a link error.
                                    limit = 0;
                                    retour = EReponseFonction.ErreurCommunication;
                                }
                            }
                            else
                            {
                                limit -= 1;
                            }
                        }
                        else
                        {
                            // Send failure: the call reports a link error but still retries while
                            // attempts remain.
                            retour = EReponseFonction.ErreurCommunication;
                            limit -= 1;
                        }
                        try
                        {
                            String log = "retour=" + retour.ToString() + ";";
                            TimeSpan dureeEssai = DateTime.Now - debutEssai;
                            log += "Duree=" + dureeEssai.TotalMilliseconds.ToString() + " ms;";
                            log += "Reception=" + messageLog;
                            // The last attempt is logged without a number; earlier ones are
                            // numbered 5 minus the remaining limit, e.g. "essai 1" after the
                            // first.
                            if (limit == 0) ecrireLog("PoidsImmobilite", log);
                            else ecrireLog("PoidsImmobilite essai " + (((int)(5 - limit)).ToString()), log);
                        }
                        catch (Exception) { }
                    }
                    while ((!traitementReussi) && (limit > 0));
                    // The `p*` members and their timestamp change only on success, so a failed
                    // call leaves the previous reading in place.
                    if (traitementReussi && retour == EReponseFonction.FonctionReussie)
                    {
                        this.noDSD = noDSD;
                        this.pBrut = brut;
                        this.pTare = tare;
                        this.pNet = net;
                        this.pDateHeure = DateTime.Now;
                    }
                    try
                    {
                        String log = "retour=" + retour.ToString() + ";";
                        TimeSpan dureeEssai = DateTime.Now - debutFonction;
                        log += "DureeTotale=" + dureeEssai.TotalMilliseconds.ToString() + " ms;";
                        ecrireLog("PoidsImmobilite Fin", log);
                    }
                    catch (Exception) { }
                }
                else retour = EReponseFonction.ErreurCommunication;
            }
            catch (Exception) { retour = EReponseFonction.ErreurInconnue; }
            // Unlike `PoidsVolee`, this path never runs the protocol discovery itself.
            return retour;
        }

        public override EReponseFonction MiseAZero()
        {
            // Zeroing sends command bytes 0x30 0x31 and waits 500 ms before polling for
            // confirmation.
            return ExecuteCommande(new Byte[2] { 0X30, 0X31 }, 500);
        }
        public override EReponseFonction TareSemiAutomatique()
        {
            // Semi-automatic tare uses the inherited wait `attenteVerrouRessourceLiaison`.
            // `ExecuteCommande` caps that wait at 10000 ms.
            return ExecuteCommande(new Byte[2] { 0X30, 0X34 }, attenteVerrouRessourceLiaison);
        }
        public override EReponseFonction EffacementTare()
        {
            // Clearing the tare means writing a tare of zero, which is sent as "000000.".
            return TareManuelle(0M);
        }
        public override EReponseFonction TareManuelle(decimal tare)
        {
            // Stays `ErreurInconnue` when the read-back fails, when the tare read back differs, or
            // when an exception is swallowed below.
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            try
            {
                if (Liaison != null)
                {
                    // The frame uses the same layout as the tare block that `PoidsVolee` parses:
                    // header 0x02 0x30 0x32, a 7-character value, then 3 bytes. Only the first 13
                    // bytes of the 50-byte array are sent.
                    Byte[] cmd = new Byte[50];
                    cmd[0] = 0x02;
                    cmd[1] = 0x30;
                    cmd[2] = 0x32;
                    Int32 lgCommande = 13;
                    String decimalSep = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                    // The value is formatted with the current culture and at most three decimals,
                    // then its separator is turned back into a dot for the device.
                    String strTare = tare.ToString("#0.###").Replace(decimalSep, ".");
                    // A dot is always present so the field keeps its decimal form, e.g. 12 becomes
                    // "12.".
                    if (!strTare.Contains(".")) strTare = strTare + ".";
                    // Values longer than 7 characters are refused instead of truncated, e.g.
                    // 12345678 gives "12345678." at 9 characters.
                    if (strTare.Length > 7) return EReponseFonction.ErreurCommandeImpossible;
                    // Left-padded with zeros to 7 characters: 12.5 becomes "00012.5" and 0 becomes
                    // "000000.".
                    if (strTare.Length < 7) strTare = strTare.Insert(0, new string('0', 7 - strTare.Length));
                    Byte[] btare = System.Text.Encoding.ASCII.GetBytes(strTare);
                    if (btare.Length != 7) return EReponseFonction.ErreurCommandeImpossible;
                    for (int i = 0; i < btare.Length; i++) cmd[i + 3] = btare[i];

                    // Three fixed trailing bytes fill positions 10 to 12 of the 13-byte frame.
                    cmd[10] = 0x6B;
                    cmd[11] = 0x67;
                    cmd[12] = 0x20;
                    if (envoieTrame(cmd, lgCommande))
                    {
                        // Waits five times `sleepDemandeStatus`, 2500 ms at the current setting,
                        // so the indicator can apply the tare before it is read back.
                        for (int j = 0; j < 5; j++) System.Threading.Thread.Sleep(sleepDemandeStatus);
                        // Verification goes through `PoidsVolee`. On the very first use that call
                        // only runs discovery and fails, so the tare cannot be confirmed then.
                        if (PoidsVolee() == EReponseFonction.FonctionReussie)
                        {
                            // Success requires the parsed tare to equal the requested decimal
                            // exactly; a value rounded by the three-decimal format would not
                            // match.
                            if (this.tare == tare) return EReponseFonction.FonctionReussie;
                        }
                    }
                    else retour = EReponseFonction.ErreurCommunication;
                }
                else retour = EReponseFonction.ErreurCommunication;
            }
            catch (Exception) { }
            // Exceptions are swallowed, leaving the initial `ErreurInconnue`.
            return retour;
        }

        //Execution bloc sans trame 16 (indiceBloc en 0)
        private EReponseFonction LectureNBloc(Byte[] donneesBlocs, int lgDonneesBlocs, int lgDonneesReponse, ref Byte[] reponse)
        {
            // Sends a caller-built list of block requests and copies `lgDonneesReponse` payload
            // bytes into `reponse`, which must be at least that long.
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            DateTime debut = DateTime.Now;
            String log = "";
            try
            {
                if (Liaison != null)
                {
                    // Only the array length is checked; `lgDonneesBlocs` bytes are then copied, so
                    // it must not exceed the array length.
                    if(donneesBlocs.Length >= 4)
                    {
                        // Copies the requested length into a buffer of exactly that size, so
                        // `envoieTrame` sends no extra bytes.
                        Byte[] demandeBlocs = new Byte[lgDonneesBlocs];
                        //Copie du tableau en lgDonneesBlocs octets
                        for (int idx = 0; idx < lgDonneesBlocs; idx++)
                        {
                            demandeBlocs[idx] = donneesBlocs[idx];
                        }

                        // No acknowledgement is read here, whatever `acquittementActif` says.
                        if (envoieTrame(demandeBlocs, lgDonneesBlocs))
                        {
                            System.Threading.Thread.Sleep(sleepApresEnvoieTrame);
                            // Expected reply size: one byte before the payload and two after it.
                            // For 46 payload bytes that gives 49, plus 3 with a station number and
                            // 2 more with a checksum, so 54 with both.
                            int taille = 1 + lgDonneesReponse + 2;
                            int lgReponse = 0;
                            int premierOctetUtile = 1;

                            //ajout de la taille lgStationTrame et 2 octets pour la station
                            if (this.NoStation > 0 && this.NoStation <= 99)
                            {
                                // A station number from 1 to 99 adds a 3-byte header, which also
                                // moves the payload start from index 1 to 4.
                                taille += 2+1;
                                premierOctetUtile += 2+1;
                            }
                            //ajouter la taille de checkSum
                            if (this.checksumActif) taille += 2;
                            // The receive buffer is sized to the expected frame.
                            Byte[] trameRecue = new Byte[taille];
                            if (recoitTrame(taille, ref trameRecue, ref lgReponse))
                            {
                                log = "True;";
                                log += "LgReponse=" + lgReponse.ToString() + ";";
                                log += "Reponse=" + FichierLog.ToHexString(trameRecue, lgReponse, 0) + ";";
                                //Vérification checksum
                                if ((checksumActif && verificationChk(trameRecue, lgReponse)) || !checksumActif)
                                {
                                    retour = EReponseFonction.FonctionReussie;
                                    // Only the payload is copied, skipping the leading byte and
                                    // any station header.
                                    Array.Copy(trameRecue, premierOctetUtile, reponse, 0, lgDonneesReponse);
                                }
                                else
                                {
                                    log += "verificationChk=False;";
                                    // A bad checksum is reported as `ErreurCommandeImpossible`,
                                    // not as a link error.
                                    retour = EReponseFonction.ErreurCommandeImpossible;
                                }

                            }
                            else
                            {
                                log = "False;";
                                log += "LgReponse=" + lgReponse.ToString() + ";";
                                // Too short or no read at all: the logged length shows how much
                                // did arrive.
                                retour = EReponseFonction.ErreurCommunication;
                            }
                        }
                        else retour = EReponseFonction.ErreurCommunication;

                        try
                        {
                            Boolean ecrireLogActif = true;
                            if (retour == EReponseFonction.FonctionReussie)
                            {
                                // Throttles logging of repeated successful reads. The counter is
                                // decremented on each success and only when it was already below 1
                                // is it reset to `trameTropCyclique1TrameSurX` and the read
                                // logged. Any failure sets it to 0, so the next success is always
                                // logged.
                                if ((nbTrameTropCycliqueReussie--) < 1)
                                {
                                    nbTrameTropCycliqueReussie = Indicateur.trameTropCyclique1TrameSurX;
                                }
                                else ecrireLogActif = false;
                            }
                            else nbTrameTropCycliqueReussie = 0;
                            if (ecrireLogActif)
                            {
                                String wlog = "retour=" + retour.ToString() + ";";
                                TimeSpan dureeEssai = DateTime.Now - debut;
                                wlog += "Duree=" + dureeEssai.TotalMilliseconds.ToString() + " ms;";
                                wlog += "Reception=" + log;
                                // The log label is the request bytes in hex, so each block request
                                // can be told apart in the log.
                                String sBeg = FichierLog.ToHexString(donneesBlocs, lgDonneesBlocs, 0);
                                ecrireLog("LectureNBloc: " + sBeg, wlog);
                            }
                        }
                        catch (Exception) { }
                    }
                    else retour = EReponseFonction.ErreurCommunication;
                }
                else retour = EReponseFonction.ErreurCommunication;
            }
            catch (Exception) { }
            return retour;
        }

        /// <summary>
        /// Reads a single block named by its two bytes. `donneesImprimees` switches the last
        /// request byte from 0x4C to 0x49. Reply sizing and payload extraction are the same as in
        /// `LectureNBloc`.
        /// </summary>
        private EReponseFonction LectureBloc(Byte[] bloc, int lgDonneesReponse, ref Byte[] reponse, Boolean donneesImprimees = false)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            DateTime debut = DateTime.Now;
            String log = "";
            try
            {
                if (Liaison != null)
                {
                    if (bloc.Length >= 2)
                    {
                        // The request is always 4 bytes; only the first two entries of `bloc` are
                        // used, even when the array is longer.
                        int lgWord = 4;
                        Byte[] demandeBloc = new Byte[lgWord]; //[Word ENQ Bloc1 Bloc2 "L" BCC Word ]
                        demandeBloc[0] = 0X05;  // ENQ
                        demandeBloc[1] = bloc[0];
                        demandeBloc[2] = bloc[1];
                        if (donneesImprimees) demandeBloc[3] = 0X49; // 'I'
                        else demandeBloc[3] = 0X4C;  // 'L'

                        if (envoieTrame(demandeBloc, lgWord))
                        {
                            System.Threading.Thread.Sleep(sleepApresEnvoieTrame);
                            // `InitialisationCommunication` asks for 13 payload bytes here, so the
                            // reply must reach 16 bytes, or 21 with a station number and a
                            // checksum.
                            int taille = 1 + lgDonneesReponse + 2;
                            int lgReponse = 0;
                            int premierOctetUtile = 1;

                            //ajout de la taille lgStationTrame et 2 octets pour la station
                            if (this.NoStation > 0 && this.NoStation <= 99)
                            {
                                taille += 2 + 1;
                                premierOctetUtile += 2+1;
                            }

                            //ajouter la taille de checkSum
                            if (this.checksumActif) taille += 2;
                            Byte[] trameRecue = new Byte[taille];
                            if (recoitTrame(taille, ref trameRecue, ref lgReponse))
                            {
                                log = "True;";
                                log += "LgReponse=" + lgReponse.ToString() + ";";
                                log += "Reponse=" + FichierLog.ToHexString(trameRecue, lgReponse, 0) + ";";
                                //Vérification checksum
                                if ((checksumActif && verificationChk(trameRecue, lgReponse)) || !checksumActif)
                                {
                                    retour = EReponseFonction.FonctionReussie;
                                    // `reponse` must hold at least `lgDonneesReponse` bytes or the
                                    // copy throws, which the outer catch turns into
                                    // `ErreurInconnue`.
                                    Array.Copy(trameRecue, premierOctetUtile, reponse, 0, lgDonneesReponse);
                                }
                                else
                                {
                                    log += "verificationChk=False;";
                                    retour = EReponseFonction.ErreurCommandeImpossible;
                                }

                            }
                            else
                            {
                                log = "False;";
                                log += "LgReponse=" + lgReponse.ToString() + ";";
                                retour = EReponseFonction.ErreurCommunication;
                            }
                        }
                        else retour = EReponseFonction.ErreurCommunication;

                        try
                        {
                            String wlog = "retour=" + retour.ToString() + ";";
                            TimeSpan dureeEssai = DateTime.Now - debut;
                            wlog += "Duree=" + dureeEssai.TotalMilliseconds.ToString() + " ms;";
                            wlog += "Reception=" + log;
                            // Every call is logged, with no throttling; the label is the two block
                            // bytes in hex.
                            String sBeg = FichierLog.ToHexString(bloc, 2, 0);
                            ecrireLog("LectureBloc: " + sBeg, wlog);
                        }
                        catch (Exception) { }
                    }
                    else retour = EReponseFonction.ErreurCommunication;
                }
                else retour = EReponseFonction.ErreurCommunication;
            }
            catch (Exception) { }
            return retour;
        }

        /// <summary>
        /// Sends a two-byte command, then polls with a fixed status request until the reply byte is
        /// 0x74 (success) or 0x72 (refused). `cmd` must hold at least two bytes.
        /// </summary>
        private EReponseFonction ExecuteCommande(Byte[] cmd, int sleepAttenteTraitementReponse = 0)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            DateTime debut = DateTime.Now;
            try
            {
                if (Liaison != null)
                {
                    if (cmd.Length >= 2)
                    {
                        // Command frame: 0x10, the two command bytes, then 0x4D.
                        int lgWord = 4;
                        Byte[] cmdTrame = new Byte[lgWord];
                        cmdTrame[0] = 0X10;  //[Word EOT cmd1 cmd2 "M" BCC2 BCC1 Word ]
                        cmdTrame[1] = cmd[0];
                        cmdTrame[2] = cmd[1];
                        cmdTrame[3] = 0X4D;
                        int lgCommande = lgWord;

                        // The polling frame ends in 0x3F instead of 0x4D and carries its own fixed
                        // pair 0x30 0x34.
                        Byte[] cmdTramePolling = new Byte[lgWord];
                        cmdTramePolling[0] = 0X10;
                        cmdTramePolling[1] = 0X30;
                        cmdTramePolling[2] = 0X34;
                        cmdTramePolling[3] = 0X3F;
                        int lgCommandePolling = lgWord;

                        if (envoieTrame(cmdTrame, lgCommande))
                        {
                            if (this.acquittementActif)
                            {
                                // When acknowledgements are on, a missing or negative one returns
                                // immediately and skips the log below.
                                if (!recoitAcquittement()) return EReponseFonction.ErreurCommandeImpossible;
                            }
                            //Si le temps d'attente est trop long, les essais suivant ne serons jamais effectués
                            if (sleepAttenteTraitementReponse > 0)
                            {
                                // The initial wait is capped at 10000 ms, so a large value cannot
                                // stall the call longer than that before polling starts.
                                if (sleepAttenteTraitementReponse < 10000) System.Threading.Thread.Sleep(sleepAttenteTraitementReponse);
                                else System.Threading.Thread.Sleep(10000);
                            }

                            Boolean reponseConfirmee = false;
                            int limit = 20;
                            Byte[] reponse = new Byte[50];
                            int lgReponse = 0;
                            // A status reply is 7 bytes, with its code at index 4; a station
                            // header adds 3 to both and a checksum adds 2 to the length, e.g. 12
                            // bytes with the code at 7.
                            int lgReponseAttendu = lgWord + 3;
                            int premierOctetUtile = lgWord;
                            //ajout de la taille lgStationTrame et 2 octets pour la station
                            if (this.NoStation > 0 && this.NoStation <= 99)
                            {
                                lgReponseAttendu += 2 + 1;
                                premierOctetUtile += 2+1;
                            }
                            //ajouter la taille de checkSum
                            if (this.checksumActif) lgReponseAttendu += 2;
                            do
                            {
                                // Each poll waits `sleepDemandeStatus` first, so 20 polls add at
                                // least 10 seconds on top of the initial wait.
                                System.Threading.Thread.Sleep(sleepDemandeStatus);
                                if (envoieTrame(cmdTramePolling, lgCommandePolling))
                                {
                                    if (recoitTrame(lgReponseAttendu, ref reponse, ref lgReponse)) 
                                    {
                                        if((checksumActif && verificationChk(reponse, lgReponse)) || !checksumActif)
                                        {
                                            // Any other reply byte keeps polling; a frame that
                                            // fails its checksum is ignored but still uses one
                                            // poll.
                                            if (reponse[premierOctetUtile] == 0X74 || reponse[premierOctetUtile] == 0X72) reponseConfirmee = true;
                                        }
                                        // Only polls that got a reply count toward the 20, and
                                        // after 20 unconfirmed replies the result stays
                                        // `ErreurInconnue`.
                                        limit -= 1;
                                    }
                                    else
                                    {
                                        // A failed read or send stops polling at once and reports
                                        // a link error.
                                        limit = 0;
                                        retour = EReponseFonction.ErreurCommunication;
                                    }
                                }
                                else
                                {
                                    limit = 0;
                                    retour = EReponseFonction.ErreurCommunication;
                                }
                            }
                            //200[Word ACK "t" Word ]
                            //201 [Word NAK "r" Word ]
                            while ((!reponseConfirmee) && (limit > 0));

                            // After the loop, `reponseConfirmee` is true only for 0x74 or 0x72, so
                            // the last branch cannot be reached.
                            if (reponseConfirmee)
                            {
                                if (reponse[premierOctetUtile] == 0X74) retour = EReponseFonction.FonctionReussie;
                                else if (reponse[premierOctetUtile] == 0x72) retour = EReponseFonction.ErreurCommandeImpossible;
                                else retour = EReponseFonction.ErreurInconnue;
                            }
                        }
                        else retour = EReponseFonction.ErreurCommunication;
                        try
                        {
                            String log = "retour=" + retour.ToString() + ";";
                            TimeSpan dureeEssai = DateTime.Now - debut;
                            log += "Duree=" + dureeEssai.TotalMilliseconds.ToString() + " ms;";
                            // The label decodes the two command bytes as text.
                            ecrireLog("ExecuteCommande: " + System.Text.Encoding.UTF8.GetString(cmd, 0, 2), log);
                        }
                        catch (Exception) { }
                    }
                    else retour = EReponseFonction.ErreurCommunication;
                }
                else retour = EReponseFonction.ErreurCommunication;
            }
            catch (Exception) { }
            return retour;
        }

        /// <summary>
        /// Every outgoing frame passes through here. Returns the result of `Liaison.ecrire`, or
        /// false when there is no link.
        /// </summary>
        private Boolean envoieTrame(Byte[] trame, int lgTrame)
        {
            Boolean retour = false;
            if (Liaison != null)
            {
                //Vidange du buffer
                Liaison.videBufferReception();
                // Eight spare bytes cover the largest wrapper: 1 start byte, 3 station bytes, 2
                // checksum bytes and CR LF.
                Byte[] tamponEnvoie = new Byte[lgTrame + 8];

                tamponEnvoie[0] = 0x01; //SOH (Start of Header)
                int premierOctetUtile = 1;
                // Station numbers outside 1 to 99, including 0, send no station header, and every
                // reply-length calculation skips the 3 bytes in the same cases.
                if (this.NoStation > 0 && this.NoStation <= 99) //SYN (Synchronous idle) + 2 octets ASCII 0 à 99 (0x30 à 0x39)
                {
                    tamponEnvoie[premierOctetUtile++] = 0x09; //Décimal 09
                    // "D2" pads to two digits, so station 7 is sent as the characters "07" and
                    // station 12 as "12".
                    Byte[] station = System.Text.Encoding.Convert(System.Text.Encoding.Unicode, System.Text.Encoding.ASCII,
                            System.Text.Encoding.Unicode.GetBytes(this.NoStation.ToString("D2")));
                    //Conversion des octects en code ASCII
                    tamponEnvoie[premierOctetUtile++] = Convert.ToByte(station[0]);
                    tamponEnvoie[premierOctetUtile++] = Convert.ToByte(station[1]);
                }
                //trame valide
                Array.Copy(trame, 0, tamponEnvoie, premierOctetUtile, lgTrame);
                premierOctetUtile += lgTrame;
                if (checksumActif)
                {
                    Byte bcc1 = 0x00; Byte bcc2 = 0x00;
                    // The checksum covers every byte written so far, the start byte and station
                    // header included.
                    calculChk(tamponEnvoie, premierOctetUtile, ref bcc1, ref bcc2);
                    tamponEnvoie[premierOctetUtile++] = bcc1;
                    tamponEnvoie[premierOctetUtile++] = bcc2;
                }
                // CR LF always ends the frame. Example: a 4-byte request with station and checksum
                // goes out as 1 + 3 + 4 + 2 + 2 = 12 bytes.
                tamponEnvoie[premierOctetUtile++] = 0x0D;
                tamponEnvoie[premierOctetUtile++] = 0x0A;

                // Only the filled part of the buffer is written.
                retour = Liaison.ecrire(tamponEnvoie, premierOctetUtile);
            }
            return retour;
        }

        /// <summary>
        /// Performs one `Liaison.lire` and accepts it when at least `lgReponseAttendu` bytes came
        /// back. Content is not checked here and longer reads also pass.
        /// </summary>
        private Boolean recoitTrame(int lgReponseAttendu, ref Byte[] trame, ref int lgTrame)
        {
            Boolean retour = false;
            if (Liaison != null)
            {
                if (Liaison.lire(ref trame, ref lgTrame))
                {
                    // `lgTrame` keeps the actual read length even on failure, which callers log.
                    if (lgTrame >= lgReponseAttendu) retour = true;
                }
            }
            return retour;
        }

        /// <summary>
        /// Returns true only when the reply code is 0x6F. A short read, a bad checksum or any other
        /// code, including the three listed, returns false.
        /// </summary>
        private Boolean recoitAcquittement()
        {
            Boolean retour = false;
            Byte[] reponseAck = new Byte[12];
            int lgTrame = 0;
            // A 7-byte frame with its code at index 4; a station header adds 3 to both and a
            // checksum adds 2 to the length. The 12-byte buffer fits the largest case.
            int lgReponseAttendu = 7;
            int premierOctetUtile = 4;
            if (this.NoStation > 0 && this.NoStation <= 99)
            {
                lgReponseAttendu += 2+1;
                premierOctetUtile += 2+1;
            }
            if (this.checksumActif) lgReponseAttendu += 2;

            if (recoitTrame(lgReponseAttendu, ref reponseAck, ref lgTrame))
            {
                if((checksumActif && verificationChk(reponseAck, lgTrame)) || !checksumActif)
                {
                    // The code byte is read at a fixed offset, so the frame layout must match the
                    // station and checksum settings in force.
                    switch (reponseAck[premierOctetUtile])
                    {
                        case 0x6F:
                            retour = true;
                            break;
                        case 0x61:
                        case 0x69:
                        case 0x6E:
                        default:
                            retour = false;
                            break;
                    }
                }
            }
            return retour;
        }

        /// <summary>
        /// XORs the first `lg` bytes into one LRC byte and sends it as two characters. Each nibble
        /// is ORed with 0x30, so nibbles 0 to 9 map to 0x30 to 0x39 and A to F to 0x3A to 0x3F.
        /// </summary>
        private void calculChk(Byte[] donnees, int lg, ref Byte bcc1, ref Byte bcc2)
        {
            // calcul LRC = ou exlusif de tout octet;
            // StationTrame SOH Syn {CheckSum} CR LF
            Byte lrc = 0x00;
            // Example: an LRC of 0x3C gives bcc1 = 0x30 | 0x3 = 0x33 and bcc2 = 0x30 | 0xC = 0x3C.
            for (int i = 0; i < lg; i++)
            {
                lrc = Convert.ToByte(lrc ^ donnees[i]);
            }
            // split LRC sur 2 octets chiffre(par exemple:3C)-> 3 = 33 C=43
            bcc1 = Convert.ToByte((Convert.ToByte((lrc & 0xF0) >> 4)) | 0x30);
            bcc2 = Convert.ToByte((Convert.ToByte(lrc & 0X0F)) | 0x30);
        }
        /// <summary>
        /// Expects the two checksum characters just before a 2-byte trailer. For a 12-byte frame
        /// they sit at indexes 8 and 9, and the LRC is computed over indexes 0 to 7.
        /// </summary>
        private Boolean verificationChk(Byte[] trame, int lg)
        {
            Boolean retour = false;
            if (lg > 4)
            {
                // These initial values are overwritten by `calculChk`; the received characters are
                // compared again from `trame` afterwards.
                Byte bcc1 = trame[lg - 4];
                Byte bcc2 = trame[lg - 3];
                // Frames of 4 bytes or fewer cannot hold a checksum and fail.
                calculChk(trame, (lg - 4), ref bcc1, ref bcc2);
                retour = (bcc1 == trame[lg - 4] && bcc2 == trame[lg - 3]);
            }
            return retour;
        }

        /// <summary>
        /// Works out the framing options in three steps: checksum, then acknowledgement, then the
        /// length of the DSD reply. Returns true only when a DSD block is found at the expected
        /// place.
        /// </summary>
        private Boolean InitialisationCommunication()
        {
            Boolean retour = true;

            ecrireLog("InitialisationCommunication", "Début");

            // The lock is static, so discovery runs for one instance at a time across every
            // indicator. A caller that cannot take it within 10 ms gets false and retries on its
            // next `PoidsVolee`.
            if (Monitor.TryEnter(lockFctDemarrage, lockTimeoutFctDemarrage))
            {
                try
                {
                    try
                    {
                        //Indicateur standard	
                        checksumActif = false;
                        // First probe: read one block without a checksum. If no valid 13-byte
                        // payload comes back, retry with a checksum. If both fail, the method
                        // returns false with `checksumActif` left true.
                        if (retour)
                        {
                            retour = false;
                            Byte[] tramePoidsVoleTrie = new Byte[16];
                            tramePoidsVoleTrie[0] = 0X30;
                            tramePoidsVoleTrie[1] = 0X31;
                            int lgReponseAttendu = 13;
                            Byte[] reponse = new Byte[lgReponseAttendu];
                            // `LectureBloc` builds its frame from the options set just above, so
                            // each attempt tests one checksum setting.
                            if (LectureBloc(tramePoidsVoleTrie, lgReponseAttendu, ref reponse) == EReponseFonction.FonctionReussie)
                            {
                                ecrireLog("Automatisation", "PoidsVolee standard ok sans binaire");
                                retour = true;
                            }
                            else
                            {
                                checksumActif = true;
                                if (LectureBloc(tramePoidsVoleTrie, lgReponseAttendu, ref reponse) == EReponseFonction.FonctionReussie)
                                {
                                    ecrireLog("Automatisation", "PoidsVolee status checksum avec binaire");
                                    retour = true;
                                }
                                else
                                {
                                    ecrireLog("Automatisation", "checksum non ok avec binaire");
                                }
                            }
                        }

                        //Pas l'adresse ni de checksum, séquence pour 1 octets
                        longueurTrameReponseDSD = 54;
                        // Reset before the DSD probe so that a previous run's values do not affect
                        // how the reply is read.
                        acquittementActif = false;
                        if (retour)
                        {
                            retour = false;
                            Byte[] trame = new Byte[4];
                            // Same cyclic request frame that `PoidsImmobilite` sends.
                            trame[0] = 0X10;
                            trame[1] = 0X39;
                            trame[2] = 0X39;
                            trame[3] = 0X4D;
                            int lgTrame = 4;
                            Byte[] reponse = new Byte[255];
                            int lgReponse = 0;
                            if (envoieTrame(trame, lgTrame))
                            {
                                //Attente de 3 réception sur 1 s en fonction de la répartition de la liaison pour bien attendre la fin de la trame
                                if (Liaison != null)
                                {
                                    Boolean rcvReussie = false;
                                    // Reads one byte at a time until three reads in a row return
                                    // nothing. Each byte received resets the count, and misses are
                                    // separated by waits of `attentePeseeImmobilite / 2`, 4000 ms
                                    // now. More than 255 bytes overflows `reponse`, and the catch
                                    // below turns that into false.
                                    int delai = 3;
                                    do
                                    {
                                        Byte[] octet = new Byte[1];
                                        int lgPartiel = 0;
                                        // This two-argument `lire` overload asks for a single byte
                                        // per call.
                                        if (Liaison.lire(1, ref octet, ref lgPartiel))
                                        {
                                            reponse[lgReponse++] = octet[0];
                                            delai = 3;
                                        }
                                        else
                                        {
                                            delai -= 1;
                                            if (delai <= 0) rcvReussie = true;
                                            else System.Threading.Thread.Sleep(attentePeseeImmobilite / 2);
                                        }
                                    } while (!rcvReussie);
                                }
                                // Nothing received leaves the result false.
                                if (lgReponse > 0)
                                {
                                    try
                                    {
                                        String messageLog = "Trame=";
                                        messageLog += FichierLog.ToHexString(reponse, lgReponse, 0);
                                        messageLog += ";";
                                        ecrireLog("DSD", messageLog);
                                    }
                                    catch (Exception) { }
                                    //Idx de base
                                    int idxAbsolu = 7;
                                    // The index skips the first byte of the reply, plus the 3-byte
                                    // station header when a station is set.
                                    int idxRelatif = 1;
                                    //Détermination du nb d'octets parasites en tête de trame
                                    if (this.NoStation > 0 && this.NoStation <= 99)
                                    {
                                        idxAbsolu += 2 + 1;
                                        idxRelatif += 2 + 1;
                                    }
                                    // `idxAbsolu` matches the full acknowledgement frame length
                                    // used by `recoitAcquittement`: 7, plus 3 with a station, plus
                                    // 2 with a checksum.
                                    if (this.checksumActif) idxAbsolu += 2;
                                    // If an acknowledgement frame arrives before the data, its
                                    // block bytes are 0x30 0x30 and its code is one of the four
                                    // values `recoitAcquittement` handles. Any of those codes
                                    // turns acknowledgements on.
                                    if (reponse[(0 + idxRelatif)] == 0x2 && reponse[(1 + idxRelatif)] == 0x30 && reponse[(2 + idxRelatif)] == 0x30)
                                    {
                                        // Any other code after that header leaves acknowledgements
                                        // off.
                                        switch (reponse[(3 + idxRelatif)])
                                        {
                                            case 0X61:
                                            case 0X69:
                                            case 0X6E:
                                            case 0X6F:
                                                this.acquittementActif = true;
                                                break;
                                            default:
                                                this.acquittementActif = false;
                                                break;
                                        }
                                    }
                                    // The DSD block is looked for 10 bytes before the end, or 12
                                    // with a checksum, the same position `PoidsImmobilite` uses. A
                                    // read shorter than that gives a negative index, and the catch
                                    // below turns it into false.
                                    int wIndice = lgReponse - 10;
                                    if (this.checksumActif) wIndice -= 2;
                                    if (reponse[wIndice] == 0x2 && reponse[(wIndice + 1)] == 0x39 && reponse[(wIndice + 2)] == 0x39)
                                    {
                                        String wDSD = System.Text.Encoding.ASCII.GetString(reponse, wIndice + 3, 5);
                                        try
                                        {
                                            int dsd = Convert.ToInt32(wDSD);
                                            // The expected DSD length excludes the leading
                                            // acknowledgement frame. Example: 66 bytes received
                                            // with station and checksum leaves 66 - 12 = 54. The
                                            // DSD only has to parse as a number here; a zero still
                                            // passes.
                                            if (this.acquittementActif) this.longueurTrameReponseDSD = lgReponse - idxAbsolu;
                                            else this.longueurTrameReponseDSD = lgReponse;
                                            retour = true;
                                        }
                                        catch (Exception) { }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        retour = false;
                    }
                }
                finally
                {
                    Monitor.Exit(lockFctDemarrage);
                }
            }
            else
            {
                // Lock not taken: nothing was probed or changed.
                retour = false;
            }
            ecrireLog("InitialisationCommunication", "Fin : " + retour.ToString());
            // The settings are logged only after a successful discovery, so the log shows the
            // options the later reads will use.
            if (retour)
            {
                String messageLog = "checksumActif=" + checksumActif.ToString() + ";";
                messageLog += "acquittementActif=" + acquittementActif.ToString() + ";";
                messageLog += "longueurTrameReponseDSD=" + longueurTrameReponseDSD.ToString() + ";";
                ecrireLog("InitialisationCommunication", messageLog);
            }
            return retour;
        }
        #endregion
    }
}

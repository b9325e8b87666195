/*
 * Drives one weighing indicator at one station on a Liaison link by reading and writing two-byte
 * register addresses. The constructors fill the register addresses and the fonctionDisponible
 * flags, and the option board decides which relay and bulk-loading functions are switched on.
 * Weight reads go straight to a register in PoidsVolee. Zero, tare, date and stable-weight
 * requests go through ecritureCommande, which clears the command zone, writes the command and then
 * polls a response zone until the indicator answers. Loading cycles use their own command register
 * through ecritureCommandeChargement. Weights cross the link as integer counts scaled by
 * unitePoids and nbDecimal, and PoidsVolee refreshes both from each binary frame, so every
 * conversion uses the scale from the last successful binary read.
 */
using System;
using System.Text;
using RalroTix;
using NorreVel;

namespace ElroVex
{
    /// <summary>
    /// Implements the Indicateur operations for a single NoStation on a single Liaison. Most public
    /// methods report their outcome through an EReponseFonction value instead of throwing. An
    /// exception caught inside them leaves the status at ErreurInconnue, or at whatever status had
    /// already been set.
    /// </summary>
    public class Winstar : Indicateur
    {
        /// <summary>
        /// Register for the weight frame. The constructor sets it to 0x16 0x92, and the
        /// typeIndicateur setter switches it between that value and 0x11 0x00.
        /// </summary>
        private byte[] adresseLecturePoids = new byte[2];
        /// <summary>
        /// Register holding the low threshold as one 4-byte integer count. EcritureSeuilBas and
        /// LectureSeuilBas access it directly, without going through the command zone.
        /// </summary>
        private byte[] adresseSeuilBas = new byte[2];
        /// <summary>
        /// Command zone. ecritureCommande fills it with 40 zero bytes before it writes each new
        /// command.
        /// </summary>
        private byte[] adresseEcriture = new byte[2];
        /// <summary>
        /// Response zone polled by ecritureCommande. The first two bytes of the 38-byte answer are
        /// a status pair and the other 36 bytes are data.
        /// </summary>
        private byte[] adresseReponse = new byte[2];
        /// <summary>
        /// Input/output register whose address depends on the option board. With CarteOption.aucune
        /// it stays zero, and the relay methods then return FonctionIndisponible before reaching
        /// the link.
        /// </summary>
        private byte[] adresseEntreesSorties = new byte[2];
        /// <summary>
        /// Two-byte command register for loading cycles. ecritureCommandeChargement always writes
        /// zeros to it before writing the real command.
        /// </summary>
        private byte[] adresseCommandeChargement = new byte[2];
        /// <summary>
        /// Two status bytes that LectureEtatCycleChargement decodes by bit priority.
        /// </summary>
        private byte[] adresseLectureEtatChargement = new byte[2];
        /// <summary>
        /// Block of 12 bytes holding three 4-byte setpoints, written by DepartCycle before it
        /// starts a cycle.
        /// </summary>
        private byte[] adresseParametresChargement = new byte[2];
        /// <summary>
        /// Stays true until a successful binary read settles the model. If it is still true, the
        /// next successful read repeats the IDE200 probe in PoidsVolee.
        /// </summary>
        private bool estPremierPoidsVoleeReussi = true;

        /// <summary>
        /// NC means the model is not yet known. While the type is NC, PoidsVolee reads the 16-byte
        /// binary frame and may probe for an IDE200.
        /// </summary>
        private TypeIndicateur _typeIndicateur = TypeIndicateur.NC;

        public enum TypeIndicateur { IDM, IDE200, IDE250, IDE400, IDLC, NC }
        /// <summary>
        /// The private setter also moves the weight read address. Only the typed constructor and
        /// the detection in PoidsVolee assign it.
        /// </summary>
        public TypeIndicateur typeIndicateur
        {
            get { return this._typeIndicateur; }
            private set
            {
                this._typeIndicateur = value;
                // IDE200 and IDM read the weight at 0x11 0x00. Every other value, NC included,
                // goes back to 0x16 0x92, so setting NC again after a failed probe restores the
                // default address.
                if (this._typeIndicateur == TypeIndicateur.IDE200 || this._typeIndicateur == TypeIndicateur.IDM)
                {
                    adresseLecturePoids[0] = 0x11;
                    adresseLecturePoids[1] = 0x00;
                }
                else
                {
                    adresseLecturePoids[0] = 0x16;
                    adresseLecturePoids[1] = 0x92;
                }
            }
        }
        /// <summary>
        /// The option board decides which relay and cycle functions are enabled, and where the
        /// input/output register sits.
        /// </summary>
        public enum CarteOption { aucune, chargementVrac, carte4I4O }
        public CarteOption carteOption { get; private set; } = CarteOption.aucune;

        /// <summary>
        /// Sets every register address and the function flags that do not depend on the model. The
        /// type stays NC, so the weight read address starts at 0x16 0x92 until the typed overload
        /// or detection changes it.
        /// </summary>
        public Winstar(int Id, string Libelle, Liaison Liaison, int NoStation, bool Actif, CarteOption CarteOption = CarteOption.aucune) : 
            base(Id, Libelle, Liaison, NoStation, Actif)
        {
            this.carteOption = CarteOption;

            // Same value that the typeIndicateur setter uses for NC and the larger models, so an
            // untyped instance reads the binary frame.
            adresseLecturePoids[0] = 0x16;
            adresseLecturePoids[1] = 0x92;
            adresseSeuilBas[0] = 0x11;
            adresseSeuilBas[1] = 0x26;
            adresseEcriture[0] = 0x28;
            adresseEcriture[1] = 0x00;
            adresseReponse[0] = 0x28;
            adresseReponse[1] = 0x02;

            this.adresseLectureEtatChargement[0] = 0x17;
            this.adresseLectureEtatChargement[1] = 0x14;
            this.adresseCommandeChargement[0] = 0x17;
            this.adresseCommandeChargement[1] = 0x22;
            this.adresseParametresChargement[0] = 0x17;
            this.adresseParametresChargement[1] = 0x16;

            // Functions enabled for every board. Each flag is indexed by the integer value of its
            // FonctionIndicateur member.
            this.fonctionDisponible[(int)FonctionIndicateur.testLiaison] = true;
            this.fonctionDisponible[(int)FonctionIndicateur.poidsVolee] = true;
            this.fonctionDisponible[(int)FonctionIndicateur.poidsImmobilite] = true;
            this.fonctionDisponible[(int)FonctionIndicateur.miseAZero] = true;
            this.fonctionDisponible[(int)FonctionIndicateur.effacementTare] = true;
            this.fonctionDisponible[(int)FonctionIndicateur.tareSemiAutomatique] = true;
            this.fonctionDisponible[(int)FonctionIndicateur.tareManuelle] = true;
            this.fonctionDisponible[(int)FonctionIndicateur.ecritureSeuilBas] = true;
            this.fonctionDisponible[(int)FonctionIndicateur.lectureSeuilBas] = true;

            // chargementVrac enables the cycle commands and the reading of input and output
            // relays, with the register at 0x17 0x12. carte4I4O enables reading and writing of
            // output relays, with the register at 0x16 0x8A. aucune adds no function and leaves
            // the I/O address at zero.
            switch (carteOption)
            {
                case CarteOption.chargementVrac:
                    this.fonctionDisponible[(int)FonctionIndicateur.departCycle] = true;
                    this.fonctionDisponible[(int)FonctionIndicateur.suspensionCycle] = true;
                    this.fonctionDisponible[(int)FonctionIndicateur.repriseCycle] = true;
                    this.fonctionDisponible[(int)FonctionIndicateur.annulationCycle] = true;
                    this.fonctionDisponible[(int)FonctionIndicateur.lectureEtatCycle] = true;
                    this.fonctionDisponible[(int)FonctionIndicateur.lectureRelaisEntree] = true;
                    this.fonctionDisponible[(int)FonctionIndicateur.lectureRelaisSortie] = true;
                    adresseEntreesSorties[0] = 0x17;
                    adresseEntreesSorties[1] = 0x12;
                    break;
                case CarteOption.carte4I4O:
                    this.fonctionDisponible[(int)FonctionIndicateur.lectureRelaisSortie] = true;
                    this.fonctionDisponible[(int)FonctionIndicateur.ecritureRelaisSortie] = true;
                    adresseEntreesSorties[0] = 0x16;
                    adresseEntreesSorties[1] = 0x8A;
                    // Four entries each, matching relay numbers 1 to 4, which are the only numbers
                    // the relay methods treat as valid.
                    this.entrees = new bool[4];
                    this.sorties = new bool[4];
                    break;
                default:

                    break;
            }

            // Any failure while logging is swallowed, so building the object never fails because
            // of the log.
            try
            {
                string sLog = "NoStation=" + this.NoStation.ToString() + ";";
                sLog += "CarteOption=" + carteOption.ToString() + ";";
                ecrireLog("Constructeur Winstar", sLog);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs the untyped constructor first, then assigns the type. For IDE200 and IDM this moves
        /// the weight read address to 0x11 0x00. For IDM only the poidsVolee flag is cleared;
        /// PoidsVolee itself stays callable and TestLiaison still goes through it.
        /// </summary>
        public Winstar(int Id, string Libelle, Liaison Liaison, int NoStation, bool Actif, TypeIndicateur TIndicateur, CarteOption CarteOption = CarteOption.aucune) : 
            this(Id, Libelle, Liaison, NoStation, Actif, CarteOption)
        {
            typeIndicateur = TIndicateur;
            if (typeIndicateur == TypeIndicateur.IDM)
            {
                this.fonctionDisponible[(int)FonctionIndicateur.poidsVolee] = false;
            }
        }

        /// <summary>
        /// The link counts as working exactly when a weight read succeeds. Because of this, a test
        /// also refreshes the weights and can trigger model detection.
        /// </summary>
        public override EReponseFonction TestLiaison()
        {
            return PoidsVolee();
        }

        /// <summary>
        /// Takes the Liaison lock, reads the weight frame, and updates the status flags and brut,
        /// tare and net in kilograms. IDE200 frames are 20 ASCII bytes and every other type gets a
        /// 16-byte binary frame. Returns ErreurCommunication when there is no link, the lock is
        /// refused or the read fails. A short frame leaves ErreurInconnue and keeps the previous
        /// weights.
        /// </summary>
        public override EReponseFonction PoidsVolee()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            DateTime debutOp = DateTime.Now;
            string sLog = "";
            try
            {
                // Twenty bytes hold either frame length.
                byte[] reponse = new byte[20];
                int nbOctetsLus = 0;

                if (this.Liaison != null)
                {
                    // The lock covers the read and any probe that follows it. The finally block
                    // releases it even if decoding throws.
                    if (this.Liaison.verrouilleRessource(attenteVerrouRessourceLiaison, "Winstar.PoidsVolee"))
                    {
                        try
                        {
                        // IDE200 layout: two status bytes, then three fields each made of one sign
                        // byte and five ASCII digits.
                        if (this.typeIndicateur == TypeIndicateur.IDE200)
                        {
                            int nbOctetsALire = 20;
                            if (this.Liaison.lire(this.NoStation, this.adresseLecturePoids, nbOctetsALire, ref reponse, ref nbOctetsLus))
                            {
                                sLog = "Reponse=";
                                sLog += FichierLog.ToHexString(reponse, nbOctetsLus);
                                sLog += ";";
                                // Only a complete frame is decoded. A short frame returns
                                // ErreurInconnue without touching the flags or the weights.
                                if (nbOctetsLus == nbOctetsALire)
                                {
                                    // Bit meanings are the same as in the binary branch. detarage
                                    // is bit 0 of byte 0 OR bit 0 of byte 1, and surcharge is bit
                                    // 5 of byte 0 OR bit 1 of byte 1. For example, byte 0 = 0x41
                                    // sets both immobilite and detarage.
                                    bool detarageNeg   = Convert.ToBoolean(reponse[1] & 0b00000001);
                                    bool detarageSeu   = Convert.ToBoolean(reponse[1] & 0b00000010);
                                    this.zeroCorrect   = Convert.ToBoolean(reponse[1] & 0b00100000);
                                    this.affichageBrut = Convert.ToBoolean(reponse[1] & 0b01000000);
                                    bool detarageNeg0  = Convert.ToBoolean(reponse[0] & 0b00000001);
                                    this.erreurReference = Convert.ToBoolean(reponse[0] & 0b00001000);
                                    bool surcharge1    = Convert.ToBoolean(reponse[0] & 0b00100000);
                                    this.immobilite    = Convert.ToBoolean(reponse[0] & 0b01000000);
                                    this.detarage = detarageNeg0 | detarageNeg;
                                    this.surcharge = surcharge1 | detarageSeu;

                                    // Gross digits are at bytes 3 to 7 with the sign at byte 2;
                                    // tare is at 9 to 13 with the sign at 8; net is at 15 to 19
                                    // with the sign at 14. A non-digit makes Convert.ToInt32
                                    // throw, and the outer catch then returns ErreurInconnue. This
                                    // branch does not update unitePoids or nbDecimal, so it keeps
                                    // the scale from an earlier binary read.
                                    string sBrut = "";
                                    for (int i = 3; i < 8; i++)
                                    {
                                        sBrut += Convert.ToChar(reponse[i]).ToString();
                                    }
                                    // A '-' sign byte negates the scaled value. Any other sign
                                    // byte counts as positive, so "-00125" with one decimal in
                                    // kilograms gives -12.5.
                                    if (reponse[2] == Convert.ToByte('-'))
                                        this.brut = -1 * this.PoidsIndicateurToKilogramme(Convert.ToInt32(sBrut));
                                    else
                                        this.brut = this.PoidsIndicateurToKilogramme(Convert.ToInt32(sBrut));

                                    string sTare = "";
                                    for (int i = 9; i < 14; i++)
                                    {
                                        sTare += Convert.ToChar(reponse[i]).ToString();
                                    }
                                    if (reponse[8] == Convert.ToByte('-'))
                                        this.tare = -1 * this.PoidsIndicateurToKilogramme(Convert.ToInt32(sTare));
                                    else
                                        this.tare = this.PoidsIndicateurToKilogramme(Convert.ToInt32(sTare));

                                    string sNet = "";
                                    for (int i = 15; i < 20; i++)
                                    {
                                        sNet += Convert.ToChar(reponse[i]).ToString();
                                    }
                                    if (reponse[14] == Convert.ToByte('-'))
                                        this.net = -1 * this.PoidsIndicateurToKilogramme(Convert.ToInt32(sNet));
                                    else
                                        this.net = this.PoidsIndicateurToKilogramme(Convert.ToInt32(sNet));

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
                            // Binary layout: status bytes at 0 and 1, decimal count at 2, unit at
                            // 3, and three 4-byte integers at offsets 4, 8 and 12.
                            int nbOctetsALire = 16;
                            if (this.Liaison.lire(this.NoStation, this.adresseLecturePoids, nbOctetsALire, ref reponse, ref nbOctetsLus))
                            {
                                sLog = "Reponse=";
                                sLog += FichierLog.ToHexString(reponse, nbOctetsLus);
                                sLog += ";";
                                if (nbOctetsLus == nbOctetsALire)
                                {
                                    // Only the value 0x74 selects tonnes and any other byte means
                                    // kilograms. The gram unit can never come from this frame.
                                    if (reponse[3] == 0x74)
                                        this.unitePoids = UnitePoids.tonne;
                                    else
                                        this.unitePoids = UnitePoids.kilogramme;

                                    // Values 1 to 3 give that many decimals. Any other byte, not
                                    // just 0x00, gives zero decimals.
                                    switch (reponse[2])
                                    {
                                        case 0x03:
                                            this.nbDecimal = 3;
                                            break;
                                        case 0x02:
                                            this.nbDecimal = 2;
                                            break;
                                        case 0x01:
                                            this.nbDecimal = 1;
                                            break;
                                        default://0x00
                                            this.nbDecimal = 0;
                                            break;
                                    }

                                    bool detarageNeg = Convert.ToBoolean(reponse[1] & 0b00000001);
                                    bool detarageSeu = Convert.ToBoolean(reponse[1] & 0b00000010);
                                    this.zeroCorrect = Convert.ToBoolean(reponse[1] & 0b00100000);
                                    this.affichageBrut = Convert.ToBoolean(reponse[1] & 0b01000000);
                                    bool detarageNeg0 = Convert.ToBoolean(reponse[0] & 0b00000001);
                                    this.erreurReference = Convert.ToBoolean(reponse[0] & 0b00001000);
                                    bool surcharge1 = Convert.ToBoolean(reponse[0] & 0b00100000);
                                    this.immobilite = Convert.ToBoolean(reponse[0] & 0b01000000);
                                    this.detarage = detarageNeg0 | detarageNeg;
                                    this.surcharge = surcharge1 | detarageSeu;

                                    // Runs after unit and decimals are set, so the counts are
                                    // scaled with this frame's own scale. For example, a count of
                                    // 12345 with two decimals in kilograms gives 123.45 kg, and in
                                    // tonnes with three decimals gives 12345 kg.
                                    this.brut = this.PoidsIndicateurToKilogramme(NorreVel.ConversionTableauOctets.ToInt32(reponse, 4));
                                    this.tare = this.PoidsIndicateurToKilogramme(ConversionTableauOctets.ToInt32(reponse, 8));
                                    this.net = this.PoidsIndicateurToKilogramme(ConversionTableauOctets.ToInt32(reponse, 12));

                                    retour = EReponseFonction.FonctionReussie;

                                    // Detection runs only while the flag is still true. An untyped
                                    // indicator reading exactly zero gross is tried as an IDE200:
                                    // the weight address is switched, the frame is read again, and
                                    // the result is confirmed when that gross is nonzero and
                                    // equals pBrut from a stable-weight request. Any other outcome
                                    // sets NC again and leaves the flag true. A typed indicator,
                                    // or a nonzero first gross, clears the flag for good.
                                    if (this.estPremierPoidsVoleeReussi)
                                    {
                                        if (this.typeIndicateur == TypeIndicateur.NC && this.brut == 0)
                                        {
                                            this.typeIndicateur = TypeIndicateur.IDE200;
                                            bool trouve = false;
                                            // This nested call runs the IDE200 branch, which has
                                            // no detection step, so it cannot recurse further. The
                                            // weights it reads stay in place even when the type is
                                            // set back to NC.
                                            if (this.PoidsVolee() == EReponseFonction.FonctionReussie)
                                            {
                                                if (this.brut != 0)
                                                {
                                                    if (this.PoidsImmobilite() == EReponseFonction.FonctionReussie)
                                                    {
                                                        // pBrut is written by PoidsImmobilite only when that
                                                        // request succeeds with a positive DSD number.
                                                        if (this.brut == pBrut)
                                                        {
                                                            trouve = true;
                                                            this.estPremierPoidsVoleeReussi = false;
                                                        }
                                                    }
                                                }
                                            }
                                            if (!trouve) this.typeIndicateur = TypeIndicateur.NC;
                                        }
                                        else
                                        {
                                            this.estPremierPoidsVoleeReussi = false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                retour = EReponseFonction.ErreurCommunication;
                            }
                        }
                        }
                        finally
                        {
                            this.Liaison.deverrouilleRessource();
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

                // Throttles logging of successes. The counter is decremented on each success, and
                // a line is written only when it was below 1, after which it is reset to
                // trameTropCyclique1TrameSurX. With a value of 10, one success out of every 11 is
                // logged. Any failure sets the counter to zero, so failures and the next success
                // are always logged.
                try
                {
                    bool log = true;
                    if (retour == EReponseFonction.FonctionReussie)
                    {
                        if ((this.nbTrameTropCycliqueReussie--) < 1)
                            this.nbTrameTropCycliqueReussie = trameTropCyclique1TrameSurX;
                        else log = false;
                    }
                    else this.nbTrameTropCycliqueReussie = 0;

                    if (log)
                    {
                        string sLog2 = "retour=" + retour.ToString() + ";";
                        TimeSpan unTS = DateTime.Now - debutOp;
                        sLog2 += "Duree=" + unTS.TotalMilliseconds.ToString() + " ms;";
                        // sLog holds the hex dump of the frame only when the read itself
                        // succeeded; otherwise it stays empty.
                        sLog2 += "Reception=" + sLog;
                        this.ecrireLog(("PoidsVolee: "), sLog2);
                    }
                }
                catch (Exception) { }
            }
            catch (Exception) { }
            return retour;
        }

        /// <summary>
        /// Sends command 0x00 0x40 and decodes the 36 answer bytes as ASCII. Gross, tare and net
        /// are 6 characters each at offsets 0, 6 and 12, the DSD number is 6 characters at 18, and
        /// the date fields are 2 characters each from 24. The results are stored in pBrut, pTare,
        /// pNet, noDSD and pDateHeure only when the DSD number is positive.
        /// </summary>
        public override EReponseFonction PoidsImmobilite()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            ecrireLog("PoidsImmobilite Début", "");

            // 38 bytes meets the 36-byte minimum that ecritureCommande checks before it accepts a
            // buffer.
            byte[] reponse = new byte[38];
            retour = this.ecritureCommande(new byte[] { 0x00, 0x40 }, ref reponse);

            if (retour == EReponseFonction.FonctionReussie)
            {
                // A weight field that does not parse becomes 0 through StringToKilogramme. A DSD
                // field that does not parse throws from Convert.ToInt32 and ends in the catch
                // below, which resets the stored values and returns ErreurInconnue.
                try
                {
                    //Brut
                    decimal brut = this.StringToKilogramme(System.Text.Encoding.ASCII.GetString(reponse, 0, 6));//6
                    //Tare
                    decimal tare = this.StringToKilogramme(System.Text.Encoding.ASCII.GetString(reponse, 6, 6));//6
                    //Net
                    decimal net = this.StringToKilogramme(System.Text.Encoding.ASCII.GetString(reponse, 12, 6));//6
                    //DSD final
                    int noDSD = Convert.ToInt32(System.Text.Encoding.ASCII.GetString(reponse, 18, 6));
                    //Date heure DSD final
                    DateTime dateHeure = DateTime.Now;
                    // The date is built only when the day field parses to more than zero. Field
                    // order is day, month, year, hour, minute, second, and the year is two digits
                    // added to 2000. A bad field or an impossible date is caught, and the current
                    // time is kept instead.
                    try
                    {
                        int jour = 0;
                        if (int.TryParse(System.Text.Encoding.ASCII.GetString(reponse, 24, 2), out jour))
                        {
                            if (jour > 0)
                            {
                                dateHeure = new DateTime(2000 + Convert.ToInt32(System.Text.Encoding.ASCII.GetString(reponse, 28, 2)), /*année*/
                                    Convert.ToInt32(System.Text.Encoding.ASCII.GetString(reponse, 26, 2)),/*mois*/
                                    Convert.ToInt32(System.Text.Encoding.ASCII.GetString(reponse, 24, 2)),/*jour*/
                                    Convert.ToInt32(System.Text.Encoding.ASCII.GetString(reponse, 30, 2)),/*heure*/
                                    Convert.ToInt32(System.Text.Encoding.ASCII.GetString(reponse, 32, 2)),/*minute*/
                                    Convert.ToInt32(System.Text.Encoding.ASCII.GetString(reponse, 34, 2)));/*seconde*/
                            }
                        }
                    }
                    catch (Exception) { }

                    // A DSD number of zero or less means the indicator returned no stored
                    // weighing, so the stored values are reset and ErreurCommandeImpossible is
                    // returned.
                    if (noDSD > 0)
                    {
                        this.noDSD = noDSD;
                        this.pBrut = brut;
                        this.pNet = net;
                        this.pTare = tare;
                        this.pDateHeure = dateHeure;
                    }
                    else
                    {
                        this.noDSD = -1;
                        this.pBrut = 0;
                        this.pNet = 0;
                        this.pTare = 0;
                        this.pDateHeure = DateTime.Now;
                        retour = EReponseFonction.ErreurCommandeImpossible;
                    }
                }
                catch (Exception)
                {
                    // Same reset as the non-positive DSD case, but reported as ErreurInconnue.
                    this.noDSD = -1;
                    this.pBrut = 0;
                    this.pNet = 0;
                    this.pTare = 0;
                    this.pDateHeure = DateTime.Now;
                    retour = EReponseFonction.ErreurInconnue;
                }
            }

            ecrireLog("PoidsImmobilite Fin", "");
            return retour;
        }

        /// <summary>
        /// Command 0x00 0x02. The answer data goes into the scratch buffer of the short
        /// ecritureCommande overload and is discarded.
        /// </summary>
        public override EReponseFonction MiseAZero()
        {
            return this.ecritureCommande(new byte[] { 0x00, 0x02 });
        }

        /// <summary>
        /// Command 0x00 0x01, with the answer data discarded as in MiseAZero.
        /// </summary>
        public override EReponseFonction TareSemiAutomatique()
        {
            return this.ecritureCommande(new byte[] { 0x00, 0x01 });
        }

        /// <summary>
        /// Frame of 10 bytes: command 0x00 0x04, two zero bytes, five ASCII digits holding the tare
        /// as an indicator count, then the mode byte. For example, 12.5 kg with one decimal in
        /// kilograms becomes the count 125 and is sent as "00125".
        /// </summary>
        public override EReponseFonction TareManuelle(decimal tare)
        {
            byte[] commande = new byte[10];
            commande[0] = 0x00;
            commande[1] = 0x04;
            commande[2] = 0x00;
            commande[3] = 0x00;
            // The count is left-padded with zeros to five characters. Only the first five
            // characters are copied into bytes 4 to 8.
            string sPoids = KilogrammeToString(tare, 5);
            //Conversion du poids en string en byte
            for (int i = 0; i < 5; i++)
            {
                commande[4 + i] = Convert.ToByte(sPoids[i]);
            }
            commande[9] = 0x20;//Mode de tare ISO
            return this.ecritureCommande(commande);
        }

        /// <summary>
        /// Command 0x00 0x08, with no answer data kept.
        /// </summary>
        public override EReponseFonction EffacementTare()
        {
            return this.ecritureCommande(new byte[] { 0x00, 0x08 });
        }

        /// <summary>
        /// Writes the threshold as one 4-byte count straight to its register, without the command
        /// zone or the Liaison lock. The count uses the current scale, so 500 kg in tonnes with
        /// three decimals gives 500 × 0.001 × 1000 = 500. A conversion overflow is caught and
        /// leaves ErreurInconnue.
        /// </summary>
        public override EReponseFonction EcritureSeuilBas(decimal seuil)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            try
            {
                if (this.Liaison != null)
                {
                    byte[] donnees = new byte[4];
                    NorreVel.ConversionTableauOctets.GetBytes(ref donnees, 0, this.KilogrammeToPoidsIndicateur(seuil));
                    if (this.Liaison.ecrire(this.NoStation, this.adresseSeuilBas, donnees, 4))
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
            catch (Exception) { }
            return retour;
        }

        /// <summary>
        /// Reads the 4-byte register as an unsigned value, converts it to int and scales it to
        /// kilograms. A value above int.MaxValue makes Convert.ToInt32 throw and ends as
        /// ErreurInconnue. A short read also leaves ErreurInconnue, and in both cases seuil keeps
        /// its input value.
        /// </summary>
        public override EReponseFonction LectureSeuilBas(ref decimal seuil)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue; ;
            try
            {
                if (this.Liaison != null)
                {
                    byte[] donnees = new byte[4];
                    int nbLu = 0;
                    if (this.Liaison.lire(this.NoStation, this.adresseSeuilBas, donnees.Length, ref donnees, ref nbLu))
                    {
                        if (nbLu == donnees.Length)
                        {
                            seuil = this.PoidsIndicateurToKilogramme(Convert.ToInt32(NorreVel.ConversionTableauOctets.ToUInt32(donnees, 0)));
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
            catch (Exception) { }
            return retour;
        }

        /// <summary>
        /// Frame of 16 bytes: command 0x01 0x00, then a function byte and a mode byte, then 12
        /// ASCII characters in ddMMyyHHmmss order written from byte 4 onward.
        /// </summary>
        public override EReponseFonction EcritureDateHeure(System.DateTime dateHeure)
        {
            byte[] commande = new byte[16];
            commande[0] = 0x01;
            commande[1] = 0x00;
            commande[2] = 0x00;//fonctions HH:MM:SS JJ/MM/AA
            commande[3] = 0x00;//mode normal
            string sDateHeure = dateHeure.ToString("ddMMyyHHmmss");
            //Conversion de la date heure en string en byte
            for (int i = 0; i < sDateHeure.Length; i++)
            {
                commande[4 + i] = Convert.ToByte(sDateHeure[i]);
            }
            return this.ecritureCommande(commande);
        }

        /// <summary>
        /// Available only with the chargementVrac board. The two I/O bytes are read and bits 0 to 3
        /// of byte 0 give inputs 1 to 4. Any other relay number sets actif to false but still
        /// returns FonctionReussie. A short read leaves ErreurInconnue.
        /// </summary>
        public override EReponseFonction LectureRelaisEntree(int noRelais, ref bool actif)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            if (this.carteOption == CarteOption.chargementVrac)
            {
                if (this.Liaison != null)
                {
                    byte[] donnees = new byte[2];
                    int nbLu = 0;
                    if (this.Liaison.lire(this.NoStation, this.adresseEntreesSorties, donnees.Length, ref donnees, ref nbLu))
                    {
                        if (nbLu == donnees.Length)
                        {
                            switch (noRelais)
                            {
                                case 1:
                                    actif = Convert.ToBoolean(donnees[0] & 0b00000001);
                                    break;
                                case 2:
                                    actif = Convert.ToBoolean(donnees[0] & 0b00000010);
                                    break;
                                case 3:
                                    actif = Convert.ToBoolean(donnees[0] & 0b00000100);
                                    break;
                                case 4:
                                    actif = Convert.ToBoolean(donnees[0] & 0b00001000);
                                    break;
                                default:
                                    actif = false;
                                    break;
                            }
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
            else
            {
                retour = EReponseFonction.FonctionIndisponible;
            }
            return retour;
        }

        /// <summary>
        /// Works with either option board, each at its own I/O address. Outputs are bits 0 to 3 of
        /// byte 1; any other relay number gives false but still returns success.
        /// </summary>
        public override EReponseFonction LectureRelaisSortie(int noRelais, ref bool actif)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            if (this.carteOption == CarteOption.carte4I4O || this.carteOption == CarteOption.chargementVrac)
            {
                if (this.Liaison != null)
                {
                    byte[] donnees = new byte[2];
                    int nbLu = 0;
                    if (this.Liaison.lire(this.NoStation, this.adresseEntreesSorties, donnees.Length, ref donnees, ref nbLu))
                    {
                        if (nbLu == donnees.Length)
                        {
                            switch (noRelais)
                            {
                                case 1:
                                    actif = Convert.ToBoolean(donnees[1] & 0b00000001);
                                    break;
                                case 2:
                                    actif = Convert.ToBoolean(donnees[1] & 0b00000010);
                                    break;
                                case 3:
                                    actif = Convert.ToBoolean(donnees[1] & 0b00000100);
                                    break;
                                case 4:
                                    actif = Convert.ToBoolean(donnees[1] & 0b00001000);
                                    break;
                                default:
                                    actif = false;
                                    break;
                            }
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
            else
            {
                retour = EReponseFonction.FonctionIndisponible;
            }
            return retour;
        }

        /// <summary>
        /// Only the carte4I4O board supports this. The method reads both I/O bytes, sets or clears
        /// one bit of byte 1, and writes both bytes back, so the other outputs keep the state that
        /// was just read. For example, byte 1 = 0x05 with relay 2 switched on becomes 0x07.
        /// </summary>
        public override EReponseFonction EcritureRelaisSortie(int noRelais, bool actif)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            if (this.carteOption == CarteOption.carte4I4O)
            {
                if (this.Liaison != null)
                {
                    byte[] donnees = new byte[2];
                    int nbLu = 0;
                    if (this.Liaison.lire(this.NoStation, this.adresseEntreesSorties, donnees.Length, ref donnees, ref nbLu))
                    {
                        if (nbLu == donnees.Length)
                        {
                            if (actif)
                            {
                                switch (noRelais)
                                {
                                    case 1:
                                        donnees[1] = Convert.ToByte(donnees[1] | 0b00000001);
                                        break;
                                    case 2:
                                        donnees[1] = Convert.ToByte(donnees[1] | 0b00000010);
                                        break;
                                    case 3:
                                        donnees[1] = Convert.ToByte(donnees[1] | 0b00000100);
                                        break;
                                    case 4:
                                        donnees[1] = Convert.ToByte(donnees[1] | 0b00001000);
                                        break;
                                    default:
                                        // An unknown relay number returns before anything is
                                        // written, so the outputs are left untouched.
                                        return EReponseFonction.ErreurCommandeImpossible;
                                }
                            }
                            else
                            {
                                switch (noRelais)
                                {
                                    case 1:
                                        // Clearing uses a mask with every bit set except the
                                        // target one. For example, 0x07 with relay 1 switched off
                                        // becomes 0x06.
                                        donnees[1] = Convert.ToByte(donnees[1] & 0b11111110);
                                        break;
                                    case 2:
                                        donnees[1] = Convert.ToByte(donnees[1] & 0b11111101);
                                        break;
                                    case 3:
                                        donnees[1] = Convert.ToByte(donnees[1] & 0b11111011);
                                        break;
                                    case 4:
                                        donnees[1] = Convert.ToByte(donnees[1] & 0b11110111);
                                        break;
                                    default:
                                        return EReponseFonction.ErreurCommandeImpossible;
                                }
                            }
                            // Both bytes are written back, including byte 0 exactly as it was
                            // read.
                            if (this.Liaison.ecrire(this.NoStation, this.adresseEntreesSorties, donnees, donnees.Length))
                                retour = EReponseFonction.FonctionReussie;
                            else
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
                retour = EReponseFonction.FonctionIndisponible;
            }
            return retour;
        }

        /// <summary>
        /// Writes the three setpoints as 4-byte counts at offsets 0, 4 and 8 of the parameter
        /// block, then sends the start command. 0x01 0x01 starts on gross and 0x00 0x01 starts
        /// otherwise. If the parameter write fails, no start command is sent.
        /// </summary>
        public override EReponseFonction DepartCycle(bool ChargementBrut, decimal consigne, decimal pv, decimal edj)
        {
            if (this.Liaison != null)
            {
                byte[] donnees = new byte[12];
                NorreVel.ConversionTableauOctets.GetBytes(ref donnees, 0, this.KilogrammeToPoidsIndicateur(consigne));
                NorreVel.ConversionTableauOctets.GetBytes(ref donnees, 4, this.KilogrammeToPoidsIndicateur(pv));
                NorreVel.ConversionTableauOctets.GetBytes(ref donnees, 8, this.KilogrammeToPoidsIndicateur(edj));
                if (this.Liaison.ecrire(this.NoStation, this.adresseParametresChargement, donnees, donnees.Length))
                {
                    if (ChargementBrut)
                        return this.ecritureCommandeChargement(new byte[] { 0x01, 0x01 });
                    else
                        return this.ecritureCommandeChargement(new byte[] { 0x00, 0x01 });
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
        /// Command 0x00 0x04 on the loading register. Success only means the writes were accepted,
        /// because this register is never polled for an answer.
        /// </summary>
        public override EReponseFonction SuspensionCycle()
        {
            return this.ecritureCommandeChargement(new byte[] { 0x00, 0x04 });
        }

        /// <summary>
        /// Command 0x00 0x02 on the loading register.
        /// </summary>
        public override EReponseFonction RepriseCycle()
        {
            return this.ecritureCommandeChargement(new byte[] { 0x00, 0x02 });
        }

        /// <summary>
        /// Command 0x00 0x08 on the loading register.
        /// </summary>
        public override EReponseFonction AnnulationCycle()
        {
            return this.ecritureCommandeChargement(new byte[] { 0x00, 0x08 });
        }

        /// <summary>
        /// Decodes the two status bytes by priority, and the first bit that matches wins. The error
        /// bits 7 to 4 of byte 0 come first, then bits 7, 5, 4, 2, 1 and 0 of byte 1. For example,
        /// 0x00 0x22 gives pv, because bit 5 is checked before bit 1.
        /// </summary>
        public override EReponseFonction LectureEtatCycleChargement(ref EtatCycleChargement etatCycle)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            byte[] reponse = new byte[2];
            int nbLu = 0;
            if (this.Liaison != null)
            {
                if (this.Liaison.lire(this.NoStation, this.adresseLectureEtatChargement, reponse.Length, ref reponse, ref nbLu))
                {
                    if (nbLu == reponse.Length)
                    {
                        retour = EReponseFonction.FonctionReussie;
                        // Two zero bytes mean no cycle is running.
                        if (reponse[0] == 0x00 && reponse[1] == 0x00)
                        {
                            etatCycle = EtatCycleChargement.rienEnCours;
                        }
                        else
                        {
                            // Nonzero bytes with none of the listed bits set, such as 0x00 0x40,
                            // still return FonctionReussie and leave etatCycle as it was passed
                            // in.
                            if (Convert.ToByte(reponse[0] & 0b10000000) == 0b10000000)
                            {
                                etatCycle = EtatCycleChargement.cycleAnnule;
                            }
                            else if (Convert.ToByte(reponse[0] & 0b01000000) == 0b01000000)
                            {
                                etatCycle = EtatCycleChargement.erreurPoidsPontBascule;
                            }
                            else if (Convert.ToByte(reponse[0] & 0b00100000) == 0b00100000)
                            {
                                etatCycle = EtatCycleChargement.erreurValeurConsigne;
                            }
                            else if (Convert.ToByte(reponse[0] & 0b00010000) == 0b00010000)
                            {
                                etatCycle = EtatCycleChargement.erreurConsigneAZero;
                            }
                            else if (Convert.ToByte(reponse[1] & 0b10000000) == 0b10000000)
                            {
                                etatCycle = EtatCycleChargement.cycleSuspendu;
                            }
                            else if (Convert.ToByte(reponse[1] & 0b00100000) == 0b00100000)
                            {
                                etatCycle = EtatCycleChargement.pv;
                            }
                            else if (Convert.ToByte(reponse[1] & 0b00010000) == 0b00010000)
                            {
                                etatCycle = EtatCycleChargement.gv;
                            }
                            else if (Convert.ToByte(reponse[1] & 0b00000100) == 0b00000100)
                            {
                                etatCycle = EtatCycleChargement.tarageOk;
                            }
                            else if (Convert.ToByte(reponse[1] & 0b00000010) == 0b00000010)
                            {
                                etatCycle = EtatCycleChargement.autoriseACharger;
                            }
                            else if (Convert.ToByte(reponse[1] & 0b00000001) == 0b00000001)
                            {
                                etatCycle = EtatCycleChargement.chargementEnCours;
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
            return retour;
        }

        /// <summary>
        /// Turns an indicator count into kilograms. The factor is 0.001 for grams, 1000 for tonnes
        /// and 1 otherwise, then divided by 10, 100 or 1000 for one to three decimals. For example,
        /// a count of 2500 in tonnes with two decimals gives 2500 × 10 = 25000 kg.
        /// </summary>
        private decimal PoidsIndicateurToKilogramme(int poids)
        {
            decimal coefUnite = 1;
            switch (this.unitePoids)
            {
                case UnitePoids.gramme:
                    coefUnite = Convert.ToDecimal(0.001);
                    break;
                case UnitePoids.tonne:
                    coefUnite = 1000;
                    break;
            }
            switch (this.nbDecimal)
            {
                case 1:
                    coefUnite = coefUnite / 10;
                    break;
                case 2:
                    coefUnite = coefUnite / 100;
                    break;
                case 3:
                    coefUnite = coefUnite / 1000;
                    break;
                default:
                    break;
            }
            return Convert.ToDecimal(poids) * coefUnite;
        }

        /// <summary>
        /// Inverse of PoidsIndicateurToKilogramme. Convert.ToInt32 on a decimal rounds to the
        /// nearest integer, with ties going to the even one, and throws OverflowException when the
        /// result falls outside int. For example, 12.345 kg with two decimals in kilograms gives
        /// 1234.5, which becomes 1234.
        /// </summary>
        private int KilogrammeToPoidsIndicateur(decimal poids)
        {
            decimal coefUnite = 1;
            switch (this.unitePoids)
            {
                case UnitePoids.gramme:
                    coefUnite = 1000;
                    break;
                case UnitePoids.tonne:
                    coefUnite = Convert.ToDecimal(0.001);
                    break;
            }
            switch (this.nbDecimal)
            {
                case 1:
                    coefUnite = coefUnite * 10;
                    break;
                case 2:
                    coefUnite = coefUnite * 100;
                    break;
                case 3:
                    coefUnite = coefUnite * 1000;
                    break;
                default:
                    break;
            }
            return Convert.ToInt32(poids * coefUnite);
        }

        /// <summary>
        /// Builds a format string of longueur zeros, so the count is left-padded to at least that
        /// many digits. For example, 125 with a length of 5 gives "00125". A length of zero returns
        /// an empty string without converting anything.
        /// </summary>
        private string KilogrammeToString(decimal poids, UInt16 longueur)
        {
            if (longueur == 0)
                return "";

            string aFormate = "";

            for (int i = 0; i < longueur; i++)
            {
                aFormate = aFormate + "0";
            }
            return this.KilogrammeToPoidsIndicateur(poids).ToString(aFormate);
        }

        /// <summary>
        /// Parses an ASCII field as an integer count and scales it. Text that does not parse gives
        /// 0 kg instead of throwing.
        /// </summary>
        private decimal StringToKilogramme(string sPoids)
        {
            int iPoids = 0;
            if (int.TryParse(sPoids, out iPoids))
            {
                return this.PoidsIndicateurToKilogramme(iPoids);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// For commands whose answer data is not needed. It supplies a 36-byte scratch buffer, the
        /// minimum the full overload accepts.
        /// </summary>
        private EReponseFonction ecritureCommande(byte[] commande)
        {
            byte[] donneeReponse = new byte[36];
            return this.ecritureCommande(commande, ref donneeReponse);
        }

        /// <summary>
        /// Commands of fewer than 2 or more than 40 bytes, or a buffer under 36 bytes, return
        /// ErreurInconnue at once, without touching the link and without logging. Otherwise the
        /// method clears the zone, writes the command and polls for the answer. The Liaison lock is
        /// not taken here.
        /// </summary>
        private EReponseFonction ecritureCommande(byte[] commande, ref byte[] donneeReponse)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            DateTime debutOp = DateTime.Now;
            string sLog = "";
            if (commande.Length < 2 || commande.Length > 40 || donneeReponse.Length < 36)
                return retour;

            try
            {
                if (this.Liaison != null)
                {
                    //RAZ de la commande 
                    byte[] donnees1 = new byte[40];
                    // Writing 40 zero bytes first clears whatever remains of the previous command
                    // in the zone, since a shorter command would otherwise leave old bytes behind
                    // it.
                    if (this.Liaison.ecrire(this.NoStation, this.adresseEcriture, donnees1, donnees1.Length))
                    {
                        if (this.Liaison.ecrire(this.NoStation, this.adresseEcriture, commande, commande.Length))
                        {
                            // A command starting with 0x00 0x00 counts as done as soon as it is
                            // written, and the response zone is not read.
                            if (commande[0] == 0x00 && commande[1] == 0x00)
                            {
                                retour = EReponseFonction.FonctionReussie;
                            }
                            else
                            {
                                byte[] donnees2 = new byte[38];
                                int nbLu = 0;
                                bool termine = true;
                                int nbTour = 100;
                                // Each pass reads 38 bytes. Status 0x00 0x00 means busy, 0x01 0x01
                                // means done, and 0x00 0x01 means refused. Any other status on the
                                // first pass ends the loop with ErreurInconnue. After a busy
                                // answer, termine stays false, so an unknown status is then polled
                                // again like a busy one.
                                do
                                {
                                    if (this.Liaison.lire(this.NoStation, this.adresseReponse, donnees2.Length, ref donnees2, ref nbLu))
                                    {
                                        sLog += "LgReponse=" + nbLu.ToString() + ";";
                                        sLog += "Reponse=" + FichierLog.ToHexString(donnees2, nbLu) + ";";

                                        if (nbLu == donnees2.Length)
                                        {
                                            if (donnees2[0] == 0x00 && donnees2[1] == 0x00)
                                            {
                                                termine = false;
                                            }
                                            else if (donnees2[0] == 0x01 && donnees2[1] == 0x01)
                                            {
                                                // Skips the two status bytes and copies the 36 data
                                                // bytes into the caller's buffer.
                                                Array.Copy(donnees2, 2, donneeReponse, 0, 36);
 
                                                termine = true;
                                                retour = EReponseFonction.FonctionReussie;
                                            }
                                            else if (donnees2[0] == 0x00 && donnees2[1] == 0x01)
                                            {
                                                termine = true;
                                                retour = EReponseFonction.ErreurCommandeImpossible;
                                            }
                                        }
                                        else
                                        {
                                            // A short answer ends polling at once.
                                            termine = true;
                                            retour = EReponseFonction.ErreurInconnue;
                                        }
                                    }
                                    else
                                    {
                                        termine = true;
                                        retour = EReponseFonction.ErreurCommunication;
                                    }
                                    if (!termine)
                                    {
                                        // The counter starts at 100, so there are at most 100
                                        // pauses of 100 ms, about ten seconds, over 101 reads.
                                        // After that the loop ends with the status still
                                        // ErreurInconnue.
                                        if (nbTour-- > 0)
                                            System.Threading.Thread.Sleep(100);
                                        else
                                            termine = true;
                                    }
                                }
                                while (!termine);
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
            catch (Exception) { }

            // Logged on every path past the argument check, with the command's hex dump as the
            // label.
            try
            {
                string sLogRetour = "retour=" + retour.ToString() + ";";
                TimeSpan unTS = DateTime.Now - debutOp;
                sLogRetour += "Duree=" + unTS.TotalMilliseconds.ToString() + " ms;";
                sLogRetour += "Reception=" + sLog;
                string nomFonction = FichierLog.ToHexString(commande, commande.Length);
                this.ecrireLog(("ecritureCommande: " + nomFonction), sLogRetour);
            }
            catch (Exception) { }

            return retour;
        }

        /// <summary>
        /// Clears the loading register with two zero bytes, then writes the command. There is no
        /// polling, so FonctionReussie only means both writes were accepted. A command shorter than
        /// 2 bytes returns ErreurInconnue without touching the link.
        /// </summary>
        private EReponseFonction ecritureCommandeChargement(byte[] commande)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            if (commande.Length < 2)
                return retour;

            try
            {
                if (this.Liaison != null)
                {
                    //RAZ de la commande 
                    byte[] donnees1 = new byte[2] { 0x00, 0x00 };
                    if (this.Liaison.ecrire(this.NoStation, this.adresseCommandeChargement, donnees1, donnees1.Length))
                    {
                        if (this.Liaison.ecrire(this.NoStation, this.adresseCommandeChargement, commande, commande.Length))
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
            catch (Exception) { }

            return retour;
        }
    }
}

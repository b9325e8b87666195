/*
 * Extends the ERIC indicator driver with a selectable protocol version and its own PoidsImmobilite
 * query. That query sends 'I' plus station and NoVoie digits with no framing, waits 100 ms and
 * reads a 42-byte answer that must start with CR and pass verificationChecksum. It then parses a
 * six-digit counter, a date, a time and six-digit weights. The counter is compared with the one
 * memorised from the previous accepted answer, so a call reports FonctionReussie only when the
 * counter has changed; the constructor's own call primes that memory. Under IDX_Industrie,
 * EffacementTare sends 'B' and confirms the result by reading the live weights through PoidsVolee.
 */
using System;
using NorreVel;
using RalroTix;

namespace ElroVex
{
    /// <summary>
    /// Station and NoVoie are each sent as one ASCII digit (0x30 + n) in every request.
    /// </summary>
    public class ERIC2 : ElroVex.ERIC
    {
        #region Variables publiques
        /// <summary>
        /// IDX_Industrie is the default and is the version these overrides read and parse; under
        /// any other version EffacementTare uses ERIC's implementation.
        /// </summary>
        public enum EVersionProtocole { IDX_Industrie, IDX_PontBascule };
        public EVersionProtocole VersionProtocole { get; private set; } = EVersionProtocole.IDX_Industrie;
        /// <summary>
        /// Counter from the last accepted answer; -1 means none has been seen yet, so the next
        /// valid counter is only memorised, not accepted.
        /// </summary>
        private int NoDSDPrecedent = -1;
        #endregion
        #region Constructeur
        public ERIC2(int Id, string Libelle, Liaison Liaison, bool Actif, int NoStation, int NoVoie, int NbDecimal, Indicateur.UnitePoids UnitePoids) : base(Id, Libelle, Liaison, Actif, NoStation, NbDecimal, UnitePoids)
        {
            // NoVoie outside 1..9 falls back to 1, keeping it a single digit in every request.
            if (NoVoie >= 1 && NoVoie <= 9) this.NoVoie = NoVoie;
            else this.NoVoie = 1;

            try
            {
                string logEntree = "NoVoie=" + this.NoVoie.ToString() + ";";
                // Logging failures are swallowed so they cannot stop construction.
                ecrireLog("Constructeur ERIC2", logEntree);
            }
            catch (Exception)
            {
            }

            try
            {
                // Reads the record once so NoDSDPrecedent holds the indicator's current counter;
                // the next PoidsImmobilite then succeeds only for a newer record. Any failure here
                // is ignored.
                PoidsImmobilite();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// VersionProtocole is assigned only after the chained constructor finishes, so the priming
        /// PoidsImmobilite call there runs with the default IDX_Industrie.
        /// </summary>
        public ERIC2(int Id, string Libelle, Liaison Liaison, bool Actif, int NoStation, int NoVoie, int NbDecimal, Indicateur.UnitePoids UnitePoids, EVersionProtocole VersionProtocole) : this(Id, Libelle, Liaison, Actif, NoStation, NoVoie, NbDecimal, UnitePoids)
        {
            this.VersionProtocole = VersionProtocole;
        }

        #endregion
        #region Méthodes publiques

        /// <summary>
        /// Interrogation de la balance en mode immobilité
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction PoidsImmobilite()
        {
            EReponseFonction enumReponse = EReponseFonction.ErreurInconnue;
            // Start time feeds the duration written to the log at the end.
            DateTime heureDebut = DateTime.Now;
            string stxtLog = "";
            // Request is 'I', the station digit and the NoVoie digit. lgEmet counts the bytes
            // filled and also limits the hex dump to exactly what was sent.
            byte[] data = new byte[3];
            data[0] = Convert.ToByte('I');
            int lgEmet = 1;
            try
            {
                if (Liaison != null)
                {
                    // With NoVoie of 0 or less nothing is sent and the result stays
                    // ErreurInconnue; the constructor keeps it at 1 or more.
                    if (NoVoie > 0)
                    {
                        data[lgEmet++] = Convert.ToByte(NoStation + 0x30);
                        data[lgEmet++] = Convert.ToByte(NoVoie + 0x30);
                        Liaison.videBufferReception();
                        if (Liaison.ecrire(data, lgEmet) == true)
                        {
                            // Pauses 100 ms after writing, before the read.
                            System.Threading.Thread.Sleep(100);
                            int nblu;

                            if (VersionProtocole == EVersionProtocole.IDX_Industrie)
                            {
                                // Answer is 42 bytes and must start with CR (0x0d); any other
                                // length or first byte gives ErreurCommunication.
                                byte[] reponse = new byte[42];
                                nblu = 0;

                                if (Liaison.lire(reponse.Length, ref reponse, ref nblu) == true)
                                {
                                    stxtLog = "True;";
                                    stxtLog += "LgReponse=" + nblu.ToString() + ";";
                                    stxtLog += "Reponse=" + FichierLog.ToHexString(reponse, nblu) + ";";
                                    if (nblu == reponse.Length && reponse[0] == 0x0d)
                                    {
                                        // On a checksum mismatch the result stays ErreurInconnue
                                        // and only the log records it.
                                        if (verificationChecksum(reponse, nblu))
                                        {
                                            try
                                            {
                                                string sNoDSD = "";
                                                for (int i = 1; i < 7; i++)
                                                {
                                                    sNoDSD += Convert.ToChar(reponse[i]).ToString();
                                                }
                                                int dsd = -1;
                                                if (Int32.TryParse(sNoDSD, out dsd))
                                                {
                                                    noDSD = dsd;
                                                }
                                                else
                                                {
                                                    noDSD = -1;
                                                    enumReponse = EReponseFonction.ErreurInconnue;
                                                }
                                                // A counter that is zero, negative or unparsable is
                                                // treated as no record: immobilite is cleared and
                                                // the call reports ErreurCommandeImpossible.
                                                if (noDSD <= 0)
                                                {
                                                    noDSD = -1;
                                                    immobilite = false;
                                                    enumReponse = EReponseFonction.ErreurCommandeImpossible;
                                                }
                                                else
                                                {
                                                    // The first valid counter after construction is
                                                    // memorised and reported as
                                                    // ErreurCommandeImpossible. An unchanged counter is
                                                    // rejected, and a different one succeeds and becomes
                                                    // the new reference. Example: 120 is memorised, 120
                                                    // again fails, then 121 succeeds.
                                                    if (NoDSDPrecedent == -1)
                                                    {
                                                        NoDSDPrecedent = noDSD;
                                                        enumReponse = EReponseFonction.ErreurCommandeImpossible;
                                                    }
                                                    else
                                                        if (noDSD == NoDSDPrecedent)
                                                    {
                                                        noDSD = -1;
                                                        immobilite = false;
                                                        enumReponse = EReponseFonction.ErreurCommandeImpossible;
                                                    }
                                                    else
                                                    {
                                                        // Indicateur accessible = poids bons
                                                        enumReponse = EReponseFonction.FonctionReussie;
                                                        // Mémorisation du numéro de DSD pour détecter un poids d'immobilité
                                                        NoDSDPrecedent = noDSD;
                                                        immobilite = true;
                                                        surcharge = false;
                                                        detarage = false;
                                                    }
                                                }

                                                // Date, time and weights are parsed on every
                                                // checksum-valid answer, even when the counter check
                                                // rejected it.
                                                string sdate = "";
                                                string sheure = "";
                                                // Date takes bytes 7..14: day from its characters
                                                // 0-1, month from 2-3 and year 2000 plus characters
                                                // 6-7; characters 4-5 are not used. Time is bytes
                                                // 15..20.
                                                for (int i = 7; i < 15; i++)
                                                {
                                                    sdate += Convert.ToChar(reponse[i]).ToString();
                                                }
                                                for (int i = 15; i < 21; i++)
                                                {
                                                    sheure += Convert.ToChar(reponse[i]).ToString();
                                                }
                                                try
                                                {
                                                    this.pDateHeure = new DateTime(2000 + Convert.ToInt32(sdate.Substring(6, 2)), Convert.ToInt32(sdate.Substring(2, 2)), Convert.ToInt32(sdate.Substring(0, 2)), Convert.ToInt32(sheure.Substring(0, 2)), Convert.ToInt32(sheure.Substring(2, 2)), Convert.ToInt32(sheure.Substring(4, 2)), DateTimeKind.Local);
                                                }
                                                catch (Exception)
                                                {
                                                    this.pDateHeure = new DateTime();
                                                }

                                                // Gross weight has its sign at byte 21 and six
                                                // digits at 22..27. Tare is 28..33 with no sign, and
                                                // net has its sign at 34 and digits at 35..40. All
                                                // three are scaled by ToKilogramme with the current
                                                // unit and decimal settings.
                                                string s = "";
                                                for (int i = 22; i < 28; i++)
                                                {
                                                    s += Convert.ToChar(reponse[i]).ToString();
                                                }
                                                if (reponse[21] == Convert.ToByte('-')) this.pBrut = this.ToKilogramme(s) * -1M;
                                                else this.pBrut = this.ToKilogramme(s);

                                                string stare = "";
                                                for (int i = 28; i < 34; i++)
                                                {
                                                    stare += Convert.ToChar(reponse[i]).ToString();
                                                }
                                                this.pTare = this.ToKilogramme(stare);

                                                string snet = "";
                                                for (int i = 35; i < 41; i++)
                                                {
                                                    snet += Convert.ToChar(reponse[i]).ToString();
                                                }
                                                if (reponse[34] == Convert.ToByte('-')) this.pNet = this.ToKilogramme(snet) * -1M;
                                                else this.pNet = this.ToKilogramme(snet);
                                            }
                                            catch (Exception)
                                            {
                                                // Any parsing exception resets the counter, the
                                                // weights and the date to empty values and reports
                                                // ErreurCommandeImpossible.
                                                noDSD = -1;
                                                pBrut = 0M;
                                                pNet = 0M;
                                                pTare = 0M;
                                                this.pDateHeure = new DateTime();
                                                enumReponse = EReponseFonction.ErreurCommandeImpossible;
                                            }
                                        }
                                        else
                                        {
                                            stxtLog += "verificationChecksum=False;";
                                        }
                                    }
                                    else
                                    {
                                        enumReponse = EReponseFonction.ErreurCommunication;
                                        stxtLog = "False;";
                                        stxtLog += "LgReponse=" + nblu.ToString() + ";";
                                    }
                                }
                                else
                                {
                                    enumReponse = EReponseFonction.ErreurCommunication;
                                    stxtLog = "False;";
                                    stxtLog += "LgReponse=" + nblu.ToString() + ";";
                                }
                            }
                        }
                        else
                        {
                            enumReponse = EReponseFonction.ErreurInconnue;
                        }
                    }
                }
                else
                {
                    enumReponse = EReponseFonction.ErreurCommunication;
                }
            }
            catch (Exception)
            {
            }

            // Every call logs the result, the duration, the sent bytes in hex and the reception
            // text, failures included; logging errors are swallowed.
            try
            {
                string logEntren = "retour=" + enumReponse.ToString() + ";";
                TimeSpan duree = DateTime.Now - heureDebut;
                logEntren += "Duree=" + duree.TotalMilliseconds.ToString() + " ms;";
                logEntren += "Reception=" + stxtLog;
                string logEmission = FichierLog.ToHexString(data, lgEmet);
                ecrireLog("PoidsImmobilite: " + logEmission, logEntren);
            }
            catch (Exception)
            {
            }
            return enumReponse;
        }
        #endregion
        /// <summary>
        /// Effacement de la tare
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction EffacementTare()
        {
            // Only IDX_Industrie uses the 'B' request below; other versions use ERIC's
            // EffacementTare.
            if (VersionProtocole == EVersionProtocole.IDX_Industrie)
            {
                EReponseFonction erreur = EReponseFonction.ErreurInconnue;
                try
                {
                    if (Liaison != null)
                    {
                        byte[] trame = new byte[3];
                        int longueur = 3;

                        // Request is 'B', the station digit and the NoVoie digit, with no framing
                        // or checksum and no reply read directly.
                        trame[0] = Convert.ToByte('B');
                        trame[1] = Convert.ToByte(NoStation + 0x30);
                        trame[2] = Convert.ToByte(NoVoie + 0x30);
                        Liaison.videBufferReception();
                        if (Liaison.ecrire(trame, longueur) == true)
                        {
                            // Waits 250 ms before reading the weights back.
                            System.Threading.Thread.Sleep(250);
                            // Success is judged from the live weights: brut must equal net and
                            // tare must be zero. For example, brut 120, net 120 and tare 0 gives
                            // FonctionReussie, while tare 5 gives ErreurCommandeImpossible. If
                            // PoidsVolee itself fails, the result stays ErreurInconnue.
                            if (PoidsVolee() == EReponseFonction.FonctionReussie)
                            {
                                if (this.brut == this.net && this.tare == 0.0M)
                                {
                                    erreur = EReponseFonction.FonctionReussie;
                                }
                                else
                                {
                                    erreur = EReponseFonction.ErreurCommandeImpossible;
                                }
                            }
                        }
                        else
                        {
                            erreur = EReponseFonction.ErreurCommunication;
                        }
                    }
                    else
                    {
                        erreur = EReponseFonction.ErreurCommunication;
                    }
                }
                catch (Exception)
                {
                }
                return erreur;
            }
            else
            {
                return base.EffacementTare();
            }
        }
    }
}

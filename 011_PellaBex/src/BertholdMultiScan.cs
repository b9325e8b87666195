/*
 * Reads one measurement report from a detector over a byte link and copies the parsed maxima,
 * background values and loss flag into the fields inherited from Detecteur. LectureMesure collects
 * bytes into a line buffer until a line feed, then runs each finished line through a character
 * state machine whose state carries over from one line to the next. A status line matching "Fi:"
 * then 'A' or 'O' then 'K' or 'L' is followed by one skipped line and then a data line of six
 * tab-separated numbers ending in a carriage return. Each finished line, and the partial buffer on
 * a 3-second silence, is logged in hex. A static lock lets only one read run at a time across
 * every instance, and the other overrides answer without exchanging any bytes.
 */
using System;
using System.Text;
using System.Threading;
using System.Xml.Serialization;

namespace PellaBex
{
    /// <summary>
    /// Detector driver that gets its values by parsing the text report the device sends, rather
    /// than by sending a request.
    /// </summary>
    public class BertholdMultiScan : Detecteur
    {
        /// <summary>
        /// Per-detector hex log of received lines, created in the constructor from the detector Id;
        /// each write is guarded by a null check and a catch that discards errors.
        /// </summary>
        private FichierLog fichierLog = null;
        /// <summary>
        /// Static, so the lock is shared by all instances: two detectors of this type on different
        /// links still read one after the other.
        /// </summary>
        private static object lockLecture = new object();

        /// <summary>
        /// Builds the log from the same Id passed to the base class, so each detector writes to its
        /// own FichierLog.
        /// </summary>
        public BertholdMultiScan(int Id, string Libelle, NorreVel.Liaison Liaison, int NoStation, bool Actif)
            : base(Id, Libelle, Liaison, NoStation, Actif)
        {
            fichierLog = new FichierLog(Id);
        }

        /// <summary>
        /// Reports success without sending anything to the device, so callers see an
        /// acknowledgement even though no exchange takes place.
        /// </summary>
        public override RalroTix.EReponseFonction AcquittementAlarme()
        {
            return RalroTix.EReponseFonction.FonctionReussie;
        }

        /// <summary>
        /// Alarm state is not read here; the alarm flags are set as a side effect of LectureMesure
        /// when a loss status is parsed.
        /// </summary>
        public override RalroTix.EReponseFonction LectureAlarme()
        {
            return RalroTix.EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Returns FonctionReussie only when a full data line was parsed, or when the lock could
        /// not be taken within 1000 ms; every other path leaves an error code.
        /// </summary>
        public override RalroTix.EReponseFonction LectureMesure()
        {
            // Default result kept on timeout, on a prefix mismatch, on a "De...f" line and when an
            // exception is swallowed, since only the bTrouve branch replaces it with success.
            RalroTix.EReponseFonction resultat = RalroTix.EReponseFonction.ErreurCommandeImpossible;
            

            // Waits at most 1000 ms for another instance to finish its read; the else branch
            // handles the wait running out.
            if (Monitor.TryEnter(lockLecture, 1000))
            {
                try
                {
                    if (Liaison != null)
                    {
                        // Only an open connection is read; a closed one gives ErreurCommunication
                        // without touching the buffer.
                        if (Liaison.connexionOuverte())
                        {
                            // finDeFichier is declared but never read or written below.
                            bool finDeFichier = false;
                            // Set when 'f' arrives in state 4; the rest of LectureMesure does not
                            // read it.
                            bool bFeu = false;
                            // Set when the status line has 'L' in place of 'K'; it becomes all
                            // three alarm flags once a data line has been parsed.
                            bool bLoss = false;
                            // True only after state 25 sees the carriage return closing the data
                            // line; it gates every write to the detector fields.
                            bool bTrouve = false;

                            decimal decBdF = 0;
                            decimal dec1 = 0;
                            decimal decSomme = 0;
                            decimal decRP = 0; // Récupération des valeurs max
                            decimal dec1x = 0;
                            decimal decSommex = 0;

                            // Time of the last received byte or finished line; the loop ends once
                            // 3 seconds pass without either.
                            DateTime dtDernier = new DateTime(DateTime.Now.Ticks);
                            bool finLecture = false;
                            // Holds one line at a time, because idxReceptionMot goes back to 0
                            // after each line feed.
                            byte[] trameReception = new byte[2048];
                            // Write position inside the current line; it is also the byte count
                            // handed to the hex log.
                            int idxReceptionMot = 0;
                            // Parser state, deliberately not reset between lines so a report
                            // spread over several lines is matched in sequence; it starts at 0
                            // once per call.
                            int idxReceptionCarac = 0;

                            // Polls the link one byte per pass, and passes that return no byte
                            // only check the silence timeout.
                            do
                            {
                                byte[] carac = new byte[1];
                                int lg = 0;
                                bool fin = false;

                                // A call that succeeds but returns a length other than 1 is
                                // treated like no data.
                                if (Liaison.lire(ref carac, ref lg))
                                {
                                    if (lg == 1)
                                    {
                                        dtDernier = new DateTime(DateTime.Now.Ticks);

                                        trameReception[idxReceptionMot] = carac[0];
                                        idxReceptionMot++;
                                        // Byte 10 is a line feed; only a complete line is handed
                                        // to the parser, so a partial line waits for more bytes or
                                        // the timeout.
                                        if (carac[0] == 10)
                                            fin = true;

                                        if (fin)
                                        {
                                            // Field accumulator for the numeric columns; it and
                                            // lgval are recreated for each line, so a number
                                            // cannot continue across a line feed.
                                            byte[] valeur = new byte[255];
                                            int lgval = 0;

                                            // Every byte of the line is parsed even after
                                            // finLecture is set, so later bytes on the same line
                                            // can still change states and values.
                                            for (int n = 0; n < idxReceptionMot; n++)
                                            {
                                                switch (idxReceptionCarac)
                                                {
                                                    // Skips any bytes until an 'F' (status path) or a
                                                    // 'D' (second path) appears.
                                                    case 0:
                                                        if (trameReception[n] == 'F')
                                                            idxReceptionCarac = 1;
                                                        else if (trameReception[n] == 'D')
                                                            idxReceptionCarac = 2;
                                                        break;
                                                    // 'F' must be followed directly by 'i'; any other
                                                    // byte ends the read with no result.
                                                    case 1:
                                                        if (trameReception[n] == 'i')
                                                            idxReceptionCarac = 10;
                                                        else
                                                            finLecture = true;
                                                        break;
                                                    // 'D' must be followed directly by 'e'; otherwise
                                                    // the read ends with no result.
                                                    case 2:
                                                        if (trameReception[n] == 'e')
                                                            idxReceptionCarac = 4;
                                                        else
                                                            finLecture = true;
                                                        break;
                                                    // After "De", an 'f' later on that line ends the
                                                    // read without data; reaching the line feed first
                                                    // returns the parser to state 0 for the next line.
                                                    case 4:
                                                        if (trameReception[n] == 'f')
                                                        {
                                                            bFeu = true;
                                                            finLecture = true;
                                                        }
                                                        else if (trameReception[n] == 10)
                                                        {
                                                            idxReceptionCarac = 0;
                                                        }
                                                        break;
                                                    // After "Fi", waits for ':'; any bytes between are
                                                    // ignored.
                                                    case 10:
                                                        if (trameReception[n] == ':')
                                                            idxReceptionCarac = 11;
                                                        break;
                                                    // Accepts 'A' or 'O' as the first status letter;
                                                    // both lead to the same state, so they are not told
                                                    // apart.
                                                    case 11:
                                                        if (trameReception[n] == 'A')
                                                            idxReceptionCarac = 12;
                                                        else if (trameReception[n] == 'O')
                                                            idxReceptionCarac = 12;
                                                        break;
                                                    // 'K' means no loss and 'L' sets bLoss; e.g. "Fi:OK"
                                                    // leaves bLoss false, while "Fi:AL" or "Fi:OL" set
                                                    // it.
                                                    case 12:
                                                        if (trameReception[n] == 'K')
                                                            idxReceptionCarac = 13;
                                                        else if (trameReception[n] == 'L')
                                                        {
                                                            bLoss = true;
                                                            idxReceptionCarac = 13;
                                                        }
                                                        break;
                                                    // The carriage return before the line feed, and
                                                    // anything else, is ignored until the status line
                                                    // ends; the parser then moves to state 30.
                                                    case 13:
                                                        if (trameReception[n] == 10)
                                                        {
                                                            idxReceptionCarac = 30;
                                                            lgval = 0;
                                                        }
                                                        break;
                                                    // First data column: bytes build up until a tab
                                                    // (byte 9), then are parsed into decRP.
                                                    case 20:
                                                        if (trameReception[n] == 9)
                                                        {
                                                            // An empty column (two tabs in a row) leaves the
                                                            // previous value, still 0 from its initial value,
                                                            // untouched.
                                                            if (lgval > 0)
                                                            {
                                                                string strval = Encoding.ASCII.GetString(valeur, 0, lgval);
                                                                // decimal.TryParse without a format provider uses
                                                                // the current culture, and a failed parse sets the
                                                                // target to 0 rather than throwing.
                                                                decimal.TryParse(strval, out decRP);
                                                                lgval = 0;
                                                            }
                                                            idxReceptionCarac = 21;
                                                        }
                                                        else
                                                            valeur[lgval++] = trameReception[n];
                                                        break;
                                                    // Columns two to five follow the same pattern, each
                                                    // ended by a tab, with the length check keeping
                                                    // writes within the 255-byte accumulator.
                                                    case 21:
                                                        if (trameReception[n] == 9)
                                                        {
                                                            idxReceptionCarac = 22;
                                                            if (lgval > 0)
                                                            {
                                                                string strval = Encoding.ASCII.GetString(valeur, 0, lgval);
                                                                decimal.TryParse(strval, out dec1);
                                                                lgval = 0;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Extra bytes past 255 are dropped, so an overlong
                                                            // column is parsed from its first 255 bytes only.
                                                            if (lgval < valeur.Length)
                                                                valeur[lgval++] = trameReception[n];
                                                        }
                                                        break;
                                                    case 22:
                                                        if (trameReception[n] == 9)
                                                        {
                                                            idxReceptionCarac = 23;
                                                            if (lgval > 0)
                                                            {
                                                                string strval = Encoding.ASCII.GetString(valeur, 0, lgval);
                                                                decimal.TryParse(strval, out decSomme);
                                                                lgval = 0;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (lgval < valeur.Length)
                                                                valeur[lgval++] = trameReception[n];
                                                        }
                                                        break;
                                                    case 23:
                                                        if (trameReception[n] == 9)
                                                        {
                                                            idxReceptionCarac = 24;
                                                            if (lgval > 0)
                                                            {
                                                                string strval = Encoding.ASCII.GetString(valeur, 0, lgval);
                                                                decimal.TryParse(strval, out decBdF);
                                                                lgval = 0;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (lgval < valeur.Length)
                                                                valeur[lgval++] = trameReception[n];
                                                        }
                                                        break;
                                                    case 24:
                                                        if (trameReception[n] == 9)
                                                        {
                                                            idxReceptionCarac = 25;
                                                            if (lgval > 0)
                                                            {
                                                                string strval = Encoding.ASCII.GetString(valeur, 0, lgval);
                                                                decimal.TryParse(strval, out dec1x);
                                                                lgval = 0;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (lgval < valeur.Length)
                                                                valeur[lgval++] = trameReception[n];
                                                        }
                                                        break;
                                                    case 25:
                                                        // The sixth column ends with a carriage return (byte
                                                        // 13), not a tab; e.g.
                                                        // "12.5\t3\t15\t0.2\t0.1\t0.3\r\n" gives decRP 12.5,
                                                        // dec1 3, decSomme 15, decBdF 0.2, dec1x 0.1 and
                                                        // decSommex 0.3, subject to the current culture's
                                                        // decimal separator.
                                                        if (trameReception[n] == 13)
                                                        {
                                                            bTrouve = true;
                                                            finLecture = true;
                                                            if (lgval > 0)
                                                            {
                                                                string strval = Encoding.ASCII.GetString(valeur, 0, lgval);
                                                                decimal.TryParse(strval, out decSommex);
                                                                lgval = 0;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (lgval < valeur.Length)
                                                                valeur[lgval++] = trameReception[n];
                                                        }
                                                        break;
                                                    // Skips the whole line that follows the status line;
                                                    // only the line after it is read as data.
                                                    case 30:
                                                        if (trameReception[n] == 10)
                                                            idxReceptionCarac = 20;
                                                        break;
                                                    // Catches any state value not listed, which the
                                                    // transitions above never produce.
                                                    default:
                                                        finLecture = true;
                                                        break;
                                                }
                                            }

                                            // Logging errors are swallowed so that a failing log
                                            // cannot end the read.
                                            try
                                            {
                                                if (fichierLog != null)
                                                {
                                                    string mess = FichierLog.ToHexString(false, trameReception, idxReceptionMot, 0);
                                                    fichierLog.EcrireMessageFichierLog(mess);
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }

                                            // Restarts the buffer for the next line and resets the
                                            // silence timer, so the 3 seconds count from the end
                                            // of the last line.
                                            idxReceptionMot = 0;
                                            dtDernier = new DateTime(DateTime.Now.Ticks);
                                        }
                                    }
                                }

                                if (!finLecture)
                                {
                                    // With no byte for 3 seconds the read ends; bTrouve is still
                                    // false, so the result stays ErreurCommandeImpossible and no
                                    // field changes.
                                    if ((DateTime.Now - dtDernier).TotalSeconds >= 3)
                                    {
                                        finLecture = true;

                                        try
                                        {
                                            if (fichierLog != null)
                                            {
                                                // Logs whatever partial line was in the buffer when
                                                // the timeout hit, which may be zero bytes.
                                                string mess = FichierLog.ToHexString(false, trameReception, idxReceptionMot, 0);
                                                fichierLog.EcrireMessageFichierLog(mess);
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                            }
                            while (!finLecture);

                            try
                            {
                                // Drops anything still queued on the link, such as the rest of a
                                // report after the data line, so the next call starts parsing from
                                // fresh bytes; errors are ignored.
                                Liaison.videBufferReception();
                            }
                            catch (Exception)
                            {
                            }

                            // Fields are written only after a complete data line; on every other
                            // exit the values from the previous successful read stay in place.
                            if (bTrouve)
                            {
                                // One loss status sets all three alarm flags together; the
                                // channels are not told apart.
                                if (bLoss)
                                {
                                    alarmeVoie1 = true;
                                    alarmeVoie2 = true;
                                    alarmeVoieSomme = true;
                                }
                                else
                                {
                                    alarmeVoie1 = false;
                                    alarmeVoie2 = false;
                                    alarmeVoieSomme = false;
                                }

                                // Background values come from columns four, five and six, in that
                                // order, for voie 1, voie 2 and the sum.
                                bruitFondVoie1 = decBdF;
                                bruitFondVoie2 = dec1x;
                                bruitFondVoieSomme = decSommex;

                                // Maxima come from columns one, two and three, in that order, for
                                // voie 1, voie 2 and the sum.
                                mesureMaxVoie1 = decRP;
                                mesureMaxVoie2 = dec1;
                                mesureMaxVoieSomme = decSomme;

                                // The report carries no thresholds, so all three are forced to 0
                                // on each successful read.
                                seuilVoie1 = 0;
                                seuilVoie2 = 0;
                                seuilVoieSomme = 0;
                                // Success is set only on this path, after every field has been
                                // assigned.
                                resultat = RalroTix.EReponseFonction.FonctionReussie;
                            }
                        }
                        else
                        {
                            resultat = RalroTix.EReponseFonction.ErreurCommunication;
                        }
                    }
                    else
                        resultat = RalroTix.EReponseFonction.ErreurInconnue;
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs after the swallowed catch as well, so the shared lock is released even
                    // when parsing throws.
                    Monitor.Exit(lockLecture);
                }
            }
            else
            {
                // A busy lock is reported as success with no fields changed, so callers cannot
                // tell a skipped read from a real one.
                resultat = RalroTix.EReponseFonction.FonctionReussie;
            }


            return resultat;
        }

        /// <summary>
        /// Checks only that the link reports itself open; no bytes are exchanged with the device.
        /// </summary>
        public override RalroTix.EReponseFonction TestLiaison()
        {
            RalroTix.EReponseFonction resultat = RalroTix.EReponseFonction.ErreurCommandeImpossible;
            // A missing link gives ErreurInconnue, an open one gives FonctionReussie and a closed
            // one gives ErreurCommunication, the same mapping LectureMesure uses before it reads.
            if (Liaison != null)
            {
                if (Liaison.connexionOuverte())
                    resultat = RalroTix.EReponseFonction.FonctionReussie;
                else
                    resultat = RalroTix.EReponseFonction.ErreurCommunication;
            }
            else
                resultat = RalroTix.EReponseFonction.ErreurInconnue;

            return resultat;
        }

        
    }
}

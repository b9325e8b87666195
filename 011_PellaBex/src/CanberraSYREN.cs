/*
 * Receives the lines the detector sends on its own and turns them into channel alarm flags,
 * background levels and peak values. A background task, started by the constructor, loops until
 * Dispose: it takes the link lock, drains the available bytes, logs them in hex, splits them into
 * lines and parses fixed columns for channels "# 01" and "# 02". When both channels parse in one
 * batch, it updates the inherited properties and raises mesureRecue, which LectureMesure reads and
 * clears under the same lock. The lock keeps a read from overlapping a batch being filled or
 * published.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Globalization;

namespace PellaBex
{
    public class CanberraSYREN : Detecteur, IDisposable
    {
        /// <summary>
        /// Runs runTacheReception for the object's whole life, and Dispose waits on it.
        /// </summary>
        private Task taskReception = null;
        /// <summary>
        /// Set only by Dispose. The loop checks it once per pass, so the stop takes effect after
        /// the current pass.
        /// </summary>
        private bool finTaskReception = false;
        private FichierLog fichierLog = null;
        /// <summary>
        /// The task raises this when a full pair of channels has been published, and LectureMesure
        /// clears it, so each batch is reported as new once.
        /// </summary>
        private bool mesureRecue = false;

        /// <summary>
        /// Passes station 0 to the base, as this detector uses none. The reception task starts
        /// here, so reading begins as soon as the object exists.
        /// </summary>
        public CanberraSYREN(int Id, string Libelle, NorreVel.Liaison Liaison, bool Actif)
            : base(Id, Libelle, Liaison, 0, Actif)
        {
            fichierLog = new FichierLog(Id);
            taskReception = new Task(runTacheReception);
            taskReception.Start();
        }

        /// <summary>
        /// Always reports success, since nothing is sent to the device.
        /// </summary>
        public override RalroTix.EReponseFonction AcquittementAlarme()
        {
            return RalroTix.EReponseFonction.FonctionReussie;
        }

        public override RalroTix.EReponseFonction LectureAlarme()
        {
            return LectureMesure();
        }

        /// <summary>
        /// Only checks that the connection is open; no exchange with the device takes place.
        /// </summary>
        public override RalroTix.EReponseFonction TestLiaison()
        {
            if (Liaison != null)
            {
                if (Liaison.connexionOuverte())
                    return RalroTix.EReponseFonction.FonctionReussie; 
            }
            return RalroTix.EReponseFonction.ErreurCommunication;
        }

        /// <summary>
        /// Returns ErreurCommandeImpossible when there is no link or the lock is not obtained.
        /// Otherwise it gives success for a new batch, or the link test result when none has
        /// arrived since the last call; the previous values then stay in place.
        /// </summary>
        public override RalroTix.EReponseFonction LectureMesure()
        {
            RalroTix.EReponseFonction resultat = RalroTix.EReponseFonction.ErreurCommandeImpossible;
            if (Liaison != null)
            {
                if (Liaison.verrouilleRessource(1000, "CanberraSYREN.LectureMesure"))
                {
                    try
                    {
                        // Checking and clearing inside the lock means a batch published by the
                        // task at that moment is neither lost nor reported twice.
                        if (mesureRecue)
                        {
                            resultat = RalroTix.EReponseFonction.FonctionReussie;
                            mesureRecue = false;
                        }
                        else
                            resultat = TestLiaison();
                    }
                    finally
                    {
                        Liaison.deverrouilleRessource();
                    }
                }
            }
            return resultat;
        }

        /// <summary>
        /// Each pass takes the lock, drains, parses, unlocks and pauses. Any exception is
        /// swallowed, so a bad frame or a link error does not end the task, and the next pass
        /// starts afresh.
        /// </summary>
        private void runTacheReception()
        {
            while (!finTaskReception)
            {
                try
                {
                    if (Liaison != null)
                    {
                        if (Liaison.verrouilleRessource(1000, "CanberraSYREN.runTacheReception"))
                        {
                            try
                            {
                                byte[] cars = new byte[1];
                                int lg = 0;
                                byte[] trame = new byte[1024];
                                int idx = 0;

                                // Reads one byte per call until a read fails or returns other than
                                // one byte; that is taken as the end of what is available now.
                                while (Liaison.lire(ref cars, ref lg))
                                {
                                    if (lg != 1) break;

                                    // Once 1024 bytes have piled up, they are logged and the
                                    // buffer restarts from zero, so only the bytes after the last
                                    // full block are parsed.
                                    if (idx >= trame.Length)
                                    {
                                        enregistreLogReception(trame, idx);
                                        idx = 0;
                                    }
                                    trame[idx++] = cars[0];
                                }
                                
                                // Nothing carries over between passes; each pass parses only the
                                // bytes it received itself.
                                if (idx > 0)
                                {
                                    enregistreLogReception(trame, idx);

                                    byte separateur = 13; // Si plusieurs lignes : LF, sinon CR
                                    for (int n = 0; n < idx; n++)
                                    {
                                        if (trame[n] == 10)
                                        {
                                            separateur = 10;
                                            break;
                                        }
                                    }

                                    // When LF is the separator, any CR stays at the end of each
                                    // line; the Trim on the status column removes it. Empty pieces
                                    // between consecutive separators fail the length test below.
                                    List<byte[]> elements = SplitArray(trame, idx, separateur);
                                    if (elements != null)
                                    {
                                        
                                        bool trouveElement1 = false;
                                        bool trouveElement2 = false;
                                        decimal bdfver1 = 0;
                                        decimal bdfver2 = 0;
                                        decimal deltaVolt1 = 0;
                                        decimal deltaVolt2 = 0;
                                        bool alarme1 = false;
                                        bool alarme2 = false;



                                        foreach (byte[] element in elements)
                                        {
                                            
                                            // Lines are read at fixed columns, so anything shorter
                                            // than 67 bytes is skipped. The channel is at 23-26,
                                            // the background at 34-44, the difference at 53-63 and
                                            // the status from 65 to the end.
                                            if (element.Length >= 67)
                                            {
                                                byte[] partie1 = new byte[19];
                                                byte[] partie2 = new byte[4];
                                                byte[] partie3 = new byte[11];
                                                byte[] partie4 = new byte[11];
                                                byte[] partie5 = new byte[element.Length - 65];

                                                Array.Copy(element, 0, partie1, 0, partie1.Length);
                                                Array.Copy(element, 23, partie2, 0, partie2.Length);
                                                Array.Copy(element, 34, partie3, 0, partie3.Length);
                                                Array.Copy(element, 53, partie4, 0, partie4.Length);
                                                Array.Copy(element, 65, partie5, 0, partie5.Length);

                                                string strPartie2 = Encoding.ASCII.GetString(partie2, 0, partie2.Length); // canal (# 01 ou # 02)
                                                string strPartie3 = Encoding.ASCII.GetString(partie3, 0, partie3.Length);
                                                string strPartie4 = Encoding.ASCII.GetString(partie4, 0, partie4.Length);
                                                string strPartie5 = Encoding.ASCII.GetString(partie5, 0, partie5.Length); // Status (OK ou ALARME)

                                                if (strPartie2 == "# 01")
                                                {
                                                    // Removes spaces and replaces '.' with the current
                                                    // culture's separator, because a null provider makes
                                                    // TryParse use the current culture. A sign is not
                                                    // accepted on the background.
                                                    string strdp1 = strPartie3.Replace(" ", "").Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                                                    bool bParse;
                                                    bParse = decimal.TryParse(strdp1, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, null, out bdfver1);
                                                    if (bParse)
                                                    {
                                                        string strdp2 = strPartie4.Replace(" ", "").Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                                                        // The difference column also accepts a leading sign.
                                                        // For example, a background of "12.0" and a
                                                        // difference of "-2.5" give a peak of 9.5 below.
                                                        bParse = decimal.TryParse(strdp2, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, null, out deltaVolt1);
                                                        if (bParse)
                                                        {
                                                            trouveElement1 = true;
                                                            // Trim removes padding and any trailing CR. Only
                                                            // "ALARME" raises the alarm; any other text counts
                                                            // as no alarm.
                                                            switch (strPartie5.Trim())
                                                            {
                                                                case "ALARME":
                                                                    alarme1 = true;
                                                                    break;

                                                                case "OK":
                                                                default:
                                                                    alarme1 = false;
                                                                    break;
                                                            }
                                                        }
                                                    }



                                                }
                                                else if (strPartie2 == "# 02")
                                                {
                                                    // Parses the same way as channel 1, into the channel
                                                    // 2 variables.
                                                    string strdp1 = strPartie3.Replace(" ", "").Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                                                    bool bParse;
                                                    bParse = decimal.TryParse(strdp1, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, null, out bdfver2);
                                                    if (bParse)
                                                    {
                                                        string strdp2 = strPartie4.Replace(" ", "").Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                                                        bParse = decimal.TryParse(strdp2, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, null, out deltaVolt2);
                                                        if (bParse)
                                                        {
                                                            trouveElement2 = true;
                                                            switch (strPartie5.Trim())
                                                            {
                                                                case "ALARME":
                                                                    alarme2 = true;
                                                                    break;

                                                                case "OK":
                                                                default:
                                                                    alarme2 = false;
                                                                    break;
                                                            }
                                                        }
                                                    }


                                                }
                                            }                                            
                                        }

                                        // The properties change only when both channels parsed in
                                        // this batch; a batch holding only one channel is dropped.
                                        if (trouveElement1 && trouveElement2)
                                        {
                                            alarmeVoie1 = alarme1;
                                            alarmeVoie2 = alarme2;

                                            bruitFondVoie1 = bdfver1;
                                            bruitFondVoie2 = bdfver2;

                                            // The peak is the background plus the difference
                                            // column, so 12.0 + (-2.5) = 9.5.
                                            mesureMaxVoie1 = bdfver1 + deltaVolt1;
                                            mesureMaxVoie2 = bdfver2 + deltaVolt2;

                                            // Raised after all properties are written and while
                                            // the lock is still held, so LectureMesure always sees
                                            // a complete set.
                                            mesureRecue = true;
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                Liaison.deverrouilleRessource();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

                // Waits on the task that is running this very loop, which cannot finish meanwhile.
                // The call therefore returns after 100 ms, acting as a pause between passes that
                // leaves the lock free for LectureMesure.
                taskReception.Wait(100);
            }
        }

        /// <summary>
        /// Logs the bytes as text, with control and high bytes in &lt;XX&gt; form. Failures are
        /// ignored, so logging never stops reception.
        /// </summary>
        private void enregistreLogReception(byte[] trame, int lg)
        {
            try
            {
                if (fichierLog != null)
                {
                    string msg = FichierLog.ToHexString(false, trame, lg);
                    fichierLog.EcrireMessageFichierLog(msg);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Tells the loop to stop, then blocks until the current pass, including its pause of up to
        /// 100 ms, has ended.
        /// </summary>
        public void Dispose()
        {
            finTaskReception = true;
            if (taskReception != null)
            {
                taskReception.Wait();
            }
        }

        /// <summary>
        /// Splits the first lg bytes on separateur and drops the separators. "AB&lt;CR&gt;CD" gives
        /// AB and CD; "AB&lt;CR&gt;&lt;CR&gt;C" gives AB, an empty piece and C. A trailing
        /// separator adds no empty piece.
        /// </summary>
        private List<Byte[]> SplitArray(Byte[] trame, int lg, byte separateur)
        {
            List<Byte[]> resultat = new List<byte[]>();

            int nChar = 0;
            List<Byte> element = new List<byte>();
            while (nChar < lg)
            {
                bool finElement = false;
                if (trame[nChar] == separateur)
                {
                    finElement = true;
                }
                else
                {
                    element.Add(trame[nChar]);
                    // The last byte closes the final piece even when no separator follows it.
                    if (nChar == lg - 1)
                    {
                        finElement = true;
                    }
                }
                if (finElement)
                {
                    resultat.Add(element.ToArray());
                    element.Clear();
                }
                nChar++;
            }
            return resultat;
        }

    }
}

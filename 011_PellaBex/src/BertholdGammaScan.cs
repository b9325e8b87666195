/*
 * Polls the detector by sending one fixed ASCII request and reading a reply whose fields sit at
 * fixed offsets. The reply yields two channel alarm flags and, when a measurement is wanted, four
 * count values. LectureAlarme and LectureMesure both go through Lecture and differ only in whether
 * the numeric text is parsed, and TestLiaison runs a full measurement. Results are written to the
 * inherited Detecteur properties; the return value only tells whether the exchange succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

namespace PellaBex
{
    public class BertholdGammaScan : Detecteur
    {
        /// <summary>
        /// Request reused on every poll: 20 ASCII bytes framed by '*' and ended by a carriage
        /// return (13), with the station number as a character at index 4.
        /// </summary>
        private byte[] trameLectureAlarme = new byte[20];

        public BertholdGammaScan(int Id, string Libelle, NorreVel.Liaison Liaison, int NoStation, bool Actif)
            : base(Id, Libelle, Liaison, NoStation, Actif)
        {
            trameLectureAlarme[0] = (byte)'*';
            trameLectureAlarme[1] = (byte)'0';
            trameLectureAlarme[2] = (byte)'0';
            trameLectureAlarme[3] = (byte)'0';

            // Adds the station number to the character '0', so stations 0 to 9 give the digits '0'
            // to '9'; for example, station 3 gives '3'.
            trameLectureAlarme[4] = (byte)((byte)'0' + NoStation);

            trameLectureAlarme[5] = (byte)'9';
            trameLectureAlarme[6] = (byte)'0';
            trameLectureAlarme[7] = (byte)'0';
            trameLectureAlarme[8] = (byte)'1';
            trameLectureAlarme[9] = (byte)'0';
            trameLectureAlarme[10] = (byte)'1';
            trameLectureAlarme[11] = (byte)'0';
            trameLectureAlarme[12] = (byte)'2';
            trameLectureAlarme[13] = (byte)'0';
            trameLectureAlarme[14] = (byte)'1';
            trameLectureAlarme[15] = (byte)'0';
            trameLectureAlarme[16] = (byte)'0';
            trameLectureAlarme[17] = (byte)'*';
            trameLectureAlarme[18] = (byte)'*';
            trameLectureAlarme[19] = 13;
        }

        /// <summary>
        /// Callers always get FonctionIndisponible, because this detector offers no
        /// acknowledgement.
        /// </summary>
        public override RalroTix.EReponseFonction AcquittementAlarme()
        {
            return RalroTix.EReponseFonction.FonctionIndisponible;
        }

        public override RalroTix.EReponseFonction LectureAlarme()
        {
            return Lecture(true);
        }

        public override RalroTix.EReponseFonction LectureMesure()
        {
            return Lecture(false);
        }

        /// <summary>
        /// A link test is a complete measurement exchange, so it succeeds only when the reply also
        /// yields four count values.
        /// </summary>
        public override RalroTix.EReponseFonction TestLiaison()
        {
            return LectureMesure();
        }

        /// <summary>
        /// Starts from ErreurCommunication. It needs a successful write, a successful read and a
        /// reply longer than 52 bytes, and in measurement mode also four values each followed by
        /// "cps".
        /// </summary>
        private RalroTix.EReponseFonction Lecture(bool alarmeSeulement)
        {
            RalroTix.EReponseFonction resultat = RalroTix.EReponseFonction.ErreurCommunication;

            if (Liaison != null)
            {
                if (Liaison.ecrire(trameLectureAlarme, trameLectureAlarme.Length))
                {
                    // Gives the device 500 ms to answer before the single read call, so the whole
                    // reply must have arrived by then.
                    System.Threading.Thread.Sleep(500);

                    byte[] trameReception = new byte[255];
                    int lgReception = 0;
                    if (Liaison.lire(ref trameReception, ref lgReception))
                    {
                        // Offsets 40 to 52 are read below, so a shorter reply is rejected and no
                        // flag is touched.
                        if (lgReception > 52)
                        {
                            // There is no summed channel here, so its flag is cleared on every
                            // long enough reply.
                            alarmeVoieSomme = false;

                            // All-clear case. Otherwise, for example, 43='C', 48='0', 49='0' and
                            // 40='3' sets channel 1, because '3' is in its list, and sets channel
                            // 2, because '3' is in that list too.
                            if (trameReception[40] == '0' && trameReception[48] == '0' && trameReception[49] == '0' &&
                                (trameReception[43] == '4' || trameReception[43] == '8' || trameReception[43] == 'C'))
                            {
                                alarmeVoie1 = false;
                                alarmeVoie2 = false;
                            }
                            else
                            {
                                // Channel 1 is judged only when byte 43 is '4' or 'C'. It is in
                                // alarm when byte 48 is '1' or byte 40 is one of the listed codes.
                                if ((trameReception[43] == '4') || (trameReception[43] == 'C'))
                                {
                                    if (trameReception[48] == '1')
                                        alarmeVoie1 = true;
                                    else if ((trameReception[40] == '2') || (trameReception[40] == '3') || (trameReception[40] == '6') || (trameReception[40] == '8') || (trameReception[40] == '9') || (trameReception[40] == 'A') || (trameReception[40] == 'C'))
                                        alarmeVoie1 = true;
                                    else
                                        alarmeVoie1 = false;
                                }
                                else
                                {
                                    alarmeVoie1 = false;
                                }
                                // Channel 2 mirrors channel 1, using byte 49 and its own list for
                                // byte 40.
                                if ((trameReception[43] == '8') || (trameReception[43] == 'C'))
                                {
                                    if (trameReception[49] == '1')
                                        alarmeVoie2 = true;
                                    else if ((trameReception[40] == '1') || (trameReception[40] == '3') || (trameReception[40] == '4') || (trameReception[40] == '5') || (trameReception[40] == '6') || (trameReception[40] == '9') || (trameReception[40] == 'C'))
                                        alarmeVoie2 = true;
                                    else
                                        alarmeVoie2 = false;
                                }
                                else
                                {
                                    alarmeVoie2 = false;
                                }
                            }
                            if (!alarmeSeulement)
                            {
                                // Takes the text from offset 52 and leaves out the last received
                                // byte.
                                string strTrameReception = Encoding.ASCII.GetString(trameReception, 52, lgReception - (52 + 1));
                                // A value is the part just before a part that contains "cps". For
                                // "x:12.5:cps y:3.1:cps" the parts are x, 12.5, "cps y", 3.1 and
                                // cps, so the values are 12.5 and 3.1.
                                string[] parties = strTrameReception.Split(new char[] { ':' });
                                List<string> listeValeurs = new List<string>();
                                for (int n = 1; n < parties.Length; n++)
                                {
                                    if (parties[n].Contains("cps"))
                                    {
                                        listeValeurs.Add(parties[n - 1]);
                                    }
                                }

                                // The values are taken in order as channel 1 peak, channel 1
                                // background, channel 2 peak and channel 2 background. With fewer
                                // than four, the result stays ErreurCommunication although the
                                // alarm flags were already updated.
                                if (listeValeurs.Count >= 4)
                                {
                                    // Convert.ToDecimal uses the current culture, so the '.' in
                                    // the reply is swapped for the culture's separator. Text that
                                    // is still not a number throws out of this method.
                                    string separateurDecimal = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;

                                    mesureMaxVoie1 = Convert.ToDecimal(listeValeurs[0].Replace(".", separateurDecimal));
                                    bruitFondVoie1 = Convert.ToDecimal(listeValeurs[1].Replace(".", separateurDecimal));
                                    mesureMaxVoie2 = Convert.ToDecimal(listeValeurs[2].Replace(".", separateurDecimal));
                                    bruitFondVoie2 = Convert.ToDecimal(listeValeurs[3].Replace(".", separateurDecimal));

                                    resultat = RalroTix.EReponseFonction.FonctionReussie;
                                }
                            }
                            else
                            {
                                // In alarm-only mode, any reply longer than 52 bytes counts as
                                // success.
                                resultat = RalroTix.EReponseFonction.FonctionReussie;
                            }
                        }
                    }
                }
            }
            return resultat;
        }
    }
}

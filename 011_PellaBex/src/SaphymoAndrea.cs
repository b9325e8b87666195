/*
 * Drives one detector over a Liaison link addressed by NoStation. It writes an acknowledge value
 * and a float alarm threshold, and it reads alarm bits and 32-bit measurement blocks back into the
 * fields inherited from Detecteur. LectureMesure first calls LectureAlarme, then reads the
 * background, threshold and maximum blocks in that order, each only if the one before succeeded.
 * DetecteurSurVoie3Et4 is fixed at construction and decides which bits and which words of each
 * block feed the Voie1 and Voie2 fields, while the Somme fields always come from the same place.
 * The static helpers convert ints or floats to and from the device's word-swapped 4-byte layout,
 * and SaphymoCTM304 reuses ToInt32Saphymo.
 */
using TelneTec;
using RalroTix;
using System;
using static NorreVel.Liaison;

namespace PellaBex
{
    public class SaphymoAndrea : Detecteur
    {
        /// <summary>
        /// When true, LectureAlarme and LectureMesure take the channel 1 and 2 values from other
        /// bits and from the third and fourth values of each block instead of the first two. It can
        /// only be set through the constructor.
        /// </summary>
        public bool DetecteurSurVoie3Et4 { get; private set; } = false;

        /// <summary>
        /// Constructeur qui set la liaison
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="Libelle"></param>
        /// <param name="Liaison"></param>
        /// <param name="NoStation"></param>
        /// <param name="Actif"></param>
        public SaphymoAndrea(int Id, string Libelle, NorreVel.Liaison Liaison, int NoStation, bool Actif, bool DetecteurSurVoie3Et4 = false) : base(Id, Libelle, Liaison, NoStation, Actif)
        {
            this.DetecteurSurVoie3Et4 = DetecteurSurVoie3Et4;
        }

        /// <summary>
        /// Acquittement alarme
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction AcquittementAlarme()
        {
            EReponseFonction t = EReponseFonction.ErreurInconnue;
            if (Liaison != null)
            {
                // Two bytes are sent to a two-byte address, and only ecrire's boolean result
                // decides the return value.
                byte[] addrW = { 0x01, 0x06 };
                byte[] valueW = { 0xFF, 0xFF };

                if (Liaison.ecrire(NoStation, addrW, valueW, 2)) t = EReponseFonction.FonctionReussie;
                else t = EReponseFonction.ErreurCommunication;
            }
            else
            {
                // A missing link is reported as a communication error, the same as a failed write,
                // so ErreurInconnue is never returned.
                t = EReponseFonction.ErreurCommunication;
            }
            return t;
        }

        /// <summary>
        /// Sends the threshold as a 4-byte single-precision value in the word-swapped layout of
        /// GetBytesSaphymo. As in AcquittementAlarme, the result reflects only ecrire's success,
        /// and a missing link gives ErreurCommunication.
        /// </summary>
        public EReponseFonction EcritureSeuilAlarme(float seuilAlarme)
        {
            EReponseFonction t = EReponseFonction.ErreurInconnue;
            if (Liaison != null)
            {
                byte[] addrW = { 0x02, 0x18 };
                byte[] valueW = new byte[4];
                // valueW is exactly 4 bytes, so the float overload fills it from index 0 without
                // going past its end.
                GetBytesSaphymo(ref valueW, 0, seuilAlarme);

                if (Liaison.ecrire(NoStation, addrW, valueW, 4)) t = EReponseFonction.FonctionReussie;
                else t = EReponseFonction.ErreurCommunication;
            }
            else
            {
                t = EReponseFonction.ErreurCommunication;
            }
            return t;
        }
        /// <summary>
        /// Lecture des alarmes
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction LectureAlarme()
        {
            if (Liaison != null)
            {
                byte[] addrR = { 0x00, 0x85 };
                byte[] msgR = new byte[4];
                int nbOctetLu = 0;
                // A read counts only if lire succeeds and returns all 4 bytes. A short or failed
                // read leaves every alarm field untouched and reports ErreurCommunication.
                if (Liaison.lire(NoStation, addrR, msgR.Length, ref msgR, ref nbOctetLu))
                {
                    if (nbOctetLu == msgR.Length)
                    {
                        // Only msgR[0] and msgR[1] are decoded, and each channel alarm ORs two
                        // bits. Example without voie 3/4: msgR[1] = 0x05 makes alarmeVoie1 true
                        // through bit 0x01 and leaves alarmeVoie2 false, because neither 0x02 nor
                        // 0x40 is set.
                        if (DetecteurSurVoie3Et4)
                        {
                            alarmeVoie1 = Convert.ToBoolean(msgR[1] & 0x04) || Convert.ToBoolean(msgR[1] & 0x80);
                            alarmeVoie2 = Convert.ToBoolean(msgR[1] & 0x08) || Convert.ToBoolean(msgR[0] & 0x01);
                        }
                        else
                        {
                            alarmeVoie1 = Convert.ToBoolean(msgR[1] & 0x1) || Convert.ToBoolean(msgR[1] & 0x20);
                            alarmeVoie2 = Convert.ToBoolean(msgR[1] & 0x2) || Convert.ToBoolean(msgR[1] & 0x40);
                        }

                        // The sum alarm uses the same two bits in both configurations.
                        alarmeVoieSomme = Convert.ToBoolean(msgR[1] & 0x10) || Convert.ToBoolean(msgR[0] & 0x02);

                        return EReponseFonction.FonctionReussie;
                    }
                }
            }
            return EReponseFonction.ErreurCommunication;
        }

        /// <summary>
        /// Lecture des mesures, bruit de fond, seuils et mesures max du détecteur
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction LectureMesure()
        {
            EReponseFonction t = EReponseFonction.ErreurCommunication;
            if (Liaison != null)
            {
                // Alarms are refreshed first. If that read fails, no measurement read is attempted
                // and its error is returned.
                t = LectureAlarme();
                if (t == EReponseFonction.FonctionReussie)
                {
                    // t is reset to failure before each stage and set back to success only once
                    // that stage decodes. This chains the three stages: a failed stage skips all
                    // later ones, but fields written by earlier stages keep their new values.
                    t = EReponseFonction.ErreurCommunication;
                    byte[] addrR = { 0x00, 0x87 }; // bruit de fond
                    // Each block is 20 bytes holding five 32-bit values, decoded at offsets 0, 4,
                    // 8, 12 and 16 with ToInt32Saphymo.
                    byte[] msgR = new byte[20];
                    int nbOctetLu = 0;
                    if (Liaison.lire(NoStation, addrR, msgR.Length, ref msgR, ref nbOctetLu))
                    {
                        if (nbOctetLu == msgR.Length)
                        {
                            int d1 = SaphymoAndrea.ToInt32Saphymo(msgR, 0);
                            int d2 = SaphymoAndrea.ToInt32Saphymo(msgR, 4);
                            int d3 = SaphymoAndrea.ToInt32Saphymo(msgR, 8);
                            int d4 = SaphymoAndrea.ToInt32Saphymo(msgR, 12);
                            int d5 = SaphymoAndrea.ToInt32Saphymo(msgR, 16);

                            // With DetecteurSurVoie3Et4 the third and fourth values feed the two
                            // channel fields; otherwise the first two do. The fifth value always
                            // feeds the Somme field.
                            if (DetecteurSurVoie3Et4)
                            {
                                bruitFondVoie1 = d3;
                                bruitFondVoie2 = d4;
                            }
                            else
                            {
                                bruitFondVoie1 = d1;
                                bruitFondVoie2 = d2;
                            }

                            bruitFondVoieSomme = d5;

                            t = EReponseFonction.FonctionReussie;
                        }
                    }

                    // addrR and msgR are reused, so the address is changed in place and the next
                    // read replaces the previous block's bytes.
                    addrR[0] = 0x00; // seuil
                    addrR[1] = 0x91;
                    if (t == EReponseFonction.FonctionReussie)
                    {
                        t = EReponseFonction.ErreurCommunication;
                        if (Liaison.lire(NoStation, addrR, msgR.Length, ref msgR, ref nbOctetLu))
                        {
                            if (nbOctetLu == msgR.Length)
                            {
                                int d1 = SaphymoAndrea.ToInt32Saphymo(msgR, 0);
                                int d2 = SaphymoAndrea.ToInt32Saphymo(msgR, 4);
                                int d3 = SaphymoAndrea.ToInt32Saphymo(msgR, 8);
                                int d4 = SaphymoAndrea.ToInt32Saphymo(msgR, 12);
                                int d5 = SaphymoAndrea.ToInt32Saphymo(msgR, 16);

                                if (DetecteurSurVoie3Et4)
                                {
                                    seuilVoie1 = d3;
                                    seuilVoie2 = d4;
                                }
                                else
                                {
                                    seuilVoie1 = d1;
                                    seuilVoie2 = d2;
                                }

                                seuilVoieSomme = d5;

                                t = EReponseFonction.FonctionReussie;
                            }
                        }
                    }

                    addrR[0] = 0x00; // mesure max
                    addrR[1] = 0x9B;
                    if (t == EReponseFonction.FonctionReussie)
                    {
                        t = EReponseFonction.ErreurCommunication;
                        if (Liaison.lire(NoStation, addrR, msgR.Length, ref msgR, ref nbOctetLu))
                        {
                            if (nbOctetLu == msgR.Length)
                            {
                                int d1 = SaphymoAndrea.ToInt32Saphymo(msgR, 0);
                                int d2 = SaphymoAndrea.ToInt32Saphymo(msgR, 4);
                                int d3 = SaphymoAndrea.ToInt32Saphymo(msgR, 8);
                                int d4 = SaphymoAndrea.ToInt32Saphymo(msgR, 12);
                                int d5 = SaphymoAndrea.ToInt32Saphymo(msgR, 16);

                                if (DetecteurSurVoie3Et4)
                                {
                                    mesureMaxVoie1 = d3;
                                    mesureMaxVoie2 = d4;
                                }
                                else
                                {
                                    mesureMaxVoie1 = d1;
                                    mesureMaxVoie2 = d2;
                                }

                                mesureMaxVoieSomme = d5;

                                t = EReponseFonction.FonctionReussie;
                            }
                        }
                    }
                }
            }

            return t;
        }

        /// <summary>
        /// Test la liaison avec le module
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction TestLiaison()
        {
            if (Liaison != null)
            {
                // This is the same 4-byte read as LectureAlarme, but nothing is decoded or stored.
                // Success only means a full reply came back.
                byte[] addrR = { 0x00, 0x85 };
                byte[] msgR = new byte[4];
                int nbOctetLu = 0;
                if (Liaison.lire(NoStation, addrR, msgR.Length, ref msgR, ref nbOctetLu))
                {
                    if (nbOctetLu == msgR.Length)
                    {
                        return EReponseFonction.FonctionReussie;
                    }
                }
            }
            return EReponseFonction.ErreurCommunication;
        }

        /// <summary>
        /// Builds an int from four bytes stored as two 16-bit words, low word first, with the high
        /// byte first inside each word. The bytes are reordered for BitConverter. Example on a
        /// little-endian machine: 0x12 0x34 0x56 0x78 become 0x34 0x12 0x78 0x56, giving
        /// 0x56781234. Exceptions are caught, so the method does not throw.
        /// </summary>
        public static int ToInt32Saphymo(byte[] value, int startIndex)
        {
            int t = 0;

            try
            {
                t = BitConverter.ToInt32(value, 0);
                byte[] newValue = new byte[4];
                newValue[0] = value[startIndex + 1];
                newValue[1] = value[startIndex];
                newValue[2] = value[startIndex + 3];
                newValue[3] = value[startIndex + 2];
                t = BitConverter.ToInt32(newValue, 0);
            }
            catch (Exception e)
            { }

            return t;
        }

        /// <summary>
        /// This is the inverse of ToInt32Saphymo and writes value into Bytes from startIndex to
        /// startIndex+3. Example on a little-endian machine: 0x56781234 is written as 0x12 0x34
        /// 0x56 0x78. Exceptions are caught, so an array that is too short keeps whatever bytes
        /// were already written.
        /// </summary>
        public static void GetBytesSaphymo(ref byte[] Bytes, int startIndex, int value)
        {
            try
            {
                byte[] t = BitConverter.GetBytes(value);
                Bytes[startIndex] = t[1];
                Bytes[startIndex + 1] = t[0];
                Bytes[startIndex + 2] = t[3];
                Bytes[startIndex + 3] = t[2];
            }
            catch (Exception e)
            { }
        }

        /// <summary>
        /// Uses the same byte order as the int overload, applied to the 4-byte single-precision
        /// encoding from BitConverter.GetBytes. EcritureSeuilAlarme uses it for the threshold.
        /// </summary>
        public static void GetBytesSaphymo(ref byte[] Bytes, int startIndex, float value)
        {
            try
            {
                byte[] t = BitConverter.GetBytes(value);
                Bytes[startIndex] = t[1];
                Bytes[startIndex + 1] = t[0];
                Bytes[startIndex + 2] = t[3];
                Bytes[startIndex + 3] = t[2];
            }
            catch (Exception e)
            { }
        }

    }
}

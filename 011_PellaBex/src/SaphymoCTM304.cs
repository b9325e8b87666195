/*
 * Drives a detector over a Liaison link addressed by NoStation, writing an acknowledge value and
 * reading alarm bits and 32-bit measurements into the fields inherited from Detecteur. Each
 * measurement kind is split across two addresses. A first 6-byte read gives the low 16-bit word of
 * each of three values, and a second 6-byte read gives their high words. The two are merged and
 * decoded with SaphymoAndrea.ToInt32Saphymo. LectureMesure refreshes alarms first, then attempts
 * the background, threshold and maximum stages independently, and succeeds only when all three do.
 */
using RalroTix;
using System;
using static NorreVel.Liaison;

namespace PellaBex
{
    /// <summary>
    /// Holds no state of its own; every value read is stored in the inherited Detecteur fields.
    /// </summary>
    public class SaphymoCTM304 : Detecteur
    {
        /// <summary>
        /// Constructeur qui set la liaison
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="Libelle"></param>
        /// <param name="Liaison"></param>
        /// <param name="NoStation"></param>
        /// <param name="Actif"></param>
        public SaphymoCTM304(int Id, string Libelle, NorreVel.Liaison Liaison, int NoStation, bool Actif) : base(Id, Libelle, Liaison, NoStation, Actif)
        {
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
                // The acknowledge write targets the same address that LectureAlarme and
                // TestLiaison read. The result reflects only ecrire's boolean, and a missing link
                // is reported as ErreurCommunication.
                byte[] addrW = { 0x00, 0x13 };
                byte[] valueW = { 0xFF, 0xFF };

                if (Liaison.ecrire(NoStation, addrW, valueW, 2)) t = EReponseFonction.FonctionReussie;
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
                byte[] addrR = { 0x00, 0x13 }; // alarmes
                byte[] msgR = new byte[4];
                int nbOctetLu = 0;
                if (Liaison.lire(NoStation, addrR, msgR.Length, ref msgR, ref nbOctetLu))
                {
                    if (nbOctetLu == msgR.Length)
                    {
                        // Only msgR[0] is decoded, one bit per alarm. Example: msgR[0] = 0x14
                        // leaves alarmeVoie1 false and makes alarmeVoie2 and alarmeVoieSomme true.
                        alarmeVoie1 = Convert.ToBoolean(msgR[0] & 0x01);
                        alarmeVoie2 = Convert.ToBoolean(msgR[0] & 0x04);
                        alarmeVoieSomme = Convert.ToBoolean(msgR[0] & 0x10);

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
                // Measurements are read only after a successful alarm read; otherwise that error
                // is returned.
                t = LectureAlarme();
                if (t == EReponseFonction.FonctionReussie)
                {
                    byte[] addrR = { 0x00, 0x03 }; // bruit de fond
                    byte[] msgR = new byte[6];
                    byte[] msgR2 = new byte[6];
                    int nbOctetLu = 0;
                    // Counts the stages that decoded fully. Unlike SaphymoAndrea, the stages do
                    // not depend on each other, so a failed stage still lets the later ones run
                    // and update their fields.
                    int nbLecturesOk = 0;
                    if (Liaison.lire(NoStation, addrR, msgR.Length, ref msgR, ref nbOctetLu))
                    {
                        if (nbOctetLu == msgR.Length)
                        {
                            // The second part is read only after the first part returned all 6
                            // bytes. addrR is changed in place and reused by the later stages.
                            addrR[0] = 0x00; // bruit de fond partie 2
                            addrR[1] = 0x16;
                            if (Liaison.lire(NoStation, addrR, msgR2.Length, ref msgR2, ref nbOctetLu))
                            {
                                if (nbOctetLu == msgR2.Length)
                                {
                                    // Value i takes word i from the first read as its low word and
                                    // word i from the second read as its high word. Example on a
                                    // little-endian machine: msgR bytes 0x00 0x10 and msgR2 bytes
                                    // 0x00 0x01 give 0x00 0x10 0x00 0x01, which ToInt32Saphymo
                                    // decodes as 0x00010010 = 65552.
                                    byte[] msgR16bits1 = new byte[4], msgR16bits2 = new byte[4], msgR16bits3 = new byte[4];
                                    msgR16bits1[0] = msgR[0]; msgR16bits1[1] = msgR[1]; msgR16bits1[2] = msgR2[0];  msgR16bits1[3] = msgR2[1];
                                    msgR16bits2[0] = msgR[2]; msgR16bits2[1] = msgR[3]; msgR16bits2[2] = msgR2[2];  msgR16bits2[3] = msgR2[3];
                                    msgR16bits3[0] = msgR[4]; msgR16bits3[1] = msgR[5]; msgR16bits3[2] = msgR2[4];  msgR16bits3[3] = msgR2[5];
                                    bruitFondVoie1 = SaphymoAndrea.ToInt32Saphymo(msgR16bits1, 0);
                                    bruitFondVoie2 = SaphymoAndrea.ToInt32Saphymo(msgR16bits2, 0);
                                    bruitFondVoieSomme = SaphymoAndrea.ToInt32Saphymo(msgR16bits3, 0);

                                    nbLecturesOk++;
                                }
                            }
                        }
                    }

                    // msgR and msgR2 are reused, so this stage overwrites the bytes of the
                    // background stage.
                    addrR[0] = 0x00; // seuil
                    addrR[1] = 0x0D;
                    if (Liaison.lire(NoStation, addrR, msgR.Length, ref msgR, ref nbOctetLu))
                    {
                        if (nbOctetLu == msgR.Length)
                        {
                            addrR[0] = 0x00; // seuil partie 2
                            addrR[1] = 0x1F;
                            if (Liaison.lire(NoStation, addrR, msgR2.Length, ref msgR2, ref nbOctetLu))
                            {
                                if (nbOctetLu == msgR2.Length)
                                {
                                    byte[] msgR16bits1 = new byte[4], msgR16bits2 = new byte[4], msgR16bits3 = new byte[4];
                                    msgR16bits1[0] = msgR[0]; msgR16bits1[1] = msgR[1]; msgR16bits1[2] = msgR2[0]; msgR16bits1[3] = msgR2[1];
                                    msgR16bits2[0] = msgR[2]; msgR16bits2[1] = msgR[3]; msgR16bits2[2] = msgR2[2]; msgR16bits2[3] = msgR2[3];
                                    msgR16bits3[0] = msgR[4]; msgR16bits3[1] = msgR[5]; msgR16bits3[2] = msgR2[4]; msgR16bits3[3] = msgR2[5];
                                    seuilVoie1 = SaphymoAndrea.ToInt32Saphymo(msgR16bits1, 0);
                                    seuilVoie2 = SaphymoAndrea.ToInt32Saphymo(msgR16bits2, 0);
                                    seuilVoieSomme = SaphymoAndrea.ToInt32Saphymo(msgR16bits3, 0);

                                    nbLecturesOk++;
                                }
                            }
                        }
                    }

                    addrR[0] = 0x00; // mesure max
                    addrR[1] = 0x0A;
                    if (Liaison.lire(NoStation, addrR, msgR.Length, ref msgR, ref nbOctetLu))
                    {
                        if (nbOctetLu == msgR.Length)
                        {
                            addrR[0] = 0x00; // mesure max partie 2
                            addrR[1] = 0x1C;
                            if (Liaison.lire(NoStation, addrR, msgR2.Length, ref msgR2, ref nbOctetLu))
                            {
                                if (nbOctetLu == msgR2.Length)
                                {
                                    byte[] msgR16bits1 = new byte[4], msgR16bits2 = new byte[4], msgR16bits3 = new byte[4];
                                    msgR16bits1[0] = msgR[0]; msgR16bits1[1] = msgR[1]; msgR16bits1[2] = msgR2[0]; msgR16bits1[3] = msgR2[1];
                                    msgR16bits2[0] = msgR[2]; msgR16bits2[1] = msgR[3]; msgR16bits2[2] = msgR2[2]; msgR16bits2[3] = msgR2[3];
                                    msgR16bits3[0] = msgR[4]; msgR16bits3[1] = msgR[5]; msgR16bits3[2] = msgR2[4]; msgR16bits3[3] = msgR2[5];
                                    mesureMaxVoie1 = SaphymoAndrea.ToInt32Saphymo(msgR16bits1, 0);
                                    mesureMaxVoie2 = SaphymoAndrea.ToInt32Saphymo(msgR16bits2, 0);
                                    mesureMaxVoieSomme = SaphymoAndrea.ToInt32Saphymo(msgR16bits3, 0);

                                    nbLecturesOk++;
                                }
                            }
                        }
                    }
                    // Success requires all three stages. After a partial failure, the fields from
                    // the stages that succeeded still hold their new values.
                    t = nbLecturesOk == 3 ? EReponseFonction.FonctionReussie : EReponseFonction.ErreurCommunication;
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
                // This is the same 4-byte read as LectureAlarme, without decoding. Success needs
                // the full reply.
                byte[] addrR = { 0x00, 0x13 };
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
    }
}

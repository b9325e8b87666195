/*
 * Performs the same three register operations as JBus, but with Modbus TCP framing. A 7-byte
 * header carrying a transaction identifier, protocol 0, a length and a unit id replaces the CRC,
 * and replies are matched by transaction identifier. Only the overloads taking a station number
 * are overridden; the inherited station-less overloads call them virtually, so they use this
 * framing too. A two-byte transaction counter is advanced before every request, inside the lock
 * each method holds. Replies are read in one call up to the buffer size rather than by expected
 * length.
 */
using System;

namespace NorreVel
{
    public class ModbusTCP : JBus
    {

        #region membres prives

        /// <summary>
        /// Transaction identifier, high byte first. It starts at 0x0001, so the first request sends
        /// 0x0002. After 0x00FF comes 0x0100, and after 0xFFFF it returns to 0x0001, so 0x0000 is
        /// never sent.
        /// </summary>
        private byte[] numeroTrame = new byte[2];

        #endregion

        #region methodes

        public ModbusTCP(int iNoStation=0) : base (iNoStation)
        {
            numeroTrame[0] = 0;
            numeroTrame[1] = 1;
        }

        /// <summary>
        /// Writes registers with function 16. Returns true once a reply longer than 7 bytes carries
        /// the current transaction identifier and function 16 in byte 7. Returns false if the lock
        /// is not taken in time, after three tries, or on any exception.
        /// </summary>
        public override bool ecrire(Liaison liaison, int iNoStation, byte[] adresse, byte[] data, int lgData)
        {
            bool trouve = false;
            int tempsmaxi = liaison.timeout * 10;
            if (System.Threading.Monitor.TryEnter(lockLireEcrire, tempsmaxi))
            {
                try
                {
                    int lgTrame = 0;
                    byte[] trameAEcrire = new byte[1024];

                    // Counter advance, repeated in all three methods: the low byte is incremented
                    // and carries into the high byte after 255.
                    if (numeroTrame[1] == 255)
                    {
                        if (numeroTrame[0] == 255)
                        {
                            numeroTrame[0] = 0;
                            numeroTrame[1] = 1;
                        }
                        else
                        {
                            numeroTrame[0] = Convert.ToByte(numeroTrame[0] + 1);
                            numeroTrame[1] = 0;
                        }

                    }
                    else
                    {
                        numeroTrame[1] = Convert.ToByte(numeroTrame[1] + 1);
                    }


                    // Odd lengths are padded to whole registers; lgData is a value parameter, so
                    // only this call sees the change. The extra byte stays zero from the new array
                    // because the copy stops at data.Length.
                    if (lgData % 2 == 1)
                    {
                        lgData++;
                    }

                    trameAEcrire[0] = numeroTrame[0];
                    trameAEcrire[1] = numeroTrame[1];
                    trameAEcrire[2] = 0;
                    trameAEcrire[3] = 0;
                    trameAEcrire[4] = 0;
                    // The length field counts the bytes that follow it: unit id, function, address
                    // (2), register count (2), byte count, then the data, hence lgData + 7.
                    // Example: 4 data bytes give 11 here, 2 registers, a byte count of 4 and a
                    // 17-byte frame. Above 248 data bytes Convert.ToByte throws and the call
                    // returns false.
                    trameAEcrire[5] = Convert.ToByte(lgData + 7);
                    trameAEcrire[6] = Convert.ToByte(iNoStation);
                    trameAEcrire[7] = 16;
                    trameAEcrire[8] = adresse[0];
                    trameAEcrire[9] = adresse[1];

                    trameAEcrire[10] = 0;
                    trameAEcrire[11] = Convert.ToByte((lgData) / 2);
                    trameAEcrire[12] = Convert.ToByte(lgData);

                    for (int i = 0; i < lgData && i < data.Length; i++)
                    {
                        trameAEcrire[13 + i] = data[i];
                    }
                    // No CRC is appended; the header's length field takes its place in TCP
                    // framing.
                    lgTrame = lgData + 13;

                    for (int noEssais = 1; noEssais <= 3; noEssais++)
                    {
                        liaison.videBufferReception();
                        if (liaison.ecrire(trameAEcrire, lgTrame))
                        {
                            // On attend la reponse
                            byte[] reponse = new byte[1024];
                            int lgReponse = 0;
                            // The reply is read in a single call into the 1024-byte buffer; how
                            // much of it is filled depends on the Liaison.
                            if (liaison.lire(ref reponse, ref lgReponse))
                            {
                                if (lgReponse > 7)
                                {
                                    // The reply is matched by transaction identifier and by the
                                    // function code at byte 7.
                                    if ((reponse[0] == numeroTrame[0]) && (reponse[1] == numeroTrame[1]) && (reponse[7] == 16))
                                    {
                                        trouve = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    System.Threading.Monitor.Exit(lockLireEcrire);
                }
            }
            return trouve;
        }



        /// <summary>
        /// Reads holding registers (function 3). The request is always 12 bytes with a length field
        /// of 6. The register count is nbOctets rounded up to even and halved, so nbOctets 5 asks
        /// for 3 registers.
        /// </summary>
        public override bool lire(Liaison liaison, int iNoStation, byte[] adresse, int nbOctets, ref byte[] data, ref int lgData)
        {
            bool trouve = false;
            int tempsmaxi = liaison.timeout * 10;
            if (System.Threading.Monitor.TryEnter(lockLireEcrire, tempsmaxi))
            {
                try
                {
                    int lgTrame = 12;
                    byte[] trameAEcrire = new byte[1024];

                    if (numeroTrame[1] == 255)
                    {
                        if (numeroTrame[0] == 255)
                        {
                            numeroTrame[0] = 0;
                            numeroTrame[1] = 1;
                        }
                        else
                        {
                            numeroTrame[0] = Convert.ToByte(numeroTrame[0] + 1);
                            numeroTrame[1] = 0;
                        }

                    }
                    else
                    {
                        numeroTrame[1] = Convert.ToByte(numeroTrame[1] + 1);
                    }


                    trameAEcrire[0] = numeroTrame[0];
                    trameAEcrire[1] = numeroTrame[1];
                    trameAEcrire[2] = 0;
                    trameAEcrire[3] = 0;
                    trameAEcrire[4] = 0;
                    trameAEcrire[5] = Convert.ToByte(6);
                    trameAEcrire[6] = Convert.ToByte(iNoStation);
                    trameAEcrire[7] = 3;
                    trameAEcrire[8] = adresse[0];
                    trameAEcrire[9] = adresse[1];

                    if (nbOctets % 2 == 1)
                    {
                        nbOctets++;
                    }

                    trameAEcrire[10] = 0;
                    trameAEcrire[11] = Convert.ToByte(nbOctets / 2);

                    lgTrame = 12;

                    for (int noEssais = 1; noEssais <= 3; noEssais++)
                    {
                        liaison.videBufferReception();
                        if (liaison.ecrire(trameAEcrire, lgTrame))
                        {
                            // On attend la reponse
                            byte[] reponse = new byte[1024];
                            int lgReponse = 0;
                            if (liaison.lire(ref reponse, ref lgReponse))
                            {
                                // The reply must extend past the 7 header bytes, the function and
                                // the byte count before byte 8 can be used as the byte count.
                                if (lgReponse > 8)
                                {
                                    // Accepted only if the transaction identifier matches, the
                                    // announced byte count is fully present from index 9 on, and
                                    // it fits in data. Example: 13 bytes received with a byte
                                    // count of 4 passes, since 4 <= 13 - 9.
                                    if ((reponse[0] == numeroTrame[0]) && (reponse[1] == numeroTrame[1])
                                        && (reponse[8] <= lgReponse - 9) && (reponse[8] <= data.Length))
                                    {
                                        lgData = reponse[8];
                                        for (int i = 0; i < lgData; i++)
                                        {
                                            data[i] = reponse[i + 9];
                                        }
                                        trouve = true;
                                        break;
                                    }
                                    else
                                    {
                                        // A mismatched reply leaves trouve false, and the loop
                                        // makes the next try. That try flushes again but resends
                                        // the same frame with the same transaction identifier,
                                        // since the counter was advanced before the loop.
                                        trouve = false;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // On an exception, no data is reported.
                    lgData = 0;
                }
                finally
                {
                    System.Threading.Monitor.Exit(lockLireEcrire);
                }
            }
            return trouve;
        }

        /// <summary>
        /// Identical to lire except that the request carries function 4 (input registers); the
        /// reply checks and the copying are the same.
        /// </summary>
        public override bool lireRegistreEntree(Liaison liaison, int iNoStation, byte[] adresse, int nbOctets, ref byte[] data, ref int lgData)
        {
            bool trouve = false;
            int tempsmaxi = liaison.timeout * 10;
            if (System.Threading.Monitor.TryEnter(lockLireEcrire, tempsmaxi))
            {
                try
                {
                    int lgTrame = 12;
                    byte[] trameAEcrire = new byte[1024];

                    if (numeroTrame[1] == 255)
                    {
                        if (numeroTrame[0] == 255)
                        {
                            numeroTrame[0] = 0;
                            numeroTrame[1] = 1;
                        }
                        else
                        {
                            numeroTrame[0] = Convert.ToByte(numeroTrame[0] + 1);
                            numeroTrame[1] = 0;
                        }

                    }
                    else
                    {
                        numeroTrame[1] = Convert.ToByte(numeroTrame[1] + 1);
                    }


                    trameAEcrire[0] = numeroTrame[0];
                    trameAEcrire[1] = numeroTrame[1];
                    trameAEcrire[2] = 0;
                    trameAEcrire[3] = 0;
                    trameAEcrire[4] = 0;
                    trameAEcrire[5] = Convert.ToByte(6);
                    trameAEcrire[6] = Convert.ToByte(iNoStation);
                    trameAEcrire[7] = 4;
                    trameAEcrire[8] = adresse[0];
                    trameAEcrire[9] = adresse[1];

                    if (nbOctets % 2 == 1)
                    {
                        nbOctets++;
                    }

                    trameAEcrire[10] = 0;
                    trameAEcrire[11] = Convert.ToByte(nbOctets / 2);

                    lgTrame = 12;

                    for (int noEssais = 1; noEssais <= 3; noEssais++)
                    {
                        liaison.videBufferReception();
                        if (liaison.ecrire(trameAEcrire, lgTrame))
                        {
                            // On attend la reponse
                            byte[] reponse = new byte[1024];
                            int lgReponse = 0;
                            if (liaison.lire(ref reponse, ref lgReponse))
                            {
                                if (lgReponse > 8)
                                {
                                    if ((reponse[0] == numeroTrame[0]) && (reponse[1] == numeroTrame[1])
                                        && (reponse[8] <= lgReponse - 9) && (reponse[8] <= data.Length))
                                    {
                                        lgData = reponse[8];
                                        for (int i = 0; i < lgData; i++)
                                        {
                                            data[i] = reponse[i + 9];
                                        }
                                        trouve = true;
                                        break;
                                    }
                                    else
                                    {
                                        trouve = false;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    lgData = 0;
                }
                finally
                {
                    System.Threading.Monitor.Exit(lockLireEcrire);
                }
            }
            return trouve;
        }

        #endregion
    }
}

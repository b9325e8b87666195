/*
 * Builds Modbus RTU style frames for three register operations, sends them through a Liaison and
 * checks the reply: writing registers (function 16), reading holding registers (function 3) and
 * reading input registers (function 4). Each exchange holds the inherited lockLireEcrire from
 * start to end, waiting at most ten times the link timeout, so two exchanges on the same lock
 * never interleave their frames. A request is tried up to three times, and the receive buffer is
 * flushed before each send. Byte counts from callers are rounded up to whole 16-bit registers, and
 * every frame ends with a CRC computed by the CRC16 class.
 */
using System;

namespace NorreVel
{
    public class JBus : Protocole
    {

        #region membre en entrées

        /// <summary>
        /// Slave address used by the overloads that take no station number; set once by the
        /// constructor, 0 by default.
        /// </summary>
        protected int noStation;

        #endregion

        #region methodes

        public JBus(int iNoStation=0)
        {
            noStation = iNoStation;
        }

        /// <summary>
        /// Station-less overload: forwards to the virtual overload with noStation, so a subclass
        /// that overrides that overload (ModbusTCP does) also changes this path.
        /// </summary>
        public override bool ecrire(Liaison liaison, byte[] adresse, byte[] data, int lgData)
        {
            return ecrire(liaison, noStation,adresse, data, lgData);
        }

        /// <summary>
        /// Sends lgData bytes from data to the registers starting at the two-byte address adresse.
        /// Returns true only once a reply arrives with a valid CRC, the same station and function
        /// 16. Returns false if the lock is not obtained in time, after three failed tries, or on
        /// any exception, including OverflowException from Convert.ToByte when the station or a
        /// count exceeds 255.
        /// </summary>
        public override bool ecrire(Liaison liaison, int iNoStation,byte[] adresse, byte[] data, int lgData)
        {
            bool trouve = false;
            // If the lock cannot be taken within ten times the link timeout, nothing is sent and
            // false is returned.
            int tempsmaxi = liaison.timeout * 10;
            if (System.Threading.Monitor.TryEnter(lockLireEcrire, tempsmaxi))
            {
                try
                {
                    int lgTrame = lgData;
                    byte[] trameAEcrire = new byte[1024];

                    // Adresse de la station
                    trameAEcrire[0] = Convert.ToByte(iNoStation);

                    // Commande ECRITURE
                    trameAEcrire[1] = 16;

                    // Adresse debut de l'appel
                    trameAEcrire[2] = adresse[0];
                    trameAEcrire[3] = adresse[1];
                    // An odd byte count is padded with one zero byte so that whole registers are
                    // written. Example: lgData 5 puts 0 at index 12 and gives lgTrame 6, so the
                    // header carries 3 registers and a byte count of 6.
                    if (lgTrame % 2 == 1)
                    {
                        trameAEcrire[7 + lgTrame] = 0;
                        lgTrame++;
                    }
                    // The register count is sent high byte first with the high byte forced to 0.
                    // Byte 6 holds the data byte count, which Convert.ToByte limits to 255.
                    trameAEcrire[4] = 0;
                    trameAEcrire[5] = Convert.ToByte(lgTrame / 2);
                    trameAEcrire[6] = Convert.ToByte(lgTrame);

                    // The copy also stops at data.Length, so a short buffer leaves the remaining
                    // bytes at zero from the new array.
                    for (int i = 0; i < lgTrame && i < data.Length; i++)
                    {
                        trameAEcrire[7 + i] = data[i];
                    }

                    // The CRC covers the 7 header bytes plus the data and is stored in the two
                    // bytes right after them; the frame is then the data length plus 9. With 6
                    // data bytes the CRC is computed over 13 bytes, written at indexes 13 and 14,
                    // giving a 15-byte frame.
                    new CRC16().calculCRC16(trameAEcrire, lgTrame + 7, ref trameAEcrire[lgTrame + 7], ref trameAEcrire[lgTrame + 8]);

                    lgTrame = lgTrame + 9;

                    for (int noEssais = 1; noEssais <= 3; noEssais++)
                    {
                        // Flushing before each send discards leftovers from an earlier exchange or
                        // a failed try, so they are not read as this reply.
                        liaison.videBufferReception();
                        if (liaison.ecrire(trameAEcrire, lgTrame))
                        {
                            // A 50 ms pause gives the slave time to start answering before the
                            // 8-byte read.
                            System.Threading.Thread.Sleep(50);
                            // On attend la reponse
                            byte[] reponse = new byte[1024];
                            int lgReponse = 0;
                            // The write acknowledgement is expected as 8 bytes: station, function,
                            // start address, register count and CRC. A reply is only checked if
                            // more than 3 bytes were received.
                            if (liaison.lire(8, ref reponse, ref lgReponse))
                            {
                                if (lgReponse > 3)
                                {
                                    if (CRC16.verificationCRC16(reponse, lgReponse))
                                    {
                                        if (reponse[0] == iNoStation)
                                        {
                                            if (reponse[1] == 16)// Commande ECRITURE
                                            {
                                                trouve = true;
                                                break;
                                            }
                                        }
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
                    // Released in finally, so an exception during the exchange cannot leave the
                    // lock held.
                    System.Threading.Monitor.Exit(lockLireEcrire);
                }
            }
            return trouve;
        }


        /// <summary>
        /// Same forwarding as the write overload, using noStation.
        /// </summary>
        public override bool lire(Liaison liaison, byte[] adresse, int nbOctets, ref byte[] data, ref int lgData)
        {
            return lire(liaison,noStation, adresse, nbOctets, ref data, ref lgData);
        }

        /// <summary>
        /// Reads nbOctets bytes of holding registers (function 3) from adresse into data and sets
        /// lgData to the byte count the slave returned. The request is a fixed 8-byte frame. The
        /// reply is read in two parts because its length is only known from its third byte.
        /// </summary>
        public override bool lire(Liaison liaison, int iNoStation,byte[] adresse, int nbOctets, ref byte[] data, ref int lgData)
        {
            bool trouve = false;
            int tempsmaxi = liaison.timeout * 10;
            if (System.Threading.Monitor.TryEnter(lockLireEcrire, tempsmaxi))
            {
                try
                {
                    int lgTrame = nbOctets;
                    byte[] trameAEcrire = new byte[1024];

                    // Adresse de la station
                    trameAEcrire[0] = Convert.ToByte(iNoStation);
                    // Commande LECTURE
                    trameAEcrire[1] = 3;

                    // Adresse debut de l'appel
                    trameAEcrire[2] = adresse[0];
                    trameAEcrire[3] = adresse[1];
                    // Odd counts are rounded up to whole registers: nbOctets 5 asks for 3
                    // registers, so 6 bytes may come back.
                    if (lgTrame % 2 == 1)
                    {
                        lgTrame++;
                    }
                    trameAEcrire[4] = 0;
                    trameAEcrire[5] = Convert.ToByte(lgTrame / 2);

                    // The CRC covers the first 6 bytes and fills bytes 6 and 7, making the 8 bytes
                    // sent below.
                    new CRC16().calculCRC16(trameAEcrire, 6, ref trameAEcrire[6], ref trameAEcrire[7]);

                    for (int noEssais = 1; noEssais <= 3; noEssais++)
                    {
                        liaison.videBufferReception();
                        if (liaison.ecrire(trameAEcrire, 8))
                        {
                            // On attend la reponse
                            byte[] reponse = new byte[1024];
                            int lgReponse = 0;
                            // The first part holds station, function and byte count; anything
                            // other than exactly 3 bytes makes this try fail.
                            if (liaison.lire(3, ref reponse, ref lgReponse))
                            {
                                if (lgReponse == 3)
                                {
                                    byte[] data1 = new byte[1024];
                                    int i1 = 0;
                                    // The second part is the announced byte count plus the 2 CRC
                                    // bytes, appended after the header so the CRC can be checked
                                    // over the whole reply. Example: a byte count of 6 reads 8
                                    // more bytes, and the CRC check covers 11.
                                    if (liaison.lire(Convert.ToInt32(reponse[2]) + 2, ref data1, ref i1))
                                    {
                                        Array.Copy(data1, 0, reponse, 3, i1);
                                        if (CRC16.verificationCRC16(reponse, (lgReponse + i1)))
                                        {
                                            if (reponse[0] == iNoStation)
                                            {
                                                // The byte count must fit in the caller's buffer.
                                                // data is filled from index 0, and bytes beyond
                                                // lgData are left untouched.
                                                if (reponse[1] == 3 && reponse[2] <= data.Length)// Commande LECTURE
                                                {
                                                    lgData = reponse[2];
                                                    for (int i = 0; i < lgData; i++)
                                                    {
                                                        data[i] = reponse[i + 3];
                                                    }
                                                    trouve = true;
                                                    break;
                                                }
                                            }
                                        }

                                    }
                                }

                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception reports no data, and trouve stays false.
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
        /// Same exchange as lire, but it uses function 4 (input registers), and the reply must
        /// carry function 4. The function code is the only difference between the two methods.
        /// </summary>
        public override bool lireRegistreEntree(Liaison liaison, int iNoStation, byte[] adresse, int nbOctets, ref byte[] data, ref int lgData)
        {
            bool trouve = false;
            int tempsmaxi = liaison.timeout * 10;
            if (System.Threading.Monitor.TryEnter(lockLireEcrire, tempsmaxi))
            {
                try
                {
                    int lgTrame = nbOctets;
                    byte[] trameAEcrire = new byte[1024];

                    // Adresse de la station
                    trameAEcrire[0] = Convert.ToByte(iNoStation);
                    // Commande LECTURE registres d'entree
                    trameAEcrire[1] = 4;

                    // Adresse debut de l'appel
                    trameAEcrire[2] = adresse[0];
                    trameAEcrire[3] = adresse[1];
                    if (lgTrame % 2 == 1)
                    {
                        lgTrame++;
                    }
                    trameAEcrire[4] = 0;
                    trameAEcrire[5] = Convert.ToByte(lgTrame / 2);

                    new CRC16().calculCRC16(trameAEcrire, 6, ref trameAEcrire[6], ref trameAEcrire[7]);

                    for (int noEssais = 1; noEssais <= 3; noEssais++)
                    {
                        liaison.videBufferReception();
                        if (liaison.ecrire(trameAEcrire, 8))
                        {
                            // On attend la reponse
                            byte[] reponse = new byte[1024];
                            int lgReponse = 0;
                            if (liaison.lire(3, ref reponse, ref lgReponse))
                            {
                                if (lgReponse == 3)
                                {
                                    byte[] data1 = new byte[1024];
                                    int i1 = 0;
                                    if (liaison.lire(Convert.ToInt32(reponse[2]) + 2, ref data1, ref i1))
                                    {
                                        Array.Copy(data1, 0, reponse, 3, i1);
                                        if (CRC16.verificationCRC16(reponse, (lgReponse + i1)))
                                        {
                                            if (reponse[0] == iNoStation)
                                            {
                                                if (reponse[1] == 4 && reponse[2] <= data.Length)// Commande LECTURE registres d'entree
                                                {
                                                    lgData = reponse[2];
                                                    for (int i = 0; i < lgData; i++)
                                                    {
                                                        data[i] = reponse[i + 3];
                                                    }
                                                    trouve = true;
                                                    break;
                                                }
                                            }
                                        }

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

        protected enum TypeCommande
        {
            LectureNMots,
            EcritureNMots,
        }





    }


}

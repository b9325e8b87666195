/*
 * Each connection gets a thread that treats every Read as one request and records it in Recues.
 * Unless Muet is set, it answers from the Registres table through Executer, wrapped by RepondreTcp
 * or RepondreRtu according to Rtu. Register access is locked, so tests can set and check words
 * with EcrireMots and Lire while clients are connected.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PowerWeight.Tests.Helpers
{
    /// <summary>
    /// Périphérique Modbus local (127.0.0.1) : répond en Modbus TCP ou en JBus (RTU sur TCP) aux fonctions 3, 4 et 16
    /// sur une table de registres de 16 bits.
    /// </summary>
    public sealed class PairModbus : IDisposable
    {
        /// <summary>
        /// Addresses never written read as 0.
        /// </summary>
        public readonly Dictionary<int, ushort> Registres = new Dictionary<int, ushort>();
        public bool Rtu;
        /// <summary>
        /// CrcFaux inverts the low CRC byte of RTU replies, so the client sees a bad checksum.
        /// </summary>
        public bool CrcFaux;
        /// <summary>
        /// Muet still records requests but sends no reply.
        /// </summary>
        public bool Muet;
        public int Port => ((IPEndPoint)ecoute.LocalEndpoint).Port;
        /// <summary>
        /// Raw bytes of each read, locked because connection threads add to it.
        /// </summary>
        public List<byte[]> Recues = new List<byte[]>();
        /// <summary>Appelé après chaque écriture (fonction 16) avec l'adresse et le nombre de mots : la réaction du périphérique</summary>
        public Action<int, int> ApresEcriture;

        private readonly TcpListener ecoute = new TcpListener(IPAddress.Loopback, 0);
        private volatile bool fin;

        public PairModbus(bool rtu = false)
        {
            Rtu = rtu;
            ecoute.Start();
            new Thread(Boucle) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Writes consecutive words from adresse: EcrireMots(10, 1, 2) sets register 10 to 1 and
        /// register 11 to 2.
        /// </summary>
        public void EcrireMots(int adresse, params ushort[] mots)
        {
            lock (Registres)
                for (int i = 0; i < mots.Length; i++)
                    Registres[adresse + i] = mots[i];
        }

        public ushort Lire(int adresse)
        {
            lock (Registres)
                return Registres.TryGetValue(adresse, out ushort v) ? v : (ushort)0;
        }

        private void Boucle()
        {
            while (!fin)
            {
                TcpClient client;
                try { client = ecoute.AcceptTcpClient(); } catch { return; }
                new Thread(() => Servir(client)) { IsBackground = true }.Start();
            }
        }

        private void Servir(TcpClient client)
        {
            using (client)
            {
                NetworkStream flux = client.GetStream();
                byte[] tampon = new byte[1024];
                try
                {
                    while (!fin)
                    {
                        int n = flux.Read(tampon, 0, tampon.Length);
                        if (n <= 0) return;
                        byte[] trame = new byte[n];
                        Array.Copy(tampon, trame, n);
                        lock (Recues) Recues.Add(trame);
                        if (Muet) continue;
                        byte[] reponse = Rtu ? RepondreRtu(trame) : RepondreTcp(trame);
                        if (reponse != null) flux.Write(reponse, 0, reponse.Length);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// The PDU holds the function, then the start address and the word count, both big-endian.
        /// Functions 3 and 4 read the same table, and 16 writes to it.
        /// </summary>
        private byte[] Executer(byte[] pdu)
        {
            int fonction = pdu[0];
            int adresse = (pdu[1] << 8) | pdu[2];
            int nbMots = (pdu[3] << 8) | pdu[4];
            if (fonction == 3 || fonction == 4)
            {
                // The reply holds the function, the byte count, then each word high byte first.
                // Reading 2 words at 100, when 100 holds 0x1234 and 101 is unset, gives 03 04 12
                // 34 00 00.
                byte[] r = new byte[2 + nbMots * 2];
                r[0] = (byte)fonction;
                r[1] = (byte)(nbMots * 2);
                for (int i = 0; i < nbMots; i++)
                {
                    ushort v = Lire(adresse + i);
                    r[2 + i * 2] = (byte)(v >> 8);
                    r[3 + i * 2] = (byte)v;
                }
                return r;
            }
            if (fonction == 16)
            {
                for (int i = 0; i < nbMots; i++)
                    EcrireMots(adresse + i, (ushort)((pdu[6 + i * 2] << 8) | pdu[7 + i * 2]));
                // Runs on the connection's thread after the words are stored, before the reply is
                // sent.
                ApresEcriture?.Invoke(adresse, nbMots);
                // The write reply echoes the start address and the word count.
                return new byte[] { 16, pdu[1], pdu[2], pdu[3], pdu[4] };
            }
            // Any other function gets an exception reply: the function with its high bit set and
            // code 1, so function 6 gives 86 01.
            return new byte[] { (byte)(fonction | 0x80), 1 };
        }

        private byte[] RepondreTcp(byte[] t)
        {
            // The 7-byte MBAP header holds the transaction id (bytes 0-1), protocol id, length and
            // unit id (byte 6). The PDU follows it.
            byte[] pdu = new byte[t.Length - 7];
            Array.Copy(t, 7, pdu, 0, pdu.Length);
            byte[] r = Executer(pdu);
            byte[] reponse = new byte[7 + r.Length];
            reponse[0] = t[0]; reponse[1] = t[1];
            // Length counts the unit id plus the PDU. Its high byte and the protocol id stay 0.
            reponse[5] = (byte)(r.Length + 1);
            reponse[6] = t[6];
            Array.Copy(r, 0, reponse, 7, r.Length);
            return reponse;
        }

        private byte[] RepondreRtu(byte[] t)
        {
            // An RTU frame is an address byte, the PDU and two CRC bytes; the PDU is taken from
            // between them.
            byte[] pdu = new byte[t.Length - 3];
            Array.Copy(t, 1, pdu, 0, pdu.Length);
            byte[] r = Executer(pdu);
            byte[] reponse = new byte[r.Length + 3];
            reponse[0] = t[0];
            Array.Copy(r, 0, reponse, 1, r.Length);
            // The CRC covers the address and the PDU and is sent low byte first.
            ushort crc = Crc(reponse, r.Length + 1);
            reponse[r.Length + 1] = (byte)(CrcFaux ? ~crc : crc);
            reponse[r.Length + 2] = (byte)(crc >> 8);
            return reponse;
        }

        /// <summary>
        /// Modbus CRC-16 over the first n bytes, starting from 0xFFFF with the reflected polynomial
        /// 0xA001.
        /// </summary>
        public static ushort Crc(byte[] d, int n)
        {
            int crc = 0xFFFF;
            for (int p = 0; p < n; p++)
            {
                crc ^= d[p];
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return (ushort)crc;
        }

        public void Dispose()
        {
            fin = true;
            ecoute.Stop();
        }
    }
}

/*
 * Stands in for serial weighing indicators in tests. A loopback TCP listener hands each chunk of
 * bytes a client sends to a reply function and writes back whatever that function returns.
 * PairIndicateurSerie owns the socket side and the frame helpers Ascii and AvecSomme. Each
 * Appareil class keeps a small weight state and turns one device's commands into state changes and
 * reply frames. A test builds a device, passes its Repondre to the listener, and points the code
 * under test at Port.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PowerWeight.Tests.Helpers
{
    /// <summary>
    /// Indicateur de poids série local (127.0.0.1, port libre) : les octets de la liaison série passent par TCP ;
    /// chaque trame reçue est donnée à Repondre, qui rend la réponse (null : l'appareil se tait).
    /// </summary>
    public sealed class PairIndicateurSerie : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port. Port reads it back once the constructor has
        /// called Start.
        /// </summary>
        private readonly TcpListener ecoute = new TcpListener(IPAddress.Loopback, 0);

        public int Port => ((IPEndPoint)ecoute.LocalEndpoint).Port;

        public PairIndicateurSerie(Func<byte[], byte[]> repondre)
        {
            ecoute.Start();
            // Accept loop on a background thread. AcceptTcpClient throws once Dispose stops the
            // listener, and the catch ends the loop.
            new Thread(() =>
            {
                while (true)
                {
                    // Declared inside the loop so each connection thread captures its own client.
                    TcpClient client;
                    try { client = ecoute.AcceptTcpClient(); } catch { return; }
                    // One background thread per connection, so several clients can talk at once.
                    // They all share the same repondre.
                    new Thread(() =>
                    {
                        using (client)
                            try
                            {
                                NetworkStream flux = client.GetStream();
                                byte[] tampon = new byte[1024];
                                int n;
                                // Each Read, at most 1024 bytes, goes to repondre as one frame, so
                                // a command split over two reads reaches it in two parts. Read
                                // returning 0 when the client closes ends the loop, any exception
                                // is swallowed, and the using then closes the client.
                                while ((n = flux.Read(tampon, 0, tampon.Length)) > 0)
                                {
                                    byte[] reponse = repondre(tampon.Take(n).ToArray());
                                    // A null reply sends nothing, which the client sees as a
                                    // silent device.
                                    if (reponse != null) flux.Write(reponse, 0, reponse.Length);
                                }
                            }
                            catch { }
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Only the accept loop ends here; connections already accepted keep running until their
        /// client closes.
        /// </summary>
        public void Dispose() => ecoute.Stop();

        public static byte[] Ascii(string s) => Encoding.ASCII.GetBytes(s);

        /// <summary>Trame terminée par la somme (& 0x7F) de ses octets depuis debut (ERIC, PT6S3)</summary>
        public static byte[] AvecSomme(string donnees, int debut)
        {
            // The appended space reserves the last byte for the checksum. Example: AvecSomme("AB",
            // 0) gives 65, 66, then (65 + 66) & 0x7F = 131 & 127 = 3.
            byte[] t = Ascii(donnees + " ");
            // Sums from debut up to, but excluding, the last byte. Debut 1 leaves a leading CR out
            // of the sum, while debut 0 keeps a leading STX in it.
            t[t.Length - 1] = (byte)(t.Skip(debut).Take(t.Length - 1 - debut).Sum(o => o) & 0x7F);
            return t;
        }
    }

    /// <summary>ERIC / ERIC2 (IDX) : une lettre (+ station + voie pour ERIC2), réponse CR + ASCII + somme</summary>
    public class AppareilEric
    {
        public int Brut = 1234, Tare, Dsd = 41;

        public byte[] Repondre(byte[] t)
        {
            // A two-byte frame is a letter plus a station, and the station must be an ASCII digit
            // or the device stays silent. Three or more bytes mean the form with a channel.
            if (t.Length == 2 && !char.IsDigit((char)t[1])) return null; // la station en chiffre ASCII
            bool voie = t.Length >= 3;
            // Six digits with leading zeros: 1234 becomes 001234.
            string p(int poids) => poids.ToString("D6");
            switch ((char)t[0])
            {
                case 'Z': Brut = 0; return null;
                case 'T': Tare = Brut; return null;
                case 'E': Tare = 0; return null;
                case 'B':
                    // With a channel, B clears the tare and answers nothing; without one it
                    // answers an all-zero frame.
                    if (voie) { Tare = 0; return null; }
                    return PairIndicateurSerie.AvecSomme("\rI000000", 1);
                case 'A': return PairIndicateurSerie.AvecSomme("\rI" + p(Brut) + p(Tare) + p(Brut - Tare), 1);
                case 'N': return PairIndicateurSerie.AvecSomme("\rI+" + p(Brut) + p(Tare) + "+" + p(Brut - Tare), 1);
                case 'I':
                    // The channel form puts Dsd first and a plus sign before gross and before net;
                    // the plain form puts Dsd after the three weights.
                    return voie ? PairIndicateurSerie.AvecSomme("\r" + p(Dsd) + "15032024101500+" + p(Brut) + p(Tare) + "+" + p(Brut - Tare), 1)
                                : PairIndicateurSerie.AvecSomme("\rI" + p(Brut) + p(Tare) + p(Brut - Tare) + p(Dsd) + "150324101500", 1);
            }
            return null;
        }
    }

    /// <summary>PT6S3 : p (volée), q (immobilité), m (zéro) ; réponse STX + état + poids + somme</summary>
    public class AppareilPT6S3
    {
        public int Brut = 1234, Dsd = 7;

        public byte[] Repondre(byte[] t)
        {
            // Only the first byte is examined; the read loop always passes at least one.
            switch ((char)t[0])
            {
                // Gross on five digits (1234 → 01234). The checksum starts at offset 0, so STX is
                // counted.
                case 'p': return PairIndicateurSerie.AvecSomme("\u0002I" + Brut.ToString("D5"), 0);
                case 'q': return PairIndicateurSerie.AvecSomme("\u0002I" + Brut.ToString("D5") + " " + Dsd.ToString("D5"), 0);
                // The gross is zeroed before answering, so the next p reads 00000.
                case 'm': Brut = 0; return PairIndicateurSerie.AvecSomme("\u0002m00000", 0);
            }
            return null;
        }
    }

    /// <summary>Bilanciai D410 : commandes texte + CR, réponses OK / poids + unité / $MP avec XOR en hexadécimal</summary>
    public class AppareilBilanciai
    {
        public int Brut = 1234, Tare, Reference = 55;
        /// <summary>
        /// Flipped by every MP command.
        /// </summary>
        private bool memorise;

        public byte[] Repondre(byte[] t)
        {
            // The trailing CR is trimmed so the switch compares bare command text.
            string c = Encoding.ASCII.GetString(t).TrimEnd('\r');
            switch (c)
            {
                case "XZ": return PairIndicateurSerie.Ascii("0200\r\n");
                // Gross right-aligned on nine characters, followed by the unit and the echoed
                // command.
                case "XB": return PairIndicateurSerie.Ascii(Brut.ToString().PadLeft(9) + " kgXB\r\n");
                case "XT": return PairIndicateurSerie.Ascii(Tare.ToString().PadLeft(9) + " kgXT\r\n");
                case "AZ": Brut = 0; break;
                case "AT": Tare = Brut; break;
                case "MP":
                    // The assignment flips memorise and then tests its new value. The first MP
                    // answers only OK, the second returns the $MP frame, the third answers OK
                    // again, and so on.
                    if (memorise = !memorise) break;
                    string m = "$MP" + Reference.ToString().PadLeft(7) + Brut.ToString().PadLeft(8) + "kg";
                    // The check value is the XOR of every character of m, written as two
                    // upper-case hexadecimal digits.
                    return PairIndicateurSerie.Ascii(m + m.Aggregate(0, (x, o) => x ^ o).ToString("X2"));
                default:
                    // Other commands ending in AT carry a tare in their first seven characters:
                    // "0000500AT" sets Tare to 500. A plain AT is handled by its own case above.
                    if (c.EndsWith("AT")) Tare = int.Parse(c.Substring(0, 7));
                    break;
            }
            // AZ, AT, the first MP of each pair and unrecognised commands all answer OK.
            return PairIndicateurSerie.Ascii("OK\r\n");
        }
    }

    /// <summary>Esclave A+ : SOH + blocs (ENQ nn L : lecture, DLE nn M : commande, DLE 04 ? : état) + CR LF</summary>
    public class AppareilEsclaveAPlus
    {
        public decimal Brut = 1234, Tare;
        public int Dsd = 9;

        public byte[] Repondre(byte[] t)
        {
            // Drops the first byte and the last two: SOH ENQ 0 1 L CR LF leaves ENQ 0 1 L.
            string c = Encoding.ASCII.GetString(t, 1, t.Length - 3);
            // Each block is STX, a two-character code, the weight truncated to an int on seven
            // digits, then "kg ".
            string bloc(string code, decimal p) => "\u0002" + code + ((int)p).ToString("D7") + "kg ";
            string blocs = bloc("01", Brut) + bloc("02", Tare) + bloc("03", Brut - Tare) + "\u0002040200";
            if (c == "\u000501L") return PairIndicateurSerie.Ascii("\u0001" + bloc("01", Brut) + "\r\n");
            // Tested after the exact match, which this prefix test would otherwise take over. It
            // answers with the gross, tare and net blocks plus the fixed 04 block.
            if (c.StartsWith("\u000501L")) return PairIndicateurSerie.Ascii("\u0001" + blocs + "\r\n");
            // Adds block 99 with Dsd on five digits.
            if (c == "\u001099M") return PairIndicateurSerie.Ascii("\u0001" + blocs + "\u000299" + Dsd.ToString("D5") + "\r\n");
            if (c == "\u001004?") return PairIndicateurSerie.Ascii("\u0001\u000220t\r\n");
            // Zeroes the gross; like the tare command below, it gets no reply.
            if (c == "\u001001M") Brut = 0;
            // STX 0 2 followed by seven digits sets the tare: STX 0 2 0000750 gives 750.
            if (c.StartsWith("\u000202")) Tare = decimal.Parse(c.Substring(3, 7), CultureInfo.InvariantCulture);
            return null;
        }
    }
}

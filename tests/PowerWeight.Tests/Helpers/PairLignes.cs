/*
 * Plays a line-based device on loopback. Each connection gets its own thread, which first sends
 * Poussee if it is set, then answers every read from the client with Reponse if it is set. Text is
 * sent as ASCII.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PowerWeight.Tests.Helpers
{
    /// <summary>
    /// Périphérique texte local (127.0.0.1) : pousse des lignes à la connexion et/ou répond à chaque trame reçue,
    /// comme un appareil série vu au travers d'une liaison Ethernet.
    /// </summary>
    public sealed class PairLignes : IDisposable
    {
        /// <summary>
        /// Both fields are read by the serving threads at each use, so a test can change them while
        /// the device runs; null means send nothing.
        /// </summary>
        public string Poussee;
        public string Reponse;
        public int Port => ((IPEndPoint)ecoute.LocalEndpoint).Port;

        private readonly TcpListener ecoute = new TcpListener(IPAddress.Loopback, 0);
        private volatile bool fin;

        public PairLignes(string poussee = null, string reponse = null)
        {
            Poussee = poussee;
            Reponse = reponse;
            ecoute.Start();
            new Thread(Boucle) { IsBackground = true }.Start();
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
                try
                {
                    NetworkStream flux = client.GetStream();
                    if (Poussee != null) Envoyer(flux, Poussee);
                    byte[] tampon = new byte[1024];
                    // Each Read counts as one frame and gets one reply, however many bytes it
                    // returns. The loop ends when the client closes, or when fin is set and the
                    // next read returns.
                    while (!fin && flux.Read(tampon, 0, tampon.Length) > 0)
                        if (Reponse != null) Envoyer(flux, Reponse);
                }
                catch { }
            }
        }

        private static void Envoyer(NetworkStream flux, string texte)
        {
            byte[] octets = Encoding.ASCII.GetBytes(texte);
            flux.Write(octets, 0, octets.Length);
        }

        public void Dispose()
        {
            // fin is volatile so the serving threads see it. Stopping the listener ends the accept
            // loop.
            fin = true;
            ecoute.Stop();
        }
    }
}

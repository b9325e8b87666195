using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PowerWeight.Tests.Helpers
{
    /// <summary>
    /// Périphérique TCP local (127.0.0.1, port libre) : chaque connexion est servie par le script donné
    /// (afficheur Ditel, lecteurs RFID TagMaster et Cardin).
    /// </summary>
    public sealed class PairTcpScript : IDisposable
    {
        private readonly TcpListener ecoute = new TcpListener(IPAddress.Loopback, 0);

        public int Port => ((IPEndPoint)ecoute.LocalEndpoint).Port;

        public PairTcpScript(Action<NetworkStream> script)
        {
            ecoute.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = ecoute.AcceptTcpClient(); } catch { return; }
                    // Exceptions thrown by the script are swallowed. The connection closes when
                    // the script returns.
                    new Thread(() => { using (client) try { script(client.GetStream()); } catch { } }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Un port où personne n'écoute</summary>
        public static int PortLibre()
        {
            // The port is free when returned, but nothing holds it once the listener stops.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose() => ecoute.Stop();
    }
}

/*
 * Records every HTTP request on one background thread, which accepts and serves connections one
 * after another. Because of that, Requetes is in arrival order and the n-th connection gets the
 * n-th reply. Tests read the method, path, case-insensitive headers and UTF-8 body of each request
 * from Requetes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PowerWeight.Tests.Helpers
{
    /// <summary>
    /// Serveur HTTP local (127.0.0.1, port libre) : note chaque requête et répond, dans l'ordre, les réponses données
    /// (la dernière se répète). Une requête par connexion (Connection: close).
    /// </summary>
    public sealed class PairHttp : IDisposable
    {
        public class Requete
        {
            public string Methode, Chemin, Corps;
            public Dictionary<string, string> Entetes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        private readonly TcpListener ecoute = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<Requete> Requetes = new List<Requete>();

        public string Url => "http://127.0.0.1:" + ((IPEndPoint)ecoute.LocalEndpoint).Port + "/";

        public PairHttp(params Tuple<int, string>[] reponses)
        {
            ecoute.Start();
            new Thread(() =>
            {
                // n counts connections. With two replies, connections 0 and 1 get them in order
                // and every later connection gets the second.
                for (int n = 0; ; n++)
                {
                    TcpClient client;
                    try { client = ecoute.AcceptTcpClient(); } catch { return; }
                    using (client)
                        try { Servir(client.GetStream(), reponses[Math.Min(n, reponses.Length - 1)]); } catch { }
                }
            }) { IsBackground = true }.Start();
        }

        private void Servir(NetworkStream flux, Tuple<int, string> reponse)
        {
            var r = new Requete();
            // A request line such as "POST /x HTTP/1.1" gives the method and path. Headers are
            // read up to the blank line, and a repeated header keeps its last value.
            string[] ligne = LireLigne(flux).Split(' ');
            r.Methode = ligne[0];
            r.Chemin = ligne[1];
            for (string l = LireLigne(flux); l != ""; l = LireLigne(flux))
                r.Entetes[l.Substring(0, l.IndexOf(':'))] = l.Substring(l.IndexOf(':') + 1).Trim();
            // Clients that send Expect: 100-continue wait for this interim reply before sending
            // the body.
            if (r.Entetes.TryGetValue("Expect", out string expect) && expect.Contains("100"))
                Ecrire(flux, "HTTP/1.1 100 Continue\r\n\r\n");
            byte[] corps = new byte[r.Entetes.TryGetValue("Content-Length", out string lg) ? int.Parse(lg) : 0];
            // Loops because one Read may return fewer bytes than asked. It stops early if the
            // client closes and Read returns 0.
            for (int lu = 0, k = 1; lu < corps.Length && k > 0; lu += k) k = flux.Read(corps, lu, corps.Length - lu);
            r.Corps = Encoding.UTF8.GetString(corps);
            lock (Requetes) Requetes.Add(r);
            byte[] reponseCorps = Encoding.UTF8.GetBytes(reponse.Item2);
            // Content-Length is the UTF-8 byte count of the reply, not its character count.
            // Connection: close tells the client not to reuse the socket.
            Ecrire(flux, "HTTP/1.1 " + reponse.Item1 + " X\r\nContent-Type: application/json\r\nContent-Length: " + reponseCorps.Length + "\r\nConnection: close\r\n\r\n");
            flux.Write(reponseCorps, 0, reponseCorps.Length);
        }

        private static string LireLigne(Stream flux)
        {
            var sb = new StringBuilder();
            // Reads one byte at a time so nothing past the headers is taken before the body read.
            // Each byte becomes one char, CR is dropped, and end of stream ends the line.
            for (int c = flux.ReadByte(); c != '\n' && c >= 0; c = flux.ReadByte())
                if (c != '\r') sb.Append((char)c);
            return sb.ToString();
        }

        private static void Ecrire(Stream flux, string texte)
        {
            byte[] b = Encoding.ASCII.GetBytes(texte);
            flux.Write(b, 0, b.Length);
        }

        public void Dispose() => ecoute.Stop();
    }
}

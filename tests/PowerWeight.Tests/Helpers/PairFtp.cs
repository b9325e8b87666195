/*
 * Serves FTP on loopback for upload tests. Each accepted control connection gets its own
 * background thread, which reads commands line by line and answers with fixed codes. STOR and NLST
 * use the data listener opened by the latest PASV or EPSV, so one of those must come just before
 * each transfer. Received files go into Fichiers under their absolute path, shared by all
 * connections under a lock. Utilisateur and MotDePasse keep the last values sent by any
 * connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PowerWeight.Tests.Helpers
{
    /// <summary>
    /// Serveur FTP local (127.0.0.1, port libre, sans TLS) : connexion USER/PASS, noms en UTF-8, mode passif (EPSV, PASV), STOR, NLST ;
    /// garde les fichiers reçus par leur chemin et l'utilisateur connecté. Les autres commandes : 502.
    /// </summary>
    public sealed class PairFtp : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which Port reads back once the listener has
        /// started.
        /// </summary>
        private readonly TcpListener ecoute = new TcpListener(IPAddress.Loopback, 0);
        public readonly Dictionary<string, byte[]> Fichiers = new Dictionary<string, byte[]>();
        public string Utilisateur, MotDePasse;

        public int Port => ((IPEndPoint)ecoute.LocalEndpoint).Port;

        public PairFtp()
        {
            ecoute.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    // AcceptTcpClient throws once Dispose stops the listener, and that ends the
                    // accept thread.
                    try { client = ecoute.AcceptTcpClient(); } catch { return; }
                    // Any error in a session, such as the client dropping, only closes that
                    // connection.
                    new Thread(() => { using (client) try { Servir(client.GetStream()); } catch { } }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        private void Servir(NetworkStream flux)
        {
            var lecteur = new StreamReader(flux, Encoding.UTF8);
            // UTF-8 without a byte order mark, CRLF line ends, and a flush after every reply so
            // the client gets each answer at once.
            var ecrivain = new StreamWriter(flux, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
            TcpListener donnees = null;
            string dossier = "/";
            ecrivain.WriteLine("220 PairFtp");
            for (string ligne = lecteur.ReadLine(); ligne != null; ligne = lecteur.ReadLine())
            {
                int espace = ligne.IndexOf(' ');
                string commande = (espace < 0 ? ligne : ligne.Substring(0, espace)).ToUpperInvariant();
                string argument = espace < 0 ? "" : ligne.Substring(espace + 1);
                switch (commande)
                {
                    case "USER": Utilisateur = argument; ecrivain.WriteLine("331 Mot de passe"); break;
                    case "PASS": MotDePasse = argument; ecrivain.WriteLine("230 Connecté"); break;
                    case "FEAT": ecrivain.WriteLine("211-Extensions :\r\n UTF8\r\n211 Fin"); break;
                    case "SYST": ecrivain.WriteLine("215 UNIX Type: L8"); break;
                    case "PWD": ecrivain.WriteLine("257 \"" + dossier + "\""); break;
                    // CWD does no check and only tracks the path: from /in, "out" gives /in/out,
                    // while "/x" replaces the path with /x.
                    case "CWD": dossier = argument.StartsWith("/") ? argument : dossier.TrimEnd('/') + "/" + argument; ecrivain.WriteLine("250 OK"); break;
                    case "TYPE": case "OPTS": case "NOOP": ecrivain.WriteLine("200 OK"); break;
                    case "EPSV":
                    case "PASV":
                        donnees = new TcpListener(IPAddress.Loopback, 0);
                        donnees.Start();
                        int port = ((IPEndPoint)donnees.LocalEndpoint).Port;
                        // PASV sends the port as two bytes, so 50000 becomes 195,80 (195*256+80).
                        // EPSV sends the port whole.
                        ecrivain.WriteLine(commande == "EPSV" ? "229 Mode passif étendu (|||" + port + "|)" : "227 Mode passif (127,0,0,1," + port / 256 + "," + port % 256 + ")");
                        break;
                    case "STOR":
                        ecrivain.WriteLine("150 Ouverture des données");
                        // Reads until the client closes the data connection, which marks the end
                        // of the file.
                        using (TcpClient client = donnees.AcceptTcpClient())
                        using (var contenu = new MemoryStream())
                        {
                            client.GetStream().CopyTo(contenu);
                            lock (Fichiers) Fichiers[argument.StartsWith("/") ? argument : dossier.TrimEnd('/') + "/" + argument] = contenu.ToArray();
                        }
                        // Stopping the data listener after each transfer is why every transfer
                        // needs a fresh PASV or EPSV.
                        donnees.Stop();
                        ecrivain.WriteLine("226 Transfert terminé");
                        break;
                    case "NLST":
                        ecrivain.WriteLine("150 Liste");
                        using (TcpClient client = donnees.AcceptTcpClient())
                        lock (Fichiers)
                        {
                            // Lists every stored path, whatever the current folder, one per CRLF
                            // line.
                            byte[] noms = Encoding.UTF8.GetBytes(string.Concat(Fichiers.Keys.Select(w => w + "\r\n")));
                            client.GetStream().Write(noms, 0, noms.Length);
                        }
                        donnees.Stop();
                        ecrivain.WriteLine("226 Liste envoyée");
                        break;
                    case "QUIT": ecrivain.WriteLine("221 Au revoir"); return;
                    default: ecrivain.WriteLine("502 Commande non disponible"); break;
                }
            }
        }

        public void Dispose()
        {
            // Stopping the listener ends the accept loop. Sessions already open go on until their
            // client leaves.
            ecoute.Stop();
        }
    }
}

/*
 * SMTP server on loopback that serves connections one at a time on one background thread. Lines
 * other than EHLO, DATA and QUIT are kept as the envelope and answered 250. DATA appends the
 * message text up to the lone dot, stores envelope and text as one entry in Messages, and starts
 * afresh for the next message of the session.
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
    /// Serveur SMTP local (127.0.0.1) sans authentification ni TLS : accepte tout et garde chaque message reçu
    /// (enveloppe MAIL/RCPT puis le texte de DATA).
    /// </summary>
    public sealed class PairSmtp : IDisposable
    {
        private readonly TcpListener ecoute;
        public readonly List<string> Messages = new List<string>();

        public PairSmtp(int port)
        {
            // Unlike the other local servers, it listens on the caller's port, so Start fails if
            // that port is in use.
            ecoute = new TcpListener(IPAddress.Loopback, port);
            ecoute.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = ecoute.AcceptTcpClient(); } catch { return; }
                    using (client)
                        try { Servir(client.GetStream()); } catch { }
                }
            }) { IsBackground = true }.Start();
        }

        private void Servir(NetworkStream flux)
        {
            var lecteur = new StreamReader(flux, Encoding.ASCII);
            // ASCII in both directions, with CRLF replies flushed at once.
            var ecrivain = new StreamWriter(flux, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
            var message = new StringBuilder();
            ecrivain.WriteLine("220 127.0.0.1 ESMTP");
            for (string ligne = lecteur.ReadLine(); ligne != null; ligne = lecteur.ReadLine())
            {
                string commande = ligne.Split(' ')[0].ToUpperInvariant();
                if (commande == "EHLO")
                    ecrivain.WriteLine("250-127.0.0.1\r\n250 8BITMIME");
                else if (commande == "DATA")
                {
                    ecrivain.WriteLine("354 Fin par <CRLF>.<CRLF>");
                    // If the connection closes before the dot, the text read so far is still
                    // stored.
                    for (string d = lecteur.ReadLine(); d != null && d != "."; d = lecteur.ReadLine())
                        message.AppendLine(d);
                    lock (Messages) Messages.Add(message.ToString());
                    // Cleared so the next message in the same session starts with an empty
                    // envelope.
                    message.Clear();
                    ecrivain.WriteLine("250 OK");
                }
                else if (commande == "QUIT")
                {
                    ecrivain.WriteLine("221 Bye");
                    return;
                }
                else
                {
                    message.AppendLine(ligne);
                    ecrivain.WriteLine("250 OK");
                }
            }
        }

        public void Dispose()
        {
            // Stopping the listener ends the accept loop once the current session ends.
            ecoute.Stop();
        }
    }
}

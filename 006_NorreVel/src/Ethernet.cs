/*
 * Opens a TCP connection to a device and exchanges raw bytes with it. Nothing connects up front:
 * ecrire and lire call connexionSiBesoin, which reuses the open socket or runs connexion.
 * connexion starts a non-blocking connect and waits for it with Poll. Each I/O method first takes
 * the Liaison lock, so callers on different threads cannot interleave on the shared client socket.
 * Any I/O exception is logged and drops the socket, so the next call reconnects.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace NorreVel
{
    /// <summary>
    /// Liaison TCP/IP vers un périphérique ; la connexion est ouverte à la première utilisation
    /// </summary>
    public class Ethernet : Liaison
    {
        #region membres publics

        public string adresseIP { get; private set; }

        public int portTCP { get; private set; }

        /// <summary>
        /// Vérifie par un ping que le périphérique répond avant d'ouvrir la connexion
        /// </summary>
        public bool pingAvantConnexion { get; set; }

        #endregion

        #region membres privés

        private Socket client;
        private FichierLog fichierLog;

        #endregion

        #region constructeurs

        public Ethernet(string ip, int port, int timeout)
        {
            adresseIP = ip;
            portTCP = port;
            this.timeout = timeout;
            fichierLog = new FichierLog(ip + "_" + port.ToString());
        }

        public Ethernet(Protocole pProtocole, string ip, int port, int timeout)
            : this(ip, port, timeout)
        {
            protocole = pProtocole;
        }

        #endregion

        #region methodes

        public override bool connexion()
        {
            // Any previous socket is closed first, so a reconnection replaces it instead of
            // leaking it.
            deconnexion();
            try
            {
                if (pingAvantConnexion)
                {
                    using (Ping ping = new Ping())
                    {
                        // The ping waits at least 100 ms. For example, a timeout of 0 still gives
                        // the device 100 ms to answer.
                        if (ping.Send(adresseIP, Math.Max(timeout, 100)).Status != IPStatus.Success)
                            return false;
                    }
                }
                // connexion non bloquante attendue par Poll : ne dépend pas du pool de threads
                IPAddress adresse;
                // A host name that is not a literal IP is resolved through DNS, and only the first
                // address returned is tried.
                if (!IPAddress.TryParse(adresseIP, out adresse))
                    adresse = Dns.GetHostAddresses(adresseIP)[0];
                Socket nouveau = new Socket(adresse.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { Blocking = false };
                try
                {
                    // A non-blocking Connect reports an in-progress connection as WouldBlock or
                    // InProgress, which is expected and ignored. Any other socket error reaches
                    // the outer catch, which logs it and returns false.
                    nouveau.Connect(adresse, portTCP);
                }
                catch (SocketException er) when (er.SocketErrorCode == SocketError.WouldBlock || er.SocketErrorCode == SocketError.InProgress)
                {
                }
                // Poll takes microseconds, so a timeout of 2000 ms becomes 2 000 000. The socket
                // becoming writable while Connected is true means the handshake completed within
                // the wait.
                if (!nouveau.Poll(Math.Max(timeout, 100) * 1000, SelectMode.SelectWrite) || !nouveau.Connected)
                {
                    nouveau.Close();
                    return false;
                }
                // Blocking is restored so that Send and Receive wait for data. NoDelay disables
                // Nagle's algorithm so that short frames go out immediately.
                nouveau.Blocking = true;
                nouveau.NoDelay = true;
                // client is assigned only after a successful connect, so a failed attempt leaves
                // the link disconnected.
                client = nouveau;
                return true;
            }
            catch (Exception er)
            {
                fichierLog.EcrireMessageFichierLog("Ethernet.connexion.Exception", er.Message);
                return false;
            }
        }

        public override bool deconnexion()
        {
            // Returns false when no socket was open.
            if (client == null)
                return false;
            try
            {
                client.Close();
            }
            catch (Exception)
            {
            }
            client = null;
            return true;
        }

        public override bool connexionOuverte()
        {
            // Socket.Connected reflects the last operation, so a peer that has gone away may only
            // show up on the next send or receive.
            return client != null && client.Connected;
        }

        /// <summary>
        /// La connexion est ouverte à la première utilisation
        /// </summary>
        private bool connexionSiBesoin()
        {
            return connexionOuverte() || connexion();
        }

        /// <summary>
        /// Referme puis rouvre la connexion
        /// </summary>
        public override void reinitialisation()
        {
            // connexion closes any current socket before reconnecting.
            connexion();
        }

        public override bool ecrire(byte[] data, int lgData)
        {
            bool retour = false;
            // The lock wait is ten times the link timeout, for example 5000 ms for a 500 ms
            // timeout. Failing to get the lock throws here instead of returning false.
            if (!verrouilleRessource(timeout * 10, "Ethernet.ecrire"))
                throw new Exception("Reservation ressource impossible");
            try
            {
                if (connexionSiBesoin())
                {
                    client.Send(data, 0, lgData, SocketFlags.None);
                    retour = true;
                    fichierLog.EcrireMessageFichierLog("Ethernet.Ecrire", "Lg=" + lgData.ToString() + ";Trame=" + FichierLog.ToHexString(data, lgData) + ";");
                }
            }
            catch (Exception er)
            {
                fichierLog.EcrireMessageFichierLog("Ethernet.Ecrire.Exception", er.Message);
                deconnexion();
            }
            finally
            {
                deverrouilleRessource();
            }
            return retour;
        }

        /// <summary>
        /// Lit au plus nbOctets : attend le premier octet jusqu'au timeout, puis lit tant que des octets arrivent
        /// </summary>
        public override bool lire(int nbOctets, ref byte[] data, ref int lgData, int timeout)
        {
            lgData = 0;
            if (!verrouilleRessource(this.timeout * 10, "Ethernet.lire"))
                throw new Exception("Reservation ressource impossible");
            try
            {
                if (connexionSiBesoin())
                {
                    // A non-positive count, or one larger than the buffer, reads up to the whole
                    // buffer. For example, nbOctets 0 with a 256-byte buffer gives 256.
                    int nb = (nbOctets <= 0 || nbOctets > data.Length) ? data.Length : nbOctets;
                    // A local copy is used because deconnexion sets client to null.
                    Socket socket = client;
                    // The first byte is awaited for the full timeout. Once bytes arrive, each wait
                    // drops to at most 50 ms, so the read ends as soon as the device pauses. With
                    // a 1000 ms timeout, the first wait is 1 s and later waits are 50 ms.
                    int attente = Math.Max(timeout, 0);
                    while (lgData < nb && socket.Poll(attente * 1000, SelectMode.SelectRead))
                    {
                        int lus = socket.Receive(data, lgData, nb - lgData, SocketFlags.None);
                        // Receive returning 0 means the peer closed the connection, so the socket
                        // is dropped and the next call reconnects.
                        if (lus <= 0)
                        {
                            deconnexion();
                            break;
                        }
                        lgData += lus;
                        attente = Math.Min(Math.Max(timeout, 0), 50);
                    }
                    fichierLog.EcrireMessageFichierLog("Ethernet.Lire", "Lg=" + lgData.ToString() + ";Trame=" + FichierLog.ToHexString(data, lgData) + ";");
                }
            }
            catch (Exception er)
            {
                fichierLog.EcrireMessageFichierLog("Ethernet.Lire.Exception", er.Message);
                deconnexion();
            }
            finally
            {
                deverrouilleRessource();
            }
            // Returns true as soon as any byte arrived, even if fewer than requested.
            return lgData > 0;
        }

        public override void videBufferReception()
        {
            // Unlike ecrire and lire, failing to get the lock here returns silently.
            if (!verrouilleRessource(timeout * 10, "Ethernet.videBufferReception"))
                return;
            try
            {
                if (connexionOuverte())
                {
                    byte[] tampon = new byte[256];
                    // Discards only the bytes already buffered by the socket; it does not wait for
                    // more.
                    while (client.Available > 0)
                        client.Receive(tampon, Math.Min(tampon.Length, client.Available), SocketFlags.None);
                }
            }
            catch (Exception)
            {
                deconnexion();
            }
            finally
            {
                deverrouilleRessource();
            }
        }

        #endregion
    }
}

/*
 * Runs a Modbus slave over either a TCP listener or an RS serial link, answering read holding
 * registers (0x03), write multiple registers (0x10) and write single register (0x06) requests. The
 * constructor starts a background task that loops every 25 ms. Each pass receives a frame into
 * bufferReception and passes it to traiteCommande, which builds the reply in bufferEmission and
 * returns its length; a positive length is sent back. Register data is neither stored nor produced
 * here: reads are delegated to the Lecture event and writes to the Ecriture event. For RTU, frames
 * are checked and signed with a CRC-16; for TCP, the MBAP header is echoed.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace NorreVel
{
    /// <summary>
    /// Only one client connection and one pair of 512-byte buffers exist, so requests are handled
    /// one at a time on the background task.
    /// </summary>
    public class ServeurModbus : IDisposable
    {
        // Propriétés ------------------------------------------------------
        public int noStation { get; private set; }
        // Lecture ou écriture -------------------------------------------------
        // Lecture : data = EvenementLecture(Adresse); avec Longueur = e.Longueur
        // Ecriture : EvenementEcriture(Adresse, Donnees); avec Accepter = true si écriture acceptée par l'utilisateur de ServeurModbus
        public delegate byte[] LectureEventHandler(object sender, LectureEventArgs e);
        /// <summary>
        /// Called on the background task with the start address and the byte count (twice the
        /// register count); the returned array must hold at least that many bytes or zeros are sent
        /// instead.
        /// </summary>
        public event LectureEventHandler Lecture;
        public delegate bool EcritureEventHandler(object sender, EcritureEventArgs e);
        /// <summary>
        /// Returning false makes the server send a Modbus exception for 0x10 over TCP and for 0x06
        /// over TCP, and send no reply over RTU.
        /// </summary>
        public event EcritureEventHandler Ecriture;
        // -----------------------------------------------------------------

        // sockets
        private NetworkStream stream = null;
        private TcpClient clientTCP = null;
        private TcpListener serverTCP = null;
        /// <summary>
        /// Applied as both read and write timeout on each accepted client stream, in milliseconds
        /// as expected by NetworkStream.
        /// </summary>
        private int timeoutTCP;

        // autres icommunications
        private RS liaisonRS = null;

        // buffer d'émission et de réception
        private byte[] bufferEmission;
        /// <summary>
        /// Both buffers are reused for every frame; a reply is fully built in bufferEmission before
        /// it is written.
        /// </summary>
        private byte[] bufferReception;

        // gestion des unités ------------------------------------------------
        public bool ProtocoleModbusTCP { get; private set; } = true; // Protocole de communication: true = ModbusTCP, false = ModbusRTU
        /// <summary>
        /// When true, the two bytes of every 16-bit register are swapped between the wire and the
        /// event data, in both directions.
        /// </summary>
        public bool InversionOctets { get; private set; } = false; // ajout inversion des octets
        private DateTime dateHeureDerniereReceptionOK;

        /* ############################################################################# */
        /* Constructeur pour la liaison TCPIP																					 */
        /*     adresseIPLocal= Adresse IP de réception																 */
        /*     PortTCP			 = Port TCP de réception																     */
        /*     noStation		 = Numéro de station																			 */
        /* ############################################################################# */
        public ServeurModbus(string adresseIPLocal, int portTCP, int timeoutTCP, int noStation, bool InversionOctets = false, bool ProtocoleModbusTCP = true)
            : this(noStation, InversionOctets, ProtocoleModbusTCP)
        {
            // The chained private constructor has already started the task at this point, and that
            // loop stays in its TCP branch doing nothing until serverTCP is assigned.
            IPAddress localAddr = IPAddress.Parse(adresseIPLocal);
            // configurer le serveur
            try
            {
                serverTCP = new TcpListener(localAddr, portTCP);
                serverTCP.Start();
            }
            catch (Exception)
            {
                // Stops the already running task before rethrowing, so a failed listener setup
                // does not leave the loop spinning.
                finTache = true;
                throw;
            }
            this.timeoutTCP = timeoutTCP;
        }

        /* ############################################################################# */
        /* Constructeur pour la liaison RS																						 */
        /*     liaisonRS		= Liaison RS																					 */
        /*     noStation		= Numéro de station																		     */
        /* ############################################################################# */
        public ServeurModbus(RS liaisonRS, int noStation, bool InversionOctets = false, bool ProtocoleModbusTCP = false)
            : this(noStation, InversionOctets, ProtocoleModbusTCP)
        {
            this.liaisonRS = liaisonRS;
        }

        /// <summary>
        /// Shared by both public constructors: it sets the protocol options and buffers and starts
        /// the task. It runs before the public constructor body, so the transport fields are still
        /// null when the loop first runs.
        /// </summary>
        private ServeurModbus(int noStation, bool InversionOctets, bool ProtocoleModbusTCP)
        {
            this.noStation = noStation;
            this.InversionOctets = InversionOctets;
            this.ProtocoleModbusTCP = ProtocoleModbusTCP;
            this.dateHeureDerniereReceptionOK = DateTime.Now;
            bufferEmission = new byte[512];
            bufferReception = new byte[512];

            // The task runs run() until finTache becomes true; Dispose waits on it.
            Thread = new Task(run);
#pragma warning disable CS4014
            Thread.Start();
#pragma warning restore CS4014
        }

        /* ############################################################################# */
        /* Destructeur		 																							                     */
        /* ############################################################################# */
        public void Dispose()
        {
            // fermer la liaison serveur déjà tout début
            try
            {
                if (liaisonRS != null)
                {
                    liaisonRS.Dispose();
                    liaisonRS = null;
                }

                if(serverTCP != null)
                { 
                    serverTCP = null;
                }
            }
            catch (Exception)
            {
            }

            try
            {
                // Ends the loop at its next check; a pass blocked in stream.Read only sees this
                // after the TCP read timeout expires.
                finTache = true;
            }
            catch (Exception)
            {
            }

            // Blocks the caller until the background loop has exited.
            Thread.Wait();
        }

        /* ############################################################################# */
        /* Tache																												 */
        /* ############################################################################# */
        private const int SleepTache = 25;
        private Task Thread = null;
        private bool finTache = false;
        /// <summary>
        /// Each pass polls the RS link if one is set, otherwise accepts a pending TCP client and
        /// then reads one request from the current client. Every exception in a pass is swallowed,
        /// so a read timeout or a closed socket simply moves on to the next pass.
        /// </summary>
        public void run()
        {
            while (!finTache)
            {
                // traitement des communications sur liaison RS ---------------------------
                if (liaisonRS != null)
                {
                    // acquisition d'une requête
                    try
                    {
                        int nbOctetsRecus = 0;

                        // lire fills bufferReception and reports the byte count by reference; only
                        // a successful read with a non-zero count is processed.
                        if (liaisonRS.lire(ref bufferReception, ref nbOctetsRecus))
                        {
                            if (nbOctetsRecus > 0)
                            {
                                // Traitement de la commande recue -> réponse dans bufferEmission 
                                int nbOctetsAEnvoyer = traiteCommande(nbOctetsRecus);
                                // envoi de la réponse
                                if (nbOctetsAEnvoyer > 0)
                                {
                                    // Marks the time of the last request that produced a reply;
                                    // requests that get no reply do not change it.
                                    dateHeureDerniereReceptionOK = DateTime.Now;
                                    liaisonRS.ecrire(bufferEmission, nbOctetsAEnvoyer);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    // traitement des communications sur la lisson TCP IP ---------------------
                    // Accepter la connexion
                    try
                    {
                        if (serverTCP != null)
                        {
                            if (serverTCP.Pending())
                            {
                                // A new pending client replaces the current clientTCP and stream,
                                // so only the most recently accepted connection is served.
                                clientTCP = serverTCP.AcceptTcpClient();
                                stream = clientTCP.GetStream();
                                // Timeouts are only set when the stream supports them; otherwise
                                // Read can block without limit.
                                if (stream.CanTimeout)
                                {
                                    stream.ReadTimeout = timeoutTCP;
                                    stream.WriteTimeout = timeoutTCP;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // lecture d'une requête
                    try
                    {
                        // attention id client = écouteur ou client
                        if ((clientTCP != null) && (stream != null))
                        {
                            // attendre la lecture de la requête bloquant avec timeout
                            int nbOctets = 0;
                            // Blocks until data arrives or the read timeout expires (an
                            // IOException caught below). A single Read is treated as one whole
                            // request, and a return of 0 skips processing.
                            if ((nbOctets = stream.Read(bufferReception, 0, bufferReception.Length)) != 0)
                            {
                                // Traitement de la commande recue -> réponse dans bufferEmission 
                                int nbOctetsAEnvoyer = traiteCommande(nbOctets);
                                // envoi de la réponse
                                if (nbOctetsAEnvoyer > 0)
                                {
                                    dateHeureDerniereReceptionOK = DateTime.Now;
                                    stream.Write(bufferEmission, 0, nbOctetsAEnvoyer);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // Waits up to 25 ms on the loop's own task, which cannot complete while this code
                // runs, so the call works as a pause between passes.
                Thread.Wait(SleepTache);
            }
        }

        /// <summary>
        /// Returns the number of reply bytes in bufferEmission, or 0 when nothing must be sent:
        /// wrong station, too short a frame, bad CRC, refused RTU write, unknown RTU function or
        /// any exception. TCP frames carry the unit id at index 6 and the function at index 7 after
        /// the 7-byte MBAP header; RTU frames carry them at indexes 0 and 1 and end with a 2-byte
        /// CRC.
        /// </summary>
        private int traiteCommande(int nbOctets)
        {
            int res = 0;

            try
            {
                // At least 8 bytes are required in both protocols: header plus function code for
                // TCP, and station, function, two-byte address, two-byte quantity and CRC for RTU.
                if (ProtocoleModbusTCP)
                {
                    // on atteind le nombre minimal d'octets et le bon numéro de station
                    if (nbOctets >= 8 && Convert.ToUInt32(bufferReception[6]) == noStation)
                    {
                        // recopier les 6 premiers octets
                        bufferEmission[0] = bufferReception[0];
                        // The transaction identifier (bytes 0–1) is echoed so the client can match
                        // the reply; bytes 2–4 hold the zero protocol id and the high length byte,
                        // and byte 5 is set per function below.
                        bufferEmission[1] = bufferReception[1];
                        bufferEmission[2] = 0;
                        bufferEmission[3] = 0;
                        bufferEmission[4] = 0;
                        // Bytes 6 and 7 hold the unit id and function code, and they are the last
                        // header bytes counted by the MBAP length field.
                        bufferEmission[6] = bufferReception[6];

                        // commande de lecding de N mots
                        if (bufferReception[7] == 0x03)
                        {
                            bufferEmission[7] = bufferReception[7];
                            // Fills byte 8 (byte count) and the data from byte 9, and returns data
                            // bytes + 3, the value the length field needs (unit id, function,
                            // count, data). For 10 registers: 20 data bytes, length 23, reply 29
                            // bytes.
                            byte nbOctetsDonnees = lectureNMots();
                            bufferEmission[5] = nbOctetsDonnees;
                            // The 6 bytes before the length field (transaction id, protocol id,
                            // length) are added to get the total frame size.
                            res = Convert.ToInt32(nbOctetsDonnees) + 6;
                        }
                        // commande d'écriture de N mots 
                        else if (bufferReception[7] == 0x10)
                        {
                            bufferEmission[7] = bufferReception[7];

                            // réponse
                            if (ecritureNMots())
                            {
                                // A 0x10 acknowledgement echoes the start address and register
                                // quantity (bytes 8–11): 6 bytes after the header, 12 in all.
                                bufferEmission[5] = 0x06;
                                bufferEmission[8] = bufferReception[8];
                                bufferEmission[9] = bufferReception[9];
                                bufferEmission[10] = bufferReception[10];
                                bufferEmission[11] = bufferReception[11];
                                res = 12;
                            }
                            else
                            {
                                // A refused multi-register write becomes an exception reply,
                                // function 0x10 | 0x80 with code 0x02; the length 3 covers unit
                                // id, function and code, 9 bytes in total.
                                bufferEmission[7] = 0x90;
                                bufferEmission[8] = 0x02;
                                bufferEmission[5] = 0x03;
                                res = 9;
                            }
                        }
                        // commande d'écriture d'un mot 
                        else if (bufferReception[7] == 0x06)
                        {
                            bufferEmission[7] = bufferReception[7];

                            // réponse
                            if (ecriture1Mot())
                            {
                                bufferEmission[5] = 0x06;
                                res = 12;
                                bufferEmission[8] = bufferReception[8];
                                bufferEmission[9] = bufferReception[9];
                                bufferEmission[10] = bufferReception[10];
                                bufferEmission[11] = bufferReception[11];
                            }
                            else
                            {
                                // The refused single write returns exception code 0x01, with the
                                // function code's high bit set, 0x06 becoming 0x86.
                                bufferEmission[7] = Convert.ToByte(bufferReception[7] + 0x80);
                                bufferEmission[8] = 0x01;
                                bufferEmission[5] = 0x03;
                                res = 9;
                            }
                        }
                        // réponse pour les commandes non connues ou avec des erreurs non traitées
                        else
                        {
                            // Any other function code gets exception 0x01; for function 0x01, for
                            // example, the reply function is 0x81.
                            bufferEmission[7] = Convert.ToByte(bufferReception[7] + 0x80);
                            bufferEmission[8] = 0x01;
                            bufferEmission[5] = 0x03;
                            res = 9;
                        }
                    }
                    else // ça ne répond pas car le bon numéro de station n'est pas renseigné ou trame mal reçue
                    {

                    }
                }
                else // Communication de type ModbusRTU avec calcul de CRC
                {
                    // on atteind le nombre minimal d'octets et le bon numéro de station
                    if (nbOctets >= 8 && Convert.ToUInt32(bufferReception[0]) == noStation)
                    {
                        // Frames with a wrong CRC get no reply, and the master will time out.
                        if (verificationCRC(nbOctets))
                        {
                            // recopier le numéro de station
                            bufferEmission[0] = bufferReception[0];

                            // commande de lecding de N mots
                            if (bufferReception[1] == 0x03)
                            {
                                bufferEmission[1] = bufferReception[1];
                                byte nbOctetsDonnees = lectureNMots();
                                // lectureNMots returned station + function + count + data; adding
                                // the 2 CRC bytes gives the frame length. For 2 registers: 4 data
                                // bytes, 7 header and data bytes, 9 bytes sent.
                                res = Convert.ToInt32(nbOctetsDonnees) + 2;

                                // calul sur 2 octets du CRC
                                byte[] CRC16 = calculCRC16(nbOctetsDonnees);
                                // The CRC covers the first nbOctetsDonnees bytes of bufferEmission
                                // and is appended right after them, low byte first.
                                bufferEmission[nbOctetsDonnees] = CRC16[0];
                                bufferEmission[nbOctetsDonnees + 1] = CRC16[1];
                            }
                            // commande d'écriture de N mots 
                            else if (bufferReception[1] == 0x10)
                            {
                                bufferEmission[1] = bufferReception[1];

                                // réponse
                                if (ecritureNMots())
                                {
                                    bufferEmission[2] = bufferReception[2];
                                    bufferEmission[3] = bufferReception[3];
                                    bufferEmission[4] = bufferReception[4];
                                    bufferEmission[5] = bufferReception[5];

                                    // calul sur 2 octets du CRC
                                    byte[] CRC16 = calculCRC16(6);
                                    // The write acknowledgement echoes address and quantity (bytes
                                    // 2–5), and the CRC over those 6 bytes makes an 8-byte frame.
                                    bufferEmission[6] = CRC16[0];
                                    bufferEmission[7] = CRC16[1];
                                    res = 8;
                                }
                                else
                                {
                                }
                            }
                            // commande d'écriture d'un mot 
                            else if (bufferReception[1] == 0x06)
                            {
                                bufferEmission[1] = bufferReception[1];

                                // réponse
                                if (ecriture1Mot())
                                {
                                    bufferEmission[2] = bufferReception[2];
                                    bufferEmission[3] = bufferReception[3];
                                    bufferEmission[4] = bufferReception[4];
                                    bufferEmission[5] = bufferReception[5];

                                    // calul sur 2 octets du CRC
                                    byte[] CRC16 = calculCRC16(6);
                                    bufferEmission[6] = CRC16[0];
                                    bufferEmission[7] = CRC16[1];
                                    res = 8;
                                }
                                else
                                {
                                }
                            }
                            else
                            {
                            }
                        }
                        else
                        {

                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception during processing cancels the reply, even if part of
                // bufferEmission was already written.
                res = 0;
            }

            return res;
        }

        /// <summary>
        /// Decodes the start address and register quantity, asks the Lecture handler for the bytes,
        /// and writes count and data into bufferEmission. Returns the bytes from the station/unit
        /// id through the last data byte, or 0 when the byte count exceeds 255 and Convert.ToByte
        /// throws.
        /// </summary>
        private byte lectureNMots()
        {
            byte nbOctetsDonneesEmises = 0;

            try
            {
                int offsetAdresse = 2;
                int offsetNbOctetsDonnees = 2;
                if (ProtocoleModbusTCP)
                {
                    offsetAdresse = 8;
                    offsetNbOctetsDonnees = 8;
                }

                // Big-endian address: bytes 0x00 0x64 give register 100.
                uint adresse = (Convert.ToUInt32(bufferReception[offsetAdresse]) * 256) + Convert.ToUInt32(bufferReception[offsetAdresse + 1]);
                // Quantity bytes 0x00 0x0A (10 registers) give 20 bytes.
                uint nbOctetsDonneesDemande = (Convert.ToUInt32(bufferReception[offsetAdresse + 2]) * 256 * 2) + (Convert.ToUInt32(bufferReception[offsetAdresse + 3]) * 2); // converison mots -> octets
                byte[] data = new byte[nbOctetsDonneesDemande];

                LectureEventArgs e = new LectureEventArgs(adresse, nbOctetsDonneesDemande);
                byte[] dataReadme = null;

                // Without a subscriber, or when the handler returns null or too few bytes, the
                // zero-filled data array is sent.
                if (Lecture != null)
                    dataReadme = Lecture(this, e);

                // attention l'évènement de lecture doit recopier les octets dans le bon ordre pour communicationton Modbus !!!
                if ((dataReadme != null) && (dataReadme.Length >= nbOctetsDonneesDemande))
                {
                    // Swaps each pair: handler bytes {0x12, 0x34} are sent as {0x34, 0x12}.
                    if (InversionOctets)
                    {
                        for (int i = 0; i < nbOctetsDonneesDemande; i += 2)
                        {
                            data[i] = dataReadme[i + 1];
                            data[i + 1] = dataReadme[i];
                        }
                    }
                    else
                    {
                        for (int i = 0; i < nbOctetsDonneesDemande; i++)
                        {
                            data[i] = dataReadme[i];
                        }
                    }
                }
                else // le programme utlisateur ne répond pas on transmet 0
                {
                }

                // The count byte sits at index 2 (RTU) or 8 (TCP), and the data follows it
                // directly.
                bufferEmission[offsetNbOctetsDonnees] = Convert.ToByte(nbOctetsDonneesDemande);
                // The 3 added bytes are station/unit id, function code and the count byte itself.
                nbOctetsDonneesEmises = Convert.ToByte(nbOctetsDonneesDemande + 3);
                for (uint i = 0; i < nbOctetsDonneesDemande; i++)
                {
                    bufferEmission[offsetNbOctetsDonnees + 1 + i] = data[i];
                }
            }
            catch (Exception)
            {
                nbOctetsDonneesEmises = 0;
            }

            return nbOctetsDonneesEmises;
        }

        /// <summary>
        /// Rebuilds the written register bytes from a 0x10 request and offers them to the Ecriture
        /// handler. Returns true when there is no subscriber, false on refusal or on any exception,
        /// such as a quantity that reaches past the received bytes.
        /// </summary>
        private bool ecritureNMots()
        {
            bool ecritureAcceptee = true;

            try
            {
                int offsetAdresse = 2;
                int offsetDonnee = 2;
                if (ProtocoleModbusTCP)
                {
                    offsetAdresse = 8;
                    offsetDonnee = 8;
                }

                uint adresse = (Convert.ToUInt32(bufferReception[offsetAdresse]) * 256) + Convert.ToUInt32(bufferReception[offsetAdresse + 1]);
                // Register quantity times 2 gives the number of data bytes the request should
                // carry.
                uint nbOctetsDonneesDemande = ((Convert.ToUInt32(bufferReception[offsetAdresse + 2]) * 256) + (Convert.ToUInt32(bufferReception[offsetAdresse + 3]))) * 2; // converison mots -> octets
                byte[] data = new byte[nbOctetsDonneesDemande];

                // Data starts 5 bytes after the address: address (2), quantity (2) and byte count
                // (1) come first. That is index 13 for TCP and index 7 for RTU.
                for (int i = 0; i < nbOctetsDonneesDemande; i += 2)
                {
                    if (InversionOctets)
                    {
                        data[i + 1] = bufferReception[offsetDonnee + 5 + i];
                        data[i] = bufferReception[offsetDonnee + 6 + i];
                    }
                    else
                    {
                        data[i] = bufferReception[offsetDonnee + 5 + i];
                        data[i + 1] = bufferReception[offsetDonnee + 6 + i];
                    }
                }

                EcritureEventArgs e = new EcritureEventArgs(adresse, data);
                // The handler receives the start address and the bytes in register order, swapped
                // per register if InversionOctets is set.
                if (Ecriture != null)
                    ecritureAcceptee = Ecriture(this, e);
            }
            catch (Exception)
            {
                ecritureAcceptee = false;
            }

            return ecritureAcceptee;
        }

        /// <summary>
        /// Handles a 0x06 request, where the two bytes after the register address are the new
        /// value. Unlike ecritureNMots it returns false when no Ecriture handler is subscribed, so
        /// the write is refused.
        /// </summary>
        private bool ecriture1Mot()
        {
            bool ecritureAcceptee = false;

            try
            {
                int offsetAdresse = 2;
                if (ProtocoleModbusTCP)
                    offsetAdresse = 8;

                // Big-endian register number at index 2 (RTU) or 8 (TCP).
                uint register = (Convert.ToUInt32(bufferReception[offsetAdresse]) * 256) + Convert.ToUInt32(bufferReception[offsetAdresse + 1]);
                byte[] data = new byte[2];
                if (InversionOctets)
                {
                    data[1] = bufferReception[offsetAdresse + 2];
                    data[0] = bufferReception[offsetAdresse + 3];
                }
                else
                {
                    data[0] = bufferReception[offsetAdresse + 2];
                    data[1] = bufferReception[offsetAdresse + 3];
                }

                EcritureEventArgs e = new EcritureEventArgs(register, data);
                // The handler always receives exactly 2 bytes.
                if (Ecriture != null)
                    ecritureAcceptee = Ecriture(this, e);
            }
            catch (Exception)
            {
            }

            return ecritureAcceptee;
        }

        /// <summary>
        /// Recomputes the CRC over all bytes except the last two and compares it with them, low
        /// byte first; too short a count makes the index negative, and the exception makes the
        /// check fail.
        /// </summary>
        private bool verificationCRC(int nbOctets)
        {
            bool res = false;

            try
            {
                // true selects bufferReception as the CRC source instead of bufferEmission.
                byte[] CRC16 = calculCRC16(nbOctets - 2, true);
                res = ((CRC16[0] == bufferReception[nbOctets - 2]) && (CRC16[1] == bufferReception[nbOctets - 1]));
            }
            catch (Exception)
            {
            }

            return res;
        }

        /// <summary>
        /// Computes the Modbus CRC-16 (start 0xFFFF, reflected polynomial 0xA001) over the first
        /// nbOctets bytes of bufferReception or bufferEmission. Returns the low byte at index 0 and
        /// the high byte at index 1, which is the order Modbus RTU puts on the wire.
        /// </summary>
        private byte[] calculCRC16(int nbOctets, bool reception = false)
        {
            byte[] res = new byte[2];
            try
            {
                // Each byte is XORed into the low 8 bits, then shifted out bit by bit; whenever a
                // 1 leaves the low end, the polynomial is XORed in.
                int crc = 0xFFFF;
                for (int pos = 0; pos < nbOctets; pos++)
                {
                    if (reception)
                        crc = crc ^ (int)bufferReception[pos];          // XOR byte into least sig. byte of crc
                    else
                        crc = crc ^ (int)bufferEmission[pos];

                    // Eight shifts per byte, one for each bit.
                    for (int i = 8; i != 0; i--)
                    {    // Loop over each bit
                        int LSB = crc & 0x0001;
                        crc = crc >> 1;                    // Shift right and put 0 high bit
                        crc = crc & 0x7FFF;
                        if (LSB != 0)
                            crc = crc ^ 0xA001;            // Do the XOR
                    }
                }
                // The result always stays within 16 bits, so both conversions fit in a byte.
                res[0] = Convert.ToByte(crc & 0x00FF);
                res[1] = Convert.ToByte(crc >> 8);
            }
            catch (Exception)
            {
            }
            return res;
        }
    }

    /// <summary>
    /// Sent to Lecture handlers: Adresse is the first register, Longueur the number of bytes to
    /// return (2 per register).
    /// </summary>
    public class LectureEventArgs
    {
        public LectureEventArgs(uint Adresse, uint Longueur)
        {
            this.Adresse = Adresse;
            this.Longueur = Longueur;
        }

        public uint Adresse { get; private set; }

        public uint Longueur { get; private set; }
    }

    /// <summary>
    /// Sent to Ecriture handlers: Adresse is the first register written, Donnees the new values as
    /// 2 bytes per register.
    /// </summary>
    public class EcritureEventArgs
    {
        public EcritureEventArgs(uint Adresse, byte[] Donnees)
        {
            this.Adresse = Adresse;
            this.Donnees = Donnees;
        }

        public uint Adresse { get; private set; }

        public byte[] Donnees { get; private set; }
    }
}

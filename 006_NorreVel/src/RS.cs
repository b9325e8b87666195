/*
 * Implements a Liaison over a serial port. The constructors translate the enum settings into
 * SerialPort properties and then try to open the port at once, ignoring failure. Writing, reading
 * and flushing each reserve the inherited resource through verrouilleRessource and release it in
 * finally. Each reopens the port if it was closed and logs every transfer as hex through a
 * FichierLog named after the port. A failed reservation throws in ecrire and lire, while
 * videBufferReception simply does nothing. reinitialisation and a failed write rebuild the
 * SerialPort with the same settings, and the next transfer opens the new port.
 */
using System.IO.Ports;
using System.Linq;
using System;

namespace NorreVel
{
    public class RS : Liaison
    {
        #region classes

        /// <summary>
        /// Baud rates offered; the main constructor maps each one to its numeric rate.
        /// </summary>
        public enum VitesseRS
        {
            v300, v600, v1200, v2400, v4800, v9600, v19200, v38400, v57600, v115200
        }

        public enum NombreBitsRS
        {
            n7, n8
        }

        public enum PariteRS
        {
            pAucune, pPair, pImpair
        }

        public enum NombreStopRS
        {
            n1, n2
        }
        #endregion

        #region memebres public

        /// <summary>
        /// These settings are fixed at construction, since their setters are private.
        /// </summary>
        public string noPortCom
        {
            get;
            private set;
        }
        public VitesseRS vitesse
        {
            get;
            private set;
        }
        public NombreBitsRS nombreBits
        {
            get;
            private set;
        }
        public PariteRS parite
        {
            get;
            private set;
        }
        public NombreStopRS nombreBitsStop
        {
            get;
            private set;
        }
        #endregion

        #region members prives

        /// <summary>
        /// The underlying port. creationNewPortSerie replaces it, and Dispose or the finalizer sets
        /// it to null when closing an open port; after that, transfers return false without
        /// reserving the resource.
        /// </summary>
        private SerialPort portSerie;
        #endregion 

        #region constructeurs

        /// <summary>
        /// Number form: 3 becomes the port name COM3. No protocol is attached.
        /// </summary>
        public RS(int noPortCom, VitesseRS vitesse, NombreBitsRS nombreBits, PariteRS parite, NombreStopRS nombreBitsStop, int iTimeout)
            : this("COM" + noPortCom.ToString(), vitesse, nombreBits, parite, nombreBitsStop, iTimeout)
        {
        }

        public RS(Protocole pProtocole, int noPortCom, VitesseRS vitesse, NombreBitsRS nombreBits, PariteRS parite, NombreStopRS nombreBitsStop, int iTimeout)
            : this("COM" + noPortCom.ToString(), vitesse, nombreBits, parite, nombreBitsStop, iTimeout)
        {
            protocole = pProtocole;
        }

        public RS(Protocole pProtocole, string noPortCom, VitesseRS vitesse, NombreBitsRS nombreBits, PariteRS parite, NombreStopRS nombreBitsStop, int iTimeout)
            : this(noPortCom, vitesse, nombreBits, parite, nombreBitsStop, iTimeout)

        {
            protocole = pProtocole;
        }


        /// <summary>
        /// Log sink named after the port; the main constructor creates it before anything else.
        /// </summary>
        FichierLog fichierLog = null;
        /// <summary>
        /// Main constructor: stores the settings, sets the read and write timeouts to iTimeout
        /// milliseconds, configures the port without handshake, then tries to open it.
        /// Configuration errors propagate. An open failure is swallowed, so the object is still
        /// built and the next transfer retries the opening.
        /// </summary>
        public RS(string noPortCom, VitesseRS vitesse, NombreBitsRS nombreBits, PariteRS parite, NombreStopRS nombreBitsStop, int iTimeout)
        {
            fichierLog = new FichierLog(noPortCom);
            this.noPortCom = noPortCom;
            this.vitesse = vitesse;
            this.nombreBits = nombreBits;
            this.parite = parite;
            this.nombreBitsStop = nombreBitsStop;
            // timeout is the inherited field; resource reservations wait ten times this value.
            timeout = iTimeout;

            try
            {
                portSerie = new SerialPort();

                portSerie.PortName = noPortCom;
                portSerie.ReadTimeout = timeout;
                portSerie.WriteTimeout = timeout;

                portSerie.Handshake = Handshake.None;
                switch (parite)
                {
                    case PariteRS.pImpair:
                        portSerie.Parity = Parity.Odd;
                        break;
                    case PariteRS.pPair:
                        portSerie.Parity = Parity.Even;
                        break;
                    case PariteRS.pAucune:
                    default:
                        portSerie.Parity = Parity.None;
                        break;
                }

                // Any value outside the enum falls back to 9600 baud. Parity, data bits and stop
                // bits likewise fall back to none, 8 and 1.
                switch (vitesse)
                {
                    case VitesseRS.v300:
                        portSerie.BaudRate = 300;
                        break;
                    case VitesseRS.v600:
                        portSerie.BaudRate = 600;
                        break;
                    case VitesseRS.v1200:
                        portSerie.BaudRate = 1200;
                        break;
                    case VitesseRS.v2400:
                        portSerie.BaudRate = 2400;
                        break;
                    case VitesseRS.v4800:
                        portSerie.BaudRate = 4800;
                        break;
                    case VitesseRS.v9600:
                        portSerie.BaudRate = 9600;
                        break;
                    case VitesseRS.v19200:
                        portSerie.BaudRate = 19200;
                        break;
                    case VitesseRS.v38400:
                        portSerie.BaudRate = 38400;
                        break;
                    case VitesseRS.v57600:
                        portSerie.BaudRate = 57600;
                        break;
                    case VitesseRS.v115200:
                        portSerie.BaudRate = 115200;
                        break;
                    default:
                        portSerie.BaudRate = 9600;
                        break;
                }

                switch (nombreBits)
                {
                    case NombreBitsRS.n7:
                        portSerie.DataBits = 7;
                        break;
                    case NombreBitsRS.n8:
                    default:
                        portSerie.DataBits = 8;
                        break;
                }


                switch (nombreBitsStop)
                {
                    case NombreStopRS.n2:
                        portSerie.StopBits = StopBits.Two;
                        break;
                    case NombreStopRS.n1:
                    default:
                        portSerie.StopBits = StopBits.One;
                        break;
                }
            }
            catch (System.Exception)
            {
                throw;
            }
            try
            {
                connexion();
            }
            catch (System.Exception)
            {
            }


        }

        /// <summary>
        /// Builds a fresh SerialPort copying the name, timeouts, handshake, parity, rate, data bits
        /// and stop bits, closes the old one while ignoring errors, and swaps the new one in. The
        /// new port is left closed, and ecrire, lire or videBufferReception open it through
        /// connexion on next use. If creating or configuring the new port fails, the current port
        /// stays in place.
        /// </summary>
        private void creationNewPortSerie()
        {
            try
            {
                SerialPort portSerieN = new SerialPort();
                portSerieN.PortName = portSerie.PortName;
                portSerieN.ReadTimeout = portSerie.ReadTimeout;
                portSerieN.WriteTimeout = portSerie.WriteTimeout;
                portSerieN.Handshake = portSerie.Handshake;
                portSerieN.Parity = portSerie.Parity;
                portSerieN.BaudRate = portSerie.BaudRate;
                portSerieN.DataBits = portSerie.DataBits;
                portSerieN.StopBits = portSerie.StopBits;
                try
                {
                    portSerie.Close();
                }
                catch (System.Exception)
                {
                }
                portSerie = null;

                portSerie = portSerieN;

            }
            catch (System.Exception)
            {

            }
        }
        /// <summary>
        /// Closes the port only if it is open, and clears the reference only in that case, so a
        /// closed port stays referenced. Errors are ignored.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                if (portSerie != null)
                {
                    if (portSerie.IsOpen)
                    {
                        portSerie.Close();
                        portSerie = null;
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Closes the port and replaces it with a new, unopened one with the same settings,
        /// ignoring errors from either step.
        /// </summary>
        public override void reinitialisation()
        {
            try
            {
                deconnexion();
            }
            catch (System.Exception)
            {
            }

            try
            {
                creationNewPortSerie();
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Finalizer performing the same close as Dispose.
        /// </summary>
        ~RS()
        {
            try
            {
                if (portSerie != null)
                {
                    if (portSerie.IsOpen)
                    {
                        portSerie.Close();
                        portSerie = null;
                    }
                }
            }
            catch (System.Exception)
            {
            }

        }


        #endregion

        #region methodes

        /// <summary>
        /// Sends the first lgData bytes of data and returns true once SerialPort.Write completes.
        /// Returns false when portSerie is null or the write fails. Throws if the resource cannot
        /// be reserved within ten times the timeout; JBus and ModbusTCP turn that into false
        /// through their own catch.
        /// </summary>
        public override bool ecrire(byte[] data, int lgData)
        {
            bool retour = false;

            if (portSerie != null)
            {
                if (verrouilleRessource(timeout * 10, "RS"))
                {
                    try
                    {
                        if (!connexionOuverte())
                        {
                            connexion();
                        }

                        if (portSerie.IsOpen)
                        {
                            // Only lgData bytes are copied and written, so data may be longer than
                            // the frame. An lgData larger than data makes Array.Copy throw into
                            // the catch below.
                            byte[] dataAEcrire = new byte[lgData];
                            Array.Copy(data, dataAEcrire, lgData);
                            portSerie.Write(dataAEcrire, 0, lgData);
                            retour = true;
                            // Each successful write is logged with its length and hex content.
                            string erreur = "Lg=" + lgData.ToString() + ";";
                            erreur = erreur + "Trame=" + FichierLog.ToHexString(data, lgData, 0) + ";";
                            fichierLog.EcrireMessageFichierLog("RS.Ecrire", erreur);

                        }

                    }
                    catch (System.Exception er)
                    {
                        fichierLog.EcrireMessageFichierLog("RS.Ecrire.Exception", er.Message + "-" + er.InnerException?.ToString());
                        try
                        {
                            // After a failure, the SerialPort is rebuilt only if the system still
                            // lists the port name; otherwise the current object is kept.
                            if (System.IO.Ports.SerialPort.GetPortNames().Contains(portSerie.PortName))
                                creationNewPortSerie();
                        }
                        catch (System.Exception err)
                        {
                            fichierLog.EcrireMessageFichierLog("RS.Ecrire.Exception2", err.Message + "-" + err.InnerException?.ToString());
                        }
                    }
                    finally
                    {
                        deverrouilleRessource();
                    }
                }
                else
                {
                    throw new Exception("Reservation ressource impossible");
                }
            }
            return retour;
        }



        /// <summary>
        /// Uses the link's own timeout.
        /// </summary>
        public override bool lire(int nbOctets, ref byte[] data, ref int lgData)
        {
            return lire(nbOctets, ref data, ref lgData, this.timeout);
        }

        /// <summary>
        /// Reads up to the full length of the buffer.
        /// </summary>
        public override bool lire(ref byte[] data, ref int lgData)
        {
            return lire(data.Length, ref data, ref lgData);
        }

        /// <summary>
        /// Reads up to nbOctets bytes, one at a time, into data from index 0, and returns true if
        /// at least one byte arrived; lgData counts them. The timeout parameter sets the read
        /// timeout for each byte and, multiplied by ten, the wait for the resource.
        /// </summary>
        public override bool lire(int nbOctets, ref byte[] data, ref int lgData, int timeout)
        {
            bool retour = false;

            if (portSerie != null)
            {
                if (verrouilleRessource(timeout * 10, "RS"))
                {
                    try
                    {
                        if (!connexionOuverte())
                        {
                            connexion();
                        }

                        if (portSerie.IsOpen)
                        {
                            // The port's timeout is replaced by this call's timeout and restored
                            // after the loop.
                            int old = portSerie.ReadTimeout;

                            if (timeout <= 0)
                                portSerie.ReadTimeout = 0;
                            else
                                portSerie.ReadTimeout = timeout;

                            // A count of zero or less means filling the whole buffer.
                            int nb = nbOctets;
                            if (nbOctets <= 0)
                                nb = data.Length;

                            lgData = 0;
                            // Each byte waits up to the read timeout. When one does not arrive,
                            // SerialPort.Read throws TimeoutException, which ends the loop in the
                            // catch below; the bytes already read stay in data and lgData. A
                            // request for 1024 bytes therefore returns whatever arrived before the
                            // first gap longer than the timeout.
                            for (int i = 0; i < nb; i++)
                            {
                                byte[] datas = new byte[1];
                                if (portSerie.Read(datas, 0, 1) == 1)
                                {
                                    retour = true;
                                    lgData = lgData + 1;
                                    data[i] = datas[0];
                                }
                                else
                                {
                                    break;
                                }
                            }
                            portSerie.ReadTimeout = old;
                            string erreur = "Lg=" + lgData.ToString() + ";";
                            erreur = erreur + "Trame=" + FichierLog.ToHexString(data, lgData, 0) + ";";
                            fichierLog.EcrireMessageFichierLog("RS.Lire", erreur);

                        }
                    }
                    catch (System.Exception er)
                    {
                        fichierLog.EcrireMessageFichierLog("RS.Lire.Exception", er.Message + "-" + er.InnerException?.ToString());
                    }
                    finally
                    {
                        deverrouilleRessource();
                    }
                }
                else
                {
                    throw new Exception("Reservation ressource impossible");
                }
            }
            return retour;
        }


        public override bool lire(ref byte[] data, ref int lgData, int timeout)
        {
            return lire(data.Length, ref data, ref lgData, timeout);
        }

        /// <summary>
        /// Discards bytes already received. With a zero read timeout it reads 256-byte chunks until
        /// a read returns fewer than 256 bytes, logging each chunk. When nothing is waiting, the
        /// read times out at once and that exception is logged, and the previous timeout is
        /// restored in both cases. If the resource cannot be reserved, nothing happens and no
        /// exception is raised.
        /// </summary>
        public override void videBufferReception()
        {
            if (portSerie != null)
            {
                if (verrouilleRessource(timeout * 10, "RS"))
                {
                    try
                    {
                        if (!connexionOuverte())
                        {
                            connexion();
                        }

                        if (portSerie.IsOpen)
                        {
                            int old = portSerie.ReadTimeout;
                            portSerie.ReadTimeout = 0;

                            byte[] data = new byte[256];
                            int nbLu = 0;
                            bool datasLue = false;

                            try
                            {
                                // Keeps reading while a read fills all 256 bytes, since more data
                                // may remain.
                                do
                                {
                                    nbLu = portSerie.Read(data, 0, 256);
                                    datasLue = true;
                                    string erreur = "Lg=" + nbLu.ToString() + ";";
                                    erreur = erreur + "Trame=" + FichierLog.ToHexString(data, nbLu, 0) + ";";
                                    fichierLog.EcrireMessageFichierLog("RS.videBufferReception", erreur);

                                }
                                while (datasLue && (nbLu == 256));

                            }
                            catch (System.Exception er1)
                            {
                                fichierLog.EcrireMessageFichierLog("RS.videBufferReception.Exception", er1.Message + "-" + er1.InnerException?.ToString());
                            }
                            portSerie.ReadTimeout = old;
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    finally
                    {
                        deverrouilleRessource();
                    }
                }
            }
        }


        /// <summary>
        /// Opens the port, closing it first if it is already open, so calling this on an open port
        /// reopens it. Returns false only when portSerie is null; open errors are rethrown to the
        /// caller.
        /// </summary>
        public override bool connexion()
        {
            bool retour = false;
            try
            {
                if (portSerie != null)
                {
                    if (portSerie.IsOpen)
                    {
                        deconnexion();
                    }
                    portSerie.Open();
                    retour = true;
                }
            }
            catch (System.Exception)
            {
                throw;
            }

            return retour;

        }

        /// <summary>
        /// Closes the port if one exists; returns false only when portSerie is null.
        /// </summary>
        public override bool deconnexion()
        {
            bool retour = false;
            try
            {
                if (portSerie != null)
                {
                    portSerie.Close();
                    retour = true;
                }
            }
            catch (System.Exception)
            {
                throw;
            }
            return retour;
        }

        /// <summary>
        /// True only when a port exists and is open.
        /// </summary>
        public override bool connexionOuverte()
        {
            bool retour = false;
            try
            {
                if (portSerie != null)
                {
                    if (portSerie.IsOpen)
                    {
                        retour = true;
                    }
                }
            }
            catch (System.Exception)
            {
                throw;
            }

            return retour;
        }

        #endregion
    }


}

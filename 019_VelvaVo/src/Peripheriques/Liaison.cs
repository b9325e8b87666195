/*
 * Turns a stored link configuration into a connection object. An optional framing protocol is
 * created first from the protocol code, then the physical transport is chosen from the type code
 * and receives that protocol when one exists. Any exception during construction is logged and
 * swallowed, so callers can get a Liaison whose NorreVel is null.
 */
using ValmeTia.ServiceReferenceDiva;
using NorreVel;
using EvbeRel.Work;
using VelvaVo.Evenements;
using VelvaVo.Properties;
using System;
using System.Diagnostics;
using System.ServiceModel;

namespace VelvaVo.Peripheriques
{
    public class Liaison
    {
        public int Id { get; protected set; }

        /// <summary>
        /// Null when the configuration is null (Id then stays 0), when the type code is not 0, 1 or
        /// 2, or when construction failed.
        /// </summary>
        public NorreVel.Liaison NorreVel { get; protected set; }

        public Liaison(PMLiaison PMLiaison)
        {
            try
            {
                if (PMLiaison != null)
                {
                    Id = PMLiaison.Id;

                    // protocole de communication
                    NorreVel.Protocole protocole = null;
                    // Codes other than 1 and 2 leave protocole null, which selects the transport
                    // constructors that take no protocol.
                    switch (PMLiaison.Protocole)
                    {
                        case 1: // JBus
                            {
                                protocole = new NorreVel.JBus(0);
                            }
                            break;
                        case 2: // ModbusTCP
                            {
                                protocole = new NorreVel.ModbusTCP(0);
                            }
                            break;
                    }

                    // protocole physique
                    switch (PMLiaison.Type)
                    {
                        case 0: // Ethernet
                            {
                                if (protocole == null)
                                {
                                    // The ping-before-connect option comes from the application
                                    // settings, not from the link configuration, so it applies to
                                    // every Ethernet link alike.
                                    NorreVel = new NorreVel.Ethernet(PMLiaison.AdresseIp, PMLiaison.PortTCP, PMLiaison.TimeOut);
                                    (NorreVel as NorreVel.Ethernet).pingAvantConnexion = Settings.Default.PeripheriquePingAvantConnexion;
                                }
                                else
                                {
                                    NorreVel = new NorreVel.Ethernet(protocole, PMLiaison.AdresseIp, PMLiaison.PortTCP, PMLiaison.TimeOut);
                                    (NorreVel as NorreVel.Ethernet).pingAvantConnexion = Settings.Default.PeripheriquePingAvantConnexion;
                                }
                            }
                            break;
                        case 1: // RS
                            {
                                if (protocole == null)
                                {
                                    // Stored integer codes for speed, data bits, parity and stop
                                    // bits are cast straight to the serial enums, so the stored
                                    // numbers must match those enum values.
                                    NorreVel = new NorreVel.RS(PMLiaison.NoPortCom, (RS.VitesseRS)PMLiaison.Vitesse, (RS.NombreBitsRS)PMLiaison.NbBitsDonnees,
                                                                    (RS.PariteRS)PMLiaison.Parite, (RS.NombreStopRS)PMLiaison.NbBitsStop, PMLiaison.TimeOut);
                                }
                                else
                                {
                                    NorreVel = new NorreVel.RS(protocole, PMLiaison.NoPortCom, (RS.VitesseRS)PMLiaison.Vitesse, (RS.NombreBitsRS)PMLiaison.NbBitsDonnees,
                                                                    (RS.PariteRS)PMLiaison.Parite, (RS.NombreStopRS)PMLiaison.NbBitsStop, PMLiaison.TimeOut);
                                }
                            }
                            break;
                        case 2: // DIVA
                            {
                                // The endpoint is built by placing the configured value between
                                // the net.tcp scheme and a fixed service path; the protocol
                                // object, if any, is not used on this path.
                                string endPoint = "net.tcp://" + PMLiaison.EndPointConfiguration + "/DivaServiceCommunication/ServiceDiva";
                                NorreVel = new WCFClient<ValmeTia.ServiceReferenceDiva.IDivaServiceCommunication>(new EndpointAddress(endPoint));
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name);
            }
        }
    }
}

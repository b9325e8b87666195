/*
 * Builds a serializable snapshot of a terminal for the service's clients. The constructor copies
 * the wrapped device's peripheral flags, display size, relay counts, displayed lines, badge and
 * key. For a Gardiane device, it then rewrites the display lines from the live state of its red
 * and green light relays. When the wrapper or its device is missing or of another type, the
 * instance keeps the field defaults.
 */
using VelvaVo.Messages;
using VelvaVo.Peripheriques;
using System;
using System.Runtime.Serialization;

namespace VelvaVo.WCF
{
    [DataContract]
    public class DataBorne
    {
        [DataMember]
        public string Type;
        [DataMember]
        public bool ErreurCommunication;
        [DataMember]
        public bool LecteurBadge;
        [DataMember]
        public bool Clavier;
        [DataMember]
        public bool Imprimante;
        [DataMember]
        public byte Touche;
        [DataMember]
        public bool HorsService;
        [DataMember]
        public bool DefautImprimante;
        /// <summary>
        /// These defaults apply when no device data is copied: a 4-line, 16-character display with
        /// 4 input and 4 output relays.
        /// </summary>
        [DataMember]
        public int NbLignesAfficheur = 4;
        [DataMember]
        public int NbCaracteresLigneAfficheur = 16;
        [DataMember]
        public int NbRelaisEntrees = 4;
        [DataMember]
        public int NbRelaisSorties = 4;
        [DataMember]
        public string[] MessageAffiche = new string[4];
        [DataMember]
        public string CodeBadge = "";

        /// <summary>
        /// Every copy is guarded: a null Borne, a null device, or a device that is not a
        /// ValmeTia.Borne leaves all defaults in place, with Type null and CodeBadge empty.
        /// </summary>
        public DataBorne(Borne Borne)
        {
            if (Borne != null && Borne.RalroTix != null)
            {
                ValmeTia.Borne borne = Borne.RalroTix as ValmeTia.Borne;
                if (borne != null)
                {
                    // Type records the runtime type name of the wrapper, not of the device.
                    Type = Borne.GetType().ToString();
                    ErreurCommunication = borne.ErreurCommunication;
                    LecteurBadge = borne.lecteurBadge;
                    Clavier = borne.clavier;
                    Imprimante = borne.imprimante;
                    NbLignesAfficheur = borne.nbLignesAfficheur;
                    NbCaracteresLigneAfficheur = borne.nbCaracteresLigneAfficheur;
                    NbRelaisEntrees = borne.nbRelaisEntrees;
                    NbRelaisSorties = borne.nbRelaisSorties;
                    MessageAffiche = borne.messageAffiche;

                    // While input is in progress, the fourth line (index 3) shows what has been
                    // typed so far instead of the device's own text; an empty entry keeps the
                    // original line.
                    if (borne.SaisieEnCours && MessageAffiche != null && MessageAffiche.Length > 3 && borne.ValeurSaisieEnCours.Length > 0)
                    {
                        MessageAffiche[3] = borne.ValeurSaisieEnCours;
                    }

                    // This block runs only when both red and green light relays are configured,
                    // and it clears line four in every outcome, overriding the input echo above.
                    if (Borne.RalroTix is ValmeTia.Gardiane)
                    {
                        if (borne.LectureNoRelaisPourUnTypeAction(RalroTix.ETypeActionRelais.FeuRouge).HasValue)
                        {
                            if (borne.LectureNoRelaisPourUnTypeAction(RalroTix.ETypeActionRelais.FeuVert).HasValue)
                            {
                                bool etatRelais = false;
                                // Red is read first and wins: red on gives message 60022. Red off
                                // leads to reading green, where on gives 60021 and off gives the
                                // badge prompt. A failed read of either relay gives message 30153.
                                if (VelvaVoServiceCommunication.BorneLecturRelaisSortieAvecIntervalle(Borne.Id, borne.LectureNoRelaisPourUnTypeAction(RalroTix.ETypeActionRelais.FeuRouge).Value, ref etatRelais))
                                {
                                    if (etatRelais)
                                    {
                                        MessageAffiche[2] = GestionMessages.getMessage(60022, true, "FR");
                                        MessageAffiche[3] = "";
                                    }
                                    else if (VelvaVoServiceCommunication.BorneLecturRelaisSortieAvecIntervalle(Borne.Id, borne.LectureNoRelaisPourUnTypeAction(RalroTix.ETypeActionRelais.FeuVert).Value, ref etatRelais))
                                    {
                                        if (etatRelais)
                                        {
                                            MessageAffiche[2] = GestionMessages.getMessage(60021, true, "FR");
                                            MessageAffiche[3] = "";
                                        }
                                        else
                                        {
                                            MessageAffiche[2] = MessagesBorne.GetMessage(MessagesBorne.EMessageBorne.PasserLeBadge);
                                            MessageAffiche[3] = "";
                                        }
                                    }
                                    else
                                    {
                                        MessageAffiche[2] = GestionMessages.getMessage(30153, true, "FR");
                                        MessageAffiche[3] = "";
                                    }
                                }
                                else
                                {
                                    MessageAffiche[2] = GestionMessages.getMessage(30153, true, "FR");
                                    MessageAffiche[3] = "";
                                }
                            }
                        }
                    }

                    CodeBadge = borne.codeBadge;
                    Touche = borne.touche;
                    // A terminal counts as out of service when it is flagged so or when it is
                    // inactive.
                    HorsService = borne.horsService || !borne.Actif;

                    // The printer fault is reported only when the terminal has a printer
                    // configured; otherwise it is forced to false, and the return only skips that
                    // assignment.
                    if (Borne.Imprimante)
                    {
                        DefautImprimante = borne.defautImprimante;
                        return;
                    }
                    DefautImprimante = false;
                }
            }
        }

        public DataBorne()
        {
        }
    }
}

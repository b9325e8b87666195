/*
 * Drives a barrier over a Liaison link. Each command method writes a two-byte word to one register
 * and LectureEtat reads a two-byte status word from another, both on station NoStation. Command
 * methods check the link, send a fixed pattern and, on a successful write, set or clear
 * bloqueeFermeProcess. LectureEtat uses that flag to hide bloqueeFerme, and Ouvrir uses it to
 * return to automatic mode first. LectureCommande decodes the command register into
 * commandeEnCours. SimuTraitementCommande acts as the device for tests: for each new
 * commandeEnCours it writes a matching status word back, and it runs an open countdown across
 * calls.
 */
using RalroTix;
using System;

namespace LanbeNo
{
    public class AutomaticSystemsPLA1300 : Barriere
    {
        /// <summary>
        /// Register address of the status word, read by LectureEtat and written by the simulation.
        /// </summary>
        byte[] adresseEtat;
        /// <summary>
        /// Register address of the command word, written by each command method and read back by
        /// LectureCommande and the simulation.
        /// </summary>
        byte[] adresseCommande;

        public AutomaticSystemsPLA1300(int Id, string Libelle, NorreVel.Liaison Liaison, int NoStation, bool Actif) : base(Id, Libelle, Liaison, NoStation, Actif)
        {
            // Both addresses are built once and passed unchanged to Liaison.lire and
            // Liaison.ecrire on every call.
            adresseEtat = new byte[2];
            adresseEtat[0] = (byte)0x00;
            adresseEtat[1] = (byte)0x31;

            adresseCommande = new byte[2];
            adresseCommande[0] = (byte)0x00;
            adresseCommande[1] = (byte)0x33;
        }

        /// <summary>
        /// Active le mode automatique pour la barrière
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public override EReponseFonction ActiverModeAutomatique()
        {
            // A missing link is reported as a communication error before any frame is built; every
            // method that talks to the device opens with this guard.
            if (Liaison == null)
                return EReponseFonction.ErreurCommunication;

            // All-zero word; LectureCommande reads a zero second byte back as
            // ActiverModeAutomatique.
            byte[] commande = new byte[2];
            commande[0] = 0;
            commande[1] = 0;
            if (!Liaison.ecrire(NoStation, adresseCommande, commande, commande.Length))
                return EReponseFonction.ErreurCommunication;

            // Cleared only after a successful write, so a failed write leaves a process block in
            // place.
            bloqueeFermeProcess = false;
            return EReponseFonction.FonctionReussie;
        }

        /// <summary>
        /// Bloque la barrière sur la position fermée
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public override EReponseFonction BloquerFerme()
        {
            if (Liaison == null)
                return EReponseFonction.ErreurCommunication;

            byte[] commande = new byte[2];
            commande[0] = 0x00;
            // 0x40 in the second byte is what LectureCommande maps to BloquerFerme;
            // BloquerFermeProcess sends the same word.
            commande[1] = 0x40;
            if (!Liaison.ecrire(NoStation, adresseCommande, commande, commande.Length))
                return EReponseFonction.ErreurCommunication;

            // A plain block replaces any process block, so the next LectureEtat reports
            // bloqueeFerme again.
            bloqueeFermeProcess = false;
            return EReponseFonction.FonctionReussie;
        }

        /// <summary>
        /// Bloque la barrière sur la position fermée avec la detection des véhicules présents
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public override EReponseFonction BloquerFermeProcess()
        {
            if (Liaison == null)
                return EReponseFonction.ErreurCommunication;

            // The status is read first; a failed read returns its own code and nothing is written.
            EReponseFonction rep = LectureEtat();
            if (rep == EReponseFonction.FonctionReussie)
            {
                // If the barrier is not in automatic mode, or is already blocked by command,
                // nothing is sent and success is returned. For example, a second status byte of
                // 0x21 (closed, automatic) goes on to send the block.
                if (!modeAutomatique || bloqueeOuvert || bloqueeFerme)
                    return EReponseFonction.FonctionReussie;
            }
            else
                return rep;

            byte[] commande = new byte[2];
            commande[0] = 0x00;
            commande[1] = 0x40;
            if (!Liaison.ecrire(NoStation, adresseCommande, commande, commande.Length))
                return EReponseFonction.ErreurCommunication;

            // Marks the block as process-managed: LectureEtat then hides bloqueeFerme, Ouvrir
            // lifts it first, and FinBloquerFermeProcess can end it.
            bloqueeFermeProcess = true;
            return EReponseFonction.FonctionReussie;
        }

        /// <summary>
        /// Bloque la barrière sur la position ouverte
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public override EReponseFonction BloquerOuvert()
        {
            if (Liaison == null)
                return EReponseFonction.ErreurCommunication;

            byte[] commande = new byte[2];
            commande[0] = 0x00;
            // 0x80 in the second byte is what LectureCommande maps to BloquerOuvert.
            commande[1] = 0x80;
            if (!Liaison.ecrire(NoStation, adresseCommande, commande, commande.Length))
                return EReponseFonction.ErreurCommunication;

            bloqueeFermeProcess = false;
            return EReponseFonction.FonctionReussie;
        }

        /// <summary>
        /// Ouvre la barrière
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public override EReponseFonction Ouvrir()
        {
            if (Liaison == null)
                return EReponseFonction.ErreurCommunication;

            // Under a process block, the barrier is first returned to automatic mode, which clears
            // bloqueeFermeProcess if its write succeeds. It then gets one second before the open
            // word, which is sent whatever that call returned.
            if (bloqueeFermeProcess)
            {
                EReponseFonction ret = ActiverModeAutomatique();
                System.Threading.Thread.Sleep(1000);
            }

            byte[] commande = new byte[2];
            commande[0] = 0x00;
            // LectureCommande reads 0x04 back as Ouvrir; this method itself leaves
            // bloqueeFermeProcess unchanged.
            commande[1] = 0x04;
            if (Liaison.ecrire(NoStation, adresseCommande, commande, commande.Length))
            {
                return EReponseFonction.FonctionReussie;
            }
            else
                return EReponseFonction.ErreurCommunication;
        }

        /// <summary>
        /// Supprime la detection de boucle à l'ouverture
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public EReponseFonction SuppressionBoucleOuverture()
        {
            if (Liaison == null)
                return EReponseFonction.ErreurCommunication;

            byte[] commande = new byte[2];
            // Here the first byte is set and the second byte is zero; LectureCommande inspects
            // only the second byte, so it reads this word back as ActiverModeAutomatique.
            commande[0] = 0x02;
            commande[1] = 0x00;
            if (Liaison.ecrire(NoStation, adresseCommande, commande, commande.Length))
            {
                return EReponseFonction.FonctionReussie;
            }
            else
                return EReponseFonction.ErreurCommunication;
        }

        /// <summary>
        /// Ferme la barrière
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public override EReponseFonction Fermer()
        {
            // Non utilisable avec cet équipement
            return EReponseFonction.FonctionIndisponible;
        }
       
        /// <summary>
        /// Lecture de l'état de la barrière
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public override EReponseFonction LectureEtat()
        {
            if (Liaison == null)
                return EReponseFonction.ErreurCommunication;

            byte[] data = new byte[2];
            int nbByteLu = 0;

            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            if(Liaison.lire(NoStation, adresseEtat, data.Length, ref data, ref nbByteLu))
            {
                // A short read leaves every flag untouched and returns ErreurInconnue, while a
                // failed read returns ErreurCommunication.
                if (nbByteLu == data.Length)
                {
                    // Bits of the second byte: 1 closed, 2 open, 4 blocked closed, 8 blocked open,
                    // and 32 or 64 automatic. For example, 0x22 sets ouverte and modeAutomatique
                    // only.
                    fermee = Convert.ToBoolean(data[1] & 1);
                    ouverte = Convert.ToBoolean(data[1] & 2);
                    bloqueeFerme = Convert.ToBoolean(data[1] & 4);
                    bloqueeOuvert = Convert.ToBoolean(data[1] & 8);
                    // Bit 1 of the first byte signals a healthy device, so a cleared bit sets
                    // defaut.
                    defaut = !Convert.ToBoolean(data[0] & 1);
                    modeAutomatique = Convert.ToBoolean(data[1] & 32) || Convert.ToBoolean(data[1] & 64);

                    // Under a process block, the device's blocked-closed bit is hidden.
                    // OuvrirSiNonBloquee therefore still calls Ouvrir, and Ouvrir lifts the block.
                    if (bloqueeFerme && bloqueeFermeProcess)
                        bloqueeFerme = false;

                    retour = EReponseFonction.FonctionReussie;
                }
            }
            else
                retour = EReponseFonction.ErreurCommunication;

            return retour;
        }

        /// <summary>
        /// Lecture de la dernière commande envoyée
        /// </summary>
        /// <returns>retour de la fonction</returns>
        public override EReponseFonction LectureCommande()
        {
            if (Liaison == null)
                return EReponseFonction.ErreurCommunication;

            byte[] data = new byte[2];
            int nbByteLu = 0;

            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            if (Liaison.lire(NoStation, adresseCommande, data.Length, ref data, ref nbByteLu))
            {
                if (nbByteLu == data.Length)
                {
                    // The checks run in order and each later match overwrites the one before. For
                    // example, 0xC4 ends as Ouvrir. A nonzero value that matches none of them,
                    // such as 0x10, keeps the previous commandeEnCours.
                    if ((data[1] & 0xFF) == 0)
                        commandeEnCours = LanbeNo.Barriere.ECommandeEnCours.ActiverModeAutomatique;

                    if (Convert.ToBoolean(data[1] & 0x0040))
                        commandeEnCours = LanbeNo.Barriere.ECommandeEnCours.BloquerFerme;

                    if (Convert.ToBoolean(data[1] & 0x0080))
                        commandeEnCours = LanbeNo.Barriere.ECommandeEnCours.BloquerOuvert;

                    if (Convert.ToBoolean(data[1] & 0x0004))
                        commandeEnCours = LanbeNo.Barriere.ECommandeEnCours.Ouvrir;

                    retour = EReponseFonction.FonctionReussie;
                }
            }
            else
                retour = EReponseFonction.ErreurCommunication;

            return retour;
        }

        /// <summary>
        /// Simulation du traitement de la commande d'une barrière automatique pour test
        /// </summary>
        /// <param name="defaut">défaut à simuler</param>
        /// <returns>retour de la fonction</returns>
        public override EReponseFonction SimuTraitementCommande(bool defaut)
        {
            if (Liaison == null)
                return EReponseFonction.ErreurCommunication;

            byte[] data = new byte[2];
            int nbByteLu = 0;

            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            // The status is read first, so the flags tested below reflect the last status word
            // written to the device.
            if(LectureEtat() == EReponseFonction.FonctionReussie)
            {
                // Each command is simulated once. A commandeEnCours that differs from the last
                // simulated one writes a new status word; otherwise only the open countdown
                // advances.
                if(simuDerniereCommandeEffectue != this.commandeEnCours)
                {
                    simuDerniereCommandeEffectue = this.commandeEnCours;
                    simuTempoResteOuvert = 0;

                    if (this.commandeEnCours == LanbeNo.Barriere.ECommandeEnCours.BloquerOuvert)
                    {
                        // 0x0a sets the open and blocked-open bits; 0x05 below sets the closed and
                        // blocked-closed bits.
                        data[1] = 0x0a;
                    }
                    else if (this.commandeEnCours == LanbeNo.Barriere.ECommandeEnCours.BloquerFerme)
                    {
                        data[1] = 0x05;
                    }
                    else if (this.commandeEnCours == LanbeNo.Barriere.ECommandeEnCours.Ouvrir)
                    {
                        // Opening a blocked-closed barrier leaves it closed in automatic mode
                        // (0x21). Otherwise it opens (0x22) and a 25-call countdown starts. If no
                        // branch matches, the second byte stays zero.
                        if(bloqueeFerme)
                        {
                            data[1] = 0x21;
                        }
                        else if(bloqueeOuvert)
                        {
                            data[1] = 0x22;
                            simuTempoResteOuvert = 25;
                        }
                        else if(modeAutomatique)
                        {
                            data[1] = 0x22;
                            simuTempoResteOuvert = 25;
                        }
                    }
                    else if(this.commandeEnCours == LanbeNo.Barriere.ECommandeEnCours.ActiverModeAutomatique)
                    {
                        data[1] = 0x21;
                    }
                    // The first byte carries the simulated fault: 0x01 for healthy, 0x00 to make
                    // LectureEtat raise defaut.
                    if (!defaut)
                        data[0] = 0x01;
                    else
                        data[0] = 0x00;

                    if (Liaison.ecrire(NoStation, adresseEtat, data, data.Length))
                    {
                        if(this.commandeEnCours == LanbeNo.Barriere.ECommandeEnCours.Ouvrir)
                        {
                            // une wago doit ouvrir puis passer automatiquement en mode automatique
                            data[0] = 0x00;
                            data[1] = 0x00;
                            // After an open, the command register is cleared, automatic mode is
                            // recorded and simuDerniereCommandeEffectue is aligned, so the next
                            // call does not treat this as a new command. If this write fails,
                            // success is still returned.
                            if (Liaison.ecrire(NoStation, adresseCommande, data, data.Length))
                            {
                                bloqueeFerme = false;
                                bloqueeOuvert = false;
                                modeAutomatique = true;
                                this.commandeEnCours = LanbeNo.Barriere.ECommandeEnCours.ActiverModeAutomatique;
                                simuDerniereCommandeEffectue = this.commandeEnCours;
                                return EReponseFonction.FonctionReussie;
                            }
                        }
                        return EReponseFonction.FonctionReussie;
                    }
                    else
                        return EReponseFonction.ErreurCommunication;
                }
                else
                {
                    // Countdown trace: an open sets 25, and each later call made in automatic mode
                    // subtracts one. The 25th such call reaches zero and writes 0x21 (closed,
                    // automatic); that write's result does not affect the return value.
                    if (modeAutomatique)
                    {
                        if (simuTempoResteOuvert > 0)
                        {
                            simuTempoResteOuvert--;
                            if (simuTempoResteOuvert <= 0)
                            {
                                data[1] = 0x21;
                                if (!defaut)
                                    data[0] = 0x01;
                                else
                                    data[0] = 0x00;
                                Liaison.ecrire(NoStation, adresseEtat, data, data.Length);
                            }
                        }
                    }
                    return EReponseFonction.FonctionReussie;
                }
            }
            else
            {
                // A failed or short status read at the start of the simulation is reported here as
                // a communication error.
                retour = EReponseFonction.ErreurCommunication;
                return retour;
            }
        }
    }
}

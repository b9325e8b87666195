/*
 * Reads live and stored weighings from an indicator, each decoded from a 40-byte block that
 * Liaison.lire returns for adresseLecture. PoidsVolee and LectureEssieux refresh the current
 * properties (relays, status flags, brut, tare, net, essieux). PoidsImmobilite first sends a
 * command frame through ecritureCommande, then reads the same block and fills the p-prefixed
 * stored-weighing properties only when the status bits show stability with no overload, untare or
 * zero error. EffacementEssieux sends a second command frame and returns its result. The three
 * decoders share one layout: status in byte 20, weights at offsets 8, 12 and 16, axles from byte
 * 22.
 */
using NorreVel;
using RalroTix;
using System;

namespace ElroVex
{
    public class IndustrieModbusTCPAvecEssieux : IndustrieModbusTCP
    {
        public IndustrieModbusTCPAvecEssieux(int Id, string Libelle, Liaison Liaison, int NoStation, bool Actif, UnitePoids unitePoids) : base(Id, Libelle, Liaison, NoStation, Actif, unitePoids)
        {
            // Adds lectureEssieux to the functions FonctionEstDisponible reports for this
            // indicator.
            this.fonctionDisponible[(int)FonctionIndicateur.lectureEssieux] = true;
        }
        /// <summary>
        /// Obtenir la lecture du poids volé du transmetteur, non filtré
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public override EReponseFonction PoidsVolee()
        {
            // A live weight reading is the same block read as LectureEssieux, so this call also
            // refreshes relays, status flags and the essieux list.
            return LectureEssieux();
        }

        /// <summary>
        /// Obtenir le poids immobilité du transmetteur
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public override EReponseFonction PoidsImmobilite()
        {
            // ErreurInconnue is replaced by the result of ecritureCommande below.
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            byte[] commande = new byte[8];
            commande[0] = 0;
            commande[1] = 0;
            commande[2] = 0;
            // Byte 3 carries command code 5; bytes 0-2 and 4-7 stay zero.
            commande[3] = 5;
            for (int i = 4; i < commande.Length; i++)
            {
                commande[i] = 0;
            }

            // If the command does not return FonctionReussie, that result is returned unchanged
            // and no p-prefixed property is touched.
            retour = ecritureCommande(commande);
            if (retour == EReponseFonction.FonctionReussie)
            {
                if (Liaison != null)
                {
                    byte[] donnees = new byte[40];
                    int nbOctetsLus = 0;
                    if (Liaison.lire(this.NoStation, this.adresseLecture, donnees.Length, ref donnees, ref nbOctetsLus))
                    {
                        // Masks on status byte 20: 4 is stability, 16 overload, 32 untare, 64 zero
                        // not correct. These are the same bits LectureEssieux reads.
                        bool immoCom = Convert.ToBoolean(donnees[20] & (byte)4);
                        bool surcharge = Convert.ToBoolean(donnees[20] & (byte)16);
                        bool detarage = Convert.ToBoolean(donnees[20] & (byte)32);
                        bool zeroNonCorrect = Convert.ToBoolean(donnees[20] & (byte)64);
                        // Si l'indicateur n'est pas en immobilité avec captation active
                        // on annule la détection
                        if (immoCom && !surcharge && !detarage && !zeroNonCorrect)
                        {
                            // The weighing number is an unsigned 32-bit value at offset 4. A value
                            // above int.MaxValue makes Convert.ToInt32 throw, and this method has
                            // no catch, so the exception reaches the caller.
                            this.noDSD = Convert.ToInt32(ConversionTableauOctets.ToUInt32(donnees, 4));
                            // Gross, tare and net are signed 32-bit values at offsets 8, 12 and
                            // 16, converted by PoidsIndicateurToKilogramme.
                            this.pBrut = PoidsIndicateurToKilogramme(ConversionTableauOctets.ToInt32(donnees, 8));
                            this.pTare = PoidsIndicateurToKilogramme(ConversionTableauOctets.ToInt32(donnees, 12));
                            this.pNet = PoidsIndicateurToKilogramme(ConversionTableauOctets.ToInt32(donnees, 16));
                            pDateHeure = DateTime.Now;
                            // On récupère les essieux
                            int i = 0;
                            System.Collections.Generic.List<Tuple<int, decimal>> nouvEssieux = new System.Collections.Generic.List<Tuple<int, decimal>>();
                            // Axle j is a big-endian pair at bytes 22+2j and 23+2j, so the ninth
                            // axle ends at byte 39, the last byte of the buffer. For example,
                            // 0x01,0xF4 gives 500, stored as 50.0. The loop stops at the first
                            // zero, so any axle after a zero is dropped.
                            for (int j = 0; j < 9; j++)
                            {
                                int valeurEssieu = Convert.ToInt32(donnees[22 + j * 2] << 8);
                                valeurEssieu += Convert.ToInt32(donnees[23 + j * 2]);
                                if (valeurEssieu > 0)
                                {
                                    i++;
                                    // Axles are numbered from 1, matching their position in the
                                    // block.
                                    nouvEssieux.Add(new Tuple<int, decimal>(j+1, Convert.ToDecimal(valeurEssieu/10.0)));
                                }
                                else 
                                {
                                    break;
                                }
                            }
                            // The list is replaced rather than changed in place, so a caller
                            // holding the old reference keeps the old axles.
                            this.pEssieux = nouvEssieux;
                        }
                        else
                        {
                            // Without a clean stable reading, all stored values are reset (noDSD
                            // -1, zero weights, DateTime with 0 ticks, empty list), so an earlier
                            // weighing cannot pass for this one.
                            retour = EReponseFonction.ErreurCommandeImpossible;
                            this.noDSD = -1;
                            this.pBrut = 0;
                            this.pNet = 0;
                            this.pTare = 0;
                            this.pDateHeure = new DateTime(0);
                            this.pEssieux = new System.Collections.Generic.List<Tuple<int, decimal>>();
                        }
                    }
                    else
                    {
                        // A failed read leaves the previous stored weighing in place.
                        retour = EReponseFonction.ErreurCommunication;
                    }
                }
                else
                {
                    retour = EReponseFonction.ErreurCommunication;
                }
            }
            return retour;
        }

        /// <summary>
        /// Efface les essieux mémorisés par l'indicateur
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public override EReponseFonction EffacementEssieux()
        {
            byte[] commande = new byte[8];
            commande[0] = 0;
            commande[1] = 0;
            commande[2] = 0;
            // Same frame layout as in PoidsImmobilite, with command code 17 in byte 3.
            commande[3] = 17;
            for (int i = 4; i < commande.Length; i++)
            {
                commande[i] = 0;
            }
            return ecritureCommande(commande);
        }

        /// <summary>
        /// Obtenir les essieux mémorisés par l'indicateur
        /// </summary>
        public override EReponseFonction LectureEssieux()
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            try
            {
                if (Liaison != null)
                {
                    byte[] donnees = new byte[40];
                    int nbOctetsLus = 0;
                    if (Liaison.lire(this.NoStation, this.adresseLecture, donnees.Length, ref donnees, ref nbOctetsLus))
                    {
                        // Only a full 40-byte read is decoded. A shorter one leaves every property
                        // unchanged and returns ErreurInconnue.
                        if (nbOctetsLus == donnees.Length)
                        {
                            // Byte 1 holds inputs 1-4 in its low bits and outputs 1-4 in its high
                            // bits. If entrees or sorties is null or has fewer than four elements,
                            // the catch below returns ErreurInconnue.
                            this.entrees[0] = Convert.ToBoolean(donnees[1] & 1);
                            this.entrees[1] = Convert.ToBoolean(donnees[1] & 2);
                            this.entrees[2] = Convert.ToBoolean(donnees[1] & 4);
                            this.entrees[3] = Convert.ToBoolean(donnees[1] & 8);
                            this.sorties[0] = Convert.ToBoolean(donnees[1] & 16);
                            this.sorties[1] = Convert.ToBoolean(donnees[1] & 32);
                            this.sorties[2] = Convert.ToBoolean(donnees[1] & 64);
                            this.sorties[3] = Convert.ToBoolean(donnees[1] & 128);
                            // The decimal count is the two low bits of byte 20. For example, 0x06
                            // gives 0x06 & 3 = 2, so 2 decimals, and bit 4 also sets immobilite.
                            if (Convert.ToByte(donnees[20] & 3) == 3)
                            {
                                this.nbDecimal = 3;
                            }
                            else if (Convert.ToByte(donnees[20] & 2) == 2)
                            {
                                this.nbDecimal = 2;
                            }
                            else if (Convert.ToByte(donnees[20] & 1) == 1)
                            {
                                this.nbDecimal = 1;
                            }
                            else
                            {
                                this.nbDecimal = 0;
                            }
                            this.immobilite = Convert.ToBoolean(donnees[20] & 4);
                            this.zeroCorrect = Convert.ToBoolean(donnees[20] & 8);
                            bool suragebrut = Convert.ToBoolean(donnees[20] & 16);
                            bool detarageNegatif = Convert.ToBoolean(donnees[20] & 32);
                            bool zeroNonCorrect = Convert.ToBoolean(donnees[20] & 64);
                            // A zero-not-correct bit raises both detarage and surcharge, besides
                            // their own bits.
                            this.detarage = (detarageNegatif | zeroNonCorrect);
                            this.surcharge = (suragebrut | zeroNonCorrect);
                            this.brut = PoidsIndicateurToKilogramme(ConversionTableauOctets.ToInt32(donnees, 8));
                            this.tare = PoidsIndicateurToKilogramme(ConversionTableauOctets.ToInt32(donnees, 12));
                            this.net = PoidsIndicateurToKilogramme(ConversionTableauOctets.ToInt32(donnees, 16));
                            // Cleared on every full decode.
                            this.erreurReference = false;
                            // On récupère les essieux
                            int i = 0;
                            System.Collections.Generic.List<Tuple<int, decimal>> nouvEssieux = new System.Collections.Generic.List<Tuple<int, decimal>>();
                            for (int j = 0; j < 9; j++)
                            {
                                int valeurEssieu = Convert.ToInt32(donnees[22 + j * 2] << 8);
                                valeurEssieu += Convert.ToInt32(donnees[23 + j * 2]);
                                if (valeurEssieu > 0)
                                {
                                    i++;
                                    nouvEssieux.Add(new Tuple<int, decimal>(j+1, Convert.ToDecimal(valeurEssieu / 10.0)));
                                }
                                else
                                {
                                    break;
                                }
                            }
                            this.essieux = nouvEssieux;
                            // Success is set only after every field above has been written. An
                            // exception part-way through leaves earlier fields updated and returns
                            // ErreurInconnue.
                            retour = EReponseFonction.FonctionReussie;
                        }
                    }
                    else
                    {
                        retour = EReponseFonction.ErreurCommunication;
                    }
                }
                else
                {
                    retour = EReponseFonction.ErreurCommunication;
                }
            }
            catch (Exception)
            {
                // Pas d'affichage de message d'erreur pour ne pas perturber le déroulement du programme
            }
            return retour;
        }

    }
}

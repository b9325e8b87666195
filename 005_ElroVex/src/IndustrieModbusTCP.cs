/*
 * Drives a weighing indicator over a link that reads a 22-byte status block and writes 8-byte
 * command frames. PoidsVolee decodes the block into the inherited weight, flag and relay
 * properties, converting raw integers to kilograms from unitePoids and the decimal count just
 * read. Commands go through ecritureCommande, which first clears the indicator's previous answer
 * with a null frame and then waits on byte 3 of the status block for the result. The relay reads
 * and TestLiaison reuse PoidsVolee, and PoidsImmobilite sends a command and then reads the
 * captured values into the p-prefixed properties.
 */
using NorreVel;
using RalroTix;
using System;
using System.Threading;

namespace ElroVex
{
    public class IndustrieModbusTCP : Indicateur
    {
        // Attributs
        protected byte[] adresseLecture = new byte[2], adresseEcriture = new byte[2], adresseReponse = new byte[2];

        /// <summary>
        /// Construit l'objet IndustrieModbusTCP
        /// </summary>
        /// <param name="Id">L'id de l'indicateur</param>
        /// <param name="Libelle">Le libelle de l'indicateur</param>
        /// <param name="Liaison">La liaison</param>
        /// <param name="NoStation">Le numéro de la station dans la liaison</param>
        /// <param name="Actif">vrai si l'indicateur est actif</param>
        public IndustrieModbusTCP(int Id, string Libelle, Liaison Liaison, int NoStation, bool Actif, UnitePoids unitePoids)
            : base(Id, Libelle, Liaison, NoStation, Actif)
        {
            // The conversion methods read unitePoids on every call, so it must be set here, before
            // any read or command.
            this.unitePoids = unitePoids;
            // These two-byte addresses are handed to Liaison.lire and Liaison.ecrire: the status
            // block is read from {0,0} and command frames are written to {4,0}.
            this.adresseLecture[0] = 0;
            this.adresseLecture[1] = 0;
            this.adresseEcriture[0] = 4;
            this.adresseEcriture[1] = 0;
            this.adresseReponse[0] = 0;
            this.adresseReponse[1] = 2;
            // FonctionEstDisponible reads these flags; every function not set true here keeps the
            // false value given by the base constructor, and manual tare is reported as
            // unavailable.
            fonctionDisponible[(int)FonctionIndicateur.poidsVolee] = true;
            fonctionDisponible[(int)FonctionIndicateur.poidsImmobilite] = true;
            fonctionDisponible[(int)FonctionIndicateur.miseAZero] = true;
            fonctionDisponible[(int)FonctionIndicateur.tareManuelle] = false;
            fonctionDisponible[(int)FonctionIndicateur.tareSemiAutomatique] = true;
            fonctionDisponible[(int)FonctionIndicateur.effacementTare] = true;
            fonctionDisponible[(int)FonctionIndicateur.lectureRelaisEntree] = true;
            fonctionDisponible[(int)FonctionIndicateur.lectureRelaisSortie] = true;
            fonctionDisponible[(int)FonctionIndicateur.ecritureRelaisSortie] = true;
            // Four inputs and four outputs match the four bits each that PoidsVolee takes from
            // byte 1; nbRelaisEntrees and nbRelaisSorties come from these lengths, so the relay
            // methods accept numbers 1 to 4.
            entrees = new bool[4];
            sorties = new bool[4];
        }

        //
        // Méthodes publiques
        //

        /// <summary>
        /// Effectue la lecture de l'indicateur pour tester la liaison
        /// </summary>
        /// <returns></returns>
        public override EReponseFonction TestLiaison()
        {
            // The link test is a full status read, so a success also refreshes the weights, flags
            // and relay states.
            return PoidsVolee();
        }

        /// <summary>
        /// Obtenir la lecture du poids volé du transmetteur, non filtré
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération EReponseFonction</returns>
        public override EReponseFonction PoidsVolee()
        {
            // Stays ErreurInconnue when the read returns fewer than 22 bytes or an exception is
            // caught.
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            try
            {
                if (Liaison != null)
                {
                    // Status block layout used below: byte 1 holds relay bits, bytes 8, 12 and 16
                    // hold gross, tare and net, byte 20 holds the status bits.
                    byte[] donnees = new byte[22];
                    int nbOctetsLus = 0;
                    if (Liaison.lire(this.NoStation, this.adresseLecture, donnees.Length, ref donnees, ref nbOctetsLus))
                    {
                        // A short read changes none of the properties.
                        if (nbOctetsLus == donnees.Length)
                        {
                            // Bits 0 to 3 of byte 1 are inputs 1 to 4.
                            this.entrees[0] = Convert.ToBoolean(donnees[1] & 1);
                            this.entrees[1] = Convert.ToBoolean(donnees[1] & 2);
                            this.entrees[2] = Convert.ToBoolean(donnees[1] & 4);
                            this.entrees[3] = Convert.ToBoolean(donnees[1] & 8);
                            // Bits 4 to 7 of byte 1 are outputs 1 to 4.
                            this.sorties[0] = Convert.ToBoolean(donnees[1] & 16);
                            this.sorties[1] = Convert.ToBoolean(donnees[1] & 32);
                            this.sorties[2] = Convert.ToBoolean(donnees[1] & 64);
                            this.sorties[3] = Convert.ToBoolean(donnees[1] & 128);
                            // The two low bits of byte 20 give the decimal count: 3 gives 3, 2
                            // gives 2, 1 gives 1, 0 gives 0. Example: byte 20 = 0x06 gives 2
                            // decimals, and bit 2 then sets immobilite.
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
                            // Bit 2 is immobility and bit 3 is zero correct.
                            this.immobilite = Convert.ToBoolean(donnees[20] & 4);
                            this.zeroCorrect = Convert.ToBoolean(donnees[20] & 8);
                            bool suragebrut = Convert.ToBoolean(donnees[20] & 16);
                            bool detarageNegatif = Convert.ToBoolean(donnees[20] & 32);
                            bool zeroNonCorrect = Convert.ToBoolean(donnees[20] & 64);
                            // Bit 6 sets both detarage and surcharge; for byte 20 = 0x40, both
                            // become true while bits 4 and 5 are clear.
                            this.detarage = (detarageNegatif | zeroNonCorrect);
                            this.surcharge = (suragebrut | zeroNonCorrect);
                            // nbDecimal was updated above, so these conversions use this block's
                            // decimal count; moving them earlier would scale with the previous
                            // block's count.
                            this.brut = PoidsIndicateurToKilogramme(ConversionTableauOctets.ToInt32(donnees, 8));
                            this.tare = PoidsIndicateurToKilogramme(ConversionTableauOctets.ToInt32(donnees, 12));
                            this.net = PoidsIndicateurToKilogramme(ConversionTableauOctets.ToInt32(donnees, 16));
                            // A complete read clears erreurReference.
                            this.erreurReference = false;
                            retour = EReponseFonction.FonctionReussie;
                        }
                    }
                    else
                    {
                        // lire returned false.
                        retour = EReponseFonction.ErreurCommunication;
                    }
                }
                else
                {
                    // No link is assigned, so nothing is sent.
                    retour = EReponseFonction.ErreurCommunication;
                }
            }
            catch (Exception)
            {
                // Pas d'affichage de message d'erreur pour ne pas perturber le déroulement du programme
            }
            return retour;
        }

        /// <summary>
        /// Obtenir le poids immobilité du transmetteur
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public override EReponseFonction PoidsImmobilite()
        {
            // Overwritten by the ecritureCommande result below.
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            // Command code 5 goes in byte 3; bytes 4 to 7 stay zero.
            byte[] commande = new byte[8];
            commande[0] = 0;
            commande[1] = 0;
            commande[2] = 0;
            commande[3] = 5;
            for (int i = 4; i < commande.Length; i++)
            {
                commande[i] = 0;
            }

            // The captured values are read only when the indicator has acknowledged the command.
            retour = ecritureCommande(commande);
            if (retour == EReponseFonction.FonctionReussie)
            {
                if (Liaison != null)
                {
                    byte[] donnees = new byte[22];
                    int nbOctetsLus = 0;
                    // Reads the status block again to take the values captured by the command.
                    if (Liaison.lire(this.NoStation, this.adresseLecture, donnees.Length, ref donnees, ref nbOctetsLus))
                    {
                        // surcharge and detarage here are locals, so the properties of the same
                        // names keep the values from the last PoidsVolee.
                        bool immoCom = Convert.ToBoolean(donnees[20] & (byte)4);
                        bool surcharge = Convert.ToBoolean(donnees[20] & (byte)16);
                        bool detarage = Convert.ToBoolean(donnees[20] & (byte)32);
                        bool zeroNonCorrect = Convert.ToBoolean(donnees[20] & (byte)64);
                        // Si l'indicateur n'est pas en immobilité avec captation active
                        // on annule la détection
                        if (immoCom && !surcharge && !detarage && !zeroNonCorrect)
                        {
                            // nbDecimal is not refreshed here, so the weights use the decimal
                            // count from the last PoidsVolee. The DSD number is bytes 4 to 7 read
                            // as unsigned; a value above int.MaxValue makes Convert.ToInt32 throw
                            // OverflowException.
                            this.noDSD = Convert.ToInt32(ConversionTableauOctets.ToUInt32(donnees, 4));
                            this.pBrut = PoidsIndicateurToKilogramme(ConversionTableauOctets.ToInt32(donnees, 8));
                            this.pTare = PoidsIndicateurToKilogramme(ConversionTableauOctets.ToInt32(donnees, 12));
                            this.pNet = PoidsIndicateurToKilogramme(ConversionTableauOctets.ToInt32(donnees, 16));
                            // The timestamp is the local clock at reading time, not a value sent
                            // by the indicator.
                            pDateHeure = DateTime.Now;
                        }
                        else
                        {
                            // The captured values are reset to the same defaults the base class
                            // starts with (-1, zeros, DateTime(0)), so an older capture is not
                            // left behind a failed one.
                            retour = EReponseFonction.ErreurCommandeImpossible;
                            this.noDSD = -1;
                            this.pBrut = 0;
                            this.pNet = 0;
                            this.pTare = 0;
                            this.pDateHeure = new DateTime(0);
                        }
                    }
                    else
                    {
                        // The second read failed after the command had been acknowledged.
                        retour = EReponseFonction.ErreurCommunication;
                    }
                }
                else
                {
                    // No link is assigned.
                    retour = EReponseFonction.ErreurCommunication;
                }
            }
            return retour;
        }

        /// <summary>
        /// Commande la mise à zéro du transmetteur
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public override EReponseFonction MiseAZero()
        {
            byte[] commande = new byte[8];
            commande[0] = 0;
            commande[1] = 0;
            commande[2] = 0;
            // Command code 1 is zeroing.
            commande[3] = 1;
            for (int i = 4; i < commande.Length; i++)
            {
                commande[i] = 0;
            }
            // Returns as soon as the indicator reports code 1 or 2, or when the wait runs out.
            return ecritureCommande(commande);
        }

        /// <summary>
        /// Commande le tarage semi-automatique du transmetteur
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public override EReponseFonction TareSemiAutomatique()
        {
            byte[] commande = new byte[8];
            commande[0] = 0;
            commande[1] = 0;
            commande[2] = 0;
            // Command code 2 is semi-automatic tare.
            commande[3] = 2;
            for (int i = 4; i < commande.Length; i++)
            {
                commande[i] = 0;
            }
            return ecritureCommande(commande);
        }

        /// <summary>
        /// Effectue le tarage manuel du transmetteur
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public override EReponseFonction TareManuelle(decimal tare)
        {
            byte[] commande = new byte[8];
            commande[0] = 0;
            commande[1] = 0;
            commande[2] = 0;
            // Command code 3 is manual tare.
            commande[3] = 3;
            for (int i = 4; i < commande.Length; i++)
            {
                commande[i] = 0;
            }
            // Bytes 4 to 7 carry the tare in indicator units; with kilograms and 1 decimal, 12.5
            // kg is written as 125. An out-of-range value makes Convert.ToInt32 throw
            // OverflowException in KilogrammeToPoidsIndicateur, before any frame is sent.
            ConversionTableauOctets.GetBytes(ref commande, 4, KilogrammeToPoidsIndicateur(tare));
            return ecritureCommande(commande);
        }

        /// <summary>
        /// Efface la tare enregistrée
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public override EReponseFonction EffacementTare()
        {
            byte[] commande = new byte[8];
            commande[0] = 0;
            commande[1] = 0;
            commande[2] = 0;
            // Command code 4 clears the tare.
            commande[3] = 4;
            for (int i = 4; i < commande.Length; i++)
            {
                commande[i] = 0;
            }
            return ecritureCommande(commande);
        }

        /// <summary>
        /// Obtenir la lecture d'un relais d'entrée
        /// </summary>
        public override EReponseFonction LectureRelaisEntree(int noRelais, ref bool actif)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            // Relay numbers are 1-based; out of range returns ErreurInconnue, leaves actif
            // unchanged and sends nothing.
            if (noRelais >= 1 && noRelais <= nbRelaisEntrees)
            {
                // Every call performs a full status read, so reading four relays costs four reads
                // and also refreshes the weights.
                retour = PoidsVolee();
                if (retour == EReponseFonction.FonctionReussie)
                {
                    // Relay 1 maps to entrees[0], which is bit 0 of byte 1.
                    actif = this.entrees[noRelais - 1];
                }
            }
            return retour;
        }

        /// <summary>
        /// Obtenir la lecture d'un relais de sortie
        /// </summary>
        public override EReponseFonction LectureRelaisSortie(int noRelais, ref bool actif)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            if (noRelais >= 1 && noRelais <= nbRelaisSorties)
            {
                retour = PoidsVolee();
                if (retour == EReponseFonction.FonctionReussie)
                {
                    // Relay 1 maps to sorties[0], which is bit 4 of byte 1.
                    actif = this.sorties[noRelais - 1];
                }
            }
            return retour;
        }

        /// <summary>
        /// Ecriture d'un relais de sortie
        /// </summary>
        public override EReponseFonction EcritureRelaisSortie(int noRelais, bool actif)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;
            if (noRelais >= 1 && noRelais <= nbRelaisSorties)
            {
                byte[] commande = new byte[8];
                commande[0] = 0;
                // Byte 1 gets one bit per relay: relay 3 gives 4, that is bit 2; only the chosen
                // relay's bit is set.
                switch (noRelais)
                {
                    case 1:
                        commande[1] = 1;
                        break;
                    case 2:
                        commande[1] = 2;
                        break;
                    case 3:
                        commande[1] = 4;
                        break;
                    case 4:
                        commande[1] = 8;
                        break;
                }
                // Switching off sends byte 1 = 0 whatever the relay number, so every off frame is
                // identical.
                if (!actif)
                {
                    commande[1] = 0;
                }
                // Byte 3 stays 0, so ecritureCommande reports success right after the write,
                // without waiting for an answer.
                for (int i = 2; i < commande.Length; i++)
                {
                    commande[i] = 0;
                }
                return ecritureCommande(commande);
            }
            // Reached only for a relay number outside 1 to nbRelaisSorties.
            return retour;
        }

        /// <summary>
        /// Ecriture du seuil bas
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public override EReponseFonction EcritureSeuilBas(decimal seuil)
        {
            // This indicator has no low-threshold write; the flag for it stays false.
            return EReponseFonction.FonctionIndisponible;
        }

        /// <summary>
        /// Ecriture de la date et de l'heure du transmetteur
        /// </summary>
        /// <returns>Retourne une des valeurs de l'énumération ReponseFonction</returns>
        public override EReponseFonction EcritureDateHeure(DateTime dateHeure)
        {
            // This indicator has no clock write; the flag for it stays false.
            return EReponseFonction.FonctionIndisponible;
        }


        //
        // Méthodes protégées
        //

        /// <summary>
        /// Converti une valeur telle que lue par l'indicateur en décimal kilogramme
        /// </summary>
        /// <param name="poids"></param>
        /// <returns></returns>
        protected decimal PoidsIndicateurToKilogramme(int poids)
        {
            // Unit factor to kilograms: gram 0.001, tonne 1000, kilogram 1.
            decimal coeffMultiplicateur = 1;
            switch (this.unitePoids)
            {
                case UnitePoids.gramme:
                    coeffMultiplicateur = 0.001m;
                    break;
                case UnitePoids.tonne:
                    coeffMultiplicateur = 1000;
                    break;
                default:
                    break;
            }

            // The factor is then divided by ten once per decimal.
            switch (nbDecimal)
            {
                case 1:
                    coeffMultiplicateur /= 10;
                    break;
                case 2:
                    coeffMultiplicateur /= 100;
                    break;
                case 3:
                    coeffMultiplicateur /= 1000;
                    break;
                case 0:
                default:
                    break;
            }
            // Example: kilograms with 2 decimals and raw 12345 give 123.45 kg; tonnes with 3
            // decimals give a factor of 1, so 12345 kg.
            return poids * coeffMultiplicateur;
        }

        /// <summary>
        /// Converti une valeur décimale kilogramme en unité de l'indicateur
        /// </summary>
        /// <param name="poids"></param>
        /// <returns></returns>
        protected int KilogrammeToPoidsIndicateur(decimal poids)
        {
            // Inverse of PoidsIndicateurToKilogramme: gram 1000, tonne 0.001, kilogram 1.
            decimal coeffDivision = 1;
            switch (unitePoids)
            {
                case UnitePoids.gramme:
                    coeffDivision = 1000;
                    break;
                case UnitePoids.tonne:
                    coeffDivision = 0.001m;
                    break;
                default:
                    break;
            }

            // The factor is multiplied by ten once per decimal.
            switch (this.nbDecimal)
            {
                case 1:
                    coeffDivision *= 10;
                    break;
                case 2:
                    coeffDivision *= 100;
                    break;
                case 3:
                    coeffDivision *= 1000;
                    break;
                case 0:
                default:
                    break;
            }
            // Example: tonnes with 2 decimals give 0.1, so 1500 kg becomes 150. Convert.ToInt32
            // rounds halves to the nearest even integer and throws OverflowException beyond the
            // int range.
            return Convert.ToInt32(poids * coeffDivision);
        }

        /// <summary>
        /// Envoi une commande à l'indicateur et récupère la réponse du poids volé
        /// </summary>
        /// <param name="commande">trame de commande de 8 octets</param>
        /// <returns></returns>
        protected EReponseFonction ecritureCommande(byte[] commande)
        {
            // The response bytes are thrown away; only the status is returned.
            byte[] donneeReponse = new byte[4];
            return ecritureCommande(commande, ref donneeReponse);
        }

        /// <summary>
        /// Ecriture d'une commande à l'adresse écriture du DSC
        /// et récupération de la réponse dans les octets 4 à 7 du bloc lu à l'adresse lecture du DSC
        /// </summary>
        protected EReponseFonction ecritureCommande(byte[] commande, ref byte[] donneeReponse)
        {
            EReponseFonction retour = EReponseFonction.ErreurInconnue;

            // Frames shorter than 8 bytes or a buffer shorter than 4 return ErreurInconnue without
            // using the link.
            if (commande.Length < 8 || donneeReponse.Length < 4)
                return retour;
            try
            {
                if (Liaison != null)
                {
                    // On commence par envoyer 8 octets nuls au transmetteur
                    byte[] trameNulle = new byte[8];
                    for (int i = 0; i < trameNulle.Length; i++)
                    {
                        trameNulle[i] = 0;
                    };
                    // The null frame makes the indicator clear its previous answer, so the answer
                    // byte checked below belongs to the new command.
                    if (Liaison.ecrire(this.NoStation, this.adresseEcriture, trameNulle, trameNulle.Length))
                    {
                        // On attend que le transmetteur ait remis la réponse à zéro
                        byte[] donnees = new byte[22];
                        int nbOctetsLus = 0;
                        bool reponseEffacee = false;
                        // With 10 retries the wait makes at most 11 reads and 10 pauses of 100 ms,
                        // about one second.
                        int nbTour = 10;
                        do
                        {
                            // Lecture du bloc data en lecture
                            if (Liaison.lire(this.NoStation, this.adresseLecture, donnees.Length, ref donnees, ref nbOctetsLus))
                            {
                                if (nbOctetsLus == donnees.Length)
                                {
                                    // Byte 3 at 0 means the previous answer has been cleared.
                                    if (donnees[3] == 0)
                                    {
                                        reponseEffacee = true;
                                    }
                                }
                            }
                            if (!reponseEffacee)
                            {
                                if (nbTour-- > 0)
                                {
                                    Thread.Sleep(100);
                                }
                                else
                                {
                                    // A timeout returns ErreurInconnue without sending the
                                    // command.
                                    reponseEffacee = true;
                                    // On retourne l'erreur lecture eécriture
                                    return retour;
                                }
                            }
                        }
                        while (!reponseEffacee);
                        // On envoit la commande
                        if (Liaison.ecrire(this.NoStation, this.adresseEcriture, commande, commande.Length))
                        {
                            // A frame with code 0 in byte 3, such as a relay write, expects no
                            // answer.
                            if (commande[3] == 0)
                            {
                                retour = EReponseFonction.FonctionReussie;
                            }
                            else
                            {
                                //On attend la réponse et on la retourne
                                bool attenteLectureFait = true;
                                // The answer wait has the same budget of 11 reads and 10 pauses.
                                nbTour = 10;
                                do
                                {
                                    // Lecture du bloc data de la liaison
                                    if (Liaison.lire(this.NoStation, this.adresseLecture, donnees.Length, ref donnees, ref nbOctetsLus))
                                    {
                                        if (nbOctetsLus == donnees.Length)
                                        {
                                            // En cours d'exécution, on a pas fini de la traiter
                                            if (donnees[3] == 3)
                                            {
                                                // Code 3 means the command is still being processed,
                                                // so polling continues.
                                                attenteLectureFait = false;
                                            }
                                            // Réponse enregistrée par le transmetteur
                                            else if (donnees[3] == 1)
                                            {
                                                // Only code 1 fills donneeReponse, with bytes 4 to 7
                                                // of the status block.
                                                Array.Copy(donnees, 4, donneeReponse, 0, 4);
                                                attenteLectureFait = true;
                                                retour = EReponseFonction.FonctionReussie;
                                            }
                                            // erreur sur la commande envoyée
                                            else if (donnees[3] == 2)
                                            {
                                                attenteLectureFait = true;
                                                // Code 2 means the indicator rejected the command.
                                                retour = EReponseFonction.ErreurInconnue;
                                            }
                                            // Cas ou le bloc de réponse n'a pas été lu correctement
                                            else
                                            {
                                                // Any other code is treated as not yet answered and
                                                // polled again.
                                                attenteLectureFait = false;
                                            }
                                        }
                                        else
                                        {
                                            // A short read stops the wait.
                                            attenteLectureFait = true;
                                            retour = EReponseFonction.ErreurInconnue;
                                        }
                                    }
                                    else
                                    {
                                        attenteLectureFait = true;
                                        // A failed read stops the wait at once.
                                        retour = EReponseFonction.ErreurCommunication;
                                    }
                                    if (!attenteLectureFait)
                                    {
                                        if (nbTour-- > 0)
                                        {
                                            Thread.Sleep(100);
                                        }
                                        else
                                        {
                                            // When retries run out, retour keeps ErreurInconnue.
                                            attenteLectureFait = true;
                                        }
                                    }
                                }
                                while (!attenteLectureFait);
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
                else
                {
                    retour = EReponseFonction.ErreurCommunication;
                }
            }
            catch (Exception)
            {
                // Pas d'affichage de message d'erreur pour ne pas perturber le déroulement du programme
            }
            // A caught exception also returns ErreurInconnue.
            return retour;
        }
    }
}

using EvbeRel.API;
using EvbeRel.Work;
using System;

namespace EvbeRel.Extended.ViewModel
{
    /// <summary>
    /// Classe servant à l'impression d'un ticket prise de poids au pont bascule (impression RDLC)
    /// </summary>
    public class PeseeRDLCP2BTN : PeseeRDLC
    {
        #region Propriétés

        /// <summary>
        /// Poids brut de la pesée
        /// </summary>
        public Decimal? PoidsBrut { get; protected set; }

        /// <summary>
        /// Tare utilisée
        /// </summary>
        public Decimal? PoidsTare { get; protected set; }

        /// <summary>
        /// Poids net réalisé.
        /// </summary>
        public Decimal? PoidsNet { get; protected set; }

        /// <summary>
        /// Donnée Métrologique 1ère pesée
        /// </summary>
        public int? DSD1 { get; protected set; }

        /// <summary>
        /// Donnée Métrologique 2ème pesée
        /// </summary>
        public int? DSD2 { get; protected set; }

       /// <summary>
       /// Identifiant du poste utilisé pour le pont 1
       /// </summary>
        public int? PMPont1_Id { get; protected set; }

        /// <summary>
        /// Identifiant du poste utilisé pour le pont 2
        /// </summary>
        public int? PMPont2_Id { get; protected set; }

        /// <summary>
        /// Désignation du poste utilisé au pont 1
        /// </summary>
        public string PMPont1_Designation { get; protected set; }

        /// <summary>
        /// Désignation du poste utilisé au pont 2
        /// </summary>
        public string PMPont2_Designation { get; protected set; }

        #endregion 

        #region constructeurs 

        /// <summary>
        /// Constructeur 
        /// </summary>
        internal PeseeRDLCP2BTN()
            : base()
        {
        }

        #endregion 

        #region Méthodes Publiques

        /// <summary>
        /// Remplir le modèle de ticket par rapport à l'objet pesée fournie 
        /// Méthode surchargée pour ajouter les informations spécifiées à une pesée réalisée sur pont à bascule double
        /// </summary>
        /// <param name="fHPesees">Objet contenant les informations de la pesée</param>
        public override void fill(FHPesees fHPesees, PAActivite_Impression pAActivite_Impression = null)
        {
            // Fonction standard d'ajout des informations pour une pesée se déroulant sur une balance simple ajoute l'entête et le corps
            base.fill(fHPesees, pAActivite_Impression);

            // Initialisation de l'identifiant et du libellé du Ticket pour l'enregistrement dans la table TicketsEmis
            TKTicket.Id = "Pesee2Btn";
            TKTicket.Libelle = "Pesée complète";
            TKTicket.TypeOfTicket = "PeseeRDLCP2BTN";

            // Initialisation du poids brut, du poids net et de la tare
            this.PoidsBrut = fHPesees.PoidsBrut;
            this.PoidsTare = fHPesees.PoidsTare;
            this.PoidsNet = fHPesees.PoidsNet;

            //----------------------------------------------------------------Donnée Métrologique---------------------------------------
            this.DSD1 = fHPesees.DSD1;
            this.DSD2 = fHPesees.DSD2;

            // Déterminer s'il y a présence de donnée métrologique
            this.DonneeMetrologique = fHPesees.DSD1 > -1 && (fHPesees.DSD2 > -1 || fHPesees.Type == 3);

            this.PMPont1_Id = fHPesees.PMPointPassage1_Id;
            this.PMPont2_Id = fHPesees.PMPointPassage2_Id;
            this.PMPont1_Designation = fHPesees.PMPointPassage1_Designation;
            this.PMPont2_Designation = fHPesees.PMPointPassage2_Designation;

            switch (this.typeFormatTicket)
            {
                // cas où on doit imprimer seulement le 1er ticket
                case 1:
                    // Ajouter les contrôles à la page ticket (tlvTKTicket)
                    ajoutObjetsTKTicket(fHPesees, false);

                    break;
                // cas où il faut imprimer seulement le 1er et le 2ème ticket
                case 2:
                    // Ajouter les contrôles à la page ticket (tlvTKTicket)
                    ajoutObjetsTKTicket(fHPesees, false);

                    // Ajouter les contrôles à la page ticket (tlvTKTicket)
                    ajoutObjetsTKTicket(fHPesees, true);

                    break;

                // cas où le nombre de tickets n'est pas specifié on utilise comme défaut 1
                case 0:
                default:
                    // Ajouter les contrôles à la page ticket (tlvTKTicket)
                    ajoutObjetsTKTicket(fHPesees, false);
                    break;
            }
        }
        #endregion

        #region Méthodes Privées
        /// <summary>
        /// Permet d'ajouter les objets d'un ticket d'un passage donnée 
        /// </summary>
        /// <param name="fHPesees"></param>
        /// <param name="deuxiemeTicket"></param>
        protected void ajoutObjetsTKTicket(FHPesees fHPesees, bool deuxiemeTicket = false)
        {
            // décalage axe des x
            decimal offset = 0;
            if (deuxiemeTicket)
            {
                // ticket thermique
                if (typeFormatTicket == 2)
                    offset = (decimal)14.85;
            }

            decimal positionToptextBlock = (decimal)2.55;

            // dans le cas ou line gestion de poids annonce est à 1 
            if (fHPesees.PoidsAnnonce != null && PAActivite.GestionPoidsAnnonce == true)
                positionToptextBlock = (decimal) 2.45; 

            // ------------------------Ecriture des libellés des niveaux --------------------------
            // Ecriture du niveau lecture 
            TKTicket.TKObjet.Add(new TKTextBlockValeur
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize20,
                Align = "Left",
                Width = 4 * multiplicateurPosition,
                Height = 1 * multiplicateurPosition,
                Left = (decimal)(6.5) * this.multiplicateurPosition + offset,
                Top = (decimal)positionToptextBlock * multiplicateurPosition,
                Libelle = Messages.getMessage(11238)
            });

            // Ecriture du niveau final 
            TKTicket.TKObjet.Add(new TKTextBlockValeur
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize20,
                Align = "Left",
                Width = 4 * multiplicateurPosition,
                Height = 1 * multiplicateurPosition,
                Left = (decimal)(6.5) * this.multiplicateurPosition + offset,
                Top = ((decimal)positionToptextBlock + 1) * multiplicateurPosition,
                Libelle = Messages.getMessage(11239)
            });

            // Ecriture du niveau brut 
            TKTicket.TKObjet.Add(new TKTextBlockValeur
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize20,
                Align = "Left",
                Width = 4 * multiplicateurPosition,
                Height = 1 * multiplicateurPosition,
                Left = (decimal)(6.5) * this.multiplicateurPosition + offset,
                Top = ((decimal)positionToptextBlock + 2) * multiplicateurPosition,
                Libelle = Messages.getMessage(11240)
            });

            // ------------------------Ecriture des valeurs des niveaux -------------------------
            // Ecriture du niveau lecture 
            TKTicket.TKObjet.Add(new TKTextBlockValeur
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize20,
                Align = "Right",
                Width = 3.5M * this.multiplicateurPosition,
                Height = 1 * this.multiplicateurPosition,
                Left = 11 * this.multiplicateurPosition + offset,
                Top = (decimal)positionToptextBlock * multiplicateurPosition,
                Libelle = this.PoidsBrut != null ? string.Format("{0:0}  kg", this.PoidsBrut) : ""
            });
            // Ecriture du niveau final 
            TKTicket.TKObjet.Add(new TKTextBlockValeur
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize20,
                Align = "Right",
                Width = 3.5M * this.multiplicateurPosition,
                Height = 1 * this.multiplicateurPosition,
                Left = 11 * this.multiplicateurPosition + offset,
                Top = ((decimal)positionToptextBlock + 1) * multiplicateurPosition,
                Libelle = this.PoidsTare != null ? string.Format("{0:0}  kg", this.PoidsTare) : ""
            });
            // Ecriture du niveau brut 
            TKTicket.TKObjet.Add(new TKTextBlockValeur
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize20,
                Align = "Right",
                Width = 3.5M * this.multiplicateurPosition,
                Height = 1 * this.multiplicateurPosition,
                Left = 11 * this.multiplicateurPosition + offset,
                Top = ((decimal)positionToptextBlock + 2) * multiplicateurPosition,
                Libelle = this.PoidsNet != null ? string.Format("{0:0}  kg", this.PoidsNet) : ""
            });

            // Ecriture le cadre des informations de la première pesée
            this.TKTicket.TKObjet.Add(new TKCadre
            {
                // Les coordonnées en bonne unité 
                Left = (decimal)10.7 * this.multiplicateurPosition + offset,
                Top = (decimal)3.2 * this.multiplicateurPosition,
                Height = (decimal)2.9 * this.multiplicateurPosition,
                Width = (decimal)4.15 * this.multiplicateurPosition,
                BorderSize = 1
            });
            // Ecriture de DSD1
            TKTicket.TKObjet.Add(new TKTextBlockValeur
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize10,
                Align = "Left",
                Left = 11 * this.multiplicateurPosition + offset,
                Top = (decimal)3.4 * this.multiplicateurPosition,
                Height = (decimal)1.5 * this.multiplicateurPosition,
                Width = (decimal)3.85 * this.multiplicateurPosition,
                Libelle = string.Format("{0}: {1}", Messages.getMessage(11220), fHPesees.DSD1) 
            });
            // Ecriture de Poids 1
            TKTicket.TKObjet.Add(new TKTextBlockValeur
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize10,
                Align = "Left",
                Left = 11 * this.multiplicateurPosition + offset,
                Top = (decimal)4 * this.multiplicateurPosition,
                Height = (decimal)1.5 * this.multiplicateurPosition,
                Width = (decimal)3.85 * this.multiplicateurPosition,
                Libelle = fHPesees.Poids1 != null ? string.Format("{1}: {0:0}  kg", fHPesees.Poids1, Messages.getMessage(11219)) : ""
            });
            // Ecriture Point 1
            TKTicket.TKObjet.Add(new TKTextBlockValeur
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize10,
                Align = "Left",
                Left = 11 * this.multiplicateurPosition + offset,
                Top = (decimal)4.6 * this.multiplicateurPosition,
                Height = (decimal)1.5 * this.multiplicateurPosition,
                Width = (decimal)3.85 * this.multiplicateurPosition,
                Libelle = string.Format("{0}: {1}", Messages.getMessage(10017), fHPesees.PMPointPassage1_Designation)
            });
            // Ecriture Opérateur
            TKTicket.TKObjet.Add(new TKTextBlockValeur
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize10,
                Align = "Left",
                Left = 11 * this.multiplicateurPosition + offset,
                Top = (decimal)5.2 * this.multiplicateurPosition,
                Height = (decimal)1.5 * this.multiplicateurPosition,
                Width = (decimal)3.85 * this.multiplicateurPosition,
                Libelle = string.Format("{0}:", Messages.getMessage(11251))
            });
            // Ecriture Date Heure 1
            TKTicket.TKObjet.Add(new TKTextBlockValeur
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize10,
                Align = "Left",
                Left = 11 * this.multiplicateurPosition + offset,
                Top = (decimal)5.6M * this.multiplicateurPosition,
                Height = (decimal)1.5 * this.multiplicateurPosition,
                Width = (decimal)3.85 * this.multiplicateurPosition,
                Libelle = fHPesees.DateHeure1 != null ? fHPesees.DateHeure1.ToString() : ""
            });

            // ECRIRE LE CADRE MODELE POUR LA deuxième pesée
            this.TKTicket.TKObjet.Add(new TKCadre
            {
                // Les coordonnées en bonne unité 
                Left = (decimal)15.35 * this.multiplicateurPosition + offset,
                Top = (decimal)3.20 * this.multiplicateurPosition,
                Height = (decimal)2.9 * this.multiplicateurPosition,
                Width = (decimal)4.15 * this.multiplicateurPosition,
                BorderSize = 1
            });
            // ECRIRE DSD2
            TKTicket.TKObjet.Add(new TKTextBlockValeur
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize10,
                Align = "Left",
                Left = 15.65M * this.multiplicateurPosition + offset,
                Top = (decimal)3.40M * this.multiplicateurPosition,
                Height = (decimal)1.5M * this.multiplicateurPosition,
                Width = (decimal)3.85 * this.multiplicateurPosition,
                Libelle = string.Format("{0}: {1}", Messages.getMessage(11230), fHPesees.DSD2)
            });
            // ECRIRE POIDS 2
            TKTicket.TKObjet.Add(new TKTextBlockValeur
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize10,
                Align = "Left",
                Left = 15.65M * this.multiplicateurPosition + offset,
                Top = (decimal)4M * this.multiplicateurPosition,
                Height = (decimal)1.5M * this.multiplicateurPosition,
                Width = (decimal)3.85 * this.multiplicateurPosition,
                Libelle = fHPesees.Poids2 != null ? string.Format("{1}: {0:0}  kg", fHPesees.Poids2, Messages.getMessage(11229)) : ""
            });
            // ECRIRE POINT 2
            TKTicket.TKObjet.Add(new TKTextBlockValeur
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize10,
                Align = "Left",
                Left = 15.65M * this.multiplicateurPosition + offset,
                Top = (decimal)4.6M * this.multiplicateurPosition,
                Height = (decimal)1.5M * this.multiplicateurPosition,
                Width = (decimal)3.85 * this.multiplicateurPosition,
                Libelle = string.Format("{0}: {1}", Messages.getMessage(10017), fHPesees.PMPointPassage2_Designation)
            });
            // ECRIRE OPERATEUR
            TKTicket.TKObjet.Add(new TKTextBlockValeur
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize10,
                Align = "Left",
                Left = 15.65M * this.multiplicateurPosition + offset,
                Top = (decimal)5.2 * this.multiplicateurPosition,
                Height = (decimal)1.5 * this.multiplicateurPosition,
                Width = (decimal)3.85 * this.multiplicateurPosition,
                Libelle = string.Format("{0}:", Messages.getMessage(11251))
            });
            // ECRIRE DATE HEURE 2
            TKTicket.TKObjet.Add(new TKTextBlockValeur
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize10,
                Align = "Left",
                Left = 15.65M * this.multiplicateurPosition + offset,
                Top = (decimal)5.6M * this.multiplicateurPosition,
                Height = (decimal)1.5M * this.multiplicateurPosition,
                Width = (decimal)3.85 * this.multiplicateurPosition,
                Libelle = fHPesees.DateHeure1 != null ? fHPesees.DateHeure2.ToString() : ""
            });
        }
        #endregion
    }
}

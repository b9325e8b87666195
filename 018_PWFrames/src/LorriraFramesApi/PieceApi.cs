using System;
using System.Linq;
using EvbeRel.Extended.ViewModel;
using EvbeRel.Repositories;
using EvbeRel.Work;

namespace PW.Api
{
    /// <summary>
    /// Pièces (préfactures, factures) et leurs lignes : numéro, prix et taxes du produit pour le tiers, totaux
    /// </summary>
    public static class PieceApi
    {
        /// <summary>
        /// Numéro suivant des pièces du type (PFNumeroPiece), le compteur avancé
        /// </summary>
        public static int getNumero(TypePieceFH type)
        {
            PFNumeroPiece pfnumero = Repo<workEntities, PFNumeroPiece>.findElement(w => w.Id == (int)type);
            if (pfnumero == null)
            {
                Repo<workEntities, PFNumeroPiece>.addElement(new PFNumeroPiece() { Id = (int)type, Numero = 2 });
                return 1;
            }
            int numero = pfnumero.Numero++;
            Repo<workEntities, PFNumeroPiece>.changeElement(pfnumero);
            return numero;
        }

        public static string getDesignation(FHLignePiece ligne)
        {
            return string.Join(" ", new[] { ligne.FGProduit_Designation, ligne.FGProduit_DesignationComp1, ligne.FGProduit_DesignationComp2, ligne.FGProduit_DesignationComp3 }
                .Where(w => !string.IsNullOrWhiteSpace(w)));
        }

        /// <summary>
        /// Prix, remise, taxe et TGAP de la ligne, pris du produit et du tiers de la pièce, puis ses totaux
        /// </summary>
        public static void setInfosFacturation(ref FHLignePiece ligne)
        {
            string produitId = ligne.FGProduit_Id;
            string tiersId = ligne.FHPiece?.FGTiers_Id;
            FGProduit produit = Repo<workEntities, FGProduit>.findElement(w => w.Id == produitId);
            FGTiers tiers = tiersId == null ? null : Repo<workEntities, FGTiers>.findElement(w => w.Id == tiersId);
            setInfosFacturation(ligne, produit, tiers);
            calculTotaux(ligne);
        }

        public static void setInfosFacturation(FHLignePiece ligne, FGProduit produit, FGTiers tiers)
        {
            if (produit == null)
                return;
            ligne.Prix = produit.Prix;
            ligne.UniteVente = produit.UniteVente?.ToString();
            ligne.Remise = null;
            if (tiers != null)
            {
                string produitId = produit.Id, tiersId = tiers.Id;
                FFTarifSpecial special = Repo<workEntities, FFTarifSpecial>.findElement(w => w.FGProduit.Id == produitId && w.FGTiers.Id == tiersId);
                if (special != null)
                {
                    if (special.Prix.HasValue) ligne.Prix = special.Prix;
                    ligne.Remise = special.Remise;
                }
                else if (produit.FFFamilleTarifProduit != null && tiers.FFFamilleTarifTiers != null)
                {
                    string familleProduit = produit.FFFamilleTarifProduit.Id, familleTiers = tiers.FFFamilleTarifTiers.Id;
                    ligne.Remise = Repo<workEntities, FFTarif>.findElement(w => w.FFFamilleTarifProduit.Id == familleProduit && w.FFFamilleTarifTiers.Id == familleTiers)?.Remise;
                }
            }
            ligne.FFTaxe_Id = produit.FFFamilleTaxe?.FFTaxe?.Id;
            ligne.FFFamilleTaxe_Taux = produit.FFFamilleTaxe?.Taux;
            ligne.FFTGAP_Id = produit.FFTGAP?.Id;
            ligne.FFTGAP_Taux = produit.FFTGAP?.Taux;
        }

        /// <summary>
        /// HT = quantité x prix, moins la remise (%) ; TGAP = tonnes x taux (unité de vente 1 : kg, 2 : tonne) ;
        /// TTC = (HT + TGAP) x (1 + taux de taxe %)
        /// </summary>
        public static void calculTotaux(FHLignePiece ligne)
        {
            decimal quantite = ligne.Quantite ?? 0m;
            decimal ht = quantite * (ligne.Prix ?? 0m) * (1m - (ligne.Remise ?? 0m) / 100m);
            decimal tonnes = ligne.UniteVente == "1" ? quantite / 1000m : ligne.UniteVente == "2" ? quantite : 0m;
            decimal tgap = tonnes * (ligne.FFTGAP_Taux ?? 0m);
            ligne.TotalHT = Math.Round(ht, 2);
            ligne.TotalTGAP = Math.Round(tgap, 2);
            ligne.TotalTTC = Math.Round((ht + tgap) * (1m + (ligne.FFFamilleTaxe_Taux ?? 0m) / 100m), 2);
        }

        /// <summary>
        /// Totaux de la pièce : sommes de ses lignes
        /// </summary>
        public static void calculTotaux(ref FHPiece piece)
        {
            piece.TotalHT = piece.FHLignePiece.Sum(w => w.TotalHT ?? 0m);
            piece.TotalTGAP = piece.FHLignePiece.Sum(w => w.TotalTGAP ?? 0m);
            piece.TotalTTC = piece.FHLignePiece.Sum(w => w.TotalTTC ?? 0m);
        }
    }
}

/*
 * Wraps one FHLignePiece for display and editing; every method works on that same entity instance.
 * The designation falls back to the one PieceApi computes. Billing info and totals are recomputed
 * through PieceApi, and getLignePiece attaches the line to a piece at a given position.
 */
using EvbeRel.MVVM;
using EvbeRel.Work;
using PW.Api;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Une ligne d'une pièce (pesée ou apport facturé)
    /// </summary>
    public class LignePieceViewModel : Notify
    {
        public FHLignePiece FHLignePiece { get; private set; }

        public LignePieceViewModel(FHLignePiece ligne)
        {
            FHLignePiece = ligne;
        }

        /// <summary>
        /// An empty or null stored designation is replaced on every read by the computed one,
        /// without being saved on the entity.
        /// </summary>
        public string Designation => string.IsNullOrEmpty(FHLignePiece.Designation) ? PieceApi.getDesignation(FHLignePiece) : FHLignePiece.Designation;

        public void majInformationsLigne(FGProduit produit, FGTiers tiers)
        {
            PieceApi.setInfosFacturation(FHLignePiece, produit, tiers);
            // Only an empty designation is filled, so one already typed or set survives a billing
            // update.
            if (string.IsNullOrEmpty(FHLignePiece.Designation))
                FHLignePiece.Designation = PieceApi.getDesignation(FHLignePiece);
        }

        public void CalculTotaux()
        {
            PieceApi.calculTotaux(FHLignePiece);
            // Totals are changed inside the entity, so the notification names the whole
            // FHLignePiece to refresh bindings that go through it.
            Raise(nameof(FHLignePiece));
        }

        /// <summary>
        /// La ligne rattachée à la pièce, à sa place (ordre)
        /// </summary>
        public FHLignePiece getLignePiece(FHPiece piece, int ordre)
        {
            FHLignePiece.FHPiece = piece;
            FHLignePiece.Ordre = ordre;
            FHLignePiece.FHPiece_Numero = piece.Numero;
            FHLignePiece.FHPiece_Type = piece.Type;
            // A piece with no date gives the line today's date.
            FHLignePiece.FHPiece_DatePiece = piece.DatePiece ?? System.DateTime.Today;
            return FHLignePiece;
        }

        public override string ToString() => Designation;
    }
}

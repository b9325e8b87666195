namespace EvbeRel.Extended.ViewModel
{
    /// <summary>
    /// Valeurs de FHPiece.Type.
    /// </summary>
    public enum TypePieceFH
    {
        Devis = 0,
        Facture = 1
    }
}

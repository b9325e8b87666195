namespace EvbeRel.Enum
{
    /// <summary>
    /// État d'une pièce (FHPiece.Etat)
    /// </summary>
    public enum E_ETAT_PIECE
    {
        ANNULEE = 2,
    }
}

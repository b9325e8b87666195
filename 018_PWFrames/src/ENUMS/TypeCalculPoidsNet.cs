namespace EvbeRel.ENUMS
{
    /// <summary>
    /// PGParametre.ModeCalculPoidsNet (les cas du calcul du poids net de VelvaVo)
    /// </summary>
    public enum TypeCalculPoidsNet
    {
        SECONDE_PESEE_MOINS_PREMIERE_PESEE = 0,
        POIDS_BRUT_MOINS_TARE = 1,
        PREMIERE_PESEE_MOINS_SECONDE_PESEE = 2,
    }
}

namespace PW.ENUMS
{
    /// <summary>
    /// FHPesees.ExportRNDTS, tel que TacheRNDTS de VelvaVo le lit
    /// </summary>
    public enum FHPeseesExportRNDTSEtatType
    {
        EnAttenteEcriture = 1,
        Erreur = 2,
        Exporte = 3,
    }
}

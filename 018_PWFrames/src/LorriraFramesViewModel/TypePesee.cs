namespace EvbeRel.ENUMS
{
    /// <summary>Type d'une pesée (FHPesees.Type, FHPesees_Essieu.FHPesees_Type), comme le service process les écrit</summary>
    public enum TypePesee
    {
        Pesee_Brut = 1,
        Pesee_Brut_Tare = 2,
        Pesee_Brut_Tare_RechercheVehicule = 3
    }
}

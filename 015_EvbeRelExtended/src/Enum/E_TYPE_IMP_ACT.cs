namespace EvbeRel.Enum
{
    /// <summary>
    /// Type d'une impression d'activité (PAActivite_Impression.Type)
    /// </summary>
    public enum E_TYPE_IMP_ACT
    {
        DEFAUT = 0,
        APPORT = 2,
    }
}

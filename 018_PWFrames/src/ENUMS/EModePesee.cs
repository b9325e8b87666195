namespace EvbeRel.Work
{
    /// <summary>
    /// Clés des modes de pesée (ModePeseeSelection.Key)
    /// </summary>
    public static class EModePesee
    {
        public const int Simple = 0;
    }
}

namespace EvbeRel.Extended.ViewModel
{
    /// <summary>
    /// Formats de papier de TKTicket.Format (RDLCGenerator : 3 = A3, 4 = A4, 5 = A5).
    /// </summary>
    public enum ArretTE
    {
        FormatA5 = 5
    }
}

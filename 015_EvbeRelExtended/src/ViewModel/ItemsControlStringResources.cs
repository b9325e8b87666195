namespace EvbeRel.Extended.ViewModel
{
    /// <summary>
    /// Identifiants des messages (PMessage) des libellés des tickets.
    /// </summary>
    public enum ItemsControlStringResources
    {
        Fax = 11030,
        Telephone = 11062,
        Quantite = 11370,
        EditeLe = 60110,
        NoApport = 90101
    }
}

namespace EvbeRel.Extended.ViewModel
{
    /// <summary>
    /// Identifiants des messages (PMessage) des types de pièce.
    /// </summary>
    public enum TypesMessage
    {
        Facture = 90106,
        Devis = 90107,
        CommandeFournisseur = 90108
    }
}

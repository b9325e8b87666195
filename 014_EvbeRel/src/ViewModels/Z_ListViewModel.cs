namespace EvbeRel.ViewModels
{
    /// <summary>
    /// Choix d'une liste Z_Liste : son numéro et son libellé traduit
    /// </summary>
    public class Z_ListViewModel
    {
        public int Id { get; set; }

        public string Message { get; set; }
    }
}

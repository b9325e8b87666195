namespace EvbeRel.ViewModels
{
    /// <summary>
    /// Clé primaire d'une entité : nom de la propriété et nom de son type (String, Guid, Int32...)
    /// </summary>
    public class PrimaryEntityViewModel
    {
        public string KeyName { get; set; }

        public string TypeName { get; set; }
    }
}

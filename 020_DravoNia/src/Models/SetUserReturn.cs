using EvbeRel.MVVM;

namespace DravoNia.Models
{
    /// <summary>
    /// Retour de l'api à la demande de configuration d'utilisateur
    /// </summary>
    public class SetUserReturn
    {
        public bool Result { get; set; }
        public string Id { get; set; }

        public SetUserReturn() { }
        public static SetUserReturn New(bool result, string id) => new SetUserReturn()
        {
            Id = id,
            Result = result,
        };
    }






}

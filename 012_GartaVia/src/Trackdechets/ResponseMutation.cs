namespace GartaVia.Trackdechets
{
    /// <summary>
    /// Class réponse pour les mutations
    /// </summary>
    /// <typeparam name="T">Objet de la réponse</typeparam>
    public abstract class ResponseMutation<T> where T : Obj<T>
    {
    }


    public class ResponseMutationCreateForm : ResponseMutation<Form>
    {
        public Form createForm { get; set; }
    }
}

using System.Windows;
using EvbeRel.MVVM;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Base des vues-modèles des fenêtres montrées en dialogue : la réponse de l'utilisateur
    /// </summary>
    public class ShowViewModel : Notify
    {
        public MessageBoxResult Result { get; set; } = MessageBoxResult.None;
    }

    public static class ShowDialogExtension
    {
        /// <summary>
        /// Montre la fenêtre en dialogue sur son propriétaire, avec le vue-modèle pour contexte ; rend la réponse
        /// </summary>
        public static MessageBoxResult ShowDialog(this Window owner, Window window, ShowViewModel viewModel)
        {
            window.DataContext = viewModel;
            window.Owner = owner;
            window.ShowDialog();
            return viewModel.Result;
        }
    }
}

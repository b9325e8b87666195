using System.Windows;
using System.Windows.Input;
using EvbeRel.API;
using EvbeRel.MVVM;

namespace PW.Frames.LorriraFramesViewModel
{
    public class FUniAffectationPontPosteViewModel : ShowViewModel
    {
        public string TitreFenetre { get; } = PRessourceAPI.getMessage("BPPontPoste");
        public ICommand Valider { get; }
        public ICommand Annuler { get; }

        public FUniAffectationPontPosteViewModel()
        {
            Valider = new BasicCommand(w => Fermer(w as Window, MessageBoxResult.OK));
            Annuler = new BasicCommand(w => Fermer(w as Window, MessageBoxResult.Cancel));
        }

        private void Fermer(Window window, MessageBoxResult result)
        {
            Result = result;
            window?.Close();
        }
    }
}

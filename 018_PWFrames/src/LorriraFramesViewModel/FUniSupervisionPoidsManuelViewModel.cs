using EvbeRel.MVVM;
using EvbeRel.Work;
using PW.ServiceProcess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Saisie manuelle du poids d'un pont depuis la supervision (indicateur de démonstration)
    /// </summary>
    public class FUniSupervisionPoidsManuelViewModel : Notify
    {
        public List<PMPont> Ponts { get; private set; }

        private PMPont _Pont;
        public PMPont Pont
        {
            get { return _Pont; }
            set { _Pont = value; Raise("Pont"); }
        }

        private decimal? _Poids;
        public decimal? Poids
        {
            get { return _Poids; }
            set { _Poids = value; Raise("Poids"); }
        }

        public ICommand Valider { get; private set; }

        public FUniSupervisionPoidsManuelViewModel()
        {
            Ponts = FUniSupervisionViewModel.getPonts();
            Pont = Ponts.FirstOrDefault();
            Valider = new BasicCommand(w =>
            {
                try { if (EcriturePoids(FUniPeseeViewModel.NouveauClientWCF())) Fermer(w); }
                catch (Exception e) { Console.WriteLine(e.Message); }
            });
        }

        // à part (type WPF) : la fenêtre se ferme une fois le poids écrit
        private static void Fermer(object fenetre)
        {
            (fenetre as System.Windows.Window)?.Close();
        }

        /// <summary>Écrit le poids saisi sur l'indicateur du pont choisi</summary>
        public bool EcriturePoids(VelvaVoServiceCommunicationClient client)
        {
            if (Pont == null || !Poids.HasValue) return false;
            PMIndicateur indicateur = FUniPeseeViewModel.IndicateurDuPont(Pont.Id);
            if (indicateur == null) return false;
            return client.IndicateurDemoEcriturePoidsBrut(indicateur.Id, Poids.Value, 0, 1);
        }
    }
}

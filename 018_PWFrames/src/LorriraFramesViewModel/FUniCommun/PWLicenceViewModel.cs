/*
 * Holds one counter, PeseesEffectuees, and calls Raise with its name whenever it is set.
 */
using System.Windows;
using System.Windows.Threading;
using EvbeRel.MVVM;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;

namespace PW.Frames.LorriraFramesViewModel.FUniCommun
{
    public class PWLicenceViewModel:Notify
    {
        private int _PeseesEffectuees;

        public PWLicenceViewModel()
        {

        }

        public int PeseesEffectuees
        {
            get { return _PeseesEffectuees; }
            // Raise runs on every assignment, even when the value does not change.
            set { _PeseesEffectuees = value;Raise("PeseesEffectuees"); }
        }
        
    }
}

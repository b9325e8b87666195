/*
 * View model for a dialog that picks a bridge (Pont) and one of its printer-enabled terminals
 * (Borne). The constructor loads only bridges that have at least one terminal with Imprimante set,
 * and selects the first. Setting Pont cascades: it rebuilds Bornes, which selects the first
 * terminal, which updates BorneId. Each of the three commands records a Result and closes the
 * window passed as its parameter, so the caller reads Result, Pont and BorneId once the window has
 * closed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using EvbeRel.API;

using EvbeRel.MVVM;
using EvbeRel.ViewModels;

using EvbeRel.Work;

using System.Windows;
using System.Windows.Input;

using EvbeRel.FramesWindow;

namespace EvbeRel.Extended.ViewModel
{
    public class ReeditionTicketViewModel : Notify
    {
        #region Boutons

        private PRessourceViewModel _BPValider;
        private PRessourceViewModel _BPAnnuler;
        private PRessourceViewModel _BPApercu;


        public PRessourceViewModel BPValider { get => _BPValider; set => _BPValider = value; }
        public PRessourceViewModel BPAnnuler { get => _BPAnnuler; set => _BPAnnuler = value; }
        public PRessourceViewModel BPApercu { get => _BPApercu; set => _BPApercu = value; }
        #endregion Boutons

        #region Pont
        private ObservableCollection<PMPont> _Ponts;
        private PMPont _Pont;
        private int _PontId;
        public ObservableCollection<PMPont> Ponts { get => _Ponts; set { _Ponts = value; Raise("Ponts"); } }
        public PMPont Pont
        {
            get => _Pont;
            set
            {
                _Pont = value;
                if (value != null)
                {
                    // Only terminals with Imprimante set are offered, and assigning Bornes
                    // reselects its first terminal, so changing the bridge resets the terminal
                    // choice. A null value leaves Bornes and PontId as they were.
                    Bornes = new ObservableCollection<PMBorne>(value.PMBorne.Where(w => w.Imprimante));
                    PontId = value.Id;
                }
                Raise("Pont");
            }
        }

        /// <summary>
        /// Unlike the other properties, this one raises no change notification.
        /// </summary>
        public int PontId { get => _PontId; set => _PontId = value; }
        #endregion Pont

        #region Borne
        private ObservableCollection<PMBorne> _Bornes;
        /// <summary>
        /// An empty collection sets Borne to null, and BorneId then keeps its previous value
        /// because the Borne setter only copies non-null ids.
        /// </summary>
        public ObservableCollection<PMBorne> Bornes { get => _Bornes; set { _Bornes = value; if (value != null) Borne = value.FirstOrDefault(); Raise("Bornes"); } }

        private PMBorne _Borne;
        public PMBorne Borne { get => _Borne; set { _Borne = value; if (value != null) BorneId = value.Id; Raise("Borne"); } }

        private int _BorneId;
        public int BorneId { get => _BorneId; set { _BorneId = value; Raise("BorneId"); } }
        #endregion Borne

        #region Events

        #region Commands

        #region Valider

        ICommand _Valider;

        public ICommand Valider
        {
            get { return _Valider; }
            set { _Valider = value; }
        }

        #endregion Valider

        #region Annuler

        ICommand _Annuler;

        public ICommand Annuler
        {
            get { return _Annuler; }
            set { _Annuler = value; }
        }

        #endregion Annuler

        #region Apercu
        private ICommand _Apercu;

        public ICommand Apercu
        {
            get { return _Apercu; }
            set { _Apercu = value; }
        }

        #endregion Apercu

        #endregion Commands

        #endregion Events

        #region Result
        public enum EResult
        {
            Valider,
            Annuler,
            Apercu
        }

        EResult _Result;
        public EResult Result { get => _Result; set => _Result = value; }
        #endregion

        #region Constructeur
        public ReeditionTicketViewModel()
        {
            // Annuler is the default, so a window closed without any of the three commands reports
            // a cancel.
            this._Result = EResult.Annuler;
            this.BPValider = PRessourceAPI.getRessource("BPValider", TypeRessource.PRessource);
            this.BPAnnuler = PRessourceAPI.getRessource("BPAnnuler", TypeRessource.PRessource);
            this.BPApercu = PRessourceAPI.getRessource("BPImprimer", TypeRessource.PRessource);
            // The command parameter must be the hosting Window. Result is set before Close so it
            // is already in place when the window is gone.
            Valider = new BasicCommand((object w) =>
            {
                Result = EResult.Valider;
                (w as Window).Close();
            });
            Annuler = new BasicCommand((object w) =>
            {
                Result = EResult.Annuler;
                (w as Window).Close();
            });
            Apercu = new BasicCommand((object w) =>
            {
                Result = EResult.Apercu;
                (w as Window).Close();
            });

            // Get All Pont and Bornes
            using (workEntities e = new workEntities())
            {
                // Include loads each bridge's terminals within this query, so the Pont setter can
                // filter them after the context is disposed. Ponts is never null here; with no
                // matching bridge, Pont becomes null and Bornes stays unset.
                Ponts = new ObservableCollection<PMPont>(e.PMPont.Include("PMBorne").Where(w => w.PMBorne.Where(z => z.Imprimante).Count() > 0).ToList());
                if(Ponts != null)
                {
                    Pont = Ponts.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// this() runs first, so the full list is loaded and then replaced by the single bridge. If
        /// that bridge has no printer terminal, Pont becomes null while Bornes and PontId keep the
        /// values set for the first bridge.
        /// </summary>
        public ReeditionTicketViewModel(int PontId) : this()
        {
            using (workEntities e = new workEntities())
            {
                Ponts = new ObservableCollection<PMPont>(e.PMPont.Include("PMBorne").Where(w=>w.Id == PontId && w.PMBorne.Where(z => z.Imprimante).Count() > 0).ToList());
                if (Ponts != null)
                {
                    Pont = Ponts.FirstOrDefault();
                }
            }
        }
        #endregion
    }
}

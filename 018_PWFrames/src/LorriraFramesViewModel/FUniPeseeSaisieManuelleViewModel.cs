/*
 * Backs a manual weighing entry dialog: it holds the weighing date, the entered weight, an
 * optional weighing number and a site. The Valider and Annuler commands record the outcome in
 * Valid and close the window passed to them. The constructor reads the first parameter row from
 * the database. A site selector is shown only when that row names a default site.
 */
using EvbeRel.API;
using EvbeRel.MVVM;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Input;
using WorkEntities;

namespace PW.Frames.LorriraFramesViewModel
{
    public class FUniPeseeSaisieManuelleViewModel : Notify
    {
        #region Properties
        /// <summary>
        /// Only the two commands set Valid, Valider to true and Annuler to false, so callers read
        /// it after the window closes to learn whether the entry was confirmed; it raises no change
        /// notification.
        /// </summary>
        bool _Valid = false;
        public bool Valid { get => _Valid; set => _Valid = value; }

        string _DateFormat;

        public string DateFormat { get => _DateFormat; set => _DateFormat = value; }

        DateTime? _DatePesee;
        public DateTime? DatePesee { get => _DatePesee; set { _DatePesee = value; Raise(nameof(DatePesee)); } }

        decimal? _PoidsSaisi;
        public decimal? PoidsSaisi { get => _PoidsSaisi; set { _PoidsSaisi = value; Raise(nameof(PoidsSaisi)); } }

        int? _NumeroPesee;
        public int? NumeroPesee { get => _NumeroPesee; set { _NumeroPesee = value; Raise(nameof(NumeroPesee)); } }

        V_Site _Site;
        public V_Site Site { get => _Site; set { _Site = value; Raise(nameof(Site)); } }

        Visibility _SaisieSiteVisibility;
        public Visibility SaisieSiteVisibility { get => _SaisieSiteVisibility; set { _SaisieSiteVisibility = value; Raise(nameof(SaisieSiteVisibility)); } }

        ObservableCollection<V_Site> _ListeSites;
        public ObservableCollection<V_Site> ListeSites { get => _ListeSites; set => _ListeSites = value; }
        #endregion Properties

        #region Ressource
        PRessourceViewModel _BPValider;
        public PRessourceViewModel BPValider { get => _BPValider; set => _BPValider = value; }

        PRessourceViewModel _BPAnnuler;
        public PRessourceViewModel BPAnnuler { get => _BPAnnuler; set => _BPAnnuler = value; }
        #endregion Ressource

        #region Command
        ICommand _Valider;
        public ICommand Valider { get => _Valider; set => _Valider = value; }

        ICommand _Annuler;
        public ICommand Annuler { get => _Annuler; set => _Annuler = value; }
        #endregion Command

        public FUniPeseeSaisieManuelleViewModel(int? numero = null,string site = null)
        {
            DatePesee = DateTime.Now;
            // The weight starts empty so the user must enter it, while the date defaults to the
            // moment the dialog is built.
            PoidsSaisi = null;
            NumeroPesee = numero;
            Site = null;

            BPValider = PRessourceAPI.getRessource("BPValider", TypeRessource.PRessource);
            BPAnnuler = PRessourceAPI.getRessource("BPAnnuler", TypeRessource.PRessource);

            // Combines the current culture's short date and long time patterns, for example
            // "M/d/yyyy h:mm:ss tt" under en-US.
            DateFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;

            // The command parameter is expected to be the dialog window; Valid is set before Close
            // so the result is in place once the dialog returns.
            Valider = new BasicCommand(w =>
            {
                Valid = true;
                (w as Window).Close();
            });

            Annuler = new BasicCommand(w =>
            {
                Valid = false;
                (w as Window).Close();
            });

            try
            {
                workEntities ent = new workEntities();
                // Only the first PGParametre row is read; its V_Site serves both as the default
                // site and as the switch that enables site entry.
                var cfg = ent.PGParametre.FirstOrDefault();
                if (cfg != null)
                {
                    if (cfg.V_Site != null)
                    {
                        SaisieSiteVisibility = Visibility.Visible;
                        // A non-empty site id takes precedence over the configured default; if no
                        // V_Site has that Id, Site stays null.
                        if (site != null && site.Length > 0)
                            Site = ent.V_Site.FirstOrDefault(w => w.Id == site);
                        else
                            Site = cfg.V_Site;

                        // The selectable list holds only sites whose ServerType equals 1, so the
                        // preselected site may not appear in it.
                        var temp = ent.V_Site.Where(w => w.ServerType == 1).ToList();
                        ListeSites = new ObservableCollection<V_Site>(temp);
                    }
                    else
                        SaisieSiteVisibility = Visibility.Collapsed;
                }
                else
                    SaisieSiteVisibility = Visibility.Collapsed;
            }
            catch (Exception )
            {
                // Any failure while creating the context or querying hides the selector;
                // ListeSites then stays null and Site keeps any value already assigned.
                SaisieSiteVisibility = Visibility.Collapsed;
            }
        }
    }
}

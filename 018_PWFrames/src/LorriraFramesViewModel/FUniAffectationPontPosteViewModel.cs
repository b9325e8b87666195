/*
 * Lists the active weighbridges sorted by Id, pre-checking those the licence service assigns to
 * this workstation, and saves the checked set through PontPosteApi.setPonts. When the assignments
 * cannot be read, getPonts yields null and nothing starts checked. Valider closes the window with
 * OK on success; otherwise it shows an error popup and leaves the window open. Annuler closes it
 * with Cancel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.MVVM;
using EvbeRel.Repositories;
using EvbeRel.Work;
using PW.Api;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Affectation des ponts au poste : les ponts actifs à cocher, enregistrés par le service de licences
    /// </summary>
    public class FUniAffectationPontPosteViewModel : ShowViewModel
    {
        public string TitreFenetre { get; } = PRessourceAPI.getMessage("BPAffectPont");
        public List<PontPosteViewModel> Ponts { get; }
        public ICommand Valider { get; }
        public ICommand Annuler { get; }

        public FUniAffectationPontPosteViewModel()
        {
            List<int> pontsDuPoste = PontPosteApi.getPonts();
            // ToList runs the query, so the view models are built in memory.
            Ponts = Repo<workEntities, PMPont>.findElements(w => w.Actif).OrderBy(w => w.Id).ToList()
                .Select(w => new PontPosteViewModel { Pont = w, Coche = pontsDuPoste != null && pontsDuPoste.Contains(w.Id) }).ToList();
            Valider = new BasicCommand(w =>
            {
                // An empty selection is still sent to the service.
                if (PontPosteApi.setPonts(Ponts.Where(p => p.Coche).Select(p => p.Pont.Id).ToList()))
                    Fermer(w as Window, MessageBoxResult.OK);
                else
                    PopupApi.ShowModal(PopupType.Erreur, false, TitreFenetre, Messages.getMessage(29301), PopupSize.Little);
            });
            Annuler = new BasicCommand(w => Fermer(w as Window, MessageBoxResult.Cancel));
        }

        private void Fermer(Window window, MessageBoxResult result)
        {
            // Result is set before Close, so it holds the outcome once the window is gone.
            Result = result;
            window?.Close();
        }
    }

    /// <summary>
    /// Un pont, coché s'il est affecté au poste
    /// </summary>
    public class PontPosteViewModel
    {
        public PMPont Pont { get; set; }
        public bool Coche { get; set; }
    }
}

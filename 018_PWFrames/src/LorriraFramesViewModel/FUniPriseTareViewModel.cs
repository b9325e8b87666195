/*
 * Takes a vehicle's tare from the stable weight of a bridge. The vehicle is picked in a search
 * bar, and the choice is copied into the inherited FGVehicule. The validate command creates a
 * service process client and calls PriseTare, which asks for a stable weighing on the selected
 * bridge. It then writes the weight, the DSD number and the current time onto the vehicle and
 * saves it through the repository. Every failure, including exceptions, leaves a text in
 * MessageErreur and opens a modal error popup.
 */
using EvbeRel.MVVM;
using EvbeRel.Repositories;
using EvbeRel.Work;
using PW.ServiceProcess;
using System;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Prise de tare : le poids stable du pont devient la tare du véhicule choisi
    /// </summary>
    public class FUniPriseTareViewModel : FUniPeseeViewModel
    {
        public static string VehiculeManquant { get; set; } = "Aucun véhicule";

        /// <summary>Le véhicule dont la tare est prise</summary>
        public SearchBarViewModel<FGVehicule> SearchBarVehicule { get; private set; }

        public FUniPriseTareViewModel()
        {
            Init();
            SearchBarVehicule = ISearchBarViewModel.NewSearchBarViewModel<FGVehicule>(nameof(FGVehicule.CalcReference));
            // Each change in the search bar replaces the vehicle whose tare will be taken.
            SearchBarVehicule.ItemChanged += (s, e) => FGVehicule = SearchBarVehicule.ItemT;
            ValiderPesee = new BasicCommand(w =>
            {
                bool ok = false;
                // Exceptions from creating the client or from the call replace the message; ok
                // stays false, so the popup below is shown.
                try { ok = PriseTare(NouveauClientWCF()); }
                catch (Exception e) { MessageErreur = e.Message; }
                if (!ok) AfficherErreurTare();
            });
        }

        /// <summary>Prend le poids immobile du pont choisi et l'écrit comme tare du véhicule</summary>
        public bool PriseTare(VelvaVoServiceCommunicationClient client)
        {
            MessageErreur = null;
            if (FGVehicule == null) { MessageErreur = VehiculeManquant; return false; }
            if (SelectedPontViewModel == null) { MessageErreur = PontIndisponible; return false; }
            ResultatPrisePoidsImmobilite resultat = client.PrisePoidsImmobilite(SelectedPontViewModel.Id);
            // A null result, a weighing that is not stable, or a missing weight are all reported
            // as an unavailable bridge, and the vehicle is left unchanged.
            if (resultat == null || !resultat.PesageImmobilite || !resultat.Poids.HasValue) { MessageErreur = PontIndisponible; return false; }
            FGVehicule.Tare = resultat.Poids;
            FGVehicule.DSDTare = resultat.NoDSD;
            FGVehicule.DateHeureTare = DateTime.Now;
            // If the repository reports failure, the generic Erreur text is used as the message.
            if (Repo<workEntities, FGVehicule>.addOrUpdateElement(FGVehicule)) return true;
            MessageErreur = Erreur;
            return false;
        }

        private void AfficherErreurTare()
        {
            EvbeRel.API.PopupApi.ShowModal(EvbeRel.ENUMS.PopupType.Erreur, false, Erreur, MessageErreur);
        }
    }
}

/*
 * Builds an indicator peripheral from its stored configuration. In demo mode it only creates a
 * demo driver and stops. Otherwise it fetches the shared link through GestionLiaisons, derives a
 * level from the scale step, picks a driver class from the type code and hands it the link's
 * connection object. The barrier and light flags are then copied, and when specific relay handling
 * is enabled the relay delay and the relay number for each action are pushed into the driver.
 */
using ElroVex;
using EvbeRel.API;
using VelvaVo.Api;
using System;

namespace VelvaVo.Peripheriques
{
    public class Indicateur : Peripherique
    {
        public int NoStation { get; protected set; }

        public Winstar.CarteOption CarteOption { get; protected set; }

        /// <summary>
        /// Milliseconds; stays 6000 unless a configured value of 1 to 99 seconds overrides it.
        /// </summary>
        public int TemporisationRelais { get; protected set; } = 6000;

        public bool Barriere { get; protected set; }

        public bool FeuEntree { get; protected set; }

        public bool FeuSortie { get; protected set; }

        public Indicateur(EvbeRel.Work.PMIndicateur PMIndicateur) : base(PMIndicateur.Id, PMIndicateur.Designation, PMIndicateur.Actif)
        {
            // Demo mode returns early: no link is fetched, and the relay settings and barrier and
            // light flags are not applied, so those properties keep their defaults.
            if ((PWLicenceApi.Get() as PWLicenceApiExt).ModeApplication == Utils.API.ModeApplication.Demo)
            {
                NoStation = PMIndicateur.NoStation;

                RalroTix = new IndicateurDemo(Id, Designation, Actif, NoStation, 0, ElroVex.Indicateur.UnitePoids.kilogramme);
                return;
            }

            // Without a configured link, Liaison stays null and every driver below receives a null
            // connection.
            if (PMIndicateur.PMLiaison != null)
                Liaison = GestionLiaisons.getLiaison(PMIndicateur.PMLiaison.Id);

            NoStation = PMIndicateur.NoStation;

            // If the stored option value cannot be cast, the exception is swallowed and
            // CarteOption keeps its default.
            if (PMIndicateur.CarteOption != null)
                try
                {
                    CarteOption = (Winstar.CarteOption)PMIndicateur.CarteOption;
                }
                catch (Exception) { }

            // Maps the scale step to a level from 0 to 3 that is passed to three of the drivers: a
            // step of 1 or more gives 0, 0.5 gives 1, 0.02 gives 2 and 0.005 gives 3.
            int seuil = 0;
            if (PMIndicateur.Echelon >= 1)
                seuil = 0;
            else if (PMIndicateur.Echelon >= (decimal)0.1)
                seuil = 1;
            else if (PMIndicateur.Echelon >= (decimal)0.01)
                seuil = 2;
            else if (PMIndicateur.Echelon >= (decimal)0.001)
                seuil = 3;

            // A type code outside 0 to 7 creates no driver, so RalroTix stays null and the relay
            // mapping below is skipped.
            switch (PMIndicateur.Type)
            {
                case 0: // Wintstar
                    RalroTix = new Winstar(Id, Designation, Liaison?.NorreVel ?? null, NoStation, Actif, CarteOption);
                    break;

                case 1: // Eric
                    RalroTix = new ERIC(Id, Designation, Liaison?.NorreVel ?? null, Actif, NoStation, seuil, ElroVex.Indicateur.UnitePoids.kilogramme);
                    break;

                case 2: // IndustrieModbusTCP
                    RalroTix = new IndustrieModbusTCP(Id, Designation, Liaison?.NorreVel ?? null, NoStation, Actif, ElroVex.Indicateur.UnitePoids.kilogramme);
                    break;

                case 3: // PT6S3
                    RalroTix = new PT6S3(Id, Designation, Liaison?.NorreVel ?? null, Actif, NoStation, seuil, ElroVex.Indicateur.UnitePoids.kilogramme);
                    break;

                case 4: // BilanciaiD410
                    RalroTix = new BilanciaiD410(Id, Designation, Liaison?.NorreVel ?? null, Actif);
                    break;

                case 5: // EsclaveAPlus
                    RalroTix = new EsclaveAPlus(Id, Designation, Liaison?.NorreVel ?? null, Actif, NoStation);
                    break;

                case 6: // Eric2
                    RalroTix = new ERIC2(Id, Designation, Liaison?.NorreVel ?? null, Actif, NoStation, 1, seuil, ElroVex.Indicateur.UnitePoids.kilogramme);
                    break;

                case 7: // IndustrieModbusTCPAvecEssieux
                    RalroTix = new ElroVex.IndustrieModbusTCPAvecEssieux(Id, Designation, Liaison?.NorreVel ?? null, NoStation, Actif, ElroVex.Indicateur.UnitePoids.kilogramme);
                    break;
            }

            Barriere = PMIndicateur.Barriere;
            FeuEntree = PMIndicateur.FeuEntree;
            FeuSortie = PMIndicateur.FeuSortie;
            
            // Only an explicit true applies relay settings; otherwise no relay numbers are written
            // and the delay stays 6000. The delay is stored in seconds, e.g. 10 becomes 10000 ms,
            // while 0 or 120 leave the default.
            if (PMIndicateur.GestionRelaisSpecifique == true)
            {
                // Temporisation en secondes (minimum : 1s, maximum : 99s, par défaut : 6s)

                if ((PMIndicateur.TemporisationRelais >= 1) && (PMIndicateur.TemporisationRelais <= 99))
                    TemporisationRelais = (int)PMIndicateur.TemporisationRelais * 1000;

                // Each call assigns the configured relay number to one action type of the driver.
                if (RalroTix != null)
                {
                    RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.SeuilBas, PMIndicateur.RelaisSeuilBas);

                    RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.FinPesee, PMIndicateur.RelaisFinPesee);
                    RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.FinPeseeAvecTare, PMIndicateur.RelaisFinPeseeAvecTare);
                    RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.FinPeseeEntree, PMIndicateur.RelaisFinPeseeEntree);
                    RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.FinPeseeSortie, PMIndicateur.RelaisFinPeseeSortie);

                    RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.PeseeEnCours, PMIndicateur.RelaisPeseeEnCours);

                    RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.AccesAutorise, null);
                    RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.AccesRefuse, null);

                    RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.EnService, PMIndicateur.RelaisEnService);

                    RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.EntreeValidationEntree, PMIndicateur.RelaisEntreeValidationEntree);
                    RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.EntreeValidationSortie, PMIndicateur.RelaisEntreeValidationSortie);

                    RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.EntreeAnnulation, PMIndicateur.RelaisEntreeAnnulation);
                    RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.EntreeIdentificationEntree, PMIndicateur.RelaisEntreeIdentificationEntree);
                    RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.EntreeIdentificationSortie, PMIndicateur.RelaisEntreeIdentificationSortie);
                }
            }
        }
    }
}

/*
 * Holds licence limits on top of PWLicenceApi: counts such as NombrePonts, NombreCameras and
 * NombreTagRFID, LimitationFlux, InitDay, three feature flags and a Limitations list of names.
 * SetPropertiesModeAutonome fills the limits with int.MaxValue. SetProperties reads them from a
 * dictionary, or falls back to restrictive defaults when none is given. GetProperties exports most
 * of them under the same keys. SignalRConnection keeps FluxActuel current from a hub message, and
 * most setters pass their property name to Raise after storing the value.
 */
namespace VelvaVo.Api
{
    using EvbeRel.API;
    using System.Collections.Generic;
    using System;
    using Microsoft.AspNet.SignalR.Client;

    public class PWLicenceApiExt : PWLicenceApi
    {
        /// <summary>
        /// Backing fields for the count properties; they stay at zero until one of the two setup
        /// methods assigns them.
        /// </summary>
        private int _NombrePonts;
        private int _NombreGroupesAcces;
        private int _NombreCameras;
        private int _NombrePortiquesRadioactivite;
        private int _NombreCamerasLAPI;
        private int _NombreTagRFID;

        /// <summary>
        /// Feature flags that neither setup method nor GetProperties reads or writes, so they
        /// change only through their own setters.
        /// </summary>
        private bool _Facturation;
        private bool _SynchroMultisite;
        private bool _MultiSociete;

        /// <summary>
        /// Null until a setup method runs; both setup methods always assign a new list.
        /// </summary>
        private List<string> _Limitations;

        private DateTime _InitDay;
        private int _LimitationFlux;

        public PWLicenceApiExt()
        {
        }

        /// <summary>
        /// Overridden with an empty body and no base call, so nothing runs here when the connection
        /// closes.
        /// </summary>
        protected override void Connection_Closed()
        {
        }

        /// <summary>
        /// Définis les propriétés de licences en mode autonome PowerWeight
        /// </summary>
        public void SetPropertiesModeAutonome()
        {
            // base.SetProperties calls the parent implementation directly, not this class's
            // override, so the dictionary defaults below are not applied here.
            base.SetProperties(null);
            ModeApplication = Utils.API.ModeApplication.Autonome;
            InitDay = DateTime.Today;
            FluxActuel = 0;
            // int.MaxValue is the largest int, so any int count compared with these limits using
            // <= passes.
            LimitationFlux = int.MaxValue;
            NombreUtilisateurs = int.MaxValue;
            NombrePonts = int.MaxValue;
            NombreGroupesAcces = int.MaxValue;
            NombreCameras = int.MaxValue;
            NombrePortiquesRadioactivite = int.MaxValue;
            NombreCamerasLAPI = int.MaxValue;
            NombreTagRFID  = int.MaxValue;
            // Autonome mode always gets an empty restriction list.
            Limitations = new List<string>();
        }

        /// <summary>
        /// Récupère les propriétés de licences
        /// </summary>
        public Dictionary<string, object> GetProperties()
        {
            // Keys match those SetProperties reads. Numbers are boxed here as int and the mode as
            // its enum, while SetProperties unboxes them as long, so this dictionary must pass
            // through a conversion that yields long before it is fed back. Limitations and the
            // flags are not exported.
            return new Dictionary<string, object>
            {
                {"ModeApplication", ModeApplication },
                {"InitDay", InitDay },
                {"FluxActuel", FluxActuel },
                {"LimitationFlux", LimitationFlux },
                {"NombreUtilisateurs", NombreUtilisateurs },
                {"NombrePonts", NombrePonts },
                {"NombreGroupesAcces", NombreGroupesAcces},
                {"NombreCameras", NombreCameras },
                {"NombrePortiquesRadioactivite", NombrePortiquesRadioactivite },
                {"NombreCamerasLAPI", NombreCamerasLAPI },
                {"NombreTagRFID", NombreTagRFID }
            };
        }

        /// <summary>
        /// Définis les propriétés de licences via le dictionnaire fourni si existant, sinon, valeurs par défauts
        /// </summary>
        public override void SetProperties(Dictionary<string, object> result = null)
        {
            // The parent reset runs first, so every value assigned below overrides it.
            base.SetProperties(null);

            // A null or empty dictionary takes the defaults. A non-empty one must hold every key
            // read below, or the indexer throws KeyNotFoundException; a partial dictionary is not
            // merged with defaults.
            bool nul = result == null || result.Count <= 0;
            // Unboxing needs the exact boxed type, hence the cast to long before the cast to the
            // target type. For example, a boxed long 3 becomes 3, while a boxed int 3 throws
            // InvalidCastException at the (long) step.
            ModeApplication = nul ? Utils.API.ModeApplication.Synchro : (Utils.API.ModeApplication)(long)result["ModeApplication"];
            InitDay = nul ? DateTime.Today : (DateTime)result["InitDay"];
            FluxActuel = nul ? 0 : (int)(long)result["FluxActuel"];
            // Defaults when no dictionary is given: LimitationFlux 100 and every count 0.
            LimitationFlux = nul ? 100 : (int)(long)result["LimitationFlux"];
            NombreUtilisateurs = nul ? 0 : (int)(long)result["NombreUtilisateurs"];
            NombrePonts = nul ? 0 : (int)(long)result["NombrePonts"];
            NombreGroupesAcces = nul ? 0 : (int)(long)result["NombreGroupesAcces"];
            NombreCameras = nul ? 0 : (int)(long)result["NombreCameras"];
            NombrePortiquesRadioactivite = nul ? 0 : (int)(long)result["NombrePortiquesRadioactivite"];
            NombreCamerasLAPI = nul ? 0 : (int)(long)result["NombreCamerasLAPI"];
            NombreTagRFID = nul ? 0 : (int)(long)result["NombreTagRFID"];

            // Limitations depends on both mode and input. With no dictionary the mode defaults to
            // Synchro, giving an empty list. A non-empty dictionary in Synchro mode gets the fixed
            // list of 30 names, and any other mode gets an empty list.
            if (ModeApplication == Utils.API.ModeApplication.Synchro)
            {
                Limitations = nul
                    ? new List<string>()
                    : new List<string>
                    {
                        "FUniSupervision",
                        "FLstFHPesees",
                        "FLstFHApport",
                        "FLstFHAcces",
                        "FUniTotalisation",
                        "FLstFGBadge",
                        "FLstFGVehicule",
                        "FLstFGTransporteur",
                        "FLstFGTypeVehicule",
                        "FLstFGTiers",
                            "FLstFGOrigine",
                            "FLstFGDestination",
                        "FLstFGTypeTiers",
                        "FLstFGTypeOrigine",
                        "FLstFGTypeDestination",
                        "FLstFGProduit",
                        "FLstFGTypeProduit",
                        "FLstPMLiaison",
                        "FLstPMIndicateur",
                        "FLstPMPont",
                        "FLstPMBorne",
                        "FLstPMPointAcces",
                        "FDetZ_Parametre",
                        "FDetPGParametre",
                        "FLstPPZone",
                        "FLstFHAlarmeProcess",
                        "FLstFHEvenementProcess",
                        "FLstFHPassage",
                        "FLstZ_EvenementUtilisateur",
                        "FUniPesee",
                    };
            }
            else
            {
                Limitations = new List<string>();
            }
        }

        /// <summary>
        /// Returns the parent connection result with the WeighSet handler added. Any exception from
        /// the parent connection or from the handler registration is swallowed and yields false.
        /// </summary>
        public override bool SignalRConnection()
        {
            try
            {
                bool result = base.SignalRConnection();
                // The handler ignores the user argument and overwrites FluxActuel with the pushed
                // value each time the hub sends WeighSet.
                UserHub.On<string, int>("WeighSet", (user, fluxActuel) =>
                {
                    FluxActuel = fluxActuel;
                });
                return result;
            }
            catch (Exception)
            {
            }

            return false;
        }

        public int NombrePonts
        {
            get { return _NombrePonts; }
            set
            {
                _NombrePonts = value;
            }
        }
        public int NombreGroupesAcces
        {
            get { return _NombreGroupesAcces; }
            set
            {
                _NombreGroupesAcces = value;
                Raise("NombreGroupesAcces");
            }
        }
        public int NombreCameras
        {
            get { return _NombreCameras; }
            set
            {
                _NombreCameras = value;
                Raise("NombreCameras");
            }
        }
        public int NombrePortiquesRadioactivite
        {
            get { return _NombrePortiquesRadioactivite; }
            set
            {
                _NombrePortiquesRadioactivite = value;
                Raise("NombrePortiquesRadioactivite");
            }
        }
        public int NombreCamerasLAPI
        {
            get { return _NombreCamerasLAPI; }
            set
            {
                _NombreCamerasLAPI = value;
                Raise("NombreCamerasLAPI");
            }
        }
        public int NombreTagRFID
        {
            get { return _NombreTagRFID; }
            set
            {
                _NombreTagRFID = value;
                Raise("NombreTagRFID");
            }
        }
        public bool Facturation
        {
            get { return _Facturation; }
            set
            {
                _Facturation = value;
                Raise("Facturation");
            }
        }
        public bool SynchroMultisite
        {
            get { return _SynchroMultisite; }
            set
            {
                _SynchroMultisite = value;
                Raise("SynchroMultisite");
            }
        }
        public bool MultiSociete
        {
            get { return _MultiSociete; }
            set
            {
                _MultiSociete = value;
                Raise("MultiSociete");
            }
        }
        public List<string> Limitations
        {
            get { return _Limitations; }
            set
            {
                _Limitations = value;
                Raise("Limitations");
            }
        }
        public DateTime InitDay
        {
            get { return _InitDay; }
            set
            {
                _InitDay = value;
                Raise("InitDay");
            }
        }
        public int LimitationFlux
        {
            get { return _LimitationFlux; }
            set
            {
                _LimitationFlux = value;
                Raise("LimitationFlux");
            }
        }
    }
}

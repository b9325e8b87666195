/*
 * Builds a barrier peripheral from PMBarriere. Outside Demo licence mode it resolves the
 * configured link and creates an AutomaticSystemsPLA1300 driver for type 0 with the configured
 * station number. It also copies the opening direction and the linked borne id. In Demo mode only
 * the base values are set.
 */
using LanbeNo;
using NorreVel;
using EvbeRel.Work;
using VelvaVo.Properties;
using System;
using WorkEntities;

namespace VelvaVo.Peripheriques
{
    public class Barriere : Peripherique
    {
        public int? Borne_Id { get; protected set; }

        public int NoStation { get; protected set; } = 1;

        public int TemporisationRelais { get; protected set; } = 6000;

        public int SensPassageOuverture { get; protected set; }

        /// <summary>
        /// Pesées pour lesquelles la barrière s'ouvre (PMBarriere.SensPassageOuverture), les autres valeurs : toutes
        /// </summary>
        public enum ESensPassageOuverture { Entree = 1, Sortie = 2, Tare = 3, EntreeEtTare = 4, SortieEtTare = 5 }

        public Barriere(PMBarriere PMBarriere) : base(PMBarriere.Id,PMBarriere.Designation, PMBarriere.Actif)
        {
            if ((Api.PWLicenceApiExt.Get() as Api.PWLicenceApiExt).ModeApplication != Utils.API.ModeApplication.Demo)
            {
                if (PMBarriere.PMLiaison != null)
                    this.Liaison = GestionLiaisons.getLiaison(PMBarriere.PMLiaison.Id);
                NorreVel.Liaison Liaison = null;
                if (this.Liaison != null)
                    Liaison = this.Liaison.NorreVel;

                // NoStation is copied before the driver is built because the driver's constructor
                // takes it. Moving this line below the driver creation would give the driver the
                // default value of 1.
                this.NoStation = PMBarriere.NoStation;
                // Only type 0 has a driver. For any other Type, RalroTix is not assigned here, but
                // the opening direction and the borne id below are still copied.
                if (PMBarriere.Type == 0)
                {
                    RalroTix = new AutomaticSystemsPLA1300(this.Id, this.Designation, Liaison, NoStation, Actif);
                }

                this.SensPassageOuverture = PMBarriere.SensPassageOuverture;

                if (PMBarriere.PMBorne != null)
                {
                    Borne_Id = PMBarriere.PMBorne.Id;
                }
            }
        }

    }
}

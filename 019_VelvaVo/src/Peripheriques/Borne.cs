/*
 * Builds a terminal peripheral from PMBorne and chooses its RalroTix driver. In Demo licence mode
 * only the station and terminal numbers are copied, and a BorneDemo driver is created. Otherwise
 * the link is resolved, the option flags are copied and a driver is chosen by Type. When
 * GestionRelaisSpecifique is set, the relay delay is converted from seconds to milliseconds and
 * each configured relay number is written into the driver for its action type.
 */
using LanbeNo;
using ValmeTia;
using RalroTix;
using EvbeRel.Work;

namespace VelvaVo.Peripheriques
{
    public class Borne : Peripherique
    {
        public int NoStation { get; protected set; }

        public int NoBorne { get; protected set; } = 1;

        /// <summary>
        /// Value in milliseconds. It stays at 6000 unless GestionRelaisSpecifique is set and the
        /// configured delay is between 1 and 99 seconds.
        /// </summary>
        public int TemporisationRelais { get; protected set; } = 6000;

        public int SensPassage { get; protected set; }

        /// <summary>
        /// Sens de passage de la borne (PMBorne.SensPassage), valeurs des types de pesée
        /// </summary>
        public enum ESensPassage { Entree = 1, Sortie = 2 }

        public bool Imprimante { get; protected set; }

        public int? TypeImprimante { get; protected set; }

        public int? ImprimanteAutreBorne { get; protected set; }

        public bool LecteurBadge { get; protected set; }

        public int? TypeLecteurBadge { get; protected set; }

        public bool Barriere { get; protected set; }

        public bool FeuEntree { get; protected set; }

        public bool FeuSortie { get; protected set; }

        public bool BarriereEntree { get; protected set; }

        /// <summary>
        /// Both manual-opening relay numbers stay null unless PMBorne.GestionRelaisSpecifique is
        /// true, in which case they are copied as given.
        /// </summary>
        public int? RelaisOuvertureManuelleBarriereEntree { get; protected set; }

        public int? RelaisOuvertureManuelleBarriereSortie { get; protected set; }

        public Borne(PMBorne PMBorne) : base(PMBorne.Id, PMBorne.Designation, PMBorne.Actif)
        {
            if ((Api.PWLicenceApiExt.Get() as Api.PWLicenceApiExt).ModeApplication == Utils.API.ModeApplication.Demo)
            {
                // Demo mode copies only these two numbers. SensPassage, the option flags, Liaison
                // and the relay settings keep their defaults.
                this.NoStation = PMBorne.NoStation;
                this.NoBorne = PMBorne.NoBorne;
                RalroTix = new BorneDemo(this.Id, this.Designation, this.NoStation, this.NoBorne, this.Actif);
            }
            else
            {
                // The link is looked up before the driver switch because the drivers receive
                // this.Liaison.NorreVel, or null when no link is configured.
                if (PMBorne.PMLiaison != null)
                    this.Liaison = GestionLiaisons.getLiaison(PMBorne.PMLiaison.Id);
                this.NoStation = PMBorne.NoStation;
                this.NoBorne = PMBorne.NoBorne;
                this.SensPassage = PMBorne.SensPassage;
                this.Imprimante = PMBorne.Imprimante;
                this.TypeImprimante = PMBorne.TypeImprimante;
                this.ImprimanteAutreBorne = PMBorne.ImprimanteAutreBorne;
                this.LecteurBadge = PMBorne.LecteurBadge;
                this.TypeLecteurBadge = PMBorne.TypeLecteurBadge;
                this.Barriere = PMBorne.Barriere;
                this.FeuEntree = PMBorne.FeuEntree;
                this.FeuSortie = PMBorne.FeuSortie;
                // A null BarriereEntree in the settings counts as false.
                this.BarriereEntree = PMBorne.BarriereEntree.HasValue ? PMBorne.BarriereEntree.Value : false;
                if (PMBorne.GestionRelaisSpecifique)
                {
                    this.RelaisOuvertureManuelleBarriereEntree = PMBorne.RelaisOuvertureManuelleBarriereEntree;
                    this.RelaisOuvertureManuelleBarriereSortie = PMBorne.RelaisOuvertureManuelleBarriereSortie;
                }
                
                NorreVel.Liaison Liaison = null;
                if (this.Liaison != null)
                    Liaison = this.Liaison.NorreVel;
                // The drivers take a plain int printer type, so a missing TypeImprimante is passed
                // as 0.
                int TypeImprimante = 0;
                if (this.TypeImprimante.HasValue)
                    TypeImprimante = this.TypeImprimante.Value;
                // Types 0 and 1 both create a Vigile and differ only in the boolean passed after
                // Actif. Type 3 (Gardiane) takes no printer type. Any Type outside 0–4 leaves
                // RalroTix unassigned, and the null check further down allows for that.
                switch (PMBorne.Type)
                {
                    case 0: 
                        RalroTix = new Vigile(this.Id, this.Designation, Liaison, NoStation, NoBorne, this.Actif, false, TypeImprimante);
                        break;
                    case 1: 
                        RalroTix = new Vigile(this.Id, this.Designation, Liaison, NoStation, NoBorne, this.Actif, true, TypeImprimante);
                        break;
                    case 2: 
                        RalroTix = new Diva(this.Id, this.Designation, Liaison, NoStation, NoBorne, this.Actif, TypeImprimante);
                        break;
                    case 3: 
                        RalroTix = new Gardiane(this.Id, this.Designation, Liaison, NoStation, NoBorne, this.Actif); 
                        break;
                    case 4: 
                        RalroTix = new SentinelleDirect(this.Id, this.Designation, Liaison, NoStation, NoBorne, this.Actif, TypeImprimante);
                        break;
                }
                if (PMBorne.GestionRelaisSpecifique)
                {
                    // The setting is in seconds, so 8 becomes 8000 ms. Values outside 1–99, such
                    // as 0 or 120, keep the 6000 ms default.
                    if (PMBorne.TemporisationRelais >= 1 && PMBorne.TemporisationRelais <= 99)
                        this.TemporisationRelais = (PMBorne.TemporisationRelais * 1000);
                    // Each call maps one ETypeActionRelais to the relay number set in PMBorne for
                    // that action. All sixteen action types are written, in this order, whenever a
                    // driver exists.
                    if (RalroTix != null)
                    {
                        RalroTix.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.SeuilBas, PMBorne.RelaisSeuilBas);
                        RalroTix.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.FinPesee, PMBorne.RelaisFinPesee);
                        RalroTix.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.FinPeseeAvecTare, PMBorne.RelaisFinPeseeAvecTare);
                        RalroTix.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.FinPeseeEntree, PMBorne.RelaisFinPeseeEntree);
                        RalroTix.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.FinPeseeSortie, PMBorne.RelaisFinPeseeSortie);
                        RalroTix.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.PeseeEnCours, PMBorne.RelaisPeseeEnCours);
                        RalroTix.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.AccesAutorise, PMBorne.RelaisAccesAutorise);
                        RalroTix.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.AccesRefuse, PMBorne.RelaisAccesRefuse);
                        RalroTix.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.EnService, PMBorne.RelaisEnService);
                        RalroTix.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.EntreeValidationEntree, PMBorne.RelaisEntreeValidationEntree);
                        RalroTix.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.EntreeValidationSortie, PMBorne.RelaisEntreeValidationSortie);
                        RalroTix.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.EntreeAnnulation, PMBorne.RelaisEntreeAnnulation);
                        RalroTix.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.EntreeIdentificationEntree, PMBorne.RelaisEntreeIdentificationEntree);
                        RalroTix.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.EntreeIdentificationSortie, PMBorne.RelaisEntreeIdentificationSortie);
                        RalroTix.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.AccesAutoriseBadgeAcces, PMBorne.RelaisAccesAutoriseBadgeAcces);
                        RalroTix.EcritureNoRelaisPourUnTypeAction(ETypeActionRelais.AccesAutoriseBadgePesage, PMBorne.RelaisAccesAutoriseBadgePesage);
                    }
                }
            }
        }
    }
}

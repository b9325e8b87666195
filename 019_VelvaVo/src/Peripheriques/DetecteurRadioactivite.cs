/*
 * Drives a radioactivity detector and logs its readings as FHRadioactivite history rows. The
 * constructor chooses a driver by Type, or a DetecteurDemo in Demo licence mode, and loads this
 * detector's last stored record ordered by Numero. Each LectureDerniereMesure call reads the
 * driver and builds a record from the reading. The record is saved only when EstNouvelleMesure
 * finds it differs from DernierEnregistrement, and AlarmeEnCours is then updated. Repeated
 * communication errors cause the link to be reinitialised.
 */
using TelneTec;
using PellaBex;
using EvbeRel.Work;
using VelvaVo.Donnees;
using VelvaVo.Properties;
using System;

namespace VelvaVo.Peripheriques
{
    public class DetecteurRadioactivite : Peripherique
    {
        /// <summary>
        /// Holds the last record loaded or saved, and EstNouvelleMesure compares against it. While
        /// it is null, the next reading that is not all zero counts as new.
        /// </summary>
        private FHRadioactivite DernierEnregistrement;

        /// <summary>
        /// Counts communication errors since the last link reset. Successful reads do not reset
        /// this count.
        /// </summary>
        private int nbErreurCommunication;

        public int NoStation { get; protected set; }

        public int? SensPassagePriseMesure { get; protected set; }

        public int? Borne_Id { get; protected set; }

        /// <summary>
        /// Set from the driver's alarm flag after each successful read. EstNouvelleMesure runs
        /// before this update, so there it still holds the previous reading's state.
        /// </summary>
        public bool AlarmeEnCours { get; private set; }

        public bool AlarmeAcquittee { get; set; }

        public DetecteurRadioactivite(PMDetecteurRadioactivite PMDetecteurRadioactivite)
            : base(PMDetecteurRadioactivite.Id, PMDetecteurRadioactivite.Designation, PMDetecteurRadioactivite.Actif)
        {
            this.NoStation = PMDetecteurRadioactivite.NoStation;
            // A linked borne takes precedence: SensPassagePriseMesure is copied only when no borne
            // is configured.
            if (PMDetecteurRadioactivite.PMBorne != null)
            {
                Borne_Id = PMDetecteurRadioactivite.PMBorne.Id;
            }
            else
            {
                SensPassagePriseMesure = PMDetecteurRadioactivite.SensPassagePriseMesure;
            }
            if ((Api.PWLicenceApiExt.Get() as Api.PWLicenceApiExt).ModeApplication == Utils.API.ModeApplication.Demo)
            {
                // Demo mode forces the direction to 0, even if a value was copied above, and the
                // demo driver gets no link.
                this.SensPassagePriseMesure = 0;
                this.RalroTix = new DetecteurDemo(this.Id, this.Designation, null, NoStation, this.Actif);
            }
            else
            {
                if (PMDetecteurRadioactivite.PMLiaison != null)
                    this.Liaison = GestionLiaisons.getLiaison(PMDetecteurRadioactivite.PMLiaison.Id);
                NorreVel.Liaison Liaison = null;
                if (this.Liaison != null)
                    Liaison = this.Liaison.NorreVel;
                switch (PMDetecteurRadioactivite.Type)
                {
                    case 0: //Berthold
                        RalroTix = new BertholdGammaScan(this.Id, this.Designation, Liaison, NoStation, this.Actif);
                        break;
                    case 1: //Saphymo Andrea
                        this.RalroTix = new SaphymoAndrea(this.Id, this.Designation, Liaison, NoStation, this.Actif, false);
                        break;
                    case 2: //Saphymo CTM 304
                        this.RalroTix = new SaphymoCTM304(this.Id, this.Designation, Liaison, NoStation, this.Actif);
                        break;
                    case 3: //Canberra SYREN
                        this.RalroTix = new CanberraSYREN(this.Id, this.Designation, Liaison, this.Actif);
                        break;
                    case 4: //Saphymo Via module Es
                        // The acknowledgement relay delay is set to 3000 right after construction.
                        // The cast works because RalroTix has just been assigned this type.
                        this.RalroTix = new DetecteurViaModuleES<ioLogik>(this.Id, this.Designation, Liaison, NoStation, this.Actif);
                        ((DetecteurViaModuleES<ioLogik>)this.RalroTix).TemporisationRelaisAcquittement = 3000;
                        break;
                    case 5: //Nanotech
                        this.RalroTix = new Nanotech(this.Id, this.Designation, Liaison, NoStation, this.Actif);
                        break;
                    case 6://Berthold Multiscan
                        this.RalroTix = new BertholdMultiScan(this.Id, this.Designation, Liaison, NoStation, this.Actif);
                        break;
                }
            }
            // Any failure while loading the last record is swallowed and leaves
            // DernierEnregistrement null, so the first reading that is not all zero will be saved.
            try
            {
                DernierEnregistrement = Repository<FHRadioactivite>.GetLastOrDefaultOrder(w => w.PMDetecteurRadioactivite_Id == this.Id, z => z.Numero);
            }
            catch (Exception)
            {

            }
        }

        public void LectureDerniereMesure()
        {
            // Does nothing when there is no driver, which happens for an unknown Type, or when the
            // driver is inactive.
            if (RalroTix != null && RalroTix.Actif)
            {
                RalroTix.EReponseFonction reponse = (((Detecteur)RalroTix).LectureMesure());
                switch (reponse)
                {
                    case global::RalroTix.EReponseFonction.FonctionReussie:
                        var historique = new FHRadioactivite();
                        historique.Alarme = ((Detecteur)RalroTix).alarme;
                        historique.AlarmeVoie1 = ((Detecteur)RalroTix).alarmeVoie1;
                        historique.AlarmeVoie2 = ((Detecteur)RalroTix).alarmeVoie2;
                        historique.BruitFondSomme = ((Detecteur)RalroTix).bruitFondVoieSomme;
                        historique.BruitFondVoie1 = ((Detecteur)RalroTix).bruitFondVoie1;
                        historique.BruitFondVoie2 = ((Detecteur)RalroTix).bruitFondVoie2;
                        // The timestamp is the local time of the read, not a time reported by the
                        // detector.
                        historique.DateHeure = DateTime.Now;
                        historique.MesureMaxSomme = ((Detecteur)RalroTix).mesureMaxVoieSomme;
                        historique.MesureMaxVoie1 = ((Detecteur)RalroTix).mesureMaxVoie1;
                        historique.MesureMaxVoie2 = ((Detecteur)RalroTix).mesureMaxVoie2;
                        historique.PMDetecteurRadioactivite_Designation = this.Designation;
                        historique.PMDetecteurRadioactivite_Id = this.Id;
                        historique.SeuilAlarmeSomme = ((Detecteur)RalroTix).seuilVoieSomme;
                        historique.SeuilAlarmeVoie1 = ((Detecteur)RalroTix).seuilVoie1;
                        historique.SeuilAlarmeVoie2 = ((Detecteur)RalroTix).seuilVoie2;
                        // AlarmeAcquittee is reset for a new record, and the record becomes
                        // DernierEnregistrement only if Repository.Add succeeds. After a failed
                        // save, the same reading still counts as new on the next read.
                        if (EstNouvelleMesure(historique))
                        {
                            AlarmeAcquittee = false;
                            if (Repository<FHRadioactivite>.Add(historique))
                            {
                                DernierEnregistrement = historique;
                            }
                        }
                        AlarmeEnCours = ((Detecteur)RalroTix).alarme;
                        break;
                    case global::RalroTix.EReponseFonction.ErreurCommandeImpossible:
                        break;
                    case global::RalroTix.EReponseFonction.FonctionIndisponible:
                        break;
                    case global::RalroTix.EReponseFonction.ErreurInconnue:
                        break;
                    case global::RalroTix.EReponseFonction.ErreurCommunication:
                        break;

                }
                // For example, with PeripheriqueNbTramesErreurComMax at 3, the fourth error
                // reinitialises the link, if there is one, and resets the count to 0. The driver's
                // ErreurCommunication flag is set on every communication error.
                if (reponse == global::RalroTix.EReponseFonction.ErreurCommunication)
                {
                    nbErreurCommunication++;
                    if (nbErreurCommunication > Settings.Default.PeripheriqueNbTramesErreurComMax)
                    {
                        if (Liaison != null && Liaison.NorreVel != null)
                            Liaison.NorreVel.reinitialisation();
                        nbErreurCommunication = 0;
                    }
                    RalroTix.ErreurCommunication = true;
                }
            }
        }

        /// <summary>
        /// For the ioLogik module driver, only the rising edge of an alarm counts as new: true
        /// while the driver reports an alarm and AlarmeEnCours is still false. For other drivers,
        /// an all-zero reading with no alarm is rejected, and any reading is accepted when there is
        /// no previous record. Otherwise the reading is new if any alarm flag, maximum measurement
        /// or threshold differs from the previous record; background noise is not compared.
        /// </summary>
        public bool EstNouvelleMesure(FHRadioactivite FHRadioactivite)
        {
            if (RalroTix is DetecteurViaModuleES<ioLogik>)
            {
                if (((Detecteur)RalroTix).alarme)
                    return !AlarmeEnCours;
            }
            else if (FHRadioactivite != null)
            {
                if (!FHRadioactivite.Alarme && !FHRadioactivite.AlarmeVoie1 && !FHRadioactivite.AlarmeVoie2 && 
                    FHRadioactivite.BruitFondSomme==0 && FHRadioactivite.BruitFondVoie1==0 && FHRadioactivite.BruitFondVoie2==0 && 
                    FHRadioactivite.MesureMaxSomme==0 && FHRadioactivite.MesureMaxVoie1==0 && FHRadioactivite.MesureMaxVoie2==0 &&
                    FHRadioactivite.SeuilAlarmeSomme==0 && FHRadioactivite.SeuilAlarmeVoie1==0 && FHRadioactivite.SeuilAlarmeVoie2==0)
                    return false;
                if (DernierEnregistrement == null)
                    return true;
                if (FHRadioactivite.Alarme == DernierEnregistrement.Alarme && FHRadioactivite.AlarmeVoie1 == DernierEnregistrement.AlarmeVoie1 && FHRadioactivite.AlarmeVoie2 == DernierEnregistrement.AlarmeVoie2 &&
                    FHRadioactivite.MesureMaxSomme == DernierEnregistrement.MesureMaxSomme && FHRadioactivite.MesureMaxVoie1 == DernierEnregistrement.MesureMaxVoie1 && FHRadioactivite.MesureMaxVoie2 == DernierEnregistrement.MesureMaxVoie2 &&
                    FHRadioactivite.SeuilAlarmeSomme == DernierEnregistrement.SeuilAlarmeSomme && FHRadioactivite.SeuilAlarmeVoie1 == DernierEnregistrement.SeuilAlarmeVoie1 && FHRadioactivite.SeuilAlarmeVoie2 == DernierEnregistrement.SeuilAlarmeVoie2)
                    return false;
                else
                    return true;
            }
            // Reached for a null argument with drivers other than ioLogik, and for the ioLogik
            // driver when it reports no alarm.
            return false;
        }
    }
}

/*
 * Builds a peripheral with relays and inputs and answers polls for the state of those inputs. The
 * constructor, skipped entirely in demo mode, fetches the shared link, creates a driver for type 0
 * only and applies the optional barrier, light and relay settings. getEtatEntree keeps one
 * EtatRelaisEntree per input number in listeEntrees and returns its cached value at once, while a
 * background task refreshes it through GroupePeripherique.AMKProcessGeneral at most once every 15
 * seconds.
 */
using TelneTec;
using EvbeRel.Work;
using VelvaVo.GroupesPeripheriques;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelvaVo.Peripheriques
{
    public class ModuleES : Peripherique
    {
        private List<EtatRelaisEntree> listeEntrees = new List<EtatRelaisEntree>();

        /// <summary>
        /// Never set from the configuration, so the driver is always created with station 1.
        /// </summary>
        public int NoStation { get; protected set; } = 1;

        /// <summary>
        /// Milliseconds; stays 6000 unless a configured value of 1 to 99 seconds overrides it, e.g.
        /// 5 gives 5000.
        /// </summary>
        public int TemporisationRelais { get; protected set; } = 6000;

        public bool Barriere { get; protected set; }

        public bool FeuEntree { get; protected set; }

        public bool FeuSortie { get; protected set; }

        public ModuleES(PMModuleES PMModuleES) : base(PMModuleES.Id, PMModuleES.Designation, PMModuleES.Actif)
        {
            if ((EvbeRel.API.PWLicenceApi.Get() as Api.PWLicenceApiExt).ModeApplication != Utils.API.ModeApplication.Demo)
            {
                if (PMModuleES.PMLiaison != null)
                    Liaison = GestionLiaisons.getLiaison(PMModuleES.PMLiaison.Id);

                NorreVel.Liaison NorreVel = null;
                if (Liaison != null)
                    NorreVel = Liaison.NorreVel;

                // Any other type code leaves RalroTix null, which also skips the relay mapping
                // below.
                if (PMModuleES.Type == 0)
                {
                    RalroTix = new ioLogik(Id, Designation, NorreVel, NoStation, Actif);
                }

                // The stored flags are nullable; a null leaves the property false.
                if (PMModuleES.Barriere != null)
                    Barriere = (bool)PMModuleES.Barriere;

                if (PMModuleES.FeuEntree != null)
                    FeuEntree = (bool)PMModuleES.FeuEntree;

                if (PMModuleES.FeuSortie != null)
                    FeuSortie = (bool)PMModuleES.FeuSortie;

                // Null or false both leave the relay delay at 6000 and write no relay numbers.
                if (PMModuleES.GestionRelaisSpecifique != null)
                {
                    if ((bool)PMModuleES.GestionRelaisSpecifique == true)
                    {
                        // Temporisation en secondes (minimum : 1s, maximum : 99s, par défaut : 6s)
                        if (PMModuleES.TemporisationRelais != null)
                            if (PMModuleES.TemporisationRelais >= 1)
                                if (PMModuleES.TemporisationRelais <= 99)
                                    TemporisationRelais = (int)PMModuleES.TemporisationRelais * 1000;

                        // Besides the actions the indicator maps, this also covers forced open and
                        // closed states and the two badge-based access actions.
                        if (RalroTix != null)
                        {
                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.SeuilBas, PMModuleES.RelaisSeuilBas);

                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.FinPesee, PMModuleES.RelaisFinPesee);
                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.FinPeseeAvecTare, PMModuleES.RelaisFinPeseeAvecTare);
                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.FinPeseeEntree, PMModuleES.RelaisFinPeseeEntree);
                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.FinPeseeSortie, PMModuleES.RelaisFinPeseeSortie);

                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.PeseeEnCours, PMModuleES.RelaisPeseeEnCours);

                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.AccesAutorise, PMModuleES.RelaisAccesAutorise);
                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.AccesRefuse, PMModuleES.RelaisAccesRefuse);

                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.ForcerFerme, PMModuleES.RelaisForceFerme);
                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.ForcerOuvert, PMModuleES.RelaisForceOuvert);

                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.EnService, PMModuleES.RelaisEnService);

                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.EntreeValidationEntree, PMModuleES.RelaisEntreeValidationEntree);
                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.EntreeValidationSortie, PMModuleES.RelaisEntreeValidationSortie);

                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.EntreeAnnulation, PMModuleES.RelaisEntreeAnnulation);
                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.EntreeIdentificationEntree, PMModuleES.RelaisEntreeIdentificationEntree);
                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.EntreeIdentificationSortie, PMModuleES.RelaisEntreeIdentificationSortie);

                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.AccesAutoriseBadgeAcces, PMModuleES.RelaisAccesAutoriseBadgeAcces);
                            RalroTix.EcritureNoRelaisPourUnTypeAction(global::RalroTix.ETypeActionRelais.AccesAutoriseBadgePesage, PMModuleES.RelaisAccesAutoriseBadgePesage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the last known state of input NoRelais without waiting for the device. The first
        /// call for a number creates an entry that starts false, so it returns false even if the
        /// input is active; later calls see the value written by the background read. An exception
        /// in the lookup returns false.
        /// </summary>
        public bool getEtatEntree(GroupePeripherique GroupePeripherique, int NoRelais)
        {
            bool ret = false;

            try
            {
                EtatRelaisEntree etatRelaisEntree = listeEntrees.FirstOrDefault(w => w.numero == NoRelais);

                bool lireEntree = false;
                if (etatRelaisEntree == null)
                {
                    etatRelaisEntree = new EtatRelaisEntree(NoRelais);
                    listeEntrees.Add(etatRelaisEntree);
                    lireEntree = true;
                }
                else if ((DateTime.Now - etatRelaisEntree.dateMaj).TotalSeconds > 15)
                {
                    // 15 secondes d'écart max entre 2 interrogations de l'état de l'entrée
                    lireEntree = true;
                }

                if (lireEntree == true)
                {
                    // The timestamp is set before the task starts, so polls arriving while a read
                    // is pending do not start another one.
                    etatRelaisEntree.dateMaj = DateTime.Now;
                    Task Tache = new Task(() =>
                    {
                        // Without a command processor no read happens and the cached value stays
                        // as it was.
                        if (GroupePeripherique.AMKProcessGeneral != null)
                        {
                            bool Reponse = false;
                            // The array carries the input number and a result slot; the command
                            // runs the driver's LectureEntree method found by name, and the second
                            // slot is read back after success.
                            object[] Parametres = new object[] {NoRelais, Reponse};

                            ZennoTor.GestionPeripheriques.CommandePeripherique CommandePeripherique =
                                    new ZennoTor.GestionPeripheriques.CommandePeripherique(RalroTix as TelneTec.ModuleES,
                                                                                                (RalroTix as TelneTec.ModuleES).GetType().GetMethod("LectureEntree"),
                                                                                                Parametres, false);

                            // On failure actif keeps its old value while dateMaj has already
                            // moved, so the next attempt waits another 15 seconds.
                            if (GroupePeripherique.AMKProcessGeneral.ExecuteCommandePeripherique(CommandePeripherique, 1000) == true)
                            {
                                Object[] res = CommandePeripherique.Parametres as Object[];
                                etatRelaisEntree.actif = Convert.ToBoolean(res[1]);
                            }
                        }
                    });
                    Tache.Start();
                }

                // Returns before the task finishes, so the value comes from an earlier read.
                return etatRelaisEntree.actif;
            }
            catch (Exception)
            {
            }

            return ret;
        }
    }
}

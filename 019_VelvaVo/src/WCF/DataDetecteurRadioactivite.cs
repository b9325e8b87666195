/*
 * Builds a WCF data-contract snapshot of a radioactivity detector from a DetecteurRadioactivite
 * whose RalroTix is a PellaBex.Detecteur. The executing assembly's ProductVersion decides between
 * two sources. When the version contains "20.12", only Alarme is filled, from an input of the
 * first ModuleES in the detector's device group. Otherwise alarm flags, background, threshold and
 * peak values for the two channels and the sum channel are copied from the detector. Fields not
 * filled by the chosen path keep their defaults.
 */
using VelvaVo.GroupesPeripheriques;
using VelvaVo.Peripheriques;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace VelvaVo.WCF
{
    [DataContract]
    public class DataDetecteurRadioactivite
    {
        [DataMember]
        public string Type;
        [DataMember]
        public bool ErreurCommunication;
        [DataMember]
        public bool Alarme;
        [DataMember]
        public bool AlarmeVoie1;
        [DataMember]
        public bool AlarmeVoie2;
        [DataMember]
        public bool AlarmeVoieSomme;
        [DataMember]
        public bool AlarmeAcquittee;
        [DataMember]
        public decimal BruitFondVoie1;
        [DataMember]
        public decimal BruitFondVoie2;
        [DataMember]
        public decimal BruitFondVoieSomme;
        [DataMember]
        public decimal SeuilVoie1;
        [DataMember]
        public decimal SeuilVoie2;
        [DataMember]
        public decimal SeuilVoieSomme;
        [DataMember]
        public decimal MesureMaxVoie1;
        [DataMember]
        public decimal MesureMaxVoie2;
        [DataMember]
        public decimal MesureMaxVoieSomme;

        /// <summary>
        /// A null wrapper, a null RalroTix or a RalroTix of another type leaves every field at its
        /// default.
        /// </summary>
        public DataDetecteurRadioactivite(DetecteurRadioactivite DetecteurRadioactivite)
        {
            if (DetecteurRadioactivite != null && DetecteurRadioactivite.RalroTix != null)
            {
                PellaBex.Detecteur detecteur = DetecteurRadioactivite.RalroTix as PellaBex.Detecteur;
                if (detecteur != null)
                {
                    bool alarmeParModuleES = false;
                    // If the version info cannot be read, the exception is swallowed and the
                    // direct-read path below is used.
                    try
                    {
                        if (FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion.Contains("20.12"))
                        {
                            alarmeParModuleES = true;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // Type is set on both paths.
                    Type = detecteur.GetType().ToString();

                    // On this path ErreurCommunication, the per-channel values and AlarmeAcquittee
                    // stay false or zero unless the lookup throws.
                    if (alarmeParModuleES)
                    {
                        try
                        {
                            // The group is found by the detector's Id; a null group leaves Alarme
                            // false with no error flagged.
                            GroupePeripherique groupe = GestionGroupesPeripheriques.getGroupePeripheriqueSelonPeripherique<DetecteurRadioactivite>(DetecteurRadioactivite.Id);
                            if (groupe != null)
                            {
                                // The is test below also guards against FirstOrDefault returning
                                // null when the group has no ModuleES.
                                Peripherique peripherique = groupe.ListePeripheriques.Where(p => p is ModuleES).FirstOrDefault();
                                if (peripherique is ModuleES)
                                {
                                    // The module reads input 6 of this group.
                                    Alarme = (peripherique as ModuleES).getEtatEntree(groupe, 6);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception during the lookup or the input read is reported as a
                            // communication error, with Alarme left false.
                            ErreurCommunication = true;
                        }
                    }
                    else
                    {
                        ErreurCommunication = detecteur.ErreurCommunication;
                        Alarme = detecteur.alarme;
                        AlarmeVoie1 = detecteur.alarmeVoie1;
                        AlarmeVoie2 = detecteur.alarmeVoie2;
                        AlarmeVoieSomme = detecteur.alarmeVoieSomme;
                        BruitFondVoie1 = detecteur.bruitFondVoie1;
                        BruitFondVoie2 = detecteur.bruitFondVoie2;
                        BruitFondVoieSomme = detecteur.bruitFondVoieSomme;
                        SeuilVoie1 = detecteur.seuilVoie1;
                        SeuilVoie2 = detecteur.seuilVoie2;
                        SeuilVoieSomme = detecteur.seuilVoieSomme;
                        MesureMaxVoie1 = detecteur.mesureMaxVoie1;
                        MesureMaxVoie2 = detecteur.mesureMaxVoie2;
                        MesureMaxVoieSomme = detecteur.mesureMaxVoieSomme;
                        // This flag comes from the wrapper DetecteurRadioactivite, not from the
                        // PellaBex detector.
                        AlarmeAcquittee = DetecteurRadioactivite.AlarmeAcquittee;
                    }
                }
            }
        }

        /// <summary>
        /// Leaves every field at its default: null Type, false flags and zero measurements.
        /// </summary>
        public DataDetecteurRadioactivite()
        {
        }
    }
}

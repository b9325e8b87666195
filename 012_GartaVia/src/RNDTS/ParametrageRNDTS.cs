/*
 * Loads, repairs and saves the RNDTS settings kept in a JSON file beside the running assembly,
 * through one shared ParametrageRNDTS created on first use by GetInstance. The private constructor
 * reads the file into a ParametrageInterfaceRNDTS or, when the file is absent, builds defaults for
 * activity "1" and writes them at once. The getters for the three integer settings treat a
 * negative value as unset, fill in defaults and persist them, and GetParametrageActivite adds and
 * saves a default entry for an unknown activity id. Every write first renames the current file to
 * an _OLD copy, and reading and writing share one lock with a 250 ms wait. The remaining classes
 * give the serialized shape: per-activity settings, their field-mapping templates and two value
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;

using Newtonsoft.Json;
using System.Threading;

namespace GartaVia.RNDTS
{
    /// <summary>
    /// Shared access point to the deserialized settings; every public method works on
    /// parametrageInterfaceRNDTS and returns null or -1 when it is null.
    /// </summary>
    public class ParametrageRNDTS
    {
        /// <summary>
        /// The assembly's folder plus "GartaVia.json"; CodeBase is a URI, so it goes through
        /// Uri.LocalPath to become a file system path before taking the directory.
        /// </summary>
        public static string fichierParam { get; private set; } = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "GartaVia.json");
        
        /// <summary>
        /// Filled lazily by GetInstance and kept for the life of the process, so the file is read
        /// at most once per process and later edits on disk are not reloaded.
        /// </summary>
        private static ParametrageRNDTS Instance = null;

        /// <summary>
        /// Stays null when the file exists but the lock could not be taken within 250 ms, or when
        /// the JSON deserializes to null; the getters then return -1 or null.
        /// </summary>
        public ParametrageInterfaceRNDTS parametrageInterfaceRNDTS { get; set; }

        /// <summary>
        /// The first call runs the constructor, which reads or creates the file; every later call
        /// returns the same object.
        /// </summary>
        public static ParametrageRNDTS GetInstance()
        {
            if (Instance == null) {  Instance = new ParametrageRNDTS();}
            return Instance;
        }
        /// <summary>
        /// Picks a value list by type name, matched against typeof(...).Name, so only
        /// "CodeQualificationRNDTS" and "TypeIdentificationRNDTS" give a result. Any other name, or
        /// settings that failed to load, gives null. The same two names appear after "#" in the
        /// template strings of ParametrageDechetNonDangereux.
        /// </summary>
        public EnumRNDTS getEnumRNDTS(string typeEnum)
        {
            EnumRNDTS enumRNDTS = null;
            if (parametrageInterfaceRNDTS != null)
            {
                // Plain string equality, so the match is case-sensitive: "codequalificationrndts"
                // returns null.
                if (typeEnum == typeof(CodeQualificationRNDTS).Name)
                {
                    enumRNDTS = parametrageInterfaceRNDTS.CodeQualificationRNDTS;
                }
                else if (typeEnum == typeof(TypeIdentificationRNDTS).Name)
                {
                    enumRNDTS = parametrageInterfaceRNDTS.TypeIdentificationRNDTS;
                }
            }
            return enumRNDTS;
        }

        /// <summary>
        /// Per-instance lock held around both reading in the constructor and writing in
        /// sauvegardeFichierParametrage, each waiting at most 250 ms to get it.
        /// </summary>
        private object lockFichier = new object();
        /// <summary>
        /// Private so that instances come only from GetInstance.
        /// </summary>
        private ParametrageRNDTS()
        {
            if (File.Exists(fichierParam))
            {
                // If the lock is not obtained within 250 ms the file is not read at all and
                // parametrageInterfaceRNDTS remains null.
                if (Monitor.TryEnter(lockFichier, 250))
                {
                    try
                    {
                        using (StreamReader strLecture = File.OpenText(fichierParam))
                        {
                            if (strLecture != null)
                            {
                                String strContenuFichier = strLecture.ReadToEnd();

                                // Integer properties missing from the JSON keep the -1 set by the
                                // parameterless constructor, which the getters below later replace
                                // with defaults.
                                parametrageInterfaceRNDTS = JsonConvert.DeserializeObject(strContenuFichier, typeof(ParametrageInterfaceRNDTS)) as ParametrageInterfaceRNDTS;

                                strLecture.Close();
                            }
                        }
                    }
                    finally { Monitor.Exit(lockFichier); }
                }
            }
            else
            {
                // First run with no file: seeds one inactive activity entry with id "1", both
                // value lists and the integers 20, 20 and 5, then writes them so the file exists
                // from then on.
                parametrageInterfaceRNDTS = new ParametrageInterfaceRNDTS("1");
                sauvegardeFichierParametrage();
            }
        }
        /// <summary>
        /// Replaces every negative integer setting with its default (NbPeseesPaquet 20,
        /// IntervalleSecondesPaquet 20, IntervalleMinutesDefautServeur 5) in one pass and writes
        /// the file only if at least one changed. Example: a JSON without IntervalleSecondesPaquet
        /// loads it as -1; the first getter call sets it to 20 and saves, and later calls read 20
        /// with no save.
        /// </summary>
        private void majParametrageInterfaceRNDTS()
        {
            // Computed before the defaults are applied, because afterwards nothing is negative and
            // the save would always be skipped.
            bool sauvegarde = parametrageInterfaceRNDTS.NbPeseesPaquet < 0 || parametrageInterfaceRNDTS.IntervalleSecondesPaquet < 0 || parametrageInterfaceRNDTS.IntervalleMinutesDefautServeur < 0;

            if (parametrageInterfaceRNDTS.NbPeseesPaquet < 0) parametrageInterfaceRNDTS.NbPeseesPaquet = 20;
            if (parametrageInterfaceRNDTS.IntervalleSecondesPaquet < 0) parametrageInterfaceRNDTS.IntervalleSecondesPaquet = 20;
            if (parametrageInterfaceRNDTS.IntervalleMinutesDefautServeur < 0) parametrageInterfaceRNDTS.IntervalleMinutesDefautServeur = 5;

            if (sauvegarde) sauvegardeFichierParametrage();
        }
        /// <summary>
        /// Returns the stored value, replaced by its default first if negative, or -1 when no
        /// settings are loaded; the other two getters follow the same pattern.
        /// </summary>
        public int getNbPeseesPaquet()
        {
            if (parametrageInterfaceRNDTS != null)
            {
                // The repair covers all three integers at once, not only this one, and saves them
                // together.
                if (parametrageInterfaceRNDTS.NbPeseesPaquet < 0) majParametrageInterfaceRNDTS();
                return parametrageInterfaceRNDTS.NbPeseesPaquet;
            }
            else return -1;
        }
        public int getIntervalleSecondesPaquet()
        {
            if (parametrageInterfaceRNDTS != null)
            {
                if (parametrageInterfaceRNDTS.IntervalleSecondesPaquet < 0) majParametrageInterfaceRNDTS();
                return parametrageInterfaceRNDTS.IntervalleSecondesPaquet;
            }
            else return -1;
        }
        public int getIntervalleMinutesDefautServeur()
        {
            if (parametrageInterfaceRNDTS != null)
            {
                if (parametrageInterfaceRNDTS.IntervalleMinutesDefautServeur < 0) majParametrageInterfaceRNDTS();
                return parametrageInterfaceRNDTS.IntervalleMinutesDefautServeur;
            }
            else return -1;
        }
        /// <summary>
        /// Looks up the entry whose PAActivite_Id equals id exactly; with duplicates in the file
        /// the first one wins. An unknown id gets a new default entry (inactive, empty UserKey and
        /// IdEtablissement) that is appended and saved, so each new id requested adds a lasting
        /// entry. Returns null only when no settings are loaded.
        /// </summary>
        public ParametrageDechetNonDangereux GetParametrageActivite(string id)
        {
            ParametrageDechetNonDangereux parametragActivite = null;
            if (parametrageInterfaceRNDTS != null)
            {
                parametragActivite = parametrageInterfaceRNDTS.parametragesDechetNonDangereux.FirstOrDefault<ParametrageDechetNonDangereux>(w => w.PAActivite_Id == id);
                if (parametragActivite == null)
                {
                    parametragActivite = new ParametrageDechetNonDangereux(id);
                    parametrageInterfaceRNDTS.parametragesDechetNonDangereux.Add(parametragActivite);
                    // Saved right away so the new entry is present in the file even if nothing
                    // else changes later.
                    sauvegardeFichierParametrage();
                }
            }
            return parametragActivite;
        }

        /// <summary>
        /// Writes parametrageInterfaceRNDTS as indented JSON after keeping the current file as the
        /// _OLD copy, which replaces any earlier backup. Any exception is logged and printed to the
        /// console but not rethrown, so callers carry on with the in-memory values whatever ended
        /// up on disk.
        /// </summary>
        private void sauvegardeFichierParametrage()
        {
            try
            {
                // If the lock stays busy for 250 ms the save is skipped without any log entry.
                if (Monitor.TryEnter(lockFichier, 250))
                {
                    try
                    {
                        // Example: "...\GartaVia.json" becomes "...\GartaVia_OLD.json".
                        String fichierOLD = fichierParam.Replace(".json", "_OLD.json");
                        if (File.Exists(fichierParam))
                        {
                            // File.Move throws when the destination already exists, so the
                            // previous backup is removed first.
                            if (File.Exists(fichierOLD)) File.Delete(fichierOLD);
                            File.Move(fichierParam, fichierOLD);
                        }

                        // Only public properties are written; the private backing properties of
                        // ParametrageInterfaceRNDTS do not appear in the file.
                        String strContenuFichier = JsonConvert.SerializeObject(parametrageInterfaceRNDTS, Newtonsoft.Json.Formatting.Indented);
                        
                        // The old file has been moved away or never existed, so OpenWrite creates
                        // a fresh file here instead of overwriting the start of a longer one.
                        using (FileStream streamWriter = File.OpenWrite(fichierParam))
                        {
                            if (streamWriter != null)
                            {
                                // Encoding.UTF8.GetBytes emits no byte-order mark, so the file
                                // begins directly with the JSON text.
                                byte[] octetsContenu = System.Text.Encoding.UTF8.GetBytes(strContenuFichier);
                                streamWriter.Write(octetsContenu, 0, octetsContenu.Length);

                                streamWriter.Close();
                            }
                        }
                    }
                    finally  { Monitor.Exit(lockFichier);  }
                }
            }
            catch (Exception ex)
            {
                FichierLog.EcrireMessageFichierLog("ParametrageRNDTS.sauvegardeFichierParametrage Exception.", ex.Message);
                Console.WriteLine(ex.Message);
            }
        }
    }
    
    /// <summary>
    /// Root object of the JSON file: the activity entries, the two value lists and three integer
    /// settings where -1 means unset.
    /// </summary>
    public class ParametrageInterfaceRNDTS
    {
        /// <summary>
        /// Created by the initializer so the list is never null; since the setter is private,
        /// Newtonsoft adds the JSON items to this existing list when deserializing.
        /// </summary>
        private List<ParametrageDechetNonDangereux> _parametragesDechetNonDangereux = new List<ParametrageDechetNonDangereux>();

        public List<ParametrageDechetNonDangereux> parametragesDechetNonDangereux
        {
            get { return _parametragesDechetNonDangereux; }
            private set { _parametragesDechetNonDangereux = value; }
        }
        private TypeIdentificationRNDTS _TypeIdentificationRNDTS = new TypeIdentificationRNDTS();
        public TypeIdentificationRNDTS TypeIdentificationRNDTS
        {
            get { return _TypeIdentificationRNDTS; }
            set { _TypeIdentificationRNDTS = value; }
        }
        private CodeQualificationRNDTS _CodeQualificationRNDTS = new CodeQualificationRNDTS();
        public CodeQualificationRNDTS CodeQualificationRNDTS
        {
            get { return _CodeQualificationRNDTS; }
            set { _CodeQualificationRNDTS = value; }
        }
        /// <summary>
        /// Private backing property that starts at -1, the unset marker the ParametrageRNDTS
        /// getters replace; being private it is not serialized, only NbPeseesPaquet is.
        /// </summary>
        private int _NbPeseesPaquet { get; set; } = -1;
        public int NbPeseesPaquet
        {
            get { return _NbPeseesPaquet; }
            set { _NbPeseesPaquet = value; }
        }
        private int _IntervalleSecondesPaquet { get; set; } = -1;
        public int IntervalleSecondesPaquet
        {
            get { return _IntervalleSecondesPaquet; }
            set { _IntervalleSecondesPaquet = value; }
        }
        private int _IntervalleMinutesDefautServeur { get; set; } = -1;
        public int IntervalleMinutesDefautServeur
        {
            get { return _IntervalleMinutesDefautServeur; }
            set { _IntervalleMinutesDefautServeur = value; }
        }

        /// <summary>
        /// Used when deserializing: leaves the integers at -1 and the activity list empty, so
        /// loaded values come only from the file.
        /// </summary>
        public ParametrageInterfaceRNDTS() { }
        /// <summary>
        /// Builds the full default set written on first run: one activity entry for PAActiviteId,
        /// five TypeIdentificationRNDTS values and four CodeQualificationRNDTS values numbered from
        /// 0 in list order, and the three integers.
        /// </summary>
        public ParametrageInterfaceRNDTS(string PAActiviteId)
        {
            parametragesDechetNonDangereux = new List<ParametrageDechetNonDangereux> { new ParametrageDechetNonDangereux(PAActiviteId) };
            TypeIdentificationRNDTS = new TypeIdentificationRNDTS
            {
                Value = new List<ValeurEnumRNDTS>
                {
                    new ValeurEnumRNDTS { noPowerWeight = 0, valeurRNDTS = "ENTREPRISE_FR" }
                    , new ValeurEnumRNDTS { noPowerWeight = 1, valeurRNDTS = "ASSOCIATION" }
                    , new ValeurEnumRNDTS { noPowerWeight = 2, valeurRNDTS = "ENTREPRISE_UE" }
                    , new ValeurEnumRNDTS { noPowerWeight = 3, valeurRNDTS = "ENTREPRISE_HORS_UE" }
                    , new ValeurEnumRNDTS { noPowerWeight = 4, valeurRNDTS = "PERSONNE_PHYSIQUE" }
                }
            };

            CodeQualificationRNDTS = new CodeQualificationRNDTS
            {
                Value = new List<ValeurEnumRNDTS>
                {
                      new ValeurEnumRNDTS {noPowerWeight = 0,valeurRNDTS = "ELIMINATION" } ,
                      new ValeurEnumRNDTS {noPowerWeight = 1,valeurRNDTS = "RECYCLAGE" } ,
                      new ValeurEnumRNDTS { noPowerWeight = 2,valeurRNDTS = "REUTILISATION" } ,
                      new ValeurEnumRNDTS {noPowerWeight = 3,valeurRNDTS = "VALORISATION"}
                }
            };
            IntervalleMinutesDefautServeur = 5;
            IntervalleSecondesPaquet = 20;
            NbPeseesPaquet = 20;
        }
    }
    /// <summary>
    /// Settings for one activity, found by PAActivite_Id, with two separate template sets in
    /// DonneesEntrant and DonneesSortant; Sens is not set by the constructor and stays null.
    /// </summary>
    public class ParametrageDechetNonDangereux
    {
        public string UserKey { get; set; }
        public string UrlBase { get; set; }
        public string IdEtablissement { get; set; }
        public string PAActivite_Id { get; set; }
        public bool Actif { get; set; }
        public string Sens { get; set; }
        public ParametrageDonneesDechetNonDangereux DonneesEntrant { get; set; }
        public ParametrageDonneesDechetNonDangereux DonneesSortant { get; set; }

        /// <summary>
        /// Defaults for a new activity: Actif false, empty UserKey and IdEtablissement, a preset
        /// UrlBase, and two template sets holding the same values.
        /// </summary>
        public ParametrageDechetNonDangereux(string PAActiviteId)
        {
            PAActivite_Id = PAActiviteId;
            Actif = false;
            UserKey = "";
            IdEtablissement = "";
            UrlBase = "https://rndts-preprod.brgm-rec.fr:443/";
            // Template values are stored as plain text: "$Name" or "$A.B" forms, "#EnumName:Name"
            // forms whose EnumName is one of the two EnumRNDTS class names, the literal "@T", or
            // "" for a field left blank. This class does not interpret them.
            DonneesEntrant = new ParametrageDonneesDechetNonDangereux
            {
                  identifiantMetier = "$Numero"
                , codeDechet = "$FGCodeNomenclatureDechet_Id"
                , codeDechetBale = ""
                , codeTraitement = "$FGCodeTraitementDechet_Id"
                , codeUnite = "@T"
                , communes_codeInsee = "$FHMouvement_Commune.FGCommune_CodeInsee"
                , communes_libelle = "$FHMouvement_Commune.FGCommune_Ville"
                , courtier_numeroRecipisse = "$FGNegociant_Recepisse"
                , courtier_raisonSociale = "$FGNegociant_Designation"
                , courtier_numeroIdentification = "$FGNegociant_Siret"
                , courtier_type = "#TypeIdentificationRNDTS:FGNegociant_TypeIdentification"
                , createdDate = ""
                , createdYearUtc = ""
                , createdBy_prenom = ""
                , createdBy_nom = ""
                , dechetPOP = "$FGProduit_PolluantOrganiquePersistant"
                , denominationUsuelle = "$FGProduit_Designation"
                , ecoOrganisme_raisonSociale = ""
                , ecoOrganisme_numeroIdentification = ""
                , etablissement_fonctionnelId = ""
                , etablissement_raisonSociale = ""
                , id = ""
                , lastModifiedDate = ""
                , lastModifiedBy_prenom = ""
                , lastModifiedBy_nom = ""
                , numeroDocument = ""
                , numeroNotification = ""
                , numeroSaisie = ""
                , producteur_numeroIdentification = "$FGChantier_Siret"
                , producteur_raisonSociale = "$FGChantier_Designation"
                , producteur_adresse_codePostal = "$FGChantier_CodePostal"
                , producteur_adresse_commune = "$FGChantier_Ville"
                , producteur_adresse_libelle = "$FGChantier_Adresse1"
                , producteur_adresse_pays = "$FGChantier_FGPays_Id"
                , producteur_type = "#TypeIdentificationRNDTS:FGChantier_TypeIdentification"
                , quantite = "$PoidsNet"
                , transporteurs_raisonSociale = "$FGTransporteur_Designation"
                , transporteurs_numeroIdentification = "$FGTransporteur_Siren"
                , transporteurs_adresse_codePostal = "$FGTransporteur_CodePostal"
                , transporteurs_adresse_commune = "$FGTransporteur_Ville"
                , transporteurs_adresse_libelle = "$FGTransporteur_Adresse1"
                , transporteurs_adresse_pays = "$FGTransporteur_FGPays_Id"
                , transporteurs_numeroRecepisse = "$FGTransporteur_Recepisse"
                , transporteurs_type = "#TypeIdentificationRNDTS:FGTransporteur_TypeIdentification"
                , dateReception = "$DateHeure"
                , expediteur_adressePriseEnCharge = ""
                , expediteur_raisonSociale = "$FGOrigine_Designation"
                , expediteur_numeroIdentification = "$FGOrigine_Siret"
                , expediteur_adresse_codePostal = "$FGOrigine_CodePostal"
                , expediteur_adresse_commune = "$FGOrigine_Ville"
                , expediteur_adresse_libelle = "$FGOrigine_Adresse1"
                , expediteur_adresse_pays = "$FGOrigine_FGPays_Id"
                , expediteur_type = "#TypeIdentificationRNDTS:FGOrigine_TypeIdentification"
                , heurePeseeDechet = "$DateHeure"
                , dateExpedition = "$DateHeure"
                , destinataire_adresseDestination = ""
                , destinataire_raisonSociale = "$FGDestination_Designation"
                , destinataire_numeroIdentification = "$FGDestination_Siret"
                , destinataire_adresse_codePostal = "$FGDestination_CodePostal"
                , destinataire_adresse_commune = "$FGDestination_Ville"
                , destinataire_adresse_libelle = "$FGDestination_Adresse1"
                , destinataire_adresse_pays = "$FGDestination_FGPays_Id"
                , destinataire_type = "#TypeIdentificationRNDTS:FGDestination_TypeIdentification"
                , etablissementOrigine_adressePriseEnCharge = ""
                , etablissementOrigine_adresse_codePostal = "$FGOrigine_CodePostal"
                , etablissementOrigine_adresse_commune = "$FGOrigine_Ville"
                , etablissementOrigine_adresse_libelle = "$FGOrigine_Adresse1"
                , etablissementOrigine_adresse_pays = "$FGOrigine_FGPays_Id"
                , codeQualification = "#CodeQualificationRNDTS:FGCodeTraitementDechet_Qualification"
            };
            // Same values as DonneesEntrant but a separate instance, so changing one set in memory
            // leaves the other untouched.
            DonneesSortant = new ParametrageDonneesDechetNonDangereux
            {
                  identifiantMetier = "$Numero"
                , codeDechet = "$FGCodeNomenclatureDechet_Id"
                , codeDechetBale = ""
                , codeTraitement = "$FGCodeTraitementDechet_Id"
                , codeUnite = "@T"
                , communes_codeInsee = "$FHMouvement_Commune.FGCommune_CodeInsee"
                , communes_libelle = "$FHMouvement_Commune.FGCommune_Ville"
                , courtier_numeroRecipisse = "$FGNegociant_Recepisse"
                , courtier_raisonSociale = "$FGNegociant_Designation"
                , courtier_numeroIdentification = "$FGNegociant_Siret"
                , courtier_type = "#TypeIdentificationRNDTS:FGNegociant_TypeIdentification"
                , createdDate = ""
                , createdYearUtc = ""
                , createdBy_prenom = ""
                , createdBy_nom = ""
                , dechetPOP = "$FGProduit_PolluantOrganiquePersistant"
                , denominationUsuelle = "$FGProduit_Designation"
                , ecoOrganisme_raisonSociale = ""
                , ecoOrganisme_numeroIdentification = ""
                , etablissement_fonctionnelId = ""
                , etablissement_raisonSociale = ""
                , id = ""
                , lastModifiedDate = ""
                , lastModifiedBy_prenom = ""
                , lastModifiedBy_nom = ""
                , numeroDocument = ""
                , numeroNotification = ""
                , numeroSaisie = ""
                , producteur_numeroIdentification = "$FGChantier_Siret"
                , producteur_raisonSociale = "$FGChantier_Designation"
                , producteur_adresse_codePostal = "$FGChantier_CodePostal"
                , producteur_adresse_commune = "$FGChantier_Ville"
                , producteur_adresse_libelle = "$FGChantier_Adresse1"
                , producteur_adresse_pays = "$FGChantier_FGPays_Id"
                , producteur_type = "#TypeIdentificationRNDTS:FGChantier_TypeIdentification"
                , quantite = "$PoidsNet"
                , transporteurs_raisonSociale = "$FGTransporteur_Designation"
                , transporteurs_numeroIdentification = "$FGTransporteur_Siren"
                , transporteurs_adresse_codePostal = "$FGTransporteur_CodePostal"
                , transporteurs_adresse_commune = "$FGTransporteur_Ville"
                , transporteurs_adresse_libelle = "$FGTransporteur_Adresse1"
                , transporteurs_adresse_pays = "$FGTransporteur_FGPays_Id"
                , transporteurs_numeroRecepisse = "$FGTransporteur_Recepisse"
                , transporteurs_type = "#TypeIdentificationRNDTS:FGTransporteur_TypeIdentification"
                , dateReception = "$DateHeure"
                , expediteur_adressePriseEnCharge = ""
                , expediteur_raisonSociale = "$FGOrigine_Designation"
                , expediteur_numeroIdentification = "$FGOrigine_Siret"
                , expediteur_adresse_codePostal = "$FGOrigine_CodePostal"
                , expediteur_adresse_commune = "$FGOrigine_Ville"
                , expediteur_adresse_libelle = "$FGOrigine_Adresse1"
                , expediteur_adresse_pays = "$FGOrigine_FGPays_Id"
                , expediteur_type = "#TypeIdentificationRNDTS:FGOrigine_TypeIdentification"
                , heurePeseeDechet = "$DateHeure"
                , dateExpedition = "$DateHeure"
                , destinataire_adresseDestination = ""
                , destinataire_raisonSociale = "$FGDestination_Designation"
                , destinataire_numeroIdentification = "$FGDestination_Siret"
                , destinataire_adresse_codePostal = "$FGDestination_CodePostal"
                , destinataire_adresse_commune = "$FGDestination_Ville"
                , destinataire_adresse_libelle = "$FGDestination_Adresse1"
                , destinataire_adresse_pays = "$FGDestination_FGPays_Id"
                , destinataire_type = "#TypeIdentificationRNDTS:FGDestination_TypeIdentification"
                , etablissementOrigine_adressePriseEnCharge = ""
                , etablissementOrigine_adresse_codePostal = "$FGOrigine_CodePostal"
                , etablissementOrigine_adresse_commune = "$FGOrigine_Ville"
                , etablissementOrigine_adresse_libelle = "$FGOrigine_Adresse1"
                , etablissementOrigine_adresse_pays = "$FGOrigine_FGPays_Id"
                , codeQualification = "#CodeQualificationRNDTS:FGCodeTraitementDechet_Qualification"
            };
        }
    }
    /// <summary>
    /// One string per output field, each holding a template from ParametrageDechetNonDangereux; the
    /// property names are also the JSON keys in the settings file.
    /// </summary>
    public class ParametrageDonneesDechetNonDangereux
    {
        public string identifiantMetier { get; set; }
        public string codeDechet { get; set; }
        public string codeDechetBale { get; set; }
        public string codeTraitement { get; set; }
        public string codeUnite { get; set; }
        public string communes_codeInsee { get; set; }
        public string communes_libelle { get; set; }
        public string courtier_numeroRecipisse { get; set; }
        public string courtier_raisonSociale { get; set; }
        public string courtier_numeroIdentification { get; set; }
        public string courtier_type { get; set; }
        public string createdDate { get; set; }
        public string createdYearUtc { get; set; }
        public string createdBy_prenom { get; set; }
        public string createdBy_nom { get; set; }
        public string dechetPOP { get; set; }
        public string denominationUsuelle { get; set; }
        public string ecoOrganisme_raisonSociale { get; set; }
        public string ecoOrganisme_numeroIdentification { get; set; }
        public string etablissement_fonctionnelId { get; set; }
        public string etablissement_raisonSociale { get; set; }
        public string id { get; set; }
        public string lastModifiedDate { get; set; }
        public string lastModifiedBy_prenom { get; set; }
        public string lastModifiedBy_nom { get; set; }
        public string numeroDocument { get; set; }
        public string numeroNotification { get; set; }
        public string numeroSaisie { get; set; }
        public string producteur_numeroIdentification { get; set; }
        public string producteur_raisonSociale { get; set; }
        public string producteur_adresse_codePostal { get; set; }
        public string producteur_adresse_commune { get; set; }
        public string producteur_adresse_libelle { get; set; }
        public string producteur_adresse_pays { get; set; }
        public string producteur_type { get; set; }
        public string quantite { get; set; }
        public string transporteurs_raisonSociale { get; set; }
        public string transporteurs_numeroIdentification { get; set; }
        public string transporteurs_adresse_codePostal { get; set; }
        public string transporteurs_adresse_commune { get; set; }
        public string transporteurs_adresse_libelle { get; set; }
        public string transporteurs_adresse_pays { get; set; }
        public string transporteurs_numeroRecepisse { get; set; }
        public string transporteurs_type { get; set; }
        public string dateReception { get; set; }
        public string expediteur_adressePriseEnCharge { get; set; }
        public string expediteur_raisonSociale { get; set; }
        public string expediteur_numeroIdentification { get; set; }
        public string expediteur_adresse_codePostal { get; set; }
        public string expediteur_adresse_commune { get; set; }
        public string expediteur_adresse_libelle { get; set; }
        public string expediteur_adresse_pays { get; set; }
        public string expediteur_type { get; set; }
        public string heurePeseeDechet { get; set; }
        public string dateExpedition { get; set; }
        public string destinataire_adresseDestination { get; set; }
        public string destinataire_raisonSociale { get; set; }
        public string destinataire_numeroIdentification { get; set; }
        public string destinataire_adresse_codePostal { get; set; }
        public string destinataire_adresse_commune { get; set; }
        public string destinataire_adresse_libelle { get; set; }
        public string destinataire_adresse_pays { get; set; }
        public string destinataire_type { get; set; }
        public string etablissementOrigine_adressePriseEnCharge { get; set; }
        public string etablissementOrigine_adresse_codePostal { get; set; }
        public string etablissementOrigine_adresse_commune { get; set; }
        public string etablissementOrigine_adresse_libelle { get; set; }
        public string etablissementOrigine_adresse_pays { get; set; }
        public string codeQualification { get; set; }
    }

    /// <summary>
    /// One entry of a value list: an integer paired with a text value; the defaults number entries
    /// from 0 in order.
    /// </summary>
    public class ValeurEnumRNDTS
    {
        public int noPowerWeight { get; set; }
        public string valeurRNDTS { get; set; }
    }
    /// <summary>
    /// Common base so getEnumRNDTS can return either value list through one type; Value starts as
    /// an empty list rather than null.
    /// </summary>
    public abstract class EnumRNDTS
    {
        public List<ValeurEnumRNDTS> Value { get { return _Value; } set{ _Value = value; } }
        private List<ValeurEnumRNDTS> _Value = new List<ValeurEnumRNDTS>();
    }
    /// <summary>
    /// Exists as its own type so getEnumRNDTS can tell the lists apart by class name.
    /// </summary>
    public class TypeIdentificationRNDTS : EnumRNDTS
    {
    }
    /// <summary>
    /// Same role as TypeIdentificationRNDTS, selected by the name "CodeQualificationRNDTS".
    /// </summary>
    public class CodeQualificationRNDTS : EnumRNDTS
    {
    }
}

/*
 * Keeps every model, every pack and the single mail/FTP configuration in one cached
 * CombinedExportedData, loaded from JSON files on the first GetAll. Add, Update and Delete first
 * change the cached lists, then write or delete the object's file, named after its Id, in the
 * folder that ExportBase.Dir gives for its type. Lookups search the cache only, so files changed
 * on disk after the first load are not seen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using PWExportModel.Models;

namespace PWExportService.Apis
{
    /// <summary>
    /// Modèles, packs et configuration mail/FTP : un fichier JSON chacun dans les dossiers Models, Packs et Config
    /// du dossier du service ; GetAll donne le seul CombinedExportedData vivant, tenu à jour
    /// </summary>
    public class RWExportFiles
    {
        private static RWExportFiles _Instance;

        /// <summary>
        /// Files live beside the executing assembly, whatever the working directory is.
        /// </summary>
        private readonly string _Dossier = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

        private CombinedExportedData _Data;

        private RWExportFiles()
        {
        }

        public static RWExportFiles Get()
        {
            if (_Instance == null)
                _Instance = new RWExportFiles();
            return _Instance;
        }

        public CombinedExportedData GetAll()
        {
            // Loaded once; later calls return the same object, so a caller that changes it changes
            // the cache. BaseExportTypes is a separate list copied from the file types.
            if (_Data == null)
                _Data = new CombinedExportedData
                {
                    Models = Lire<Model>(),
                    Packs = Lire<Pack>(),
                    EMailConfig = Lire<Config>().FirstOrDefault(),
                    ExportTypes = FilesType2.GetFilesType(),
                    BaseExportTypes = new List<string>(FilesType2.GetFilesType()),
                    ExportPeriods = DataPeriod.GetDataPeriods(),
                };
            return _Data;
        }

        /// <summary>
        /// Ajoute ob (remplace celui de même Id) ; crush : remplace aussi les autres de sa sorte (la configuration est unique)
        /// </summary>
        public void Add<T>(T ob, bool crush) where T : ExportBase
        {
            // ToList is needed because Delete changes the lists being enumerated. Each removed
            // object also loses its file, so with crush only ob's file is left for its type, and
            // Add(config, true) leaves a single configuration file.
            foreach (T old in Tous().OfType<T>().Where(w => crush || w.Id == ob.Id).ToList())
                Delete(old);
            if (ob is Config config)
                GetAll().EMailConfig = config;
            else
                Liste<T>().Add(ob);
            // The file is written even when ob replaced nothing.
            Ecrire(ob);
        }

        public void Update<T>(T ob) where T : ExportBase
        {
            if (ob is Config config)
                GetAll().EMailConfig = config;
            else
            {
                // Matched by Id; an unknown Id is appended, so Update also works as an insert.
                int index = Liste<T>().FindIndex(w => w.Id == ob.Id);
                if (index >= 0)
                    Liste<T>()[index] = ob;
                else
                    Liste<T>().Add(ob);
            }
            Ecrire(ob);
        }

        public void Delete<T>(T ob) where T : ExportBase
        {
            if (ob is Config)
            {
                // The current configuration is cleared only when the Ids match, but the file for
                // ob's Id is deleted in either case.
                if (GetAll().EMailConfig != null && GetAll().EMailConfig.Id == ob.Id)
                    GetAll().EMailConfig = null;
            }
            else
                Liste<T>().RemoveAll(w => w.Id == ob.Id);
            File.Delete(Chemin<T>(ob));
        }

        /// <summary>
        /// Retire le modèle des packs qui l'exportent ; rend ces packs
        /// </summary>
        public List<Pack> RemoveReference(Model model)
        {
            // Packs whose Models list is null are skipped.
            List<Pack> packs = GetAll().Packs.Where(w => w.Models != null && w.Models.Any(m => m.Id == model.Id)).ToList();
            foreach (Pack pack in packs)
            {
                pack.Models.RemoveAll(m => m.Id == model.Id);
                // Only the packs are rewritten here; the model's own file is left as it is.
                Ecrire(pack);
            }
            return packs;
        }

        /// <summary>
        /// Par son Id ou son nom
        /// </summary>
        public T Get<T>(string idOrName) where T : ExportBase
        {
            // The Id is compared in its string form; the first match wins, in the order models,
            // packs, configuration.
            return Tous().OfType<T>().FirstOrDefault(w => w.Id.ToString() == idOrName || w.Name == idOrName);
        }

        private IEnumerable<ExportBase> Tous()
        {
            return GetAll().Models.Cast<ExportBase>().Concat(GetAll().Packs).Concat(new ExportBase[] { GetAll().EMailConfig }.Where(w => w != null));
        }

        private List<T> Liste<T>() where T : ExportBase
        {
            // Any T other than Model gets the pack list; the public methods handle Config before
            // reaching this.
            return (List<T>)(object)(typeof(T) == typeof(Model) ? (object)GetAll().Models : GetAll().Packs);
        }

        private string Chemin<T>(T ob) where T : ExportBase
        {
            // A pack with Id 7 is stored as "7.json" in the pack folder under the service folder.
            return Path.Combine(_Dossier, ExportBase.Dir<T>(), ob.Id + ".json");
        }

        private void Ecrire<T>(T ob) where T : ExportBase
        {
            // The folder is created first so that the first object of its type can be written.
            Directory.CreateDirectory(Path.Combine(_Dossier, ExportBase.Dir<T>()));
            File.WriteAllText(Chemin(ob), JsonConvert.SerializeObject(ob, Formatting.Indented));
        }

        private List<T> Lire<T>() where T : ExportBase
        {
            string dossier = Path.Combine(_Dossier, ExportBase.Dir<T>());
            if (!Directory.Exists(dossier))
                return new List<T>();
            // Every .json file in the folder becomes one object; a folder that does not exist
            // gives an empty list.
            return Directory.GetFiles(dossier, "*.json").Select(w => JsonConvert.DeserializeObject<T>(File.ReadAllText(w))).ToList();
        }
    }
}

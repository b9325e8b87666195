using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PWExportModel.Models;

namespace PWExportService.Apis
{
    /// <summary>
    /// Formats d'export spécifiques (PWExportSpe) : chargés au démarrage, ajoutés aux types de fichiers, appelés à l'export
    /// </summary>
    public class PWExportSpeApi
    {
        private static PWExportSpeApi _Instance;

        public Dictionary<string, Tpl> ExportTypes { get; } = new Dictionary<string, Tpl>(global::PWExportSpe.Apis.PWExportSpeApi.ExportTypes);

        private PWExportSpeApi()
        {
            FilesType2.Add(ExportTypes.Keys.ToArray());
        }

        public static PWExportSpeApi Get()
        {
            if (_Instance == null)
                _Instance = new PWExportSpeApi();
            return _Instance;
        }

        /// <summary>
        /// Fichier du format typeExport fait des lignes de la table du modèle
        /// </summary>
        public MemoryStream Call(string typeExport, IList data, Model model)
        {
            return ExportTypes[typeExport].Method.Invoke(null, new object[] { data }) as MemoryStream;
        }
    }
}

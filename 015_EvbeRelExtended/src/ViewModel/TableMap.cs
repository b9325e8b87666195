using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EvbeRel.API;
using EvbeRel.Param;
using EvbeRel.Work;

namespace EvbeRel.Extended.ViewModel
{
    /// <summary>
    /// Les colonnes d'un mouvement qui reprennent un fichier (PGFichier.Table) : FGTiers donne FGTiers_Id, FGTiers_Designation...
    /// Conteneurs, remorques et essieux sont des lignes du mouvement (plusieurs par mouvement).
    /// </summary>
    public class TableMap
    {
        private static readonly Dictionary<string, string[]> ColonnesLignes = new Dictionary<string, string[]>
        {
            { "FGContainer", new[] { "FGContainer_Id", "FGContainer_Tare" } },
            { "FGRemorque", new[] { "FGRemorque_Id", "FGRemorque_Tare" } },
            { "FHPesees_Essieu", new[] { "Ordre", "Poids" } }
        };

        public string Table { get; private set; }

        /// <summary>Libellé du fichier : celui de l'utilisateur (Z_PersoTable), sinon celui du dictionnaire.</summary>
        public string Message { get; private set; }

        /// <summary>Plusieurs lignes par mouvement.</summary>
        public bool IsMultiple { get; private set; }

        public List<ColumnMap> ColumnMaps { get; } = new List<ColumnMap>();

        /// <summary>Type de la fiche du fichier (EvbeRel.Work).</summary>
        public Type Type { get; private set; }

        /// <summary>Table du mouvement dont les colonnes reprennent le fichier.</summary>
        public string RefTableName { get; private set; } = "FHPesees";

        /// <summary>Image du fichier (ressource).</summary>
        public string Image { get { return Table; } }

        /// <summary>Filtre propre au fichier (Expression&lt;Func&lt;T, bool&gt;&gt;) ; aucun par défaut.</summary>
        public dynamic Expr { get; private set; }

        /// <summary>Fiches liées à la fiche (propriétés de navigation vers d'autres fichiers).</summary>
        public List<string> UnderToLoad { get; } = new List<string>();

        /// <summary>Les fiches liées ne sont reprises que lorsqu'il n'y en a qu'une.</summary>
        public bool UnderToLoadIfSingle { get; private set; }

        public static TableMap GetTable(string table)
        {
            TableMap tableMap = new TableMap { Table = table, Message = Libelle(table), Type = typeof(workEntities).Assembly.GetType("EvbeRel.Work." + table) };
            if (tableMap.Type != null)
                tableMap.UnderToLoad.AddRange(tableMap.Type.GetProperties().Where(w => w.PropertyType.Name.StartsWith("FG") && w.PropertyType.IsClass && w.Name != table).Select(w => w.Name));
            string[] colonnesLignes;
            if (ColonnesLignes.TryGetValue(table, out colonnesLignes))
            {
                tableMap.IsMultiple = true;
                tableMap.RefTableName = table == "FHPesees_Essieu" ? table : "FHMouvement_" + table.Substring(2);
                foreach (string colonne in colonnesLignes)
                    tableMap.ColumnMaps.Add(new ColumnMap
                    {
                        ColumnName = colonne,
                        ColumnMapObject = colonne.StartsWith(table + "_") ? colonne.Substring(table.Length + 1) : colonne,
                        Message = colonne == colonnesLignes[0] ? tableMap.Message : colonne,
                        IsReference = colonne == colonnesLignes[0],
                        TakeInTicket = true
                    });
            }
            else
            {
                string prefixe = table + "_";
                foreach (PropertyInfo propriete in typeof(FHMouvement).GetProperties().Where(w => w.Name.StartsWith(prefixe)))
                {
                    string champ = propriete.Name.Substring(prefixe.Length);
                    tableMap.ColumnMaps.Add(new ColumnMap
                    {
                        ColumnName = propriete.Name,
                        ColumnMapObject = champ,
                        Message = champ == "Id" ? tableMap.Message : champ,
                        IsReference = champ == "Id",
                        IsValeurEnSaisieLibre = champ == "Designation",
                        TakeInTicket = champ == "Id" || champ == "Designation"
                    });
                }
            }
            return tableMap;
        }

        private static string Libelle(string table)
        {
            using (workEntities work = new workEntities())
            {
                Z_PersoTable persoTable = work.Z_PersoTable.FirstOrDefault(w => w.Table == table);
                if (persoTable != null && !string.IsNullOrWhiteSpace(persoTable.Libelle))
                    return persoTable.Libelle;
            }
            using (paramsEntities param = new paramsEntities())
            {
                PDicoTable dicoTable = param.PDicoTable.FirstOrDefault(w => w.RefTable == table);
                if (dicoTable != null)
                    return Messages.getMessage(dicoTable.PMessage_Id);
            }
            return table;
        }
    }
}

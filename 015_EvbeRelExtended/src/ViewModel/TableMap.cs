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

        /// <summary>La table des fiches (PDicoTable.RefTable) et son type d'entité.</summary>
        public string RefTableName => Table;
        public Type Type => typeof(workEntities).Assembly.GetType(typeof(FHMouvement).Namespace + "." + Table);

        /// <summary>Ressource de l'icône du fichier.</summary>
        public string Image => Table;

        /// <summary>Filtre propre au fichier pour ses recherches (Expression&lt;Func&lt;T, bool&gt;&gt;), aucun par défaut.</summary>
        public dynamic Expr { get; set; }

        /// <summary>Fichiers qu'une fiche référence (propriétés de navigation) : leurs barres de recherche se remplissent avec elle.</summary>
        public List<string> UnderToLoad => Type == null ? new List<string>() : Type.GetProperties()
            .Where(w => w.PropertyType.Namespace == Type.Namespace && w.PropertyType.Name == w.Name).Select(w => w.Name).ToList();

        /// <summary>Fichiers qu'une fiche donne par une liste quand elle n'en a qu'un (fichier, nom de la liste).</summary>
        public List<Tuple<string, string>> UnderToLoadIfSingle => Type == null ? new List<Tuple<string, string>>() : Type.GetProperties()
            .Where(w => w.PropertyType.IsGenericType && typeof(System.Collections.IEnumerable).IsAssignableFrom(w.PropertyType))
            .SelectMany(w => w.PropertyType.GetGenericArguments()[0].GetProperties()
                .Where(z => z.PropertyType.Namespace == Type.Namespace && z.PropertyType.Name == z.Name && z.PropertyType != Type)
                .Select(z => Tuple.Create(z.Name, w.Name))).ToList();

        /// <summary>La fiche que le mouvement référence (colonne de référence), ou null.</summary>
        public static object ObjectFromItem(string table, FHMouvement mouvement)
        {
            TableMap tableMap = GetTable(table);
            ColumnMap reference = tableMap.ColumnMaps.FirstOrDefault(w => w.IsReference);
            object id = reference == null ? null : typeof(FHMouvement).GetProperty(reference.ColumnName)?.GetValue(mouvement);
            if (id == null || tableMap.Type == null) return null;
            using (workEntities work = new workEntities())
                return work.Set(tableMap.Type).Find(id);
        }

        /// <summary>La valeur que le mouvement garde du fichier : la saisie libre, ou la référence pour un objet complet.</summary>
        public static object PropertyValueFromItem(string table, FHMouvement mouvement, bool fullObject)
        {
            TableMap tableMap = GetTable(table);
            ColumnMap colonne = tableMap.ColumnMaps.FirstOrDefault(w => w.IsValeurEnSaisieLibre);
            if (colonne == null || fullObject) colonne = tableMap.ColumnMaps.FirstOrDefault(w => w.IsReference);
            return colonne == null ? null : typeof(FHMouvement).GetProperty(colonne.ColumnName)?.GetValue(mouvement);
        }

        public static TableMap GetTable(string table)
        {
            TableMap tableMap = new TableMap { Table = table, Message = Libelle(table) };
            string[] colonnesLignes;
            if (ColonnesLignes.TryGetValue(table, out colonnesLignes))
            {
                tableMap.IsMultiple = true;
                foreach (string colonne in colonnesLignes)
                    tableMap.ColumnMaps.Add(new ColumnMap
                    {
                        ColumnName = colonne,
                        Message = colonne == colonnesLignes[0] ? tableMap.Message : colonne,
                        IsReference = colonne == colonnesLignes[0],
                        TakeInTicket = true,
                        ColumnMapObject = colonne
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
                        Message = champ == "Id" ? tableMap.Message : champ,
                        IsReference = champ == "Id",
                        TakeInTicket = champ == "Id" || champ == "Designation",
                        ColumnMapObject = champ,
                        IsValeurEnSaisieLibre = champ == "Designation"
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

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
                        Message = champ == "Id" ? tableMap.Message : champ,
                        IsReference = champ == "Id",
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

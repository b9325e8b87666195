/*
 * Builds a process-wide list of Model descriptions, one for each window-list row in the params
 * database, each with its Field entries. Set must run before GetTable or GetTables, since both
 * read _Instance without a null check. init loads the active Z_PersoTable rows once, and for each
 * window list takes the id, label and icon from the first active row with the same table, or else
 * from the list itself. SetTable then turns that choice into a Model, and SetColumn maps each
 * matching column to a Field.
 */
using PWExportModel;
using PWExportModel.ETTModels;
using PWExportModel.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PWExportApp.APIs
{
    public class MapItemApi
    {
        private static MapItemApi _Instance { get; set; }
        private List<Model> MapTables = new List<Model>();

        private MapItemApi()
        {
            init();
        }

        public static void Set()
        {
            if (_Instance == null)
                _Instance = new MapItemApi();
        }

        /// <summary>
        /// Name holds the chosen Id, so the lookup matches on that Id; returns null when nothing
        /// matches.
        /// </summary>
        public static Model GetTable(string name)
            => _Instance.MapTables.FirstOrDefault(w => w.Name == name);

        /// <summary>
        /// Returns the stored list itself, so changes made by a caller show up in every later
        /// lookup.
        /// </summary>
        public static List<Model> GetTables()
            => _Instance.MapTables;

        private void init()
        {
            EvbeRel.Work.workEntities entitiesWork = new EvbeRel.Work.workEntities();
            EvbeRel.Param.paramsEntities entitiesParams = new EvbeRel.Param.paramsEntities();


            // Loaded into memory once so the per-list lookup below runs without further queries;
            // inactive rows are left out, so their lists fall back to their own values.
            List<EvbeRel.Work.Z_PersoTable> Z_Perso = entitiesWork.Z_PersoTable.Where(w => w.Actif).ToList();

            List<EvbeRel.Param.PFenetre_Liste> pFenetre_Listes = entitiesParams.PFenetre_PFenetre_Liste.ToList();
            foreach (var pFenetre_List in pFenetre_Listes)
            {
                Model tableMap = null;
                EvbeRel.Work.Z_PersoTable persoTable = null;
                // When several active rows share a table, the first one wins.
                var perso = Z_Perso.FirstOrDefault(w => w.Table == pFenetre_List.RefTable);
                if (perso != null)
                {
                    persoTable = new EvbeRel.Work.Z_PersoTable()
                    {
                        Id = perso.Id,
                        Libelle = perso.Libelle,
                        Icone = perso.Icone,
                        Actif = perso.Actif,
                        Table = perso.Table,
                    };
                    Console.WriteLine(perso.Libelle);

                }

                else
                {
                    var lib = EvbeRel.API.Messages.getMessage(pFenetre_List.PMessage_Id, false);
                    persoTable = new EvbeRel.Work.Z_PersoTable()
                    {
                        Id = pFenetre_List.Id,
                        Table = pFenetre_List.RefTable,
                        Libelle = lib,
                        Icone = pFenetre_List.Icone,
                    };
                    Console.WriteLine(lib);
                }
                tableMap = SetTable(persoTable, pFenetre_List);
                MapTables.Add(tableMap);
            }
            // The contexts are disposed only after the loop because SetTable walks pFenetre_List's
            // related entities.
            entitiesWork.Dispose();
            entitiesParams.Dispose();
        }



        private Model SetTable(EvbeRel.Work.Z_PersoTable persoTable, EvbeRel.Param.PFenetre_Liste pFenetre_List)
        {
            var table = new Model
            {
                Id = Guid.NewGuid(),
                Name = persoTable.Id,
                TypeRef = persoTable.Table,
                ListRef = persoTable.Id,
                Fields = new List<Field>(),
                Filter = pFenetre_List.FiltreCache,
            };
            // A blank label from either source triggers a fresh message lookup by the list's
            // message id.
            if (string.IsNullOrWhiteSpace(persoTable.Libelle))
                table.Message = EvbeRel.API.Messages.getMessage(pFenetre_List.PMessage_Id, false);
            else
                table.Message = persoTable.Libelle;

            string[] forbidenTypes = { "truc" };
            // Keeps only columns whose ElementParent is this list, skipping fields whose type id
            // is in forbidenTypes; the order follows the dictionary fields, not Ordre.
            List<EvbeRel.Param.PColonne> parsColumns = pFenetre_List.PDicoTable.PDicoChamp
                .Where(w => !forbidenTypes.Contains(w.PTypeChamp_Id))
                .SelectMany(z => z.PColonne.Where(w => w.ElementParent == pFenetre_List.Id)).ToList();

            foreach (var column in parsColumns)
                table.Fields.Add(SetColumn(column));

            // Null when no field has type "DateTime"; with several, the first one is used.
            table.DateField = table.Fields.FirstOrDefault(w => w.Type == "DateTime");
            return table;
        }

        private Field SetColumn(EvbeRel.Param.PColonne colonne)
        {
            var message = EvbeRel.API.Messages.getMessage(colonne.PDicoChamp.PMessage_Id, false);

            var field = new Field
            {
                Column = colonne.RefChamp,
                Text = message,
                Length = colonne.Taille,
                Position = colonne.Ordre ?? 0,
                Path = colonne.RefChemin,
                Type = colonne.PDicoChamp.PTypeChamp_Id,
            };

            return field;
        }
    }
}

/*
 * Builds, per entity type T, a list of searchable columns with display labels found by reflection,
 * then fills each column's value from a given T instance for display. SetMapping reads the table
 * map and dictionary tables for T's name and turns each column map into an ItemSearchModel holding
 * the property chain to follow. It also turns each name in UnderToLoad into a relational entry.
 * getMapping calls SetMapping while TypeOfT is still unset, writes the current item's values into
 * the shared ObjectT of those models, and returns them wrapped in new collections. Because the
 * fields are static in a generic class, each closed T keeps its own mapping.
 */
using EvbeRel.Extended.ViewModel;
using EvbeRel.Param;
using EvbeRel.Repositories;
using EvbeRel.Work;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using PW.Frames.LorriraFramesModel;
using PW.Frames.LorriraFramesViewModel;
using EvbeRel.API;

namespace PW.Frames.LorriraFramesApi
{
  public class ItemSearchApi<T>: EvbeRel.MVVM.Notify
    {
        
        /// <summary>
        /// Stored in ObjectT when a value is null or cannot be read, so a loaded item yields an
        /// empty string rather than null; null is kept for the no-item case.
        /// </summary>
        private const string DONNEEVIDE = "";
        static Type _TypeOfT;
        internal static TableMap TableMap;
        internal static PDicoTable Table, TableRef;
        internal static Type TypeOfT { get => _TypeOfT; set => _TypeOfT = value; }
        static List<ItemSearchModel> _Properties = new List<ItemSearchModel>();

        /// <summary>
        /// Column entries built by SetMapping, which only appends, so the list grows again if
        /// SetMapping runs a second time for the same T.
        /// </summary>
        public static List<ItemSearchModel> Properties
        {
            get => _Properties;
            set => _Properties = value;
        }

        static List<ItemSearchModel> _RelationnalProperties = new List<ItemSearchModel>();
        /// <summary>
        /// Entries for related objects named in UnderToLoad; each holds a single property of T
        /// whose value's CalcReference is shown.
        /// </summary>
        public static List<ItemSearchModel> RelationnalProperties { get => _RelationnalProperties;
            set => _RelationnalProperties = value; }

        /// <summary>
        /// Must run before getMapping reads the lists, and getMapping calls it while TypeOfT is
        /// null. Table is the dictionary entry for T's own name and TableRef the one for the map's
        /// reference table, so display labels come from TableRef, matched by column name.
        /// </summary>
        public static void SetMapping()
        {
            TypeOfT = typeof(T);
            TableMap = TableMap.GetTable(TypeOfT.Name);
            Table = Repo<paramsEntities, PDicoTable>.findElement(w => w.RefTable == TypeOfT.Name);
            TableRef = Repo<paramsEntities, PDicoTable>.findElement(w => w.RefTable == TableMap.RefTableName);

            var props = TypeOfT.GetProperties().Where(w => TableMap.ColumnMaps.Select(z => z.ColumnMapObject).Contains(w.Name)).ToList();

            foreach (var item in TableMap.ColumnMaps)
            {

                var libelle = Messages.getMessage(TableRef.PDicoChamp.FirstOrDefault(w => w.RefChamp == item.ColumnName).PMessage_Id);
                var but = libelle;
                try
                {
                    if (!item.ColumnMapObject.Contains("."))
                        but = Messages.getMessage(Table.PDicoChamp.FirstOrDefault(w => w.RefChamp == item.ColumnMapObject).PMessage_Id);
                }
                catch (Exception) { }
                // Long labels are cut to their first 20 characters plus an ellipsis, so a
                // 26-character label becomes 23 characters.
                if (libelle != null && libelle.Length > 20) libelle = string.Format("{0}...", new string(libelle.Take(20).ToArray()));

                var length = 255;

                try
                {
                    PropertyInfo propinfo = FUniPeseeViewModel.FHPeseesProperties.FirstOrDefault(w => w.Name == item.ColumnName);
                    if (propinfo != null)
                    {
                        var attr = propinfo.GetCustomAttributes(typeof(StringLengthAttribute), false).Cast<StringLengthAttribute>().SingleOrDefault();
                        if (attr != null)
                        {
                            var len = attr.MaximumLength;
                            if (len > 0)
                            {
                                length = len;
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }


                // A mapped name without a dot is a direct property of T, giving one PropertyInfo
                // and no Path.
                if (!item.ColumnMapObject.Contains("."))
                {

                    Properties.Add(new ItemSearchModel()
                    {
                        Libelle = (libelle),
                        Path = null,
                        Property = new ObservableCollection<PropertyInfo>(new[] { TypeOfT.GetProperties().FirstOrDefault(w => w.Name == item.ColumnMapObject) }.ToList())
                    });
                }
                else
                {

                    // A dotted name is a path through navigation properties, kept in Path; its
                    // PropertyInfo chain is resolved hop by hop, each on the previous property's
                    // type.
                    var tmp = new ItemSearchModel() { Libelle = (libelle), Path = item.ColumnMapObject };
                    tmp.Property = new ObservableCollection<PropertyInfo>();
                    var tmps = item.ColumnMapObject.Split('.');
                    var pi = TypeOfT.GetProperty(tmps[0]);
                    var pib = TypeOfT.GetProperty(tmps[0]);
                    tmp.Property.Add(pib);
                    // For "Client.Adresse.Ville" the loop runs twice, adding Adresse on Client's
                    // type and then Ville on Adresse's type, which gives three entries.
                    while (tmps.Skip(1).Count() > 0)
                    {


                        tmps = tmps.Skip(1).ToArray();
                        pi = pi.PropertyType.GetProperty(tmps.FirstOrDefault());
                        tmp.Property.Add(pi);
                    }
                    ItemSearchApi<T>.Properties.Add(tmp);

                }
                
            }

            foreach (var item in TableMap.UnderToLoad)
            {
                // The label comes from the related table's dictionary entry when it has a message
                // id; otherwise it is empty.
                var tableR = Repo<paramsEntities, PDicoTable>.findElement(w => w.RefTable == item); 
                string Libelle = null;
                if (tableR != null && tableR.PMessage_Id.HasValue)
                    Libelle = Messages.getMessage(tableR.PMessage_Id);
                else
                    Libelle = "";

                RelationnalProperties.Add(new ItemSearchModel() { Libelle = 
                    Libelle
                    , Path = 
                    null
                    , 
                    Property = new ObservableCollection<PropertyInfo>(new[] { TypeOfT.GetProperty(item) }.ToList())
                });
            }
        }

        /// <summary>
        /// Returns null when no table map exists for T's name. The returned collections hold the
        /// same ItemSearchModel objects as the static lists, so a later call overwrites ObjectT on
        /// models already handed out.
        /// </summary>
        public static ItemsSearchModel getMapping(T itemT)
        {
            if (TableMap.GetTable(typeof(T).Name) != null)
            {
                if (TypeOfT is null)
                    SetMapping();

                if (itemT != null)
                {
               
                    foreach (var ism in Properties)
                    {
                        // A one-entry chain is read directly, and null becomes the empty
                        // placeholder.
                        if (ism.Property.Count == 1)
                        {
                            var obj = ism.Property[0].GetValue(itemT);
                            ism.ObjectT = obj != null ? obj : DONNEEVIDE;
                        }
                        else if (ism.Property.Count > 1)
                        {
                            PropertyInfo pi = null;
                            var value = ism.Property[0].GetValue(itemT);
                            // Walks the chain and stops reading once a hop yields null, so a
                            // missing intermediate object gives the placeholder instead of an
                            // exception.
                            foreach (var pi2 in ism.Property.Skip(1))
                            {
                                pi = pi2;
                                if (value != null)
                                value = pi2.GetValue(value);
                            }
                            if (value == null)
                                ism.ObjectT = DONNEEVIDE;
                            else
                            {
                                ism.ObjectT = value;
                                // Long path values are cut to 30 characters plus an ellipsis, so a
                                // 40-character text shows as 33 characters.
                                if (ism.ObjectT.ToString().Length > 30)
                                    ism.ObjectT = string.Format("{0}...", new string(ism.ObjectT.ToString().Take(30).ToArray()));

                            }
                        }
                    }



                    foreach (var ism in RelationnalProperties)
                    {
                        var value = ism.Property[0].GetValue(itemT);
                        if (value != null)
                        {

                            try
                            {
                                // LIMITE COPIE
                                int LimitCopie = 25;
                                // CalcReference is resolved at run time through dynamic; a value
                                // without it throws, and the catch below shows the placeholder.
                                // Text over 25 characters is cut the same way.
                                ism.ObjectT = ((dynamic)value).CalcReference;

                                if (ism.ObjectT.ToString().Length > LimitCopie)
                                    ism.ObjectT = string.Format("{0}...", new string(ism.ObjectT.ToString().Take(LimitCopie).ToArray()));

                            }
                            catch (Exception)
                            {

                                ism.ObjectT = DONNEEVIDE;
                            }
                        }
                        else
                        {

                            ism.ObjectT = DONNEEVIDE;

                        }


                    }
                    
                }
                else
                {

                    // With no item, ObjectT is reset to null on every entry, so no values from the
                    // previous item remain.
                    foreach (var ism in Properties)
                    {
                        ism.ObjectT = null;
                    }
                    foreach (var ism in RelationnalProperties)
                    {
                        ism.ObjectT = null;
                    }

                }



                var resultat = new ItemsSearchModel()
                {
                    ItemSearchModels = new ObservableCollection<ItemSearchModel>(Properties),
                    RelationnalItemSearchModels = new ObservableCollection<ItemSearchModel>(RelationnalProperties)
                };
                try
                {
                    // The overall label is the item's CalcReference when it can be read; for a
                    // null item or a type without it the failure is ignored and Libelle keeps its
                    // default.
                    resultat.Libelle = ((dynamic)itemT).CalcReference;

                }
                catch (Exception)
                {

                }

                return resultat;

            }
            return null;
        }
    }
}

/*
 * Builds a printable layout for one FHApport by appending positioned text blocks, frames and an
 * optional logo to the TKObjet list of a TKTicket. A New factory creates the instance and calls
 * fill. fill reads the print settings, scales every position and font size for formats 1 and 2,
 * then calls ajoutObjetsTKTicket once, or twice for format 2, where the second copy is shifted to
 * the right. ajoutObjetsTKTicket draws a header, then sections driven by the activity's
 * PAActivite_Fichier_Apport entries and TableMap metadata, then container, trailer and detail
 * lines, moving a running vertical position down as it goes. The static reflection helpers turn
 * chosen properties into text, and the static property arrays and JustTabLines flag are shared by
 * every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using EvbeRel.Work;
using EvbeRel;
using EvbeRel.API;

namespace EvbeRel.Extended.ViewModel
{
    /// <summary>
    /// Holds one layout in TKTicket; positions appear to be in centimetres, and every size is
    /// multiplied by multiplicateurPosition before it is stored.
    /// </summary>
    public class ApportRDLC
    {
        /// <summary>
        /// Public properties of FHApport, read once when the type initialises; the section loop
        /// looks up the reference column's property here by name.
        /// </summary>
        public static PropertyInfo[] FHApportProperties = typeof(FHApport).GetProperties();
        public static PropertyInfo[] FHMouvement_ContainerProperties = typeof(FHMouvement_Container).GetProperties();
        public static PropertyInfo[] FHMouvement_RemorqueProperties = typeof(FHMouvement_Remorque).GetProperties();
        /// <summary>
        /// Static and shared by all instances. When true, each section prints one row whose value
        /// joins every TakeInTicket column. When false, it prints the reference value and then one
        /// smaller row per other TakeInTicket column.
        /// </summary>
        public static bool JustTabLines = true;

        /// <summary>
        /// Set by fill from fHApport.PAActivite; the header and the section loops read the
        /// designation, address, logo and file list from it.
        /// </summary>
        public PAActivite PAActivite { get; set; }

        /// <summary>
        /// Returns null when fHApport or its PAActivite is null, so callers must check the result;
        /// otherwise it returns a filled instance.
        /// </summary>
        public static ApportRDLC New(FHApport fHApport, PAActivite_Impression pAActivite_Impression)
        {
            ApportRDLC apportRDLC = null;
            if (fHApport != null && fHApport.PAActivite != null)
            {
                apportRDLC = new ApportRDLC();
                if (apportRDLC != null) apportRDLC.fill(fHApport, pAActivite_Impression);
            }
            return apportRDLC;
        }

        /// <summary>
        /// Builds the instance through ApportRDLCTKTicket with the given ticket and fills it.
        /// fHApport is not checked here, and fill reads fHApport.PAActivite at once, so fHApport
        /// must not be null.
        /// </summary>
        public static ApportRDLC New(FHApport fHApport, TKTicket tKTicket, PAActivite_Impression pAActivite_Impression)
        {
            ApportRDLC apportRDLC = new ApportRDLCTKTicket(tKTicket);
            if (apportRDLC != null) apportRDLC.fill(fHApport, pAActivite_Impression);
            return apportRDLC;
        }
        public bool DonneeMetrologique { get; set; } = false;
        /// <summary>
        /// Default target ticket: portrait, Cambria font, format 4. Every object of the layout is
        /// appended to its TKObjet list.
        /// </summary>
        public TKTicket TKTicket { get; set; } = new TKTicket()
        {
            Paysage = false,
            Font = "Cambria",
            Format = 4,
        };

        public PAActivite_Impression PAActivite_Impression { get; set; } = null;

        /// <summary>
        /// Running image id starting at 5000. Each ajoutObjetsTKTicket call takes one value, so
        /// with format 2 the two copies get 5000 and 5001.
        /// </summary>
        private int idImage = 5000;
        /// <summary>
        /// 0 gives one full-size copy, 1 gives one copy at 70 %, and 2 gives two copies at 70 %
        /// side by side. Any other value is handled like 0.
        /// </summary>
        protected int typeFormatTicket = 0;
        /// <summary>
        /// Factor applied to every Left, Top, Width and Height: 1 by default, 0.7 for formats 1 and
        /// 2.
        /// </summary>
        protected decimal multiplicateurPosition = 1;
        /// <summary>
        /// Full-size font sizes. fill lowers them for formats 1 and 2 and never sets them back, so
        /// a second fill on the same instance keeps the reduced values.
        /// </summary>
        protected int fontSize8 = 8;
        protected int fontSize9 = 9;
        protected int fontSize10 = 10;
        protected int fontSize12 = 12;
        protected int fontSize14 = 14;
        protected int fontSize16 = 16;
        protected int fontSize20 = 20;

        /// <summary>
        /// Protected, so instances come only from New or from derived classes.
        /// </summary>
        protected ApportRDLC()
        {
        }

        /// <summary>
        /// Uses reflection on the declared type T, not the runtime type, to keep the public
        /// properties whose names appear in columnsName. The values come out in the order
        /// GetProperties returns them, not in the order of columnsName. Null values are skipped and
        /// names that match no property are ignored. Example: columns {"A","B"} with A=12 and
        /// B=null gives "12". A null or empty columnsName gives "".
        /// </summary>
        public static string getFHApportStringValueFromProperties<T>(T objectT, params string[] columnsName)
        {
            string result = "";

            List<string> values = new List<string>();
            if (columnsName != null && columnsName.Count() > 0)
            {
                PropertyInfo[] propertyInfos = typeof(T).GetProperties().Where(w => columnsName.Contains(w.Name)).ToArray();
                if (propertyInfos != null && propertyInfos.Count() > 0)
                {
                    foreach (PropertyInfo propertyInfo in propertyInfos)
                    {
                        // Reads the property from objectT; objectT itself must not be null for an
                        // instance property.
                        var objProperty = propertyInfo.GetValue(objectT);
                        if (objProperty != null) values.Add(objProperty.ToString());
                    }

                    result = String.Join(" ", values) ?? "";
                }
            }
            return result;
        }

        /// <summary>
        /// Applies the single-object overload to each element and joins the results with ", ".
        /// Example: two elements giving "C1 20" and "C2 40" produce "C1 20, C2 40". An element with
        /// no values still adds an empty entry, and an empty collection gives "".
        /// </summary>
        public static string getFHApportStringValueFromProperties<T>(ICollection<T> objectsT, params string[] columnsName)
        {
            string result = "";

            List<string> results = new List<string>();
            foreach (T objectT in objectsT)
            {
                results.Add(
                    getFHApportStringValueFromProperties<T>(objectT,
                        columnsName
                        ));
            }
            result = String.Join(", ", results) ?? "";

            return result;
        }

        /// <summary>
        /// Stores the activity and print settings, picks the format, then adds one or two copies of
        /// the layout. With a null pAActivite_Impression, typeFormatTicket keeps its current value,
        /// which is 0 on a new instance.
        /// </summary>
        public virtual void fill(FHApport fHApport, PAActivite_Impression pAActivite_Impression = null)
        {
            PAActivite = fHApport.PAActivite;
            PAActivite_Impression = pAActivite_Impression;

            if (PAActivite_Impression != null)
            {
                typeFormatTicket = PAActivite_Impression.TypeFormat;
            }

            // Formats 1 and 2 shrink everything to 70 % and step each font down, for example 14
            // becomes 10 and 12 becomes 8.
            if (typeFormatTicket == 1 || typeFormatTicket == 2)
            {
                // (double)70/100 gives 0.7, so a header Top of 1.88 becomes 1.316.
                multiplicateurPosition = new decimal((double)70 / 100);
                fontSize8 = 5;
                fontSize9 = 6;
                fontSize10 = 7;
                fontSize12 = 8;
                fontSize14 = 10;
                fontSize16 = 12;
                fontSize20 = 14;
            }

            // Only format 2 calls the layout a second time, with deuxiemeTicket true, to draw the
            // shifted copy.
            switch (typeFormatTicket)
            {
                case 1:
                    ajoutObjetsTKTicket(fHApport, false);
                    break;

                case 2:
                    ajoutObjetsTKTicket(fHApport, false);
                    ajoutObjetsTKTicket(fHApport, true);
                    break;
                case 0:
                default:
                    ajoutObjetsTKTicket(fHApport, false);
                    break;
            }
        }


        /// <summary>
        /// Appends one full copy of the layout to TKTicket.TKObjet. Each call adds objects and
        /// never removes any, so repeated calls stack copies in the same list.
        /// </summary>
        private void ajoutObjetsTKTicket(FHApport fHApport, bool deuxiemeTicket = false)
        {
            // Spacing values at factor 1: 0.3 before a row, 0.2 after it, body start 6.6, value
            // column 7.5, left margin 2. At factor 0.7 they are 0.21, 0.14, 4.62, 5.25 and 1.4.
            decimal margeTop = (decimal)30 / 100 * multiplicateurPosition;
            decimal sauteDeLigne = (decimal)20 / 100 * multiplicateurPosition;
            decimal sauteDeLigne2 = (decimal)20 / 100 * multiplicateurPosition;
            decimal marge6 = (decimal)660 / 100 * multiplicateurPosition;
            decimal marge75 = (decimal)750 / 100 * multiplicateurPosition;
            decimal margeLeft = (decimal)2 * multiplicateurPosition;
            // Horizontal offset added to every Left of the second copy. It is not multiplied by
            // multiplicateurPosition, so the second outer frame starts at 1×0.7+14.85 = 15.55.
            decimal ZoneDeuxiemeTicket = 0;

            if (deuxiemeTicket)
            {
                if (typeFormatTicket == 2) ZoneDeuxiemeTicket = (decimal)1485 / 100;
            }


            //start header
            TKTextBlockValeur tKTextBlockValeur = new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize14,
                Align = "Left",
                Width = 8 * multiplicateurPosition,
                Height = (decimal)0.61 * multiplicateurPosition,
                Left = margeLeft + ZoneDeuxiemeTicket,
                Top = (decimal)1.88 * multiplicateurPosition
            };
            TKTicket.TKObjet.Add(
                tKTextBlockValeur);
            tKTextBlockValeur.Libelle = PAActivite.Designation;

            TKTextBlockValeur tKTextBlockValeur2 = new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize14,
                Align = "Left",
                Width = 8 * multiplicateurPosition,
                Height = (decimal)0.61 * multiplicateurPosition,
                Left = margeLeft + ZoneDeuxiemeTicket,
                Top = (decimal)2.49 * multiplicateurPosition
            };
            TKTicket.TKObjet.Add(
                tKTextBlockValeur2);
            // A null address line prints as an empty string.
            tKTextBlockValeur2.Libelle = PAActivite.Adresse1 ?? "";


            TKTextBlockValeur tKTextBlockValeur3 = new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize14,
                Align = "Left",
                Width = 8 * multiplicateurPosition,
                Height = (decimal)0.61 * multiplicateurPosition,
                Left = margeLeft + ZoneDeuxiemeTicket,
                Top = (decimal)3.10 * multiplicateurPosition,
            };
            TKTicket.TKObjet.Add(
                tKTextBlockValeur3);
            // Adresse2 and Adresse3 are joined by a space, so if both are null the line holds a
            // single space.
            tKTextBlockValeur3.Libelle = $"{PAActivite.Adresse2 ?? ""} {PAActivite.Adresse3 ?? ""}";

            TKTextBlockValeur tKTextBlockValeur4 = new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize14,
                Align = "Left",
                Width = 8 * multiplicateurPosition,
                Height = (decimal)0.61 * multiplicateurPosition,
                Left = margeLeft + ZoneDeuxiemeTicket,
                Top = (decimal)3.71 * multiplicateurPosition
            };
            TKTicket.TKObjet.Add(
                tKTextBlockValeur4);
            tKTextBlockValeur4.Libelle = $"{PAActivite.CodePostal} {PAActivite.Ville}";

            // The telephone label is always printed, even when Telephone is empty. The fax part is
            // added only when Fax is non-empty.
            string descriptionTelFaxMel = Messages.getMessage((int)ItemsControlStringResources.Telephone) + " : " + PAActivite.Telephone;
            if (PAActivite.Fax != null && PAActivite.Fax.Length > 0) descriptionTelFaxMel += " - " + Messages.getMessage((int)ItemsControlStringResources.Fax) + " : " + PAActivite.Fax;

            TKTextBlockValeur tKTextBlockValeur5 = new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize10,
                Align = "Left",
                Width = 8 * multiplicateurPosition,
                Height = (decimal)0.5 * multiplicateurPosition,
                Left = margeLeft + ZoneDeuxiemeTicket,
                Top = (decimal)4.33 * multiplicateurPosition
            };
            TKTicket.TKObjet.Add(
                tKTextBlockValeur5);
            tKTextBlockValeur5.Libelle = descriptionTelFaxMel;


            TKTextBlockValeur tKTextBlockValeur6 = new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize10,
                Align = "Left",
                Width = 8 * multiplicateurPosition,
                Height = (decimal)0.5 * multiplicateurPosition,
                Left = margeLeft + ZoneDeuxiemeTicket,
                Top = (decimal)5 * multiplicateurPosition,
                Libelle = String.Format("{0} : {1}", Messages.getMessage((int)ItemsControlStringResources.NoApport), fHApport.Numero),
            };
            // Shows the apport number after its localised label.
            TKTicket.TKObjet.Add(tKTextBlockValeur6);

            TKTextBlockValeur tKTextBlockValeur7 = new TKTextBlockValeur()
            {
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize10,
                Align = "Left",
                Width = 8 * multiplicateurPosition,
                Height = (decimal)0.5 * multiplicateurPosition,
                Left = margeLeft + ZoneDeuxiemeTicket,
                Top = (decimal)5.5 * multiplicateurPosition,
                Libelle = $"{Messages.getMessage((int)ItemsControlStringResources.EditeLe)} {DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss")}"
            };
            TKTicket.TKObjet.Add(tKTextBlockValeur7);

            // Four frames at factor 1: outer 19×27.7 at (1,1), header box 8.8×4.6 at (1.5,1.5),
            // body box 18×13.7 at top 6.6, and detail box 18×7.6 at top 20.8. Only Left gets the
            // second-copy offset.
            TKTicket.TKObjet.Add(
                new TKCadre()
                {
                    Left = 1 * multiplicateurPosition + ZoneDeuxiemeTicket,
                    Top = 1 * multiplicateurPosition,
                    Height = (decimal)27.7 * multiplicateurPosition,
                    Width = 19 * multiplicateurPosition,
                    BorderSize = 1,
                });

            TKTicket.TKObjet.Add(
                new TKCadre()
                {
                    Left = (decimal)1.5 * multiplicateurPosition + ZoneDeuxiemeTicket,
                    Top = (decimal)1.5 * multiplicateurPosition,
                    Height = (decimal)4.6 * multiplicateurPosition,
                    Width = (decimal)8.8 * multiplicateurPosition,
                    BorderSize = 1,
                });
            TKTicket.TKObjet.Add(
                new TKCadre()
                {
                    Left = (decimal)1.5 * multiplicateurPosition + ZoneDeuxiemeTicket,
                    Top = (decimal)6.6 * multiplicateurPosition,
                    Height = (decimal)13.7 * multiplicateurPosition,
                    Width = (decimal)18 * multiplicateurPosition,
                    BorderSize = 1,
                });
            TKTicket.TKObjet.Add(
                new TKCadre()
                {
                    Left = (decimal)1.5 * multiplicateurPosition + ZoneDeuxiemeTicket,
                    Top = (decimal)20.8 * multiplicateurPosition,
                    Height = (decimal)7.6 * multiplicateurPosition,
                    Width = (decimal)18 * multiplicateurPosition,
                    BorderSize = 1,
                });

            // This local copy hides the field. It takes the current id and advances the field even
            // when no logo is drawn.
            int idImage = this.idImage++;
            // The logo goes at the top right of the header box, only when the activity has one.
            if (PAActivite != null && PAActivite.Logo != null)
            {
                TKTicket.TKObjet.Add(
                    new TKImage()
                    {
                        Left = (decimal)12.4 * multiplicateurPosition + ZoneDeuxiemeTicket,
                        Top = (decimal)1.5 * multiplicateurPosition,
                        Height = (decimal)2.1 * multiplicateurPosition,
                        Width = (decimal)5.4 * multiplicateurPosition,
                        Image = PAActivite.Logo,
                        Id = idImage
                    });
            }
            //fin header

            decimal addTop = marge6;
            #region parties fixes de l'apport
            // Walks the configured files in Ordre order and prints only those with Impression set
            // to true whose table is not marked IsMultiple.
            foreach (
                PAActivite_Fichier_Apport apportFichier in
                (PAActivite.PAActivite_Fichier_Apport.OrderBy(w => w.Ordre))
                )
            {
                if (apportFichier.Impression.HasValue && apportFichier.Impression.Value)
                {
                    TableMap tableMap = TableMap.GetTable(apportFichier.PGFichier.Table);
                    if (!tableMap.IsMultiple)
                    {

                        addTop += margeTop;
                        // The first reference column supplies the row label. Every printed table
                        // needs one, because columnMapKey.Message and columnMapKey.ColumnName are
                        // read without a check.
                        ColumnMap columnMapKey = tableMap.ColumnMaps.FirstOrDefault(w => w.IsReference);

                        string fhApportStringValue = "";
                        PropertyInfo propertyInfo;
                        if (JustTabLines)
                        {
                            propertyInfo = FHApportProperties.FirstOrDefault(w => w.Name == columnMapKey.ColumnName);
                            // Joins the FHApport properties named by every TakeInTicket column,
                            // reference included, into one space-separated value.
                            fhApportStringValue = ApportRDLC.getFHApportStringValueFromProperties(fHApport,
                                tableMap.ColumnMaps.Where(w => w.TakeInTicket).Select(w => w.ColumnName).ToArray());
                        }
                        else
                        {
                            propertyInfo = FHApportProperties.FirstOrDefault(w => w.Name == columnMapKey.ColumnName);
                            // Prints only the reference property's value, or "" when it is null.
                            // The property must exist on FHApport.
                            fhApportStringValue = (propertyInfo.GetValue(fHApport) ?? "").ToString();
                        }

                        // The label is drawn at the left margin and the value at marge75 on the
                        // same Top, making a two-column row.
                        TKTicket.TKObjet.Add(
                            new TKTextBlockValeur()
                            {
                                Cadre = false,
                                FontStyle = "Bold",
                                FontSize = fontSize12,
                                Align = "Left",
                                Width = 5 * multiplicateurPosition,
                                Height = (decimal)0.61 * multiplicateurPosition,
                                Left = margeLeft + ZoneDeuxiemeTicket,
                                Top = addTop,
                                Libelle = columnMapKey.Message,
                            });
                        TKTicket.TKObjet.Add(
                            new TKTextBlockValeur()
                            {
                                Cadre = false,
                                FontStyle = "Default",
                                FontSize = fontSize12,
                                Align = "Left",
                                Width = (decimal)11.6 * multiplicateurPosition,
                                Height = (decimal)0.61 * multiplicateurPosition,
                                Left = marge75 + ZoneDeuxiemeTicket,
                                Top = addTop,
                                Libelle = fhApportStringValue,
                            });
                        // Each section moves down by margeTop + sauteDeLigne + sauteDeLigne2. With
                        // JustTabLines at factor 1 that is 0.7, so the second section's row sits
                        // at 7.6.
                        addTop += sauteDeLigne;

                        if (!JustTabLines)
                        {
                            // Each non-reference TakeInTicket column gets its own row in font 9,
                            // height 0.4, moving down by margeTop each time.
                            foreach (ColumnMap columnMap in tableMap.ColumnMaps.Where(w => !w.IsReference && w.TakeInTicket))
                            {
                                addTop += margeTop;

                                propertyInfo = FHApportProperties.FirstOrDefault(w => w.Name == columnMap.ColumnName);

                                string leLibelle = (propertyInfo.GetValue(fHApport) ?? "").ToString();

                                TKTicket.TKObjet.Add(
                                    new TKTextBlockValeur()
                                    {
                                        Cadre = false,
                                        FontStyle = "Default",
                                        FontSize = fontSize9,
                                        Align = "Left",
                                        Width = 5 * multiplicateurPosition,
                                        Height = (decimal)0.4 * multiplicateurPosition,
                                        Left = margeLeft + ZoneDeuxiemeTicket,
                                        Top = addTop,
                                        Libelle = columnMap.Message,
                                    });
                                TKTicket.TKObjet.Add(
                                    new TKTextBlockValeur()
                                    {
                                        Cadre = false,
                                        FontStyle = "Default",
                                        FontSize = fontSize9,
                                        Align = "Left",
                                        Width = (decimal)11.6 * multiplicateurPosition,
                                        Height = (decimal)0.4 * multiplicateurPosition,
                                        Left = marge75 + ZoneDeuxiemeTicket,
                                        Top = addTop,
                                        Libelle = leLibelle,
                                    });
                            }
                        }
                        addTop += sauteDeLigne2;
                    }
                }
            }

            // Container printing is on by default. It is turned off only when a configured file
            // for FGContainer has Impression explicitly false. Any exception from the lookup is
            // swallowed and printing stays on.
            if (fHApport.FHMouvement_Container.Count > 0)
            {
                bool impression = true;
                try
                {
                    PAActivite_Fichier_Apport apportFichier = PAActivite.PAActivite_Fichier_Apport.FirstOrDefault(w => w.PGFichier.Table == "FGContainer");
                    if (apportFichier != null)
                    {
                        if (apportFichier.Impression.HasValue) impression = apportFichier.Impression.Value;
                    }
                }
                catch (Exception) { }
                if (impression)
                {
                    addTop += margeTop;
                    // The row label is the table's message. The value lists every container joined
                    // by ", ", each made from the TakeInTicket columns.
                    TableMap tableMap = TableMap.GetTable("FGContainer");
                    ColumnMap columnMapKey = tableMap.ColumnMaps.FirstOrDefault(w => w.IsReference);

                    TKTicket.TKObjet.Add(
                        new TKTextBlockValeur()
                        {
                            Cadre = false,
                            FontStyle = "Bold",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 5 * multiplicateurPosition,
                            Height = (decimal)0.61 * multiplicateurPosition,
                            Left = margeLeft + ZoneDeuxiemeTicket,
                            Top = addTop,
                            Libelle = tableMap.Message,
                        });
                    TKTicket.TKObjet.Add(
                        new TKTextBlockValeur()
                        {
                            Cadre = false,
                            FontStyle = "Default",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 12 * multiplicateurPosition,
                            Height = (decimal)0.61 * multiplicateurPosition,
                            Left = marge75 + ZoneDeuxiemeTicket,
                            Top = addTop,
                            Libelle = ApportRDLC.getFHApportStringValueFromProperties(fHApport.FHMouvement_Container,
                                tableMap.ColumnMaps.Where(w => w.TakeInTicket).Select(w => w.ColumnName).ToArray()),
                        });
                    // Same vertical step as a fixed section.
                    addTop += sauteDeLigne;
                    addTop += sauteDeLigne2;
                }
            }
            // Same rule as the container block, applied to trailers and the FGRemorque file entry.
            if (fHApport.FHMouvement_Remorque.Count > 0)
            {
                bool impression = true;
                try
                {
                    PAActivite_Fichier_Apport apportFichier = PAActivite.PAActivite_Fichier_Apport.FirstOrDefault(w => w.PGFichier.Table == "FGRemorque");
                    if (apportFichier != null)
                    {
                        if (apportFichier.Impression.HasValue) impression = apportFichier.Impression.Value;
                    }
                }
                catch (Exception) { }
                if (impression)
                {
                    addTop += margeTop;
                    TableMap tableMap = TableMap.GetTable("FGRemorque");
                    ColumnMap columnMapKey = tableMap.ColumnMaps.FirstOrDefault(w => w.IsReference);

                    TKTicket.TKObjet.Add(
                        new TKTextBlockValeur()
                        {
                            Cadre = false,
                            FontStyle = "Bold",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 5 * multiplicateurPosition,
                            Height = (decimal)0.61 * multiplicateurPosition,
                            Left = margeLeft + ZoneDeuxiemeTicket,
                            Top = addTop,
                            Libelle = tableMap.Message,
                        });
                    TKTicket.TKObjet.Add(
                        new TKTextBlockValeur()
                        {
                            Cadre = false,
                            FontStyle = "Default",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 12 * multiplicateurPosition,
                            Height = (decimal)0.61 * multiplicateurPosition,
                            Left = marge75 + ZoneDeuxiemeTicket,
                            Top = addTop,
                            Libelle = ApportRDLC.getFHApportStringValueFromProperties(fHApport.FHMouvement_Remorque,
                                tableMap.ColumnMaps.Where(w => w.TakeInTicket).Select(w => w.ColumnName).ToArray()),
                        });
                    addTop += sauteDeLigne;
                    addTop += sauteDeLigne2;
                }
            }

            #endregion
            #region lignes de detail
            // Detail lines restart at the detail frame top, 20.8 scaled, however far down the
            // sections above reached.
            if (fHApport.FHApportDetail.Count > 0)
            {
                addTop = (decimal)20.8 * multiplicateurPosition;
                addTop += margeTop;
                TableMap tableMap = TableMap.GetTable("FGProduit");
                ColumnMap columnMapKey = tableMap.ColumnMaps.FirstOrDefault(w => w.IsReference);

                TKTicket.TKObjet.Add(
                    new TKTextBlockValeur()
                    {
                        Cadre = false,
                        FontStyle = "Bold",
                        FontSize = fontSize12,
                        Align = "Left",
                        Width = 5 * multiplicateurPosition,
                        Height = (decimal)0.61 * multiplicateurPosition,
                        Left = margeLeft + ZoneDeuxiemeTicket,
                        Top = addTop,
                        Libelle = tableMap.Message,
                    });
                // Column header for quantities, aligned with the value column.
                TKTicket.TKObjet.Add(
                    new TKTextBlockValeur()
                    {
                        Cadre = false,
                        FontStyle = "Bold",
                        FontSize = fontSize12,
                        Align = "Left",
                        Width = 5 * multiplicateurPosition,
                        Height = (decimal)0.61 * multiplicateurPosition,
                        Left = marge75 + ZoneDeuxiemeTicket,
                        Top = addTop,
                        Libelle = Messages.getMessage((int)ItemsControlStringResources.Quantite),
                    });
                // After the header row the first detail row sits at 20.8+0.3+0.2+0.2+0.3 = 21.8 at
                // factor 1, and each further row is 0.7 lower.
                addTop += sauteDeLigne;
                addTop += sauteDeLigne2;
                addTop += margeTop;

                foreach (FHApportDetail fHApportDetail in fHApport.FHApportDetail)
                {
                    // Product id and designation go in the left column.
                    string stringDetail = $"{fHApportDetail.FGProduit_Id} {fHApportDetail.FGProduit_Designation}";
                    TKTicket.TKObjet.Add(
                        new TKTextBlockValeur()
                        {
                            Cadre = false,
                            FontStyle = "Default",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 12 * multiplicateurPosition,
                            Height = (decimal)0.61 * multiplicateurPosition,
                            Left = margeLeft + ZoneDeuxiemeTicket,
                            Top = addTop,
                            Libelle = stringDetail,
                        });
                    // 0.### keeps up to three decimals and drops trailing zeros, so 12.500 prints
                    // as "12.5" and 3 as "3", followed by the unit id.
                    string stringQuantite = $"{fHApportDetail.Quantite:0.###} {fHApportDetail.FGUnite_Id}";
                    TKTicket.TKObjet.Add(
                        new TKTextBlockValeur()
                        {
                            Cadre = false,
                            FontStyle = "Default",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 12 * multiplicateurPosition,
                            Height = (decimal)0.61 * multiplicateurPosition,
                            Left = marge75 + ZoneDeuxiemeTicket,
                            Top = addTop,
                            Libelle = stringQuantite,
                        });
                    addTop += sauteDeLigne;
                    addTop += sauteDeLigne2;
                    addTop += margeTop;
                }
            }
            #endregion
        }
    }
}

/*
 * Builds the layout of a printed weighing ticket from a weighing record. It places positioned text
 * blocks, frames and an optional logo into TKTicket.TKObjet. Creation goes through a static New
 * factory, which picks a concrete subclass and then calls fill. fill reads the print settings,
 * which may shrink positions and fonts and may lay the ticket out twice, and then runs
 * ajoutObjetsTKTicket once per copy. That method draws the fixed header, then walks a running
 * vertical cursor through printable reference tables, containers, trailers and axles. The static
 * reflection helpers turn selected property values into the joined strings shown on those lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EvbeRel.API;
using EvbeRel.Work;

namespace EvbeRel.Extended.ViewModel {
    /// <summary>
    /// Base class for the ticket layouts. The mutable scale and font fields below are per instance,
    /// and fill sets them before any object is placed.
    /// </summary>
    public abstract class PeseeRDLC {
        /// <summary>
        /// Every instance starts with its own ticket set to portrait, Cambria and Format 4.
        /// ajoutObjetsTKTicket only appends to its TKObjet list and never clears it.
        /// </summary>
        public TKTicket TKTicket { get; set; } = new TKTicket() { Paysage = false, Font = "Cambria", Format = 4 };
        public PAActivite PAActivite { get; set; }
        /// <summary>
        /// Stays null unless fill receives print settings. When it is null, typeFormatTicket keeps
        /// its current value, which is 0 for a new instance.
        /// </summary>
        public PAActivite_Impression PAActivite_Impression { get; set; } = null;

        public bool DonneeMetrologique { get; set; } = false;

        /// <summary>
        /// Id given to each logo image. It is incremented once per ticket copy, even when no logo
        /// is drawn. On a two-copy ticket a first logo gets 5000 and a second gets 5001.
        /// </summary>
        private int idImage = 5000;

        /// <summary>
        /// Print format taken from PAActivite_Impression.TypeFormat. Values 1 and 2 switch to the
        /// reduced scale, and 2 also adds a second copy. Any other value gives a single copy at
        /// full scale.
        /// </summary>
        protected int typeFormatTicket = 0;
        /// <summary>
        /// Factor applied to almost every Left, Top, Width and Height. For example, a Top of 1.88
        /// becomes 1.316 at 0.7. The horizontal offset of a second copy is added without this
        /// factor.
        /// </summary>
        protected decimal multiplicateurPosition = 1;
        /// <summary>
        /// Default font sizes. fill overwrites them with fixed smaller values for formats 1 and 2.
        /// Nothing resets them afterwards, so a later fill on the same instance keeps whatever was
        /// last set.
        /// </summary>
        protected int fontSize8 = 8;
        protected int fontSize9 = 9;
        protected int fontSize10 = 10;
        protected int fontSize12 = 12;
        protected int fontSize14 = 14;
        protected int fontSize16 = 16;
        protected int fontSize20 = 20;

        protected PeseeRDLC() { }

        // Fonction utilitaire 
        public static PropertyInfo[] FHPeseesProperties = typeof(FHPesees).GetProperties();
        /// <summary>
        /// Property lists are read by reflection once, when the class is initialised, and shared by
        /// all instances. FHPeseesProperties is the one used to look up a weighing column by name.
        /// </summary>
        public static PropertyInfo[] FHMouvement_ContainerProperties = typeof(FHMouvement_Container).GetProperties();
        public static PropertyInfo[] FHMouvement_RemorqueProperties = typeof(FHMouvement_Remorque).GetProperties();
        public static PropertyInfo[] FHPesees_EssieuProperties = typeof(FHPesees_Essieu).GetProperties();

        /// <summary>
        /// Static switch shared by every instance. When true, each printable reference table is
        /// printed as one line made of all its ticket columns joined together. When false, the
        /// reference value is printed and then one smaller line for each other ticket column.
        /// </summary>
        public static bool JustTabLines = true;

        /// <summary>
        /// Returns null when the record or its activity is null, or when Type is not 1, 2 or 3.
        /// Otherwise it returns a filled layout. The print settings may be null here, which leaves
        /// the format at 0.
        /// </summary>
        public static PeseeRDLC New(FHPesees fHPesees, PAActivite_Impression pAActivite_Impression) {
            PeseeRDLC peseeRDLC = null;
            if (fHPesees != null && fHPesees.PAActivite != null) {
                // Types 2 and 3 share the same layout class, and only type 1 gets its own.
                switch (fHPesees.Type) {
                    // Pesée simple
                    case 1:
                        peseeRDLC = new PeseeRDLCP1();
                        break;

                    // Pesée sur 2 Instruments
                    case 2:
                    case 3:
                        peseeRDLC = new PeseeRDLCP2BTN();
                        break;

                    default:
                        break;
                }
                // fill runs only once a subclass has been chosen, so the caller receives an object
                // that already holds its ticket objects.
                if (peseeRDLC != null)
                    peseeRDLC.fill(fHPesees, pAActivite_Impression);
            }
            return peseeRDLC;
        }

        /// <summary>
        /// Always wraps the supplied ticket in a PeseeRDLCTKTicket. fill is then called on it, and
        /// fill reads fHPesees.PAActivite at once, so fHPesees must not be null here.
        /// </summary>
        public static PeseeRDLC New(FHPesees fHPesees, TKTicket tKTicket, PAActivite_Impression pAActivite_Impression) {
            PeseeRDLC peseeRDLC = new PeseeRDLCTKTicket(tKTicket);
            if (peseeRDLC != null)
                peseeRDLC.fill(fHPesees, pAActivite_Impression);

            return peseeRDLC;
        }

        /// <summary>
        /// Fonction utilitaire permettant de renvoyer un string à partir d'un Object par la réflexivité de ses propriétés.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="objectT"></param>
        /// <param name="columnsName"></param>
        /// <returns></returns>
        public static string getFHPeseesStringValueFromProperties<T>(T objectT, params string[] columnsName) {
            // Reads the values of the properties listed in columnsName from the static type T and
            // joins them with " - ". Null values are left out and leave no empty slot. Output
            // follows the order returned by GetProperties, not the order of columnsName. Example:
            // a string property holding AB-123, declared before a decimal property whose name
            // contains POIDS holding 12345.6, gives "AB-123 - 12346  kg".
            string value = "";
            List<string> fHPeseesValueFromPropertiesList = new List<string>();
            // A null or empty column list returns "" without touching the object.
            if (columnsName != null && columnsName.Count() > 0) {
                // Names that match no property are dropped silently. If nothing matches, the
                // result is "".
                PropertyInfo[] propertyInfo = typeof(T).GetProperties().Where(w => columnsName.Contains(w.Name)).ToArray();
                if (propertyInfo != null && propertyInfo.Count() > 0) {
                    foreach (var property in propertyInfo) {
                        object objValue = property.GetValue(objectT);
                        // A decimal or nullable decimal whose name contains TARE, PTAC or POIDS in
                        // any case is shown as a whole number of kilograms followed by two spaces.
                        // For example, 880.4 gives "880  kg". Every other property uses ToString.
                        if ((property.Name.ToUpper().Contains("TARE") || property.Name.ToUpper().Contains("PTAC") || property.Name.ToUpper().Contains("POIDS")) && (property.PropertyType == typeof(decimal?) || property.PropertyType == typeof(decimal))) {
                            try {
                                // If the formatting throws, the catch falls back to plain
                                // ToString, so the value is still printed.
                                if (objValue != null)
                                    fHPeseesValueFromPropertiesList.Add($"{objValue:0}  kg");
                            } catch (Exception) {
                                if (objValue != null)
                                    fHPeseesValueFromPropertiesList.Add(objValue.ToString());
                            }
                        } else {
                            if (objValue != null)
                                fHPeseesValueFromPropertiesList.Add(objValue.ToString());
                        }
                    }
                    // Each non-null value becomes one element of the join. With one value there is
                    // no separator.
                    value = string.Join(" - ", fHPeseesValueFromPropertiesList) ?? "";
                }
            }
            return value;
        }

        /// <summary>
        /// Runs the single-object overload on each item in enumeration order and joins the results
        /// with ", ". An item with no printable value still adds an empty element, as in "A - 1
        /// kg, , B". The collection itself must not be null.
        /// </summary>
        public static string getFHPeseesStringValueFromProperties<T>(ICollection<T> objectsT, params string[] columnsName) {
            string value = "";
            List<string> fHPeseesValueFromPropertiesList = new List<string>();
            foreach (var objectT in objectsT) {
                fHPeseesValueFromPropertiesList.Add(getFHPeseesStringValueFromProperties(objectT, columnsName));
            }
            value = string.Join(", ", fHPeseesValueFromPropertiesList) ?? "";
            return value;
        }

        /// <summary>
        /// Entry point for building the ticket. It stores the activity and print settings, applies
        /// the reduced scale for formats 1 and 2, and then lays out one or two copies. The format
        /// must be chosen before ajoutObjetsTKTicket runs, because that method reads
        /// multiplicateurPosition and the font fields.
        /// </summary>
        public virtual void fill(FHPesees fHPesees, PAActivite_Impression pAActivite_Impression = null) {
            // Préfill
            PAActivite = fHPesees.PAActivite;
            // The settings are replaced even with null. A null value keeps the format already held
            // in typeFormatTicket.
            PAActivite_Impression = pAActivite_Impression;
            if(PAActivite_Impression != null) {
                typeFormatTicket = PAActivite_Impression.TypeFormat;
            }

            // The smaller scale and fonts are fixed values, not a further scaling of the current
            // ones, so running this branch again changes nothing.
            if(typeFormatTicket == 1 || typeFormatTicket == 2) {
                multiplicateurPosition = 0.7m;
                fontSize8 = 5;
                fontSize9 = 6;
                fontSize10 = 7;
                fontSize12 = 8;
                fontSize14 = 10;
                fontSize16 = 12;
                fontSize20 = 14;
            }

            // Formats 0, 1 and any unknown value produce a single copy.
            switch (typeFormatTicket) {
                case 1:
                    ajoutObjetsTKTicket(fHPesees);
                    break;
                case 2:
                    ajoutObjetsTKTicket(fHPesees);
                    // The second copy is the same content drawn again with every Left shifted by
                    // posMulti. Both copies go into the same TKObjet list.
                    ajoutObjetsTKTicket(fHPesees, true);
                    break;
                case 0:
                default:
                    ajoutObjetsTKTicket(fHPesees);
                    break;
            }
        }

        /// <summary>
        /// Lays out one ticket copy. Header items and frames sit at fixed coordinates. The body
        /// lines use positionInitialePatrimoine1Y as a cursor that only moves down, so the order of
        /// the sections below sets their vertical order. At scale 0.7 the cursor starts at 4.62,
        /// labels sit at x 1.4 and values at x 5.25.
        /// </summary>
        private void ajoutObjetsTKTicket(FHPesees fHPesees, bool deuxiemeTicket = false) {
            // Step sizes for the cursor. ajoutY moves down before a line. ajoutY2 plus ajoutY3 add
            // the space after it. A reference line therefore uses 0.3 + 0.2 + 0.2 = 0.7 at scale
            // 1, or 0.49 at scale 0.7.
            decimal ajoutY = 0.3m * multiplicateurPosition;
            decimal ajoutY2 = 0.2m * multiplicateurPosition;
            decimal ajoutY3 = 0.2m * multiplicateurPosition;
            // Start of the body area and the x position of the value column. Both are local, so
            // each copy starts again from the same place.
            decimal positionInitialePatrimoine1Y = 6.6m * multiplicateurPosition;
            decimal positionInitialePatrimoine1ZoneX = 7.5m * multiplicateurPosition;
            decimal xInitial = 2 * multiplicateurPosition;

            // Démutiplicateur
            decimal posMulti = 0;
            // Only format 2 moves its second copy, by 14.85 added to Left without scaling. A
            // second pass in any other format would overlap the first.
            if (deuxiemeTicket) {
                if (typeFormatTicket == 2)
                    posMulti = 14.85m;
            }

            // Entête
            TKTicket.TKObjet.Add(new TKTextBlockValeur {
                Libelle = PAActivite.Designation,
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize14,
                Align = "Left",
                Width = 8 * multiplicateurPosition,
                Height = 0.6m * multiplicateurPosition,
                Left = xInitial + posMulti,
                Top = 1.88m * multiplicateurPosition
            });
            // The four header lines sit 0.61 apart, which equals their height, so they stack
            // without gaps before scaling.
            TKTicket.TKObjet.Add(new TKTextBlockValeur {
                Libelle = PAActivite.Adresse1 ?? "",
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize14,
                Align = "Left",
                Width = 8 * multiplicateurPosition,
                Height = 0.61m * multiplicateurPosition,
                Left = xInitial + posMulti,
                Top = 2.49m * multiplicateurPosition
            });
            TKTicket.TKObjet.Add(new TKTextBlockValeur {
                Libelle = $"{PAActivite.Adresse2 ?? ""} {PAActivite.Adresse3 ?? ""}",
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize14,
                Align = "Left",
                Width = 8 * multiplicateurPosition,
                Height = 0.61m * multiplicateurPosition,
                Left = xInitial + posMulti,
                Top = 3.1m * multiplicateurPosition
            });
            TKTicket.TKObjet.Add(new TKTextBlockValeur {
                Libelle = $"{PAActivite.CodePostal} {PAActivite.Ville}",
                Cadre = false,
                FontStyle = "Bold",
                FontSize = fontSize14,
                Align = "Left",
                Width = 8 * multiplicateurPosition,
                Height = 0.61m * multiplicateurPosition,
                Left = xInitial + posMulti,
                Top = 3.71m * multiplicateurPosition
            });

            // Entête Pied 
            string telFax = Messages.getMessage(11062) + " : " + PAActivite.Telephone;
            // The second part, a localized message and the fax number, is appended only when the
            // fax is non-empty.
            if (PAActivite.Fax != null && PAActivite.Fax.Length > 0)
                telFax = telFax + " - " + Messages.getMessage(11030) + " : " + PAActivite.Fax;
            TKTicket.TKObjet.Add(new TKTextBlockValeur {
                Libelle = telFax,
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize10,
                Align = "Left",
                Width = 8 * multiplicateurPosition,
                Height = 0.5m * multiplicateurPosition,
                Left = xInitial + posMulti,
                Top = 4.33m * multiplicateurPosition
            });

            // Entête Pied Droite
            TKTicket.TKObjet.Add(new TKTextBlockValeur {
                Libelle = $"{Messages.getMessage(60109)} : {fHPesees.Numero}",
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize10,
                Align = "Left",
                Width = 8 * multiplicateurPosition,
                Height = 0.5m * multiplicateurPosition,
                Left = xInitial + posMulti,
                Top = 5 * multiplicateurPosition
            });
            // The printed timestamp is the moment the ticket is built, taken from DateTime.Now. It
            // is not a value read from the weighing record.
            TKTicket.TKObjet.Add(new TKTextBlockValeur {
                Libelle = $"{Messages.getMessage(60110)} {DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss")}",
                Cadre = false,
                FontStyle = "Default",
                FontSize = fontSize10,
                Align = "Left",
                Width = 8 * multiplicateurPosition,
                Height = 0.5m * multiplicateurPosition,
                Left = xInitial + posMulti,
                Top = 5.5m * multiplicateurPosition
            });

            //Cadres ticket 50 / 80
            TKTicket.TKObjet.Add(new TKCadre {
                Left = 1 * multiplicateurPosition + posMulti,
                Top = 1 * multiplicateurPosition,
                Height = 27.7m * multiplicateurPosition,
                Width = 19 * multiplicateurPosition,
                BorderSize = 1
            });
            // After the outer 19 by 27.7 frame, this inner frame encloses the header text block,
            // which starts at x 1.5 and y 1.5.
            TKTicket.TKObjet.Add(new TKCadre {
                Left = 1.5m * multiplicateurPosition + posMulti,
                Top = 1.5m * multiplicateurPosition,
                Height = 4.6m * multiplicateurPosition,
                Width = 8.8m * multiplicateurPosition,
                BorderSize = 1
            });
            // When an announced weight is printed, the main frame is one unit shorter and the
            // lower box starts one unit higher and is one unit taller. This leaves room for the
            // two text blocks placed at Top 27.5 at the end. The condition must stay identical to
            // the one on those blocks.
            if (fHPesees.PoidsAnnonce != null && PAActivite.GestionPoidsAnnonce == true) {
                // Cadre du poids
                TKTicket.TKObjet.Add(new TKCadre {
                    Left = 1.5m * multiplicateurPosition + posMulti,
                    Top = 6.6m * multiplicateurPosition,
                    Height = 17.7m * multiplicateurPosition,
                    Width = 18 * multiplicateurPosition,
                    BorderSize = 1
                });
                // Index carré
                TKTicket.TKObjet.Add(new TKCadre {
                    Left = 6 * multiplicateurPosition + posMulti,
                    Top = 24.45m * multiplicateurPosition,
                    Height = 4 * multiplicateurPosition,
                    Width = 9 * multiplicateurPosition,
                    BorderSize = 1
                });
            } else {
                // Cadre du poids
                TKTicket.TKObjet.Add(new TKCadre {
                    Left = 1.5m * multiplicateurPosition + posMulti,
                    Top = 6.6m * multiplicateurPosition,
                    Height = 18.7m * multiplicateurPosition,
                    Width = 18 * multiplicateurPosition,
                    BorderSize = 1
                });
                // Index carré
                TKTicket.TKObjet.Add(new TKCadre {
                    Left = 6 * multiplicateurPosition + posMulti,
                    Top = 25.45m * multiplicateurPosition,
                    Height = 3 * multiplicateurPosition,
                    Width = 9 * multiplicateurPosition,
                    BorderSize = 1
                });
            }

            // Logo
            if (PAActivite != null && PAActivite.Logo != null) {
                // Drawn only when the activity has a logo. Its id comes from idImage, which
                // differs between the two copies of a format 2 ticket.
                TKTicket.TKObjet.Add(new TKImage {
                    Left = 12.4m * multiplicateurPosition + posMulti,
                    Top = 1.2m * multiplicateurPosition,
                    Height = 1.9m * multiplicateurPosition,
                    Width = 5.4m * multiplicateurPosition,
                    Image = PAActivite.Logo,
                    Id = idImage
                });
            }
            // Incremented outside the if, so the counter advances on every copy whether or not a
            // logo exists.
            idImage++;

            // Decides whether to print an extra message line before the body. For type 1 or 3 it
            // is skipped when DSD1 is above -1. For type 2 both DSD1 and DSD2 must be above -1 to
            // skip it. Any other type never prints it.
            bool addY = true;
            switch (fHPesees.Type) {
                case 1:
                    if (fHPesees.DSD1 > -1)
                        addY = false;
                    break;
                case 2:
                    if (fHPesees.DSD1 > -1 && fHPesees.DSD2 > -1)
                        addY = false;
                    break;
                case 3:
                    if (fHPesees.DSD1 > -1)
                        addY = false;
                    break;
                default:
                    addY = false;
                    break;
            }
            // When the line is printed, it pushes the rest of the body down by three ajoutY steps
            // in total. One step comes before the line and two come after it.
            if (addY) {
                positionInitialePatrimoine1Y += ajoutY;
                TKTicket.TKObjet.Add(new TKTextBlockValeur {
                    Libelle = Messages.getMessage(60111),
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Left",
                    Width = 15 * multiplicateurPosition,
                    Height = 0.61m * multiplicateurPosition,
                    Left = xInitial + posMulti,
                    Top = positionInitialePatrimoine1Y
                });
                positionInitialePatrimoine1Y += ajoutY;
                positionInitialePatrimoine1Y += ajoutY;
            }

            // Walks the activity's linked tables in Ordre order. Only entries whose Impression is
            // true are printed, so a null value counts as not printed.
            foreach (var pAActivite_Fichier in PAActivite.PAActivite_Fichier.OrderBy(w => w.Ordre)) {
                if (pAActivite_Fichier.Impression == true) {
                    // The column mapping is looked up by the table name of the linked file.
                    TableMap tableMap = TableMap.GetTable(pAActivite_Fichier.PGFichier.Table);
                    // Tables flagged as multiple are skipped in this loop. The container, trailer
                    // and axle sections below fetch their mappings by fixed names instead.
                    if (!tableMap.IsMultiple) {
                        positionInitialePatrimoine1Y += ajoutY;
                        ColumnMap columnMapKey = tableMap.ColumnMaps.FirstOrDefault(w => w.IsReference);

                        string value2 = "";
                        // The label always comes from the first reference column. In line mode the
                        // value joins every TakeInTicket column of the weighing record through the
                        // reflection helper. Otherwise only the reference column's value is shown,
                        // and a null value is shown as an empty string.
                        if (PeseeRDLC.JustTabLines) {
                            PropertyInfo propertyIC = FHPeseesProperties.FirstOrDefault(w => w.Name == columnMapKey.ColumnName);
                            value2 = getFHPeseesStringValueFromProperties(fHPesees, tableMap.ColumnMaps.Where(w => w.TakeInTicket).Select(w => w.ColumnName).ToArray());
                        } else {
                            PropertyInfo propertyIC = FHPeseesProperties.FirstOrDefault(w => w.Name == columnMapKey.ColumnName);
                            value2 = (propertyIC.GetValue(fHPesees) ?? "").ToString();
                        }

                        // Bold label in the left column and its value at the value x position,
                        // both on the same Top.
                        TKTicket.TKObjet.Add(new TKTextBlockValeur {
                            Libelle = columnMapKey.Message,
                            Cadre = false,
                            FontStyle = "Bold",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 5 * multiplicateurPosition,
                            Height = 0.61m * multiplicateurPosition,
                            Left = xInitial + posMulti,
                            Top = positionInitialePatrimoine1Y
                        });
                        TKTicket.TKObjet.Add(new TKTextBlockValeur {
                            Libelle = value2,
                            Cadre = false,
                            FontStyle = "Default",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 11.6m * multiplicateurPosition,
                            Height = 0.61m * multiplicateurPosition,
                            Left = positionInitialePatrimoine1ZoneX + posMulti,
                            Top = positionInitialePatrimoine1Y
                        });
                        // Only ajoutY2 is added here, because the detail rows below supply their
                        // own ajoutY and ajoutY3 follows after them.
                        positionInitialePatrimoine1Y += ajoutY2;

                        // Details Références
                        if (!JustTabLines) {
                            // Each non-reference ticket column becomes its own smaller line, 0.4
                            // high, and moves the cursor down one ajoutY.
                            foreach (var columnMap in tableMap.ColumnMaps.Where(w => !w.IsReference && w.TakeInTicket)) {
                                positionInitialePatrimoine1Y += ajoutY;
                                PropertyInfo propertyIC = FHPeseesProperties.FirstOrDefault(w => w.Name == columnMap.ColumnName);
                                string value = (propertyIC.GetValue(fHPesees) ?? "").ToString();
                                TKTicket.TKObjet.Add(new TKTextBlockValeur {
                                    Libelle = columnMap.Message,
                                    Cadre = false,
                                    FontStyle = "Default",
                                    FontSize = fontSize9,
                                    Align = "Left",
                                    Width = 5 * multiplicateurPosition,
                                    Height = 0.4m * multiplicateurPosition,
                                    Left = xInitial + posMulti,
                                    Top = positionInitialePatrimoine1Y
                                });
                                TKTicket.TKObjet.Add(new TKTextBlockValeur {
                                    Libelle = value,
                                    Cadre = false,
                                    FontStyle = "Default",
                                    FontSize = fontSize9,
                                    Align = "Left",
                                    Width = 11.6m * multiplicateurPosition,
                                    Height = 0.4m * multiplicateurPosition,
                                    Left = positionInitialePatrimoine1ZoneX + posMulti,
                                    Top = positionInitialePatrimoine1Y
                                });
                            }
                        }

                        // Closes the spacing for this table before the next printable entry.
                        positionInitialePatrimoine1Y += ajoutY3;
                    }
                }
            }
            // Detail container
            if (fHPesees.FHMouvement_Container.Count > 0) {
                // Provisoire en attendant gestion d'affichage des conteneurs
                bool showLine = true;
                try {
                    // Printing is on by default. It is turned off only when an FGContainer entry
                    // exists with a non-null Impression set to false. Any exception during this
                    // lookup is caught and leaves printing on.
                    PAActivite_Fichier fichier = PAActivite.PAActivite_Fichier.FirstOrDefault(w => w.PGFichier.Table == "FGContainer");
                    if (fichier != null) {
                        if (fichier.Impression != null) {
                            showLine = (bool)fichier.Impression;
                        }
                    }
                } catch (Exception e) { }
                // End logiciel actuel
                if (showLine) {
                    bool isP2BTN = false;
                    // The two-line layout is used as soon as one container has type 1 or 2.
                    // Otherwise all containers go on a single line under the table's own label.
                    isP2BTN = fHPesees.FHMouvement_Container.Count(w => w.FHPesees_Type == 2 || w.FHPesees_Type == 1) > 0;
                    if (isP2BTN) {
                        positionInitialePatrimoine1Y += ajoutY;
                        TableMap tableMap = TableMap.GetTable("FGContainer");
                        ColumnMap columnMapKey = tableMap.ColumnMaps.FirstOrDefault(w => w.IsReference);
                        TKTicket.TKObjet.Add(new TKTextBlockValeur {
                            Libelle = tableMap.Message + " " + Messages.getMessage(90031),
                            Cadre = false,
                            FontStyle = "Bold",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 5 * multiplicateurPosition,
                            Height = 0.61m * multiplicateurPosition,
                            Left = xInitial + posMulti,
                            Top = positionInitialePatrimoine1Y
                        });
                        // The first line lists every container whose type is not 2, and the second
                        // lists every one whose type is not 1. Containers of any other type appear
                        // on both lines. For types {1, 2, 3}, the first line gets 1 and 3 and the
                        // second gets 2 and 3.
                        TKTicket.TKObjet.Add(new TKTextBlockValeur {
                            Libelle = getFHPeseesStringValueFromProperties(fHPesees.FHMouvement_Container.Where(w => w.FHPesees_Type != 2).ToList(), tableMap.ColumnMaps.Where(w => w.TakeInTicket).Select(w => w.ColumnName).ToArray()),
                            Cadre = false,
                            FontStyle = "Default",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 12 * multiplicateurPosition,
                            Height = 0.61m * multiplicateurPosition,
                            Left = positionInitialePatrimoine1ZoneX + posMulti,
                            Top = positionInitialePatrimoine1Y
                        });
                        positionInitialePatrimoine1Y += ajoutY2;
                        positionInitialePatrimoine1Y += ajoutY3;

                        positionInitialePatrimoine1Y += ajoutY;
                        TKTicket.TKObjet.Add(new TKTextBlockValeur {
                            Libelle = tableMap.Message + " " + Messages.getMessage(90032),
                            Cadre = false,
                            FontStyle = "Bold",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 5 * multiplicateurPosition,
                            Height = 0.61m * multiplicateurPosition,
                            Left = xInitial + posMulti,
                            Top = positionInitialePatrimoine1Y
                        });
                        // The second label adds a different localized message, found by id, to the
                        // same table caption.
                        TKTicket.TKObjet.Add(new TKTextBlockValeur {
                            Libelle = getFHPeseesStringValueFromProperties(fHPesees.FHMouvement_Container.Where(w => w.FHPesees_Type != 1).ToList(), tableMap.ColumnMaps.Where(w => w.TakeInTicket).Select(w => w.ColumnName).ToArray()),
                            Cadre = false,
                            FontStyle = "Default",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 12 * multiplicateurPosition,
                            Height = 0.61m * multiplicateurPosition,
                            Left = positionInitialePatrimoine1ZoneX + posMulti,
                            Top = positionInitialePatrimoine1Y
                        });
                        positionInitialePatrimoine1Y += ajoutY2;
                        positionInitialePatrimoine1Y += ajoutY3;
                    } else {
                        // Single-line case: every container is joined with ", " under the plain
                        // table caption, with the same cursor steps as one reference line.
                        positionInitialePatrimoine1Y += ajoutY;
                        TableMap tableMap = TableMap.GetTable("FGContainer");
                        ColumnMap columnMapKey = tableMap.ColumnMaps.FirstOrDefault(w => w.IsReference);
                        TKTicket.TKObjet.Add(new TKTextBlockValeur {
                            Libelle = tableMap.Message,
                            Cadre = false,
                            FontStyle = "Bold",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 5 * multiplicateurPosition,
                            Height = 0.61m * multiplicateurPosition,
                            Left = xInitial + posMulti,
                            Top = positionInitialePatrimoine1Y
                        });
                        TKTicket.TKObjet.Add(new TKTextBlockValeur {
                            Libelle = getFHPeseesStringValueFromProperties(fHPesees.FHMouvement_Container, tableMap.ColumnMaps.Where(w => w.TakeInTicket).Select(w => w.ColumnName).ToArray()),
                            Cadre = false,
                            FontStyle = "Default",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 12 * multiplicateurPosition,
                            Height = 0.61m * multiplicateurPosition,
                            Left = positionInitialePatrimoine1ZoneX + posMulti,
                            Top = positionInitialePatrimoine1Y
                        });
                        positionInitialePatrimoine1Y += ajoutY2;
                        positionInitialePatrimoine1Y += ajoutY3;
                    }
                }
            }

            // Detail remorque
            if (fHPesees.FHMouvement_Remorque.Count > 0) {
                // Provisoire en attendant gestion d'affichage des remorques
                bool showLine = true;
                // Same printing rule as for containers, applied to the FGRemorque entry. Printing
                // defaults to on and is turned off only by an explicit false.
                try {
                    PAActivite_Fichier fichier = PAActivite.PAActivite_Fichier.FirstOrDefault(w => w.PGFichier.Table == "FGRemorque");
                    if (fichier != null) {
                        if (fichier.Impression != null) {
                            showLine = (bool)fichier.Impression;
                        }
                    }
                } catch (Exception e) { }
                // End logiciel actuel
                if (showLine) {
                    bool isP2BTN = false;
                    // The trailer split works as for containers. Trailers of type 1 or 2 force two
                    // lines, filtered by not 2 and not 1.
                    isP2BTN = fHPesees.FHMouvement_Remorque.Count(w => w.FHPesees_Type == 2 || w.FHPesees_Type == 1) > 0;
                    if (isP2BTN) {
                        positionInitialePatrimoine1Y += ajoutY;
                        TableMap tableMap = TableMap.GetTable("FGRemorque");
                        ColumnMap columnMapKey = tableMap.ColumnMaps.FirstOrDefault(w => w.IsReference);
                        TKTicket.TKObjet.Add(new TKTextBlockValeur {
                            Libelle = tableMap.Message + " " + Messages.getMessage(90031),
                            Cadre = false,
                            FontStyle = "Bold",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 5 * multiplicateurPosition,
                            Height = 0.61m * multiplicateurPosition,
                            Left = xInitial + posMulti,
                            Top = positionInitialePatrimoine1Y
                        });
                        TKTicket.TKObjet.Add(new TKTextBlockValeur {
                            Libelle = getFHPeseesStringValueFromProperties(fHPesees.FHMouvement_Remorque.Where(w => w.FHPesees_Type != 2).ToList(), tableMap.ColumnMaps.Where(w => w.TakeInTicket).Select(w => w.ColumnName).ToArray()),
                            Cadre = false,
                            FontStyle = "Default",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 12 * multiplicateurPosition,
                            Height = 0.61m * multiplicateurPosition,
                            Left = positionInitialePatrimoine1ZoneX + posMulti,
                            Top = positionInitialePatrimoine1Y
                        });
                        positionInitialePatrimoine1Y += ajoutY2;
                        positionInitialePatrimoine1Y += ajoutY3;

                        positionInitialePatrimoine1Y += ajoutY;
                        TKTicket.TKObjet.Add(new TKTextBlockValeur {
                            Libelle = tableMap.Message + " " + Messages.getMessage(90032),
                            Cadre = false,
                            FontStyle = "Bold",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 5 * multiplicateurPosition,
                            Height = 0.61m * multiplicateurPosition,
                            Left = xInitial + posMulti,
                            Top = positionInitialePatrimoine1Y
                        });
                        TKTicket.TKObjet.Add(new TKTextBlockValeur {
                            Libelle = getFHPeseesStringValueFromProperties(fHPesees.FHMouvement_Remorque.Where(w => w.FHPesees_Type != 1).ToList(), tableMap.ColumnMaps.Where(w => w.TakeInTicket).Select(w => w.ColumnName).ToArray()),
                            Cadre = false,
                            FontStyle = "Default",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 12 * multiplicateurPosition,
                            Height = 0.61m * multiplicateurPosition,
                            Left = positionInitialePatrimoine1ZoneX + posMulti,
                            Top = positionInitialePatrimoine1Y
                        });
                        positionInitialePatrimoine1Y += ajoutY2;
                        positionInitialePatrimoine1Y += ajoutY3;
                    } else {
                        positionInitialePatrimoine1Y += ajoutY;
                        TableMap tableMap = TableMap.GetTable("FGRemorque");
                        ColumnMap columnMapKey = tableMap.ColumnMaps.FirstOrDefault(w => w.IsReference);
                        TKTicket.TKObjet.Add(new TKTextBlockValeur {
                            Libelle = tableMap.Message,
                            Cadre = false,
                            FontStyle = "Bold",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 5 * multiplicateurPosition,
                            Height = 0.61m * multiplicateurPosition,
                            Left = xInitial + posMulti,
                            Top = positionInitialePatrimoine1Y
                        });
                        TKTicket.TKObjet.Add(new TKTextBlockValeur {
                            Libelle = getFHPeseesStringValueFromProperties(fHPesees.FHMouvement_Remorque, tableMap.ColumnMaps.Where(w => w.TakeInTicket).Select(w => w.ColumnName).ToArray()),
                            Cadre = false,
                            FontStyle = "Default",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 12 * multiplicateurPosition,
                            Height = 0.61m * multiplicateurPosition,
                            Left = positionInitialePatrimoine1ZoneX + posMulti,
                            Top = positionInitialePatrimoine1Y
                        });
                        positionInitialePatrimoine1Y += ajoutY2;
                        positionInitialePatrimoine1Y += ajoutY3;
                    }
                }
            }

            // Detail Essieux
            if (fHPesees.FHPesees_Essieu.Count > 0) {
                // Axles are split into two groups: type other than 2, then type 2. Each group is
                // printed only if it has at least one axle.
                TableMap tableMap = TableMap.GetTable("FHPesees_Essieu");
                ColumnMap columnMapKey = tableMap.ColumnMaps.FirstOrDefault(w => w.IsReference);
                // The header and the first row of axles share the same Top. The header sits in the
                // label column and the values sit in the value column.
                if (fHPesees.FHPesees_Essieu.Count(w => w.FHPesees_Type != 2) > 0) {
                    positionInitialePatrimoine1Y += ajoutY;
                    TKTicket.TKObjet.Add(new TKTextBlockValeur {
                        Libelle = tableMap.Message + " " + Messages.getMessage(90031),
                        Cadre = false,
                        FontStyle = "Bold",
                        FontSize = fontSize12,
                        Align = "Left",
                        Width = 5 * multiplicateurPosition,
                        Height = 0.61m * multiplicateurPosition,
                        Left = xInitial + posMulti,
                        Top = positionInitialePatrimoine1Y
                    });

                    var fichePeseEssieux = fHPesees.FHPesees_Essieu.Where(w => w.FHPesees_Type != 2).OrderBy(w => w.Ordre).ToList();
                    // Axles, sorted by Ordre, are printed three per line, with each axle's columns
                    // joined by " - " and the axles joined by ", ".
                    for (int i = 0; i < fichePeseEssieux.Count; i += 3) {
                        // The last line takes only the axles that remain. For 7 axles the ranges
                        // are (0,3), (3,3) and (6,1).
                        int nbEssieuxParLigne = fichePeseEssieux.Count - i;
                        if (nbEssieuxParLigne > 3) {
                            nbEssieuxParLigne = 3;
                        }
                        TKTicket.TKObjet.Add(new TKTextBlockValeur {
                            Libelle = getFHPeseesStringValueFromProperties(fichePeseEssieux.GetRange(i, nbEssieuxParLigne), tableMap.ColumnMaps.Where(w => w.TakeInTicket).Select(w => w.ColumnName).ToArray()),
                            Cadre = false,
                            FontStyle = "Default",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 12 * multiplicateurPosition,
                            Height = 0.61m * multiplicateurPosition,
                            Left = positionInitialePatrimoine1ZoneX + posMulti,
                            Top = positionInitialePatrimoine1Y
                        });
                        // Each extra line of axles moves down by ajoutY2 plus ajoutY3 only. No
                        // ajoutY is added, so rows are tighter than the reference lines.
                        positionInitialePatrimoine1Y += ajoutY2;
                        positionInitialePatrimoine1Y += ajoutY3;
                    }
                }
                // Second group: the type 2 axles, under a label built with the other message, and
                // chunked the same way.
                if (fHPesees.FHPesees_Essieu.Count(w => w.FHPesees_Type == 2) > 0) {
                    positionInitialePatrimoine1Y += ajoutY;
                    TKTicket.TKObjet.Add(new TKTextBlockValeur {
                        Libelle = tableMap.Message + " " + Messages.getMessage(90032),
                        Cadre = false,
                        FontStyle = "Bold",
                        FontSize = fontSize12,
                        Align = "Left",
                        Width = 5 * multiplicateurPosition,
                        Height = 0.61m * multiplicateurPosition,
                        Left = xInitial + posMulti,
                        Top = positionInitialePatrimoine1Y
                    });

                    var fichePeseEssieux = fHPesees.FHPesees_Essieu.Where(w => w.FHPesees_Type == 2).OrderBy(w => w.Ordre).ToList();
                    for (int i = 0; i < fichePeseEssieux.Count; i += 3) {
                        int nbEssieuxParLigne = fichePeseEssieux.Count - i;
                        if (nbEssieuxParLigne > 3) {
                            nbEssieuxParLigne = 3;
                        }
                        TKTicket.TKObjet.Add(new TKTextBlockValeur {
                            Libelle = getFHPeseesStringValueFromProperties(fichePeseEssieux.GetRange(i, nbEssieuxParLigne), tableMap.ColumnMaps.Where(w => w.TakeInTicket).Select(w => w.ColumnName).ToArray()),
                            Cadre = false,
                            FontStyle = "Default",
                            FontSize = fontSize12,
                            Align = "Left",
                            Width = 12 * multiplicateurPosition,
                            Height = 0.61m * multiplicateurPosition,
                            Left = positionInitialePatrimoine1ZoneX + posMulti,
                            Top = positionInitialePatrimoine1Y
                        });
                        positionInitialePatrimoine1Y += ajoutY2;
                        positionInitialePatrimoine1Y += ajoutY3;
                    }
                }
            }

            // PoidsAnnoncé
            if (fHPesees.PoidsAnnonce != null && PAActivite.GestionPoidsAnnonce == true) {
                // Printed inside the lower box that was made taller earlier under the same
                // condition. The label comes first, and the value follows.
                TKTicket.TKObjet.Add(new TKTextBlockValeur {
                    Libelle = Messages.getMessage(11996),
                    Cadre = false,
                    FontStyle = "Bold",
                    FontSize = fontSize16,
                    Align = "Left",
                    Width = 4 * multiplicateurPosition,
                    Height = 1 * multiplicateurPosition,
                    Left = 6.5m * multiplicateurPosition + posMulti,
                    Top = 27.5m * multiplicateurPosition
                });
                // Right-aligned whole number of kilograms followed by two spaces. For example,
                // 24999.5 becomes "25000  kg", because format "0" rounds the value.
                TKTicket.TKObjet.Add(new TKTextBlockValeur {
                    Libelle = $"{fHPesees.PoidsAnnonce.Value:0}  kg",
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize16,
                    Align = "Right",
                    Width = 3.5m * multiplicateurPosition,
                    Height = 1 * multiplicateurPosition,
                    Left = 11 * multiplicateurPosition + posMulti,
                    Top = 27.5m * multiplicateurPosition
                });
            }
        }
    }
}

/*
 * Builds a printable layout for a sales piece as a list of positioned images, frames and text
 * blocks in TKTicket.TKObjet. New picks the instance by the piece's Type and calls fill, which
 * loads the activity and billing settings from the database when they are missing, shrinks scale
 * and fonts for the reduced formats, and then runs ajoutObjetsTKTicket once or twice. Type 200
 * gets a fixed proforma layout with delivery and billing address boxes; every other type gets a
 * header, a column table whose widths depend on line grouping and on a TGAP amount, a totals block
 * and a footer built from templates. The scale, font and image-id fields are state shared between
 * fill and the layout method, so the scaling step in fill must run before any object is added. Two
 * reflection helpers join selected property values into text.
 */
using EvbeRel.Work;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace EvbeRel.Extended.ViewModel
{
    /// <summary>
    /// Each instance accumulates objects in its TKTicket, and nothing here clears TKTicket.TKObjet,
    /// so calling fill a second time on the same instance appends a second copy of the layout and
    /// takes further image ids. Both constructors are internal, which makes the static New methods
    /// the public way to get a filled instance.
    /// </summary>
    public class FactureRDLC
    {
        /// <summary>
        /// Property lists of FHPiece and FHLignePiece, read by reflection once when the type is
        /// first used and shared by every instance.
        /// </summary>
        public static PropertyInfo[] FHPieceProperties = typeof(FHPiece).GetProperties();
        public static PropertyInfo[] FHLignePieceProperties = typeof(FHLignePiece).GetProperties();
        /// <summary>
        /// Activity record that supplies the logo, designation, address, phone and fax printed in
        /// the header. fill queries it only while it is null, so a value set before fill is kept as
        /// it is.
        /// </summary>
        public PAActivite PAActivite { get; set; }
        /// <summary>
        /// Billing settings: the line grouping flag, the SIRET text and the footer templates for
        /// each piece type. Like PAActivite it is loaded by fill only while still null; if the
        /// query throws before the assignment, it stays null.
        /// </summary>
        public PFFacturation PFFacturation { get; set; }

        /// <summary>
        /// Returns null for a null piece or for a Type outside 0, 1, 2, 100 and 200; otherwise
        /// returns an instance that is already filled, whose class depends on Type. For example
        /// Type 3 matches no case, so result stays null and fill is skipped, while Type 1 yields a
        /// FactureRDLC whose TKTicket holds the finished layout.
        /// </summary>
        public static FactureRDLC New(FHPiece fHPiece)
        {
            FactureRDLC result = null;

            if (fHPiece != null)
            {
                // Type 100 gets the BLRDLC subclass, so any override of the virtual fill in that
                // subclass runs; fill is called here because this branch does not reach the shared
                // call after the switch.
                if (fHPiece.Type == 100)
                {
                    result = new BLRDLC();
                    result.fill(fHPiece);
                }
                else
                {
                    // The switch works as a list of accepted types: each listed Type gets the base
                    // class, and any other value leaves result null so the test below skips fill.
                    switch (fHPiece.Type)
                    {
                        case 0:
                            result = new FactureRDLC();
                            break;
                        case 1:
                            result = new FactureRDLC();
                            break;
                        case 2:
                            result = new FactureRDLC();
                            break;
                        case 100:
                            result = new FactureRDLC();
                            break;
                        case 200:
                            result = new FactureRDLC();
                            break;
                    }
                    // fill runs only on an instance the switch created.
                    if (result != null)
                        result.fill(fHPiece);
                }
            }

            return result;
        }
        /// <summary>
        /// Lays the piece out into a ticket supplied by the caller instead of the default one, so
        /// page settings such as margins and font come from the caller. No dispatch on Type happens
        /// here: every piece, Type 100 included, is laid out by FactureRDLC itself.
        /// </summary>
        public static FactureRDLC New(FHPiece fHPiece, TKTicket tKTicket)
        {
            FactureRDLC result = new FactureRDLC(tKTicket);

            if (result != null)
                result.fill(fHPiece);

            return result;
        }
        /// <summary>
        /// Default page set-up used when no ticket is passed: portrait, Consolas, Format 4, top and
        /// bottom margins of 1 and no side margins. The top and bottom margins are subtracted from
        /// the paper height in the page-end step of the layout, so changing them moves where the
        /// final marker lands.
        /// </summary>
        public TKTicket TKTicket { get; set; } = new TKTicket()
        {
            Paysage = false,
            Font = "Consolas",
            Format = 4,
            TopMargin = 1,
            BottomMargin = 1,
            LeftMargin = 0,
            RightMargin = 0
        };
        /// <summary>
        /// Id for the next image; each layout pass takes the current value and increments it, so
        /// with two passes the ids are 5000 and 5001 and stay distinct within one ticket.
        /// </summary>
        protected int idImage = 5000;
        /// <summary>
        /// Chooses the format: 1 and 2 shrink the layout, 2 also draws a second copy shifted to the
        /// right, and the page-height step uses 21 instead of 29.7 for both. In this class it
        /// starts at 0 and is not changed.
        /// </summary>
        protected int typeFormatTicket = 0;
        /// <summary>
        /// Factor applied to every position and size: 1 by default, 0.70 for the reduced formats.
        /// Most Top values multiply an unscaled running Y by it, so running positions stay in
        /// unscaled units until they are drawn.
        /// </summary>
        protected decimal multiplicateurPosition = 1m;
        /// <summary>
        /// Point sizes used for text. fill replaces them with smaller values for the reduced
        /// formats, so each name gives the full-size value only.
        /// </summary>
        protected int fontSize8 = 8;
        protected int fontSize9 = 9;
        protected int fontSize10 = 10;
        protected int fontSize11 = 11;
        protected int fontSize12 = 12;
        protected int fontSize14 = 14;
        protected int fontSize16 = 16;
        protected int fontSize20 = 20;

        /// <summary>
        /// Lets the factory supply a page set-up; the assignment replaces the default TKTicket
        /// created by the property initializer, which runs before this body.
        /// </summary>
        internal FactureRDLC(TKTicket tKTicket)
        {
            TKTicket = tKTicket;
        }
        /// <summary>
        /// Keeps the default TKTicket from the property initializer.
        /// </summary>
        internal FactureRDLC()
        {

        }

        /// <summary>
        /// Returns the non-null values of the named properties of objectT, joined with single
        /// spaces. Matching is by exact, case-sensitive property name, and the output follows the
        /// order in which GetProperties lists the type's properties, not the order of columnsName.
        /// Names that match nothing and properties holding null add nothing, so an empty or
        /// unmatched name list yields an empty string.
        /// </summary>
        public string getFHPieceStringValueFromProperties<T>(T objectT, params string[] columnsName)
        {
            string result = "";

            List<string> valeurs = new List<string>();
            if (columnsName != null && columnsName.Count() > 0)
            {
                // Reflection uses the static type T, so when T is a base class or object,
                // properties declared only on the runtime type are not found.
                PropertyInfo[] properies = typeof(T).GetProperties().Where(w => columnsName.Contains(w.Name)).ToArray();
                if (properies != null && properies.Count() > 0)
                {
                    foreach (PropertyInfo property in properies)
                    {
                        // An exception from a property getter is not caught here and leaves the
                        // method.
                        var valeur = property.GetValue(objectT);
                        if (valeur != null)
                            valeurs.Add(valeur.ToString());
                    }

                    // Example: two matched properties holding 12 and "kg" give "12 kg".
                    result = string.Join(" ", valeurs) ?? "";
                }
            }
            return result;
        }
        /// <summary>
        /// Applies the single-object overload to each element and joins the results with a comma
        /// and a space. An element whose values are all null still adds an empty entry, so three
        /// elements whose middle one is empty give "a, , c".
        /// </summary>
        public string getFHPieceStringValueFromProperties<T>(ICollection<T> objectsT, params string[] columnsName)
        {
            string result = "";

            List<string> valeurs = new List<string>();
            foreach (T objectT in objectsT)
            {
                // With T bound to the element type, this call resolves to the single-object
                // overload and not back to this one.
                valeurs.Add(getFHPieceStringValueFromProperties(objectT, columnsName));
            }

            result = string.Join(", ", valeurs) ?? "";

            return result;
        }

        /// <summary>
        /// Loads the header data when it is missing, adjusts scale and fonts for the format, then
        /// appends one or two layouts. Both loading steps swallow every exception, so a database
        /// failure does not stop the layout; the properties are simply left as they were.
        /// </summary>
        public virtual void fill(FHPiece fHPiece)
        {
            if (PAActivite == null)
            {
                try
                {
                    workEntities entities = new workEntities();

                    // The piece's own activity is looked up again by Id in this new context, so
                    // the record used is the one stored in the database; when no row matches, the
                    // fallback below applies.
                    if (fHPiece.PAActivite != null)
                        PAActivite  = entities.PAActivite.FirstOrDefault(w => w.Id == fHPiece.PAActivite.Id);

                    // Fallback order: the activity linked to the first PGParametre row, else an
                    // empty PAActivite when there is no such row or it has no activity. After this
                    // line PAActivite is non-null unless a query threw.
                    if (PAActivite == null)
                        PAActivite = entities.PGParametre.FirstOrDefault() == null ? new PAActivite() : entities.PGParametre.FirstOrDefault().PAActivite ?? new PAActivite();
                }
                catch (Exception ex)
                {
                    
                }
            }

            if (PFFacturation == null)
            {
                try
                {
                    workEntities entities = new workEntities();
                    // The first PFFacturation row serves as the billing settings. With no row an
                    // empty instance is used, whose RegroupementLignes is not true and whose
                    // footer templates are null, so lines are listed one by one and footers print
                    // empty.
                    PFFacturation = entities.PFFacturation.FirstOrDefault() ?? new PFFacturation();
                }
                catch (Exception ex)
                {
                }
            }

            // The reduced formats shrink positions to 70% and map font sizes 8, 9, 10, 12, 14, 16
            // and 20 to 5, 6, 7, 8, 10, 12 and 14, while fontSize11 keeps 11. This must run before
            // ajoutObjetsTKTicket, which reads these fields. Example: a left edge of 11 becomes
            // 7.7.
            if(typeFormatTicket == 1 || typeFormatTicket == 2)
            {
                multiplicateurPosition = 0.70m;
                fontSize8 = 5;
                fontSize9 = 6;
                fontSize10 = 7;
                fontSize12 = 8;
                fontSize14 = 10;
                fontSize16 = 12;
                fontSize20 = 14;
            }

            // Format 2 lays the same piece out twice, the second pass with deuxiemeTicket set so
            // it is shifted right; formats 0 and 1 and any other value draw one copy.
            switch (typeFormatTicket)
            {
                case 1:
                    ajoutObjetsTKTicket(fHPiece);
                    break;
                case 2:
                    ajoutObjetsTKTicket(fHPiece);
                    // The second call reads the same scaled fields and takes the next idImage, so
                    // the second copy's logo gets its own id.
                    ajoutObjetsTKTicket(fHPiece, true);
                    break;
                case 0:
                default:
                    ajoutObjetsTKTicket(fHPiece);
                    break;
            }

        }

        /// <summary>
        /// Appends every drawable object for one copy of the piece: Type 200 follows the fixed
        /// proforma layout, all other types the configurable layout. Horizontal positions are
        /// scaled by multiplicateurPosition and then offset by decX_POS_DEBUT_TICKET2, which is not
        /// scaled, so the second copy starts exactly 14.85 to the right whatever the format.
        /// </summary>
        void ajoutObjetsTKTicket(FHPiece fHPiece, bool deuxiemeTicket = false)
        {
            #region constantes taille de police
            // Row heights: 0.5 for header rows and the gap before the totals, 0.4 per product row.
            // They stay unscaled because they are added to the running Y, which is scaled only
            // when assigned to Top.
            decimal Y_MARGE_LIGNE = new decimal(0.5);
            decimal Y_MARGE_PRODUIT = new decimal(0.4);
            // This starting value is replaced in both branches before any row is drawn: 12.5 in
            // the proforma layout, 7.8 in the other one.
            decimal Y_POS_DEBUT = new decimal(6.6) * multiplicateurPosition;
            // Running X for the column table of the non-proforma layout; columns start at 1 and
            // each drawn cell moves it on by its width.
            decimal X_POS_DEBUT = new decimal(1);
            string BGCOLOR1 = "#d3d3d3";

            // Horizontal offset of the copy being drawn: 0 for the first copy, 14.85 for the
            // second copy in format 2. Example in format 2: a cell at left 1 is drawn at 0.7 on
            // the first copy and at 0.7 + 14.85 = 15.55 on the second.
            decimal decX_POS_DEBUT_TICKET2 = 0;

            if (deuxiemeTicket)
            {
                switch (typeFormatTicket)
                {
                    case 2:
                        {
                            // Because the offset is not scaled, in format 2 the first copy's table
                            // ends at 20 × 0.7 = 14 and the second copy begins at 14.85, leaving a
                            // gap of 0.85 between them.
                            decX_POS_DEBUT_TICKET2 = new decimal(14.85);
                            break;
                        }
                    default:
                        {
                            decX_POS_DEBUT_TICKET2 = 0;
                            break;
                        }
                }
            }
            #endregion
            // Proforma layout: everything is at a fixed position except the product rows and the
            // totals, which move down with the number of lines.
            if (fHPiece.Type == 200)
            {
                //Logo
                string AdresseChantierIntitule = "";
                string AdresseChantier1 = "";
                string AdresseChantier2 = "";
                string AdresseChantier3 = "";
                string AdresseChantierCP = "";
                string AdresseChantierVille = "";
                try
                {
                    using (workEntities entities = new workEntities())
                    {
                        // The delivery address comes from the movement referenced by the first
                        // line with FHPesees_Id set; that value is matched against FHMouvement.Id.
                        // With no such line, no movement or any exception, the six address strings
                        // stay empty and the delivery box prints blank.
                        var mouvementId = fHPiece.FHLignePiece.FirstOrDefault(w => w.FHPesees_Id.HasValue)?.FHPesees_Id;
                        if (mouvementId != null)
                        {
                            // The context is disposed when the using block ends; only the copied
                            // string values are kept for the layout.
                            FHMouvement mouvements = entities.FHMouvement.FirstOrDefault(w => w.Id == mouvementId);
                            if (mouvements != null)
                            {
                                AdresseChantierIntitule = mouvements.FGChantier_Designation;
                                AdresseChantier1 = mouvements.FGChantier_Adresse1;
                                AdresseChantier2 = mouvements.FGChantier_Adresse2;
                                AdresseChantier3 = mouvements.FGChantier_Adresse3;
                                AdresseChantierCP = mouvements.FGChantier_CodePostal;
                                AdresseChantierVille = mouvements.FGChantier_Ville;
                            }
                        }
                    }
                }
                catch (Exception ex) { }

                // Logo height in this layout is 3 at full scale; the other layout uses 2.1.
                decimal Y_MARGE_2 = 3 * multiplicateurPosition;
                // The image id is reserved even when no logo is drawn, so the ids in a ticket may
                // skip values.
                int idImageEnCours = idImage;
                idImage++;
                // The logo is drawn only when the activity has one, in a box 6 wide and Y_MARGE_2
                // high at the top left of the copy.
                if (PAActivite != null && PAActivite.Logo != null)
                {
                    TKTicket.TKObjet.Add(new TKImage()
                    {
                        Left = 1 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = 0 * multiplicateurPosition,
                        Height = Y_MARGE_2,
                        Width = 6 * multiplicateurPosition,
                        Image = PAActivite.Logo,
                        Id = idImageEnCours
                    });

                }

                //Entreprise
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize11,
                    Align = "Left",
                    Left = 14 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 1 * multiplicateurPosition,
                    Height = new decimal(0.5) * multiplicateurPosition,
                    Width = 6.5m * multiplicateurPosition,
                    Libelle = "1 rue de l'Exemple",
                });
                // Company lines sit at x 14, stacked 0.5 apart from top 1 to 2.5, each 0.5 high so
                // they touch without overlapping.
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize11,
                    Align = "Left",
                    Left = 14 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 1.5m * multiplicateurPosition,
                    Height = new decimal(0.5) * multiplicateurPosition,
                    Width = 6.5m * multiplicateurPosition,
                    Libelle = "00000 VILLE EXEMPLE",
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize11,
                    Align = "Left",
                    Left = 14 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 2 * multiplicateurPosition,
                    Height = new decimal(0.5) * multiplicateurPosition,
                    Width = 6.5m * multiplicateurPosition,
                    Libelle = "Tél\u00A0: 00 00 00 00 00",
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize11,
                    Align = "Left",
                    Left = 14 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 2.5m * multiplicateurPosition,
                    Height = new decimal(0.5) * multiplicateurPosition,
                    Width = 6.5m * multiplicateurPosition,
                    Libelle = "www.societe.example",
                });

                //Type de document
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Bold",
                    FontSize = fontSize16,
                    Align = "Center",
                    Left = 0 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 4.25m * multiplicateurPosition,
                    Height = 0.75m * multiplicateurPosition,
                    Width = 21 * multiplicateurPosition,
                    Libelle = "FACTURE PROFORMA N° " + fHPiece.Numero,
                });
                // The "DU" label at 8.5 and the date block at 9.5 share top 5.25, so the date
                // reads after the label on the line below the title, which is centred across the
                // full width of 21.
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Bold",
                    FontSize = fontSize16,
                    Align = "Left",
                    Left = 8.5m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 5.25m * multiplicateurPosition,
                    Height = 0.75m * multiplicateurPosition,
                    Width = 2 * multiplicateurPosition,
                    Libelle = "DU",
                });

                //Client    
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Left",
                    Left = 1 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 6.5m * multiplicateurPosition,
                    Height = 0.75m * multiplicateurPosition,
                    Width = 4 * multiplicateurPosition,
                    Libelle = "Livré à",
                });
                // Headings of the two address boxes: delivery on the left at 1, billing on the
                // right at 11, both at top 6.5.
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Left",
                    Left = 11 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 6.5m * multiplicateurPosition,
                    Height = 0.75m * multiplicateurPosition,
                    Width = 4 * multiplicateurPosition,
                    Libelle = "Facturé à",
                });
                // These framed empty blocks are the address boxes, 8.5 wide and 3.5 high from top
                // 7; the address text added further down sits inside them with a 0.3 inset.
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Center",
                    Left = 1 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 7 * multiplicateurPosition,
                    Height = 3.5m * multiplicateurPosition,
                    Width = 8.5m * multiplicateurPosition,
                    Libelle = "",
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Center",
                    Left = 11 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 7 * multiplicateurPosition,
                    Height = 3.5m * multiplicateurPosition,
                    Width = 8.5m * multiplicateurPosition,
                    Libelle = "",
                });
                // Column header row at top 12 and 0.5 high, so product rows begin at 12.5. The six
                // headers cover 1 to 19.5 with widths 7.5, 2.5, 2, 2, 2.5 and 2, and the row cells
                // below reuse the same lefts and widths.
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Center",
                    Left = 1 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 12 * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Width = 7.5m * multiplicateurPosition,
                    Libelle = "Désignation",
                    BackgroundColor = BGCOLOR1
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Center",
                    Left = 8.5m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 12 * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Width = 2.5m * multiplicateurPosition,
                    Libelle = "Quantité",
                    BackgroundColor = BGCOLOR1
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Center",
                    Left = 11 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 12 * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Width = 2 * multiplicateurPosition,
                    Libelle = "Prix",
                    BackgroundColor = BGCOLOR1
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Center",
                    Left = 13 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 12 * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Width = 2 * multiplicateurPosition,
                    Libelle = "Remise",
                    BackgroundColor = BGCOLOR1
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Center",
                    Left = 15 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 12 * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Width = 2.5m * multiplicateurPosition,
                    Libelle = "Total HT",
                    BackgroundColor = BGCOLOR1
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Center",
                    Left = 17.5m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 12 * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Width = 2 * multiplicateurPosition,
                    Libelle = "Taux Taxe",
                    BackgroundColor = BGCOLOR1
                });
                // The date is printed only when DatePiece has a value, using the current culture's
                // short date pattern.
                if (fHPiece.DatePiece != null)
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = false,
                        FontStyle = "Bold",
                        FontSize = fontSize16,
                        Align = "Left",
                        Left = 9.5m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = 5.25m * multiplicateurPosition,
                        Height = 0.75m * multiplicateurPosition,
                        Width = 6 * multiplicateurPosition,
                        Libelle = string.Format("{0:d}", fHPiece.DatePiece.Value),
                    });
                // Delivery box text: the designation in bold, then three address lines and
                // postcode with town, 0.5 apart from 7.5 to 9.5. These values come from the
                // movement read above and may be empty.
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Bold",
                    FontSize = fontSize11,
                    Align = "Left",
                    Left = 1.3m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 7.5m * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Width = 8 * multiplicateurPosition,
                    Libelle = AdresseChantierIntitule,
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize11,
                    Align = "Left",
                    Left = 1.3m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 8m * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Width = 8 * multiplicateurPosition,
                    Libelle = AdresseChantier1,
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize11,
                    Align = "Left",
                    Left = 1.3m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 8.5m * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Width = 8 * multiplicateurPosition,
                    Libelle = AdresseChantier2,
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize11,
                    Align = "Left",
                    Left = 1.3m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 9m * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Width = 8 * multiplicateurPosition,
                    Libelle = AdresseChantier3,
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize11,
                    Align = "Left",
                    Left = 1.3m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 9.5m * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Width = 8 * multiplicateurPosition,
                    Libelle = AdresseChantierCP + " " + AdresseChantierVille,
                });

                //Client
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Bold",
                    FontSize = fontSize11,
                    Align = "Left",
                    Left = 11.3m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 7.5m * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Width = 8 * multiplicateurPosition,
                    Libelle = fHPiece.FGTiers_Designation ?? "",
                });
                // Billing box text comes from the FGTiers fields of the piece, each null replaced
                // by an empty string, in the same 0.5 steps as the delivery box.
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize11,
                    Align = "Left",
                    Left = 11.3m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 8m * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Width = 8 * multiplicateurPosition,
                    Libelle = fHPiece.FGTiers_Adresse1 ?? "",
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize11,
                    Align = "Left",
                    Left = 11.3m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 8.5m * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Width = 8 * multiplicateurPosition,
                    Libelle = fHPiece.FGTiers_Adresse2 ?? "",
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize11,
                    Align = "Left",
                    Left = 11.3m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 9m * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Width = 8 * multiplicateurPosition,
                    Libelle = fHPiece.FGTiers_Adresse3 ?? "",
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize11,
                    Align = "Left",
                    Left = 11.3m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 9.5m * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Width = 8 * multiplicateurPosition,
                    Libelle = string.Format("{0} {1}", fHPiece.FGTiers_CodePostal ?? "", fHPiece.FGTiers_Ville ?? ""),
                });

                // Lines are copied to a list before layout; this layout never groups them,
                // whatever RegroupementLignes holds.
                List<FHLignePiece> fHLignePiecesTemp = new List<FHLignePiece>();
                fHLignePiecesTemp = fHPiece.FHLignePiece.ToList();

                #region Caractéristiques Entêtes colonnes

                // Rows start directly under the header row, at 12.5 in unscaled units.
                Y_POS_DEBUT = new decimal(12.5);
                // Rows are sorted by Ordre here; the other layout keeps the collection's own
                // order.
                foreach (FHLignePiece fHLigneCommande in fHLignePiecesTemp.OrderBy(w => w.Ordre))
                {
                    // Each row first draws six framed empty cells matching the header columns,
                    // then six unframed text blocks on top of them, so borders and text are
                    // separate objects.
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = true,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Center",
                        Left = 1 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Height = new decimal(0.4) * multiplicateurPosition,
                        Width = new decimal(7.5) * multiplicateurPosition,
                        Libelle = "",
                    });
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = true,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Center",
                        Left = 8.5m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Height = new decimal(0.4) * multiplicateurPosition,
                        Width = new decimal(2.5) * multiplicateurPosition,
                        Libelle = "",
                    });
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = true,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Center",
                        Left = 11 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Height = new decimal(0.4) * multiplicateurPosition,
                        Width = new decimal(2) * multiplicateurPosition,
                        Libelle = "",
                    });
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = true,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Center",
                        Left = 13 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Height = new decimal(0.4) * multiplicateurPosition,
                        Width = new decimal(2) * multiplicateurPosition,
                        Libelle = "",
                    });
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = true,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Center",
                        Left = 15 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Height = new decimal(0.4) * multiplicateurPosition,
                        Width = new decimal(2.5) * multiplicateurPosition,
                        Libelle = "",
                    });
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = true,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Center",
                        Left = 17.5m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Height = new decimal(0.4) * multiplicateurPosition,
                        Width = new decimal(2) * multiplicateurPosition,
                        Libelle = "",
                    });
                    // The description text starts 0.05 inside its cell and is 0.05 narrower, so it
                    // ends on the cell's right edge at 8.5 without touching the left border.
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = false,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Left",
                        Left = 1.05m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Height = new decimal(0.4) * multiplicateurPosition,
                        Width = new decimal(7.45) * multiplicateurPosition,
                        Libelle = fHLigneCommande.FGProduit_Designation,
                    });
                    // Left and width are written in tenths and multiplied by 0.1: 85.5 × 0.1 gives
                    // 8.55 and 24.5 × 0.1 gives 2.45, so the text runs from 0.05 inside the
                    // quantity cell at 8.5 to its right edge at 11. The text is the quantity
                    // followed by the sale unit.
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = false,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Right",
                        Left = 85.5m * multiplicateurPosition * new decimal(0.1) + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Height = new decimal(0.4) * multiplicateurPosition,
                        Width = new decimal(24.5) * multiplicateurPosition * new decimal(0.1),
                        Libelle = fHLigneCommande.Quantite == null ? "" : string.Format("{0} {1}", fHLigneCommande.Quantite.ToString(), fHLigneCommande.UniteVente),
                    });
                    // Prices use the currency format of the current culture and stay blank when
                    // null.
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = false,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Right",
                        Left = 110.5m * multiplicateurPosition * new decimal(0.1) + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Height = new decimal(0.4) * multiplicateurPosition,
                        Width = new decimal(19.5) * multiplicateurPosition * new decimal(0.1),
                        Libelle = fHLigneCommande.Prix == null ? "" : string.Format("{0:C}", fHLigneCommande.Prix),
                    });
                    // Remise is divided by 100 before the P format, which multiplies by 100 again,
                    // so a stored 15 prints as 15% with two decimals in the culture's style.
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = false,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Right",
                        Left = 130.5m * multiplicateurPosition * new decimal(0.1) + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Height = new decimal(0.4) * multiplicateurPosition,
                        Width = new decimal(19.5) * multiplicateurPosition * new decimal(0.1),
                        Libelle = fHLigneCommande.Remise == null ? "" : string.Format("{0:P}", fHLigneCommande.Remise / 100),
                    });
                    // The line's TotalHT, currency-formatted and blank when null, like the other
                    // amount columns.
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = false,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Right",
                        Left = 150.5m * multiplicateurPosition * new decimal(0.1) + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Height = new decimal(0.4) * multiplicateurPosition,
                        Width = new decimal(24.5) * multiplicateurPosition * new decimal(0.1),
                        Libelle = fHLigneCommande.TotalHT == null ? "" : string.Format("{0:C}", fHLigneCommande.TotalHT),
                    });
                    // The tax rate is divided by 100 in the same way, so a rate of 20 prints as
                    // 20%.
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = false,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Right",
                        Left = 175.5m * multiplicateurPosition * new decimal(0.1) + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Height = new decimal(0.4) * multiplicateurPosition,
                        Width = new decimal(19.5) * multiplicateurPosition * new decimal(0.1),
                        Libelle = fHLigneCommande.FFFamilleTaxe_Taux == null ? "" : string.Format("{0:P}", fHLigneCommande.FFFamilleTaxe_Taux / 100),
                    });
                    // Each row moves the running Y by 0.4, equal to the row height, so rows stack
                    // without gaps.
                    Y_POS_DEBUT += new decimal(0.4);
                }
                #endregion

                // A 0.5 gap separates the last row from the totals; with no lines the totals start
                // at 13.
                Y_POS_DEBUT += Y_MARGE_LIGNE;
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Left",
                    Width = 3.5m * multiplicateurPosition,
                    Height = 0.6m * multiplicateurPosition,
                    Left = 10.5m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = EvbeRel.API.Messages.getMessage(11691),
                    BackgroundColor = BGCOLOR1
                });
                // Totals are label and value pairs: a shaded label 3.5 wide at 10.5 and a
                // right-aligned value 5.5 wide at 14, ending at 19.5 like the table. Each pair is
                // 0.6 high.
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Right",
                    Width = 5.5m * multiplicateurPosition,
                    Height = 0.6m * multiplicateurPosition,
                    Left = 14m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = fHPiece.TotalHT == null ? "" : string.Format("{0:C}", fHPiece.TotalHT),
                });
                // The running Y moves by the 0.6 pair height in unscaled units; Top scales it when
                // drawn.
                Y_POS_DEBUT += new decimal(0.6);
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Left",
                    Width = 3.5m * multiplicateurPosition,
                    Height = 0.6m * multiplicateurPosition,
                    Left = 10.5m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = "Total TVA",
                    BackgroundColor = BGCOLOR1
                });
                // The tax amount is not stored on the piece; it is derived as TotalTTC minus
                // TotalHT and left blank if either is null. Example: 120.00 and 100.00 give 20.00.
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Right",
                    Width = 5.5m * multiplicateurPosition,
                    Height = 0.6m * multiplicateurPosition,
                    Left = 14m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = fHPiece.TotalHT == null || fHPiece.TotalTTC == null ? "" : string.Format("{0:C}", fHPiece.TotalTTC.Value - fHPiece.TotalHT.Value),
                });
                Y_POS_DEBUT += new decimal(0.6);
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Left",
                    Width = 3.5m * multiplicateurPosition,
                    Height = 0.6m * multiplicateurPosition,
                    Left = 10.5m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = EvbeRel.API.Messages.getMessage(11692),
                    BackgroundColor = BGCOLOR1
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Right",
                    Width = 5.5m * multiplicateurPosition,
                    Height = 0.6m * multiplicateurPosition,
                    Left = 14m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = fHPiece.TotalTTC == null ? "" : string.Format("{0:C}", fHPiece.TotalTTC),
                });
                // After this last advance nothing more is drawn for Type 200, so this layout has
                // no footer text and no page-end marker.
                Y_POS_DEBUT += new decimal(0.6);
            }
            else
            {
                // cachet turns on the TGAP column and the TGAP total row; it is set only when
                // TotalTGAP has a non-zero value, so a null or zero total hides both.
                bool cachet = false;
                if (fHPiece.TotalTGAP != null && fHPiece.TotalTGAP != 0.00m)
                    cachet = true;

                // Logo height in this layout, also used at the end as the minimum free space
                // needed before the page-end marker is added.
                decimal Y_MARGE_2 = 2.1m * multiplicateurPosition;
                int idImageEnCours = idImage;
                idImage++;
                if (PAActivite != null && PAActivite.Logo != null)
                {
                    TKTicket.TKObjet.Add(new TKImage()
                    {
                        Left = 1 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = 0 * multiplicateurPosition,
                        Height = Y_MARGE_2,
                        Width = 6 * multiplicateurPosition,
                        Image = PAActivite.Logo,
                        Id = idImageEnCours
                    });
                }
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Left",
                    Width = 9 * multiplicateurPosition,
                    Height = 0.6m * multiplicateurPosition,
                    Left = 1 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 2.38m * multiplicateurPosition,
                    Libelle = PAActivite.Designation ?? "",
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Left",
                    Width = 9 * multiplicateurPosition,
                    Height = 0.61m * multiplicateurPosition,
                    Left = 1 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 2.99m * multiplicateurPosition,
                    Libelle = PAActivite.Adresse1 ?? "",
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Left",
                    Width = 9 * multiplicateurPosition,
                    Height = 0.61m * multiplicateurPosition,
                    Left = 1 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 3.60m * multiplicateurPosition,
                    Libelle = string.Format("{0} {1}", PAActivite.Adresse2 ?? "", PAActivite.Adresse3 ?? ""),
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Left",
                    Width = 9 * multiplicateurPosition,
                    Height = 0.61m * multiplicateurPosition,
                    Left = 1 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 4.21m * multiplicateurPosition,
                    Libelle = string.Format("{0} {1}", PAActivite.CodePostal ?? "", PAActivite.Ville ?? ""),
                });
                // The phone line appears only when a phone number is set; the fax is appended
                // after a dash only when it is non-empty, so a fax without a phone number is not
                // printed.
                if (!string.IsNullOrEmpty(PAActivite.Telephone))
                {
                    string infosCoord = EvbeRel.API.Messages.getMessage(11062) + " : " + PAActivite.Telephone;

                    if (PAActivite.Fax != null && PAActivite.Fax.Length > 0)
                        infosCoord += " - " + EvbeRel.API.Messages.getMessage(11030) + " : " + PAActivite.Fax;

                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = false,
                        FontStyle = "Default",
                        FontSize = fontSize10,
                        Align = "Left",
                        Width = 9 * multiplicateurPosition,
                        Height = 0.5m * multiplicateurPosition,
                        Left = 1 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = 4.83m * multiplicateurPosition,
                        Libelle = infosCoord,
                    });
                }
                // The SIRET line sits at 5.63 whether or not the phone line at 4.83 was drawn, so
                // without a phone number there is an empty gap above it.
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Left",
                    Width = 9 * multiplicateurPosition,
                    Height = 0.5m * multiplicateurPosition,
                    Left = 1 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 5.63m * multiplicateurPosition,
                    Libelle = PFFacturation.Siret ?? "",
                });
                // Document title: the default message is kept for Type 1 and any unlisted Type,
                // while 0, 2 and 100 each get their own message. The title shown is that text
                // followed by N° and the piece number.
                string typeDocument = EvbeRel.API.Messages.getMessage(90106);
                switch (fHPiece.Type)
                {
                    case 0:
                        typeDocument = EvbeRel.API.Messages.getMessage(90107);
                        break;
                    case 2:
                        typeDocument = EvbeRel.API.Messages.getMessage(90108);
                        break;
                    case 100:
                        typeDocument = EvbeRel.API.Messages.getMessage(60114);
                        break;
                    case 200:
                        typeDocument = "Facture Proforma";
                        break;
                    case 1:
                    default:
                        break;
                }
                //Type de document
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Bold",
                    FontSize = fontSize20,
                    Align = "Left",
                    Width = 8 * multiplicateurPosition,
                    Height = 0.8m * multiplicateurPosition,
                    Left = 11 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 0m * multiplicateurPosition,
                    Libelle = string.Format("{0} N° {1}", typeDocument, fHPiece.Numero),
                });
                // Date line at top 0.8 (8 × 0.1), just under the 0.8-high title, prefixed with a
                // message text and written as a short date.
                if (fHPiece.DatePiece != null)
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = false,
                        FontStyle = "Bold",
                        FontSize = fontSize14,
                        Align = "Left",
                        Width = 8 * multiplicateurPosition,
                        Height = 0.6m * multiplicateurPosition,
                        Left = 11 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = 8 * multiplicateurPosition * new decimal(0.1),
                        Libelle = string.Format("{0} {1}", EvbeRel.API.Messages.getMessage(24032), fHPiece.DatePiece.Value.ToString("d")),
                    });
                // Frame around the customer block, 8.5 by 3.3 from top 3.5, so it ends at 6.8; the
                // customer lines inside start 0.1 in, at 11.1, and the last one ends at 5.83 +
                // 0.61 = 6.44, inside the frame.
                TKTicket.TKObjet.Add(new TKCadre()
                {
                    Left = 11 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 3.5m * multiplicateurPosition,
                    Height = 3.3m * multiplicateurPosition,
                    Width = 8.5m * multiplicateurPosition,
                    BorderSize = 1
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Left",
                    Width = 8.4m * multiplicateurPosition,
                    Height = 0.6m * multiplicateurPosition,
                    Left = 11.1m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 3.7m * multiplicateurPosition,
                    Libelle = fHPiece.FGTiers_Designation
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Left",
                    Width = 8.4m * multiplicateurPosition,
                    Height = 0.61m * multiplicateurPosition,
                    Left = 11.1m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 4.41m * multiplicateurPosition,
                    Libelle = fHPiece.FGTiers_Adresse1 ?? "",
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Left",
                    Width = 8.4m * multiplicateurPosition,
                    Height = 0.61m * multiplicateurPosition,
                    Left = 11.1m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 5.18m * multiplicateurPosition,
                    Libelle = string.Format("{0} {1}", fHPiece.FGTiers_Adresse2 ?? "", fHPiece.FGTiers_Adresse3 ?? ""),
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = false,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Left",
                    Width = 8.4m * multiplicateurPosition,
                    Height = 0.61m * multiplicateurPosition,
                    Left = 11.1m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = 5.83m * multiplicateurPosition,
                    Libelle = string.Format("{0} {1}", fHPiece.FGTiers_CodePostal, fHPiece.FGTiers_Ville),
                });

                // The table starts under the customer frame: 3.5 + 3.3 is the frame's bottom at
                // 6.8, and two gaps of 0.5 bring it to 7.8.
                Y_POS_DEBUT = new decimal(3.5) + new decimal(3.3) + new decimal(0.5) * 2;
                // Column widths by slot: 0 date, 1 Designation, 2 Quantite, 3 Prix, 4 Remise, 5
                // TotalHT, then TotalTGAP when cachet is set, then FFFamilleTaxe_Taux. A zero in
                // slot 0 hides the date column, and the final zero is the unused slot when cachet
                // is off. Each of the four arrays adds up to 19 over the columns it draws, so the
                // table always spans 1 to 20.
                decimal[] decTailleColonnes = new decimal[] { 0, 6.75m, 3, 2.5m, 2, 3, 1.75m, 0 };

                // Without grouping the date column is shown with width 2 and Designation narrows
                // to make room; with TGAP it narrows again for the extra column. Grouping with
                // TGAP keeps the date hidden. Example: grouping off and cachet on gives 2 + 4.75 +
                // 2.5 + 2 + 1.75 + 2.5 + 1.75 + 1.75 = 19.
                if (PFFacturation.RegroupementLignes != true)
                    decTailleColonnes = cachet ? new decimal[] { 2, 4.75m, 2.5m, 2, 1.75m, 2.5m, 1.75m, 1.75m } : new decimal[] { 2, 6.25m, 2.5m, 2, 2, 2.5m, 1.75m, 0 };
                else if (cachet)
                    decTailleColonnes = new decimal[] { 0, 6, 2.75m, 2, 2, 2.5m, 1.75m, 2 };

                // Slot index for the headers; it starts at 1 because slot 0 is handled by the test
                // below.
                int compteurTailleColonnes = 1;

                #region Caractéristiques Entêtes colonnes
                // The date header is drawn only for a positive width, and only then does X move,
                // so with grouping the Designation header starts at 1.
                if (decTailleColonnes[0] > 0)
                {
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = true,
                        FontStyle = "Default",
                        FontSize = fontSize10,
                        Align = "Center",
                        Width = decTailleColonnes[0] * multiplicateurPosition,
                        Height = Y_MARGE_LIGNE * multiplicateurPosition,
                        Left = X_POS_DEBUT * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Libelle = EvbeRel.API.Messages.getMessage(11009),
                        BackgroundColor = BGCOLOR1
                    });
                    X_POS_DEBUT += decTailleColonnes[0];
                }
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Center",
                    Width = decTailleColonnes[compteurTailleColonnes] * multiplicateurPosition,
                    Height = Y_MARGE_LIGNE * multiplicateurPosition,
                    Left = X_POS_DEBUT * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = EvbeRel.API.Messages.getMessage(11003),
                    BackgroundColor = BGCOLOR1
                });
                // The post-increment advances X by the current slot's width and then moves to the
                // next slot, keeping each header's Width and the next header's Left in step.
                X_POS_DEBUT += decTailleColonnes[compteurTailleColonnes++];
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Center",
                    Width = decTailleColonnes[compteurTailleColonnes] * multiplicateurPosition,
                    Height = Y_MARGE_LIGNE * multiplicateurPosition,
                    Left = X_POS_DEBUT * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = EvbeRel.API.Messages.getMessage(11370),
                    BackgroundColor = BGCOLOR1
                });
                X_POS_DEBUT += decTailleColonnes[compteurTailleColonnes++];
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Center",
                    Width = decTailleColonnes[compteurTailleColonnes] * multiplicateurPosition,
                    Height = Y_MARGE_LIGNE * multiplicateurPosition,
                    Left = X_POS_DEBUT * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = EvbeRel.API.Messages.getMessage(11669),
                    BackgroundColor = BGCOLOR1
                });
                X_POS_DEBUT += decTailleColonnes[compteurTailleColonnes++];
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Center",
                    Width = decTailleColonnes[compteurTailleColonnes] * multiplicateurPosition,
                    Height = Y_MARGE_LIGNE * multiplicateurPosition,
                    Left = X_POS_DEBUT * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = EvbeRel.API.Messages.getMessage(11664),
                    BackgroundColor = BGCOLOR1
                });
                X_POS_DEBUT += decTailleColonnes[compteurTailleColonnes++];
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Center",
                    Width = decTailleColonnes[compteurTailleColonnes] * multiplicateurPosition,
                    Height = Y_MARGE_LIGNE * multiplicateurPosition,
                    Left = X_POS_DEBUT * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = EvbeRel.API.Messages.getMessage(11691),
                    BackgroundColor = BGCOLOR1
                });
                X_POS_DEBUT += decTailleColonnes[compteurTailleColonnes++];
                // The TGAP header takes slot 6 only when cachet is set; otherwise slot 6 stays
                // free for the tax rate header drawn next.
                if (cachet)
                {
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = true,
                        FontStyle = "Default",
                        FontSize = fontSize10,
                        Align = "Center",
                        Width = decTailleColonnes[compteurTailleColonnes] * multiplicateurPosition,
                        Height = Y_MARGE_LIGNE * multiplicateurPosition,
                        Left = X_POS_DEBUT * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Libelle = EvbeRel.API.Messages.getMessage(10115),
                        BackgroundColor = BGCOLOR1
                    });
                    X_POS_DEBUT += decTailleColonnes[compteurTailleColonnes++];
                }
                // Last header: its slot is 6 or 7 depending on cachet, matching the last width the
                // chosen array gives.
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Default",
                    FontSize = fontSize10,
                    Align = "Center",
                    Width = decTailleColonnes[compteurTailleColonnes] * multiplicateurPosition,
                    Height = Y_MARGE_LIGNE * multiplicateurPosition,
                    Left = X_POS_DEBUT * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = EvbeRel.API.Messages.getMessage(11714),
                    BackgroundColor = BGCOLOR1
                });
                X_POS_DEBUT += decTailleColonnes[compteurTailleColonnes++];
                // The header row is 0.5 high; product rows follow directly under it.
                Y_POS_DEBUT += Y_MARGE_LIGNE;
                #endregion

                //Lignes des produits                    
                bool RegroupementLignes = PFFacturation.RegroupementLignes == true;

                List<FHLignePiece> fHLignePiecesTemp = new List<FHLignePiece>();
                // With grouping, lines sharing Designation, Prix, Remise, tax rate, Type,
                // FFTaxe_Id, FFTGAP_Id, FFTGAP_Taux and UniteVente are merged into one new line
                // whose quantity and totals are summed while every other field is copied from the
                // group's first line. Example: two lines of 3 and 2 with equal keys and TotalHT 30
                // and 20 become one line of 5 with 50. A null FHLignePiece leaves the list empty,
                // so only headers and totals print.
                if (RegroupementLignes)
                {
                    if (fHPiece.FHLignePiece != null)
                    {
                        // The merged lines have no date set; the grouped width arrays give the
                        // date column no width, so no date cell is drawn for them.
                        var groupedFHLignePieces = fHPiece.FHLignePiece
                        .GroupBy(FHLignePiece => new { FHLignePiece.Designation, FHLignePiece.Prix, FHLignePiece.Remise, FHLignePiece.FFFamilleTaxe_Taux, FHLignePiece.Type, FHLignePiece.FFTaxe_Id, FHLignePiece.FFTGAP_Id, FHLignePiece.FFTGAP_Taux, FHLignePiece.UniteVente })
                        .Select(goupes => new FHLignePiece
                        {
                            Designation = goupes.FirstOrDefault().Designation,
                            Quantite = goupes.Sum(w => w.Quantite),
                            TotalHT = goupes.Sum(w => w.TotalHT),
                            TotalTGAP = goupes.Sum(w => w.TotalTGAP),
                            TotalTTC = goupes.Sum(w => w.TotalTTC),
                            Remise = goupes.FirstOrDefault().Remise,
                            FFFamilleTaxe_Taux = goupes.FirstOrDefault().FFFamilleTaxe_Taux,
                            FFTaxe_Id = goupes.FirstOrDefault().FFTaxe_Id,
                            FFTGAP_Id = goupes.FirstOrDefault().FFTGAP_Id,
                            FFTGAP_Taux = goupes.FirstOrDefault().FFTGAP_Taux,
                            Prix = goupes.FirstOrDefault().Prix,
                            Type = goupes.FirstOrDefault().Type,
                            UniteVente = goupes.FirstOrDefault().UniteVente
                        }).ToList();
                        // The grouped list is used for drawing only; fHPiece.FHLignePiece itself
                        // is not modified.
                        fHLignePiecesTemp = groupedFHLignePieces.ToList();
                    }
                }
                else
                {
                    // Without grouping, lines keep the order of the piece's collection and are not
                    // sorted by Ordre.
                    fHLignePiecesTemp = fHPiece.FHLignePiece.ToList();
                }

                // Each line becomes one row of framed cells 0.4 high; the column walk repeats the
                // header walk with its own index, which starts at slot 0.
                foreach (FHLignePiece fHLigneCommande in fHLignePiecesTemp)
                {
                    // X goes back to the table's left edge for every row, since the previous row
                    // left it at the right edge.
                    X_POS_DEBUT = 1;
                    int compteurTailleColonnes2 = 0;
                    // Date cell: FHApport_DateHeure when set, else FHPesees_DateHeure, else empty,
                    // as a short date; drawn only when slot 0 has a width.
                    if (decTailleColonnes[compteurTailleColonnes2] > 0)
                    {
                        TKTicket.TKObjet.Add(new TKTextBlockValeur()
                        {
                            Cadre = true,
                            FontStyle = "Default",
                            FontSize = fontSize9,
                            Align = "Left",
                            Width = decTailleColonnes[compteurTailleColonnes2] * multiplicateurPosition,
                            Height = Y_MARGE_PRODUIT * multiplicateurPosition,
                            Left = X_POS_DEBUT * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                            Top = Y_POS_DEBUT * multiplicateurPosition,
                            Libelle = fHLigneCommande.FHApport_DateHeure == null ? fHLigneCommande.FHPesees_DateHeure == null ? "" : fHLigneCommande.FHPesees_DateHeure.Value.ToString("d") : fHLigneCommande.FHApport_DateHeure.Value.ToString("d")
                    });
                    }
                    // This advance runs even when the date cell was skipped; it adds 0 then, so
                    // the Designation cell lands at 1.
                    X_POS_DEBUT += decTailleColonnes[compteurTailleColonnes2++];
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = true,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Left",
                        Width = decTailleColonnes[compteurTailleColonnes2] * multiplicateurPosition,
                        Height = Y_MARGE_PRODUIT * multiplicateurPosition,
                        Left = X_POS_DEBUT * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Libelle = fHLigneCommande.Designation ?? ""
                    });
                    X_POS_DEBUT += decTailleColonnes[compteurTailleColonnes2++];
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = true,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Right",
                        Width = decTailleColonnes[compteurTailleColonnes2] * multiplicateurPosition,
                        Height = Y_MARGE_PRODUIT * multiplicateurPosition,
                        Left = X_POS_DEBUT * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Libelle = fHLigneCommande.Quantite == null ? "" : string.Format("{0} {1}", fHLigneCommande.Quantite.ToString(), fHLigneCommande.UniteVente),
                    });
                    X_POS_DEBUT += decTailleColonnes[compteurTailleColonnes2++];
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = true,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Right",
                        Width = decTailleColonnes[compteurTailleColonnes2] * multiplicateurPosition,
                        Height = Y_MARGE_PRODUIT * multiplicateurPosition,
                        Left = X_POS_DEBUT * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Libelle = fHLigneCommande.Prix == null ? "" : string.Format("{0:C}", fHLigneCommande.Prix)
                    });
                    X_POS_DEBUT += decTailleColonnes[compteurTailleColonnes2++];
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = true,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Right",
                        Width = decTailleColonnes[compteurTailleColonnes2] * multiplicateurPosition,
                        Height = Y_MARGE_PRODUIT * multiplicateurPosition,
                        Left = X_POS_DEBUT * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Libelle = fHLigneCommande.Remise == null ? "" : string.Format("{0:P}", fHLigneCommande.Remise / 100)
                    });
                    X_POS_DEBUT += decTailleColonnes[compteurTailleColonnes2++];
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = true,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Right",
                        Width = decTailleColonnes[compteurTailleColonnes2] * multiplicateurPosition,
                        Height = Y_MARGE_PRODUIT * multiplicateurPosition,
                        Left = X_POS_DEBUT * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Libelle = fHLigneCommande.TotalHT == null ? "" : string.Format("{0:C}", fHLigneCommande.TotalHT)
                    });
                    X_POS_DEBUT += decTailleColonnes[compteurTailleColonnes2++];
                    // The TGAP cell is drawn only with cachet, so each row has as many cells as
                    // the header row.
                    if (cachet) {
                        TKTicket.TKObjet.Add(new TKTextBlockValeur()
                        {
                            Cadre = true,
                            FontStyle = "Default",
                            FontSize = fontSize9,
                            Align = "Right",
                            Width = decTailleColonnes[compteurTailleColonnes2] * multiplicateurPosition,
                            Height = Y_MARGE_PRODUIT * multiplicateurPosition,
                            Left = X_POS_DEBUT * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                            Top = Y_POS_DEBUT * multiplicateurPosition,
                            Libelle = fHLigneCommande.TotalTGAP == null ? "" : string.Format("{0:C}", fHLigneCommande.TotalTGAP)
                        });
                        X_POS_DEBUT += decTailleColonnes[compteurTailleColonnes2++];
                    }
                    // The tax rate is divided by 100 for the P format, so 20 prints as 20%.
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = true,
                        FontStyle = "Default",
                        FontSize = fontSize9,
                        Align = "Right",
                        Width = decTailleColonnes[compteurTailleColonnes2] * multiplicateurPosition,
                        Height = Y_MARGE_PRODUIT * multiplicateurPosition,
                        Left = X_POS_DEBUT * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Libelle = fHLigneCommande.FFFamilleTaxe_Taux == null ? "" : string.Format("{0:P}", fHLigneCommande.FFFamilleTaxe_Taux / 100)
                    });
                    X_POS_DEBUT += decTailleColonnes[compteurTailleColonnes2++];
                    // Rows stack without gaps because the step equals the row height.
                    Y_POS_DEBUT += Y_MARGE_PRODUIT;
                }
                // The totals block starts 0.5 below the last row. Labels sit at 11 with width 3.5
                // and values at 14.5 with width 5.5, so each pair ends at 20, level with the
                // table's right edge.
                Y_POS_DEBUT += Y_MARGE_LIGNE;
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Left",
                    Width = 3.5m * multiplicateurPosition,
                    Height = 0.6m * multiplicateurPosition,
                    Left = 11m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = EvbeRel.API.Messages.getMessage(11691),
                    BackgroundColor = BGCOLOR1
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Right",
                    Width = 5.5m * multiplicateurPosition,
                    Height = 0.6m * multiplicateurPosition,
                    Left = 14.5m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = fHPiece.TotalHT == null ? "" : string.Format("{0:C}", fHPiece.TotalHT),
                });
                Y_POS_DEBUT += new decimal(0.6);

                // A TGAP total row is inserted between TotalHT and the tax row only with cachet,
                // pushing the remaining totals down by 0.6.
                if (cachet)
                {
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = true,
                        FontStyle = "Bold",
                        FontSize = fontSize14,
                        Align = "Left",
                        Width = 3.5m * multiplicateurPosition,
                        Height = 0.6m * multiplicateurPosition,
                        Left = 11 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Libelle = EvbeRel.API.Messages.getMessage(24086) + " " + EvbeRel.API.Messages.getMessage(10115),
                        BackgroundColor = BGCOLOR1
                    });
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = true,
                        FontStyle = "Bold",
                        FontSize = fontSize14,
                        Align = "Right",
                        Width = 5.5m * multiplicateurPosition,
                        Height = 0.6m * multiplicateurPosition,
                        Left = 14.5m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Libelle = fHPiece.TotalTGAP == null ? "" : string.Format("{0:C}", fHPiece.TotalTGAP),
                    }); 
                    Y_POS_DEBUT += new decimal(0.6);
                }
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Left",
                    Width = 3.5m * multiplicateurPosition,
                    Height = 0.6m * multiplicateurPosition,
                    Left = 11 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = "Total TVA",
                    BackgroundColor = BGCOLOR1
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Right",
                    Width = 5.5m * multiplicateurPosition,
                    Height = 0.6m * multiplicateurPosition,
                    Left = 14.5m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = fHPiece.TotalHT == null || fHPiece.TotalTTC == null ? "" : string.Format("{0:C}", fHPiece.TotalTTC.Value - fHPiece.TotalHT.Value),
                });
                Y_POS_DEBUT += new decimal(0.6);
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Left",
                    Width = 3.5m * multiplicateurPosition,
                    Height = 0.6m * multiplicateurPosition,
                    Left = 11 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = EvbeRel.API.Messages.getMessage(11692),
                    BackgroundColor = BGCOLOR1
                });
                TKTicket.TKObjet.Add(new TKTextBlockValeur()
                {
                    Cadre = true,
                    FontStyle = "Bold",
                    FontSize = fontSize14,
                    Align = "Right",
                    Width = 5.5m * multiplicateurPosition,
                    Height = 0.6m * multiplicateurPosition,
                    Left = 14.5m * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                    Top = Y_POS_DEBUT * multiplicateurPosition,
                    Libelle = fHPiece.TotalTTC == null ? "" : string.Format("{0:C}", fHPiece.TotalTTC),
                });
                // After the last total, 0.6 for its height plus 0.5 and 1.0 of spacing place the
                // footer 2.1 below the top of the last total row.
                Y_POS_DEBUT += new decimal(0.6);
                Y_POS_DEBUT += Y_MARGE_LIGNE;
                Y_POS_DEBUT += Y_MARGE_LIGNE * 2;


                // Footer texts are built inside a try; an exception skips both footer blocks but
                // not the page-end step that follows.
                try
                {
                    decimal Y_MARGE_BASPAGE = Y_MARGE_PRODUIT;

                    // Footer height is counted in lines: 3 by default, or the left template's
                    // newline count plus 3, raised by the right template as checked below.
                    int compteurQuantiteRetour = 3;
                    string piedGauche = "";
                    string piedDroite = "";

                    // Templates are chosen by Type: PiedPreFacture for 0, PiedFacture for 1 and
                    // PiedAvoir for 2, each with a left and a right text.
                    switch (fHPiece.Type)
                    {
                        case 0:
                            if (PFFacturation.PiedPreFactureGauche != null)
                            {
                                compteurQuantiteRetour = PFFacturation.PiedPreFactureGauche.Count(w => w == '\n') + 3;
                                // traitementDonneePiedFacture replaces the bracketed property tags
                                // with values from the piece.
                                piedGauche = traitementDonneePiedFacture(fHPiece, PFFacturation.PiedPreFactureGauche);
                            }
                            if (PFFacturation.PiedPreFactureDroite != null)
                            {
                                // The right template's count is compared without the extra 3, so
                                // it raises the total only when it is larger. Example: a left text
                                // with 2 newlines gives 5; a right text with 4 keeps 5, and one
                                // with 6 gives 6.
                                if (PFFacturation.PiedPreFactureDroite.Count(w => w == '\n') > compteurQuantiteRetour)
                                    compteurQuantiteRetour = PFFacturation.PiedPreFactureDroite.Count(w => w == '\n');
                                piedDroite = traitementDonneePiedFacture(fHPiece, PFFacturation.PiedPreFactureDroite);
                            }
                            break;
                        case 1:
                            if (PFFacturation.PiedFactureGauche != null)
                            {
                                compteurQuantiteRetour = PFFacturation.PiedFactureGauche.Count(w => w == '\n') + 3;
                                piedGauche = traitementDonneePiedFacture(fHPiece, PFFacturation.PiedFactureGauche);
                            }
                            if (PFFacturation.PiedFactureDroite != null)
                            {
                                if (PFFacturation.PiedFactureDroite.Count(w => w == '\n') > compteurQuantiteRetour)
                                    compteurQuantiteRetour = PFFacturation.PiedFactureDroite.Count(w => w == '\n');
                                piedDroite = traitementDonneePiedFacture(fHPiece, PFFacturation.PiedFactureDroite);
                            }
                            break;
                        case 2:
                            if (PFFacturation.PiedAvoirGauche != null)
                            {
                                compteurQuantiteRetour = PFFacturation.PiedAvoirGauche.Count(w => w == '\n') + 3;
                                piedGauche = traitementDonneePiedFacture(fHPiece, PFFacturation.PiedAvoirGauche);
                            }

                            if (PFFacturation.PiedAvoirDroite != null)
                            {
                                if (PFFacturation.PiedAvoirDroite.Count(w => w == '\n') > compteurQuantiteRetour)
                                    compteurQuantiteRetour = PFFacturation.PiedAvoirDroite.Count(w => w == '\n');
                                piedDroite = traitementDonneePiedFacture(fHPiece, PFFacturation.PiedAvoirDroite);
                            }
                            break;
                        // Types 100 and 200 get no footer text; the two blocks below are still
                        // added, empty and with the default height.
                        case 100:
                        case 200:
                            break;
                    }
                    // Both footer blocks get the same height, 0.4 per counted line; with no
                    // template that is 3 × 0.4 = 1.2.
                    Y_MARGE_BASPAGE = Y_MARGE_PRODUIT * compteurQuantiteRetour;
                    // Left footer at 1 and right footer at 11, each 9 wide, on the same top.
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = false,
                        FontStyle = "Default",
                        FontSize = fontSize8,
                        Align = "Left",
                        Width = 9 * multiplicateurPosition,
                        Height = Y_MARGE_BASPAGE * multiplicateurPosition,
                        Left = 1 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Libelle = piedGauche ?? "",
                    });
                    TKTicket.TKObjet.Add(new TKTextBlockValeur()
                    {
                        Cadre = false,
                        FontStyle = "Default",
                        FontSize = fontSize8,
                        Align = "Left",
                        Width = 9 * multiplicateurPosition,
                        Height = Y_MARGE_BASPAGE * multiplicateurPosition,
                        Left = 11 * multiplicateurPosition + decX_POS_DEBUT_TICKET2,
                        Top = Y_POS_DEBUT * multiplicateurPosition,
                        Libelle = piedDroite ?? "",
                    });


                }
                catch (Exception ex) { }

                // Page-end step: when the last page has enough room left, an empty 0.05 block is
                // added near the bottom of the printable height, so the lowest edge of the content
                // reaches that height. Exceptions here are ignored.
                try
                {
                    // Paper height is 29.7 for format 0 and any unlisted format, and 21 for
                    // formats 1 and 2.
                    decimal hauteurPaper = 29.7m;
                    switch (typeFormatTicket)
                    {
                        case 1:
                            hauteurPaper = 21m;
                            break;
                        case 2:
                            hauteurPaper = 21m;
                            break;
                        case 0:
                        default:
                            hauteurPaper = 29.7m;
                            break;
                    }
                    // Printable height after the margins; with the default ticket, 29.7 − (1 + 1)
                    // = 27.7.
                    hauteurPaper -= (TKTicket.TopMargin + TKTicket.BottomMargin);

                    // Lowest edge of every object in the ticket, including a first copy drawn
                    // earlier into the same ticket.
                    decimal endPage = TKTicket.TKObjet.Max(w => w.Top + w.Height);
                    // The remainder of the lowest edge divided by the printable height gives how
                    // far down the last page the content ends. Example: 40 with a printable height
                    // of 27.7 gives 12.3.
                    decimal nbPage = endPage % hauteurPaper;

                    // The marker is added only when at least Y_MARGE_2 is left: content ending at
                    // 12.3 leaves 27.7 − 12.3 = 15.4, so it is added, while content ending at 26.5
                    // leaves 1.2 and adds nothing.
                    if ((hauteurPaper - nbPage) >= Y_MARGE_2)
                    {
                        // Top is the printable height minus 0.1 and is not scaled, unlike the
                        // other objects; Left follows the copy offset.
                        TKTicket.TKObjet.Add(new TKTextBlockValeur()
                        {
                            Cadre = false,
                            FontStyle = "Default",
                            FontSize = fontSize8,
                            Align = "Left",
                            Width = 0.05m,
                            Height = 0.05m,
                            Left = 0.05m + decX_POS_DEBUT_TICKET2,
                            Top = hauteurPaper - 0.1m,
                            Libelle = "",
                        });
                    }
                }
                catch (Exception ex) { }
            }
        }

        /// <summary>
        /// Expands a footer template. The text is split on '[' and ']' with empty parts dropped; a
        /// part naming a public property of FHPiece, optionally followed by ':' and a format
        /// string, is replaced by that property's value, and every other part is kept as written
        /// but without its brackets. Example: "Total [TotalTTC:C] TTC" gives "Total ", then the
        /// formatted TotalTTC, then " TTC".
        /// </summary>
        string traitementDonneePiedFacture(FHPiece fHPiece, string pied)
        {
            string result = "";
            try
            {
                string[] arrPied = pied.Split(new char[] { '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
                // With a single part the template is returned unchanged, brackets included; this
                // covers text without tags and a template made only of one tag, such as
                // "[Numero]".
                if (arrPied.Count() > 1)
                    foreach (var balise in arrPied)
                    {
                        string donneeTraduite = balise;
                        string formatage = "";
                        // Only the first ':' separates name from format, so a format may contain
                        // further colons. A literal part with a colon, such as "Date : ", fails
                        // the property lookup and is kept whole.
                        if (balise.Contains(':'))
                        {
                            donneeTraduite = balise.Substring(0, balise.IndexOf(':'));
                            formatage = balise.Substring(balise.IndexOf(':') + 1);
                        }

                        // The lookup is exact and case-sensitive, and it also replaces a plain
                        // text part that happens to equal a property name.
                        PropertyInfo pi = typeof(FHPiece).GetProperty(donneeTraduite);
                        if (pi != null)
                        {
                            // A null value prints as nothing; the format string is placed inside a
                            // composite format item, so it must be valid for the property's type.
                            if (formatage.Length > 0)
                                result += pi.GetValue(fHPiece) != null ? string.Format("{0:" + formatage + "}", pi.GetValue(fHPiece)) : "";
                            else
                                result += pi.GetValue(fHPiece) != null ? pi.GetValue(fHPiece).ToString() : "";

                        }
                        else
                        {
                            result += balise;
                        }
                    }
                else
                    result = pied;
            }
            catch (Exception ex)
            {
                // On any exception, for example a FormatException from a bad format string, the
                // partial output is dropped and the raw template is returned.
                result = pied;
            }
            return result;
        }
    }
}

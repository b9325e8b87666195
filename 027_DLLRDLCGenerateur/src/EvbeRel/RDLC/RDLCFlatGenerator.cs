/*
 * Builds an RDLC report definition as XML (RDL 2008 namespace) from a ticket's layout objects and
 * a data object, and returns it as a memory stream. getReport reads page format, orientation,
 * margins and font from the ticket, then Report writes the envelope. Inside it, Body calls
 * ReportItems, which passes each object to the FormatData dispatcher. The typed FormatData
 * overloads resolve text from TObject by reflection or from message lookups, and emit text boxes,
 * rectangles or images through XMLTextbloc, XMLRectangle and XMLImage. Page size, margins, font,
 * Inputs, TObject and the Items counter are instance state shared by all these methods, so
 * getReport sets them before Report runs.
 */
namespace EvbeRel.RDLC
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Reflection;
    using System.Linq;
    using System.Linq.Expressions;
    using EvbeRel.API;
    using DLL_RDLCGenerateur;
    using EvbeRel.Param;
    using Work;
    using System.Globalization;

    public class RDLCFlatGenerator
    {
        public static char[] SpecialChars = new char[] { '"' };
        /// <summary>
        /// Data context queried for PDicoChamp rows, matched on RefTable and RefChamp, whose
        /// PMessage_Id supplies label text. It is created once in the constructor and reused by
        /// every lookup for the lifetime of the generator.
        /// </summary>
        private paramsEntities paramsEntities { get; set; }
        /// <summary>
        /// Root object for every property path. getValue and the flat-list builder read values from
        /// it by reflection, so it must be set before Report runs; getReport assigns it from its
        /// tObject argument.
        /// </summary>
        public object TObject { get; set; }
        public List<StreamReport> ReportStreams { get; set; }
        /// <summary>
        /// Page width and height in centimetres, set by getReport from format and orientation and
        /// written out by Page.
        /// </summary>
        public decimal Width { get; set; }
        public decimal Height { get; set; }
        /// <summary>
        /// Margins in centimetres; they stay zero when the ticket type exposes no margin members.
        /// </summary>
        public decimal LeftMargin { get; set; } = decimal.Zero;
        public decimal RightMargin { get; set; } = decimal.Zero;
        public decimal TopMargin { get; set; } = decimal.Zero;
        public decimal BottomMargin { get; set; } = decimal.Zero;
        /// <summary>
        /// Layout objects in the order ReportItems writes them; Report also scans them for TKImage
        /// entries to decide whether to write the EmbeddedImages block.
        /// </summary>
        public IEnumerable<TKObjet> Inputs { get; set; }
        /// <summary>
        /// Font family written into every text run's style, taken from the ticket's Font.
        /// </summary>
        public string FontFamilly { get; set; }
        public int FontSize { get; set; }
        public int IterT = 0;
        /// <summary>
        /// Running item counter, incremented by XMLTextbloc, XMLRectangle, XMLImage and the
        /// TKTextBlockPMessage formatter, and appended to element names so successive Names differ.
        /// It is never reset, so a second report built on the same instance continues the
        /// numbering.
        /// </summary>
        public int Items = 0;

        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        public RDLCFlatGenerator()
        {
            this.paramsEntities = new paramsEntities();
        }

        /// <summary>
        /// Génération du rapport à partir d'un ticket
        /// </summary>
        /// <param name="tkTicket">Ticket à générer</param>
        /// <param name="tObject">Objet transmis pour la navigation</param>
        /// <returns>Stream</returns>
        public Stream getReport(TKTicket tkTicket, object tObject)
        {
            try
            {
                var ticket = tkTicket;
                this.TObject = tObject;
                this.FontFamilly = ticket.Font;
                // Objects are sorted by Id, so both document order and the Items-based names
                // follow the object ids. A null TKObjet collection makes OrderBy throw, which
                // sends the method to the catch and a null result.
                this.Inputs = ticket.TKObjet.OrderBy(w => w.Id);
                if (this.Inputs == null)
                    this.Inputs = new List<TKObjet>();

                // Setting du format de la page
                decimal h = 29.7m, v = 21m; // A4 default
                // Format codes other than those listed keep the A4 default set just above. h holds
                // the long side and v the short side, both in centimetres.
                switch (ticket.Format)
                {
                    case 3:
                        // a3
                        h = 42m;
                        v = 29.7m;
                        break;

                    case 4:
                        // a4
                        h = 29.7m;
                        v = 21m;
                        break;

                    case 5:
                        // a5
                        h = 21m;
                        v = 14.8m;
                        break;
                }

                // Landscape puts the long side across the page: format 3 with Paysage set gives
                // Width 42 and Height 29.7, while portrait gives Width 29.7 and Height 42.
                if (ticket.Paysage)
                {
                    this.Width = h;
                    this.Height = v;
                }
                else
                {
                    this.Width = v;
                    this.Height = h;
                }

                // Setting des marges
                try
                {
                    // Margins are read through dynamic binding, so a ticket type without these
                    // members throws a binder exception at run time rather than failing to
                    // compile. The catch then resets all four margins to zero, including any
                    // already assigned.
                    this.LeftMargin = ((dynamic)ticket).LeftMargin;
                    this.RightMargin = ((dynamic)ticket).RightMargin;
                    this.TopMargin = ((dynamic)ticket).TopMargin;
                    this.BottomMargin = ((dynamic)ticket).BottomMargin;
                }
                catch (Exception)
                {
                    this.LeftMargin = decimal.Zero;
                    this.RightMargin = decimal.Zero;
                    this.TopMargin = decimal.Zero;
                    this.BottomMargin = decimal.Zero;
                }

                XmlTextWriter XTW = null;
                MemoryStream _m;

                _m = new MemoryStream();
                // Writes UTF-8 with no indentation straight into the memory stream. Flush pushes
                // buffered output into the stream, and the writer is not closed afterwards, so the
                // stream stays open for the caller.
                XTW = new XmlTextWriter(_m, Encoding.UTF8);
                XTW.Indentation = 0;
                XTW.Formatting = Formatting.None;
                this.Report(XTW);
                XTW.Flush();

                // The stream comes back with its position after the last written byte, so a reader
                // sees the data only after setting Position back to zero.
                return _m;
            }

            // Exceptions
            #region Exceptions
            catch (Exception)
            {
                // Any failure while loading, laying out or writing yields null instead of a
                // partial stream.
                return null;
            }
            #endregion
        }

        /// <summary>
        /// Génération du rapport à partir du nom d'un ticket
        /// </summary>
        /// <param name="ticketName">Nom du ticket</param>
        /// <param name="tObject">Objet transmis pour la navigation</param>
        /// <returns>Stream</returns>
        public Stream getReport(string ticketName, object tObject)
        {
            try
            {
                using (workEntities wkEntities = new workEntities())
                {
                    // FirstOrDefault yields null when no ticket has this Id; the next line then
                    // throws and the method returns null.
                    var ticket = wkEntities.TKTicket.FirstOrDefault(w => w.Id == ticketName);
                    this.TObject = tObject;
                    this.FontFamilly = ticket.Font;
                    // Unlike the TKTicket overload, objects keep the collection's own order, with
                    // no sort by Id.
                    this.Inputs = ticket.TKObjet;
                    if (this.Inputs == null)
                        this.Inputs = new List<TKObjet>();

                    // Setting du format de la page
                    decimal h = 29.7m, v = 21m; // A4 default
                    // Same page format and orientation rules as the TKTicket overload.
                    switch (ticket.Format)
                    {
                        case 3:
                            // a3
                            h = 42m;
                            v = 29.7m;
                            break;

                        case 4:
                            // a4
                            h = 29.7m;
                            v = 21m;
                            break;

                        case 5:
                            // a5
                            h = 21m;
                            v = 14.8m;
                            break;
                    }
                    if (ticket.Paysage)
                    {
                        this.Width = h;
                        this.Height = v;
                    }
                    else
                    {
                        this.Width = v;
                        this.Height = h;
                    }

                    // Setting des marges
                    try
                    {
                        // Same dynamic margin read as in the other overload, with the same
                        // all-zero fallback.
                        this.LeftMargin = ((dynamic)ticket).LeftMargin;
                        this.RightMargin = ((dynamic)ticket).RightMargin;
                        this.TopMargin = ((dynamic)ticket).TopMargin;
                        this.BottomMargin = ((dynamic)ticket).BottomMargin;
                    }
                    catch (Exception)
                    {
                        this.LeftMargin = decimal.Zero;
                        this.RightMargin = decimal.Zero;
                        this.TopMargin = decimal.Zero;
                        this.BottomMargin = decimal.Zero;
                    }

                    XmlTextWriter XTW = null;
                    MemoryStream _m;

                    _m = new MemoryStream();
                    XTW = new XmlTextWriter(_m, Encoding.UTF8);
                    XTW.Indentation = 0;
                    XTW.Formatting = Formatting.None;
                    // The whole report is written inside the using block, so every read through
                    // the ticket happens before the context is disposed.
                    this.Report(XTW);
                    XTW.Flush();

                    return _m;
                }
            }

            // Exceptions
            #region Exceptions
            catch (Exception)
            {
                // Any failure, including a missing ticket, yields null.
                return null;
            }
            #endregion
        }

        /// <summary>
        /// Génération de l'enveloppe du XML contenant tous les objets du ticket
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <returns>Output avec enveloppe</returns>
        public XmlTextWriter Report(XmlTextWriter XTW)
        {
            // Report root carrying the report-designer prefix and the 2008 report-definition
            // default namespace. Every later child element is written inside it until the final
            // XMLEnd.
            XTW.XMLStart("Report",
                    XMLTuple.Xt("xmlns:rd", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner"),
                    XMLTuple.Xt("xmlns", "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition")
                );

            // Body holds every report item. Items are placed by their own Top and Left in
            // centimetres, while the report Width that follows is fixed at one inch.
            this.Body(XTW);
            XTW.XMElement(XMLTuple.Xt("Width", "1in"));

            this.Page(XTW);
            XTW.XMElement(XMLTuple.Xt("AutoRefresh", "0"));
            XTW.XMElement(XMLTuple.Xt("ConsumeContainerWhitespace", "true"));

            // The EmbeddedImages block is written only when at least one input is a TKImage,
            // because Image items point at it by name.
            if (this.Inputs.OfType<TKImage>().Count() > 0)
                this.EmbeddedImages(XTW);

            // Declares centimetres as the designer unit, matching the cm values used for every
            // size and position.
            XTW.XMElement(XMLTuple.Xt("rd:ReportUnitType", "Cm"));
            XTW.XMLEnd();
            return XTW;
        }

        /// <summary>
        /// Génération des balises des images
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <returns>Output avec images</returns>
        private XmlTextWriter EmbeddedImages(XmlTextWriter XTW)
        {
            XTW.XMLStart("EmbeddedImages");

            // Each image is embedded under the name TKI plus its Id. XMLImage writes the same name
            // as the Image Value, so the two must stay in step.
            foreach (var obj in this.Inputs.OfType<TKImage>())
            {
                try
                {
                    // Images without bytes are skipped, and any failure while writing one image is
                    // swallowed so the remaining images are still written.
                    if (obj != null && obj.Image != null)
                        this.XMLImageSource(XTW, "TKI" + obj.Id.ToString(), obj.Image);
                }
                catch (Exception) { }
            }

            XTW.XMLEnd();
            return XTW;
        }

        /// <summary>
        /// Génération d'une image sous forme d'une chaîne de caractère
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <param name="name">Nom de l'image</param>
        /// <param name="imageBytes">Image</param>
        /// <returns>Image sous forme d'une chaîne de caractère</returns>
        private XmlTextWriter XMLImageSource(XmlTextWriter XTW, string name, byte[] imageBytes)
        {
            XTW.XMLStart("EmbeddedImage", XMLTuple.Xt("Name", name));
            // Bytes are base64-encoded into ImageData, and every image is declared as image/jpeg
            // whatever its actual content.
            XTW.XMElement(
                XMLTuple.Xt("MIMEType", "image/jpeg"),
                XMLTuple.Xt("ImageData", Convert.ToBase64String(imageBytes)));
            XTW.XMLEnd();

            return XTW;
        }

        /// <summary>
        /// Génération des objets dans le corps du fichier
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <returns>Output avec objets dans le corps</returns>
        private XmlTextWriter Body(XmlTextWriter XTW)
        {
            XTW.XMLStart("Body");
            // Items are written first, then the Body's fixed one-inch Height and an empty Style.
            this.ReportItems(XTW);
            XTW.XMElement(
                XMLTuple.Xt("Height", "1in"),
                XMLTuple.Xt("Style", ""));
            XTW.XMLEnd();

            return XTW;
        }

        /// <summary>
        /// Génération de la liste des objets du ticket
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <returns>Output avec liste des objets du ticket</returns>
        private XmlTextWriter ReportItems(XmlTextWriter XTW)
        {
            XTW.XMLStart("ReportItems");

            // Each object goes through the FormatData dispatcher, which logs and swallows its own
            // errors, so one failing object does not stop the rest.
            foreach (var _TKObjet in Inputs)
            {
                this.FormatData(XTW, _TKObjet);
            }

            XTW.XMLEnd();
            return XTW;
        }

        /// <summary>
        /// Génération des balises de la page
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <returns>Output avec balises de la page</returns>
        private XmlTextWriter Page(XmlTextWriter XTW)
        {
            XTW.XMLStart("Page");
            // Each decimal is formatted with the current culture, then any comma becomes a dot.
            // Under a French culture, for example, 29.7 prints as 29,7 and is written as 29.7cm.
            XTW.XMElement(
                XMLTuple.Xt("PageHeight", string.Format("{0}cm", this.Height.ToString().Replace(',', '.'))),
                XMLTuple.Xt("PageWidth", string.Format("{0}cm", this.Width.ToString().Replace(',', '.'))),
                XMLTuple.Xt("LeftMargin", string.Format("{0}cm", this.LeftMargin.ToString().Replace(',', '.'))),
                XMLTuple.Xt("RightMargin", string.Format("{0}cm", this.RightMargin.ToString().Replace(',', '.'))),
                XMLTuple.Xt("TopMargin", string.Format("{0}cm", this.TopMargin.ToString().Replace(',', '.'))),
                XMLTuple.Xt("BottomMargin", string.Format("{0}cm", this.BottomMargin.ToString().Replace(',', '.'))),
                XMLTuple.Xt("ColumnSpacing", "0cm"),
                 XMLTuple.Xt("Style", ""));

            XTW.XMLEnd();
            return XTW;
        }

        #region XMLATTRIBUTES
        /// <summary>
        /// Génération d'une textboite sous forme d'une chaîne
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <param name="name">Nom de la textbox</param>
        /// <param name="value">Texte de la textbox</param>
        /// <param name="top">Marge supérieure</param>
        /// <param name="left">Marge gauche</param>
        /// <param name="width">Largeur de la boite</param>
        /// <param name="height">Hauteur de la boite</param>
        /// <param name="align">Alignement</param>
        /// <param name="fontSize">Taille de la police d'écriture</param>
        /// <param name="fontWeigth">Epaisseur de l'écriture</param>
        /// <param name="cadre">Ajout d'un cadre à la boite texte</param>
        /// <param name="fontColor">Couleur du texte</param>
        /// <param name="backgroundColor">Couleur du background</param>
        /// <returns>Output</returns>
        public XmlTextWriter XMLTextbloc(XmlTextWriter XTW, string name, string value, decimal? top = null, decimal? left = null, decimal? width = null, decimal? height = null, string align = null, int? fontSize = 10, string fontWeigth = null, bool cadre = false, string fontColor = null, string backgroundColor = null)
        {
            // Counts the item on entry. Callers build the name from Items before calling, so a
            // name carries the value from before this increment.
            this.Items++;
            XTW.XMLStart("Textbox", XMLTuple.Xt("Name", name));
            // CanGrow false keeps the box at its given height whatever the text length.
            XTW.XMElement(
                XMLTuple.Xt("CanGrow", "false"),
                XMLTuple.Xt("rd:DefaultName", name)
                );

            // Each position and size is written only when given, using the same comma-to-dot
            // conversion as Page; an omitted value produces no element.
            if (top.HasValue)
                XTW.XMElement(
                XMLTuple.Xt("Top", string.Format("{0}cm", top.ToString().Replace(',', '.'))));
            if (left.HasValue)
                XTW.XMElement(
                XMLTuple.Xt("Left", string.Format("{0}cm", left.ToString().Replace(',', '.'))));
            if (height.HasValue)
                XTW.XMElement(
                XMLTuple.Xt("Height", string.Format("{0}cm", height.ToString().Replace(',', '.'))));
            if (width.HasValue)
                XTW.XMElement(
                XMLTuple.Xt("Width", string.Format("{0}cm", width.ToString().Replace(',', '.'))));

            // Nesting is Textbox, Paragraphs, Paragraph, TextRuns, TextRun, with each XMLEnd below
            // closing the most recently opened element.
            XTW.XMLStart("Paragraphs");
            XTW.XMLStart("Paragraph");
            XTW.XMLStart("TextRuns");
            XTW.XMLStart("TextRun");
            // Double quotes in the value become spaces, and null becomes empty text.
            XTW.XMElement(
                XMLTuple.Xt("Value", this.FormatSpecialCharString(value)));

            XTW.XMLStart("Style");
            List<XMLTuple> xtw = new List<XMLTuple>();
            xtw.Add(XMLTuple.Xt("FontFamily", this.FontFamilly));
            // Font size is written in points, so 10 gives 10pt; a null size prints as bare pt.
            xtw.Add(XMLTuple.Xt("FontSize", string.Format("{0}pt", fontSize)));
            if (fontWeigth != null)
            {
                // fontWeigth holds |-separated tokens. For example, Bold|Italic|Underline gives
                // FontWeight Bold, FontStyle Italic and TextDecoration Underline, and any token
                // not listed in the switch is written as a FontWeight.
                string[] fw = fontWeigth.Split('|');

                try
                {
                    foreach (var f in fw)
                    {
                        switch (f)
                        {
                            case "Italic":
                                xtw.Add(XMLTuple.Xt("FontStyle", f));
                                break;
                            case "Underline":
                            case "Overline":
                            case "LineThrough":
                                xtw.Add(XMLTuple.Xt("TextDecoration", f));
                                break;
                            default:
                                xtw.Add(XMLTuple.Xt("FontWeight", f));
                                break;
                        }
                    }
                }
                catch (Exception)
                {
                    xtw.Add(XMLTuple.Xt("FontWeight", fontWeigth));
                }
            }
            // Colour is written only when given.
            if (fontColor != null)
                xtw.Add(XMLTuple.Xt("Color", fontColor));

            XTW.XMElement(xtw.ToArray());
            // These three ends close the run's Style, the TextRun and TextRuns, so the next Style
            // belongs to the Paragraph.
            XTW.XMLEnd();
            XTW.XMLEnd();
            XTW.XMLEnd();

            XTW.XMLStart("Style");
            // A null or unrecognised alignment falls through to Left.
            switch (align)
            {
                case "Right":
                    XTW.XMElement(XMLTuple.Xt("TextAlign", "Right"));
                    break;

                case "Center":
                    XTW.XMElement(XMLTuple.Xt("TextAlign", "Center"));
                    break;

                case "Left":
                default:
                    XTW.XMElement(XMLTuple.Xt("TextAlign", "Left"));
                    break;
            }
            // Closes this Style, then Paragraph and Paragraphs; the next Style belongs to the
            // Textbox itself.
            XTW.XMLEnd();
            XTW.XMLEnd();
            XTW.XMLEnd();

            XTW.XMLStart("Style");
            // A frame adds a solid thin border; without it the box has no Border element.
            if (cadre)
            {
                XTW.XMLStart("Border");
                XTW.XMElement(XMLTuple.Xt("Style", "Solid"));
                XTW.XMElement(XMLTuple.Xt("Width", "0.00882cm"));
                XTW.XMLEnd();

            }

            if (backgroundColor != null)
                XTW.XMElement(XMLTuple.Xt("BackgroundColor", backgroundColor));

            XTW.XMElement(
                XMLTuple.Xt("PaddingLeft", "2pt"),
                XMLTuple.Xt("PaddingRight", "2pt")
                );

            // Closes the Textbox Style, then the Textbox.
            XTW.XMLEnd();
            XTW.XMLEnd();

            return XTW;
        }

        /// <summary>
        /// Génération d'un rectangle
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <param name="name">Nom du rectangle</param>
        /// <param name="top">Marge supérieure</param>
        /// <param name="left">Marge gauche</param>
        /// <param name="width">Largeur de la boite</param>
        /// <param name="height">Hauteur de la boite</param>
        /// <returns>Output avec rectangle</returns>
        public XmlTextWriter XMLRectangle(XmlTextWriter XTW, string name, decimal? top = null, decimal? left = null, decimal? width = null, decimal? height = null)
        {
            // Counts the rectangle just as text boxes are counted, so later names keep increasing.
            this.Items++;
            XTW.XMLStart("Rectangle", XMLTuple.Xt("Name", name));
            XTW.XMElement(
                XMLTuple.Xt("KeepTogether", "true")
                );

            if (top.HasValue)
                XTW.XMElement(
                XMLTuple.Xt("Top", string.Format("{0}cm", top.ToString().Replace(',', '.')))); // XML only accept . as decimal separator
            if (left.HasValue)
                XTW.XMElement(
                XMLTuple.Xt("Left", string.Format("{0}cm", left.ToString().Replace(',', '.'))));
            if (height.HasValue)
                XTW.XMElement(
                XMLTuple.Xt("Height", string.Format("{0}cm", height.ToString().Replace(',', '.'))));
            if (width.HasValue)
                XTW.XMElement(
                XMLTuple.Xt("Width", string.Format("{0}cm", width.ToString().Replace(',', '.'))));

            // Rectangles always get a solid thin border. The three ends below close Border, Style
            // and then the Rectangle.
            XTW.XMLStart("Style");
            XTW.XMLStart("Border");
            XTW.XMElement(XMLTuple.Xt("Style", "Solid"));
            XTW.XMElement(XMLTuple.Xt("Width", "0.00882cm"));
            XTW.XMLEnd();
            XTW.XMLEnd();
            XTW.XMLEnd();

            return XTW;
        }

        /// <summary>
        /// Génération d'une image
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <param name="name">Nom de l'image</param>
        /// <param name="top">Marge supérieure</param>
        /// <param name="left">Marge gauche</param>
        /// <param name="width">Largeur de l'image</param>
        /// <param name="height">Hauteur de l'image</param>
        /// <returns></returns>
        public XmlTextWriter XMLImage(XmlTextWriter XTW, string name, decimal? top = null, decimal? left = null, decimal? width = null, decimal? height = null)
        {
            this.Items++;
            // The element is named name plus 1, while Value keeps the plain name, which must match
            // an EmbeddedImage Name. For example, TKI7 yields the Image TKI71 pointing at the
            // embedded image TKI7.
            XTW.XMLStart("Image", XMLTuple.Xt("Name", name + "1"));
            // FitProportional scales the picture into the box while keeping its aspect ratio.
            XTW.XMElement(
               XMLTuple.Xt("Source", "Embedded"),
               XMLTuple.Xt("Value", name),
               XMLTuple.Xt("Sizing", "FitProportional")
               );

            if (top.HasValue)
                XTW.XMElement(
                XMLTuple.Xt("Top", string.Format("{0}cm", top.ToString().Replace(',', '.'))));
            if (left.HasValue)
                XTW.XMElement(
                XMLTuple.Xt("Left", string.Format("{0}cm", left.ToString().Replace(',', '.'))));
            if (height.HasValue)
                XTW.XMElement(
                XMLTuple.Xt("Height", string.Format("{0}cm", height.ToString().Replace(',', '.'))));
            if (width.HasValue)
                XTW.XMElement(
                XMLTuple.Xt("Width", string.Format("{0}cm", width.ToString().Replace(',', '.'))));

            XTW.XMLStart("Style");

            XTW.XMLStart("Border");
            // Border style None draws no frame around the image.
            XTW.XMElement(XMLTuple.Xt("Style", "None"));
            XTW.XMLEnd();

            XTW.XMLEnd();
            XTW.XMLEnd();

            return XTW;
        }
        #endregion

        /// <summary>
        /// Remplacement des guillemets
        /// </summary>
        /// <param name="chaine">Chaîne à formater</param>
        /// <returns>Chaîne formatée</returns>
        public string FormatSpecialCharString(string chaine)
        {
            // Null becomes empty text, so a TextRun Value is never null.
            if (chaine == null)
                return "";

            // Each double quote becomes one space, so the text keeps its length.
            if (chaine.Contains('"'))
                chaine = chaine.Replace('"', ' ');

            return chaine;
        }

        /// <summary>
        /// Navigation au sein d'un objet
        /// </summary>
        /// <param name="path">Chemin de l'objet recherché</param>
        /// <returns>Objet</returns>
        public object NavigationGetValue(string path)
        {
            // Dots separate property steps starting from TObject: Client.Nom reads TObject.Client,
            // then its Nom. A path without a dot is a single step, and a null path throws here.
            if (path.Contains('.'))
                return getValue(this.TObject, path.Split('.'));
            else
                return getValue(this.TObject, new string[] { path });
        }

        /// <summary>
        /// Navigation récursive au sein d'un objet
        /// </summary>
        /// <param name="nav">Objet sur lequel on souhaite naviguer</param>
        /// <param name="path">Chemin de l'objet recherché</param>
        /// <returns>Objet trouvé</returns>
        public object getValue(object nav, IEnumerable<string> path)
        {
            // Walks one property per step by reflection, recursing on the rest of the path. It
            // returns the final value when every step resolves and an empty string when that last
            // value is null. It returns a single space when the path is null, a property is
            // missing, or an intermediate value is null. Callers rely on the result never being
            // null when they call ToString on it.
            if (path != null)
            {
                if (path.Count() > 0)
                {
                    if (nav != null)
                    {
                        // GetProperty matches the public name case-sensitively on the runtime
                        // type, so properties of derived types are found.
                        PropertyInfo p = nav.GetType().GetProperty(path.First());

                        if (p != null)
                        {
                            nav = p.GetValue(nav);
                            // The remaining steps are materialised as an array, so each recursion
                            // level counts and reads its own copy.
                            return this.getValue(nav, path.Skip(1).ToArray());
                        }
                        else
                        {
                            return " ";
                        }
                    }
                    else
                    {
                        return " ";
                    }
                }
                else
                {
                    if (nav == null)
                    {
                        return ""; //Anomalie #175 Champs null non géré par le RDLCGenerator => remplacé par string vide
                    }
                    else
                    {
                        return nav;
                    }
                }
            }
            else
            {
                return " ";
            }
        }

        /// <summary>
        /// Formattage de la balise en fonction de son type d'objet
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <param name="tKObjet">Objet à formatter</param>
        public void FormatData(XmlTextWriter XTW, TKObjet tKObjet)
        {
            try
            {
                // Each cast calls the typed overload chosen at compile time from the cast's static
                // type, so none of these calls loops back here. The tests are separate ifs, so an
                // object matching several of the types is written once by each matching overload.
                if (tKObjet is TKTextBlockPMessage)
                    this.FormatData(XTW, tKObjet as TKTextBlockPMessage);

                if (tKObjet is TKTextBlockPMessageFromProperty)
                    this.FormatData(XTW, tKObjet as TKTextBlockPMessageFromProperty);

                if (tKObjet is TKTextBlockValeur)
                    this.FormatData(XTW, tKObjet as TKTextBlockValeur);

                if (tKObjet is TKTextBlockPropriete)
                    this.FormatData(XTW, tKObjet as TKTextBlockPropriete);

                if (tKObjet is TKTextBlockPropertiesList)
                    this.FormatData(XTW, tKObjet as TKTextBlockPropertiesList);

                if (tKObjet is TKTextBlockFlatPropertiesList)
                    this.FormatData(XTW, tKObjet as TKTextBlockFlatPropertiesList);

                if (tKObjet is TKTextBlockCombinedProperties)
                    this.FormatData(XTW, tKObjet as TKTextBlockCombinedProperties);

                if (tKObjet is TKCadre)
                    this.FormatData(XTW, tKObjet as TKCadre);

                if (tKObjet is TKImage)
                    this.FormatData(XTW, tKObjet as TKImage);
            }
            catch (Exception e)
            {
                // Errors from any formatter are printed to the console and swallowed; elements
                // already written for that object stay in the output.
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Formattage d'un TKTextBlockPMessage
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <param name="tKObject">Objet à formatter</param>
        public void FormatData(XmlTextWriter XTW, TKTextBlockPMessage tKObject)
        {
            // This overload counts one item before XMLTextbloc counts its own, so its names skip a
            // number: with Items at 4, the name is TKTBPM5 and Items ends at 6.
            this.Items++;
            try
            {
                // The text is the message whose id is Valeur. FontColor and BackgroundColor are
                // read through dynamic binding; if the object type lacks them, the binder throws
                // before XMLTextbloc runs. The catch then repeats the call without colours, and
                // Items is unchanged, so the name is the same.
                this.XMLTextbloc(XTW,
                     "TKTBPM" + this.Items.ToString(),
                    EvbeRel.API.Messages.getMessage(tKObject.Valeur),
                    tKObject.Top,
                    tKObject.Left,
                    tKObject.Width,
                    tKObject.Height,
                    tKObject.Align,
                    tKObject.FontSize,
                    tKObject.FontStyle,
                    tKObject.Cadre,
                    ((dynamic)tKObject).FontColor,
                    ((dynamic)tKObject).BackgroundColor);
            }
            catch (Exception)
            {
                this.XMLTextbloc(XTW,
                     "TKTBPM" + this.Items.ToString(),
                    EvbeRel.API.Messages.getMessage(tKObject.Valeur),
                    tKObject.Top,
                    tKObject.Left,
                    tKObject.Width,
                    tKObject.Height,
                    tKObject.Align,
                    tKObject.FontSize,
                    tKObject.FontStyle,
                    tKObject.Cadre);
            }
        }

        /// <summary>
        /// Formattage d'un TKTextBlockPMessageFromProperty
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <param name="tKObject">Objet à formatter</param>
        public void FormatData(XmlTextWriter XTW, TKTextBlockPMessageFromProperty tKObject)
        {
            string table = "";
            string colName = "";

            // A dotted name takes its last two parts as table and field, so Client.Adresse.Ville
            // gives table Adresse and field Ville. Without a dot, the table is the runtime type
            // name of TObject.
            if (tKObject.PropertyName.Contains('.'))
            {
                var champ = tKObject.PropertyName.Split('.');
                var champLength = champ.Count();

                table = champ[champLength - 2];
                colName = champ.Last();
            }
            else
            {
                table = this.TObject.GetType().Name;
                colName = tKObject.PropertyName;
            }

            // The first dictionary row for that table and field supplies the message id; with no
            // row, the text is empty.
            var w = paramsEntities.PDicoChamp.FirstOrDefault(x => x.RefChamp == colName && x.RefTable == table);

            try
            {
                this.XMLTextbloc(XTW,
                     "TKTBPL" + this.Items.ToString(),
                    w != null ? EvbeRel.API.Messages.getMessage(w.PMessage_Id) : "",
                    tKObject.Top,
                    tKObject.Left,
                    tKObject.Width,
                    tKObject.Height,
                    tKObject.Align,
                    tKObject.FontSize,
                    tKObject.FontStyle,
                    tKObject.Cadre,
                    ((dynamic)tKObject).FontColor,
                    ((dynamic)tKObject).BackgroundColor);
            }
            catch (Exception)
            {
                // The fallback omits the colours and the frame flag, so this box is written
                // without a border.
                this.XMLTextbloc(XTW,
                     "TKTBPL" + this.Items.ToString(),
                    w != null ? EvbeRel.API.Messages.getMessage(w.PMessage_Id) : "",
                    tKObject.Top,
                    tKObject.Left,
                    tKObject.Width,
                    tKObject.Height,
                    tKObject.Align,
                    tKObject.FontSize,
                    tKObject.FontStyle);
            }
        }

        /// <summary>
        /// Formattage d'un TKTextBlockValeur
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <param name="tKObject">Objet à formatter</param>
        public void FormatData(XmlTextWriter XTW, TKTextBlockValeur tKObject)
        {
            try
            {
                // Writes the fixed Libelle text. On a dynamic binding failure for the colours, the
                // catch writes it again without them.
                this.XMLTextbloc(XTW,
                     "TKTBV" + this.Items.ToString(),
                    tKObject.Libelle,
                    tKObject.Top,
                    tKObject.Left,
                    tKObject.Width,
                    tKObject.Height,
                    tKObject.Align,
                    tKObject.FontSize,
                    tKObject.FontStyle,
                    tKObject.Cadre,
                    ((dynamic)tKObject).FontColor,
                    ((dynamic)tKObject).BackgroundColor);
            }
            catch (Exception)
            {
                this.XMLTextbloc(XTW,
                   "TKTBV" + this.Items.ToString(),
                   tKObject.Libelle,
                   tKObject.Top,
                   tKObject.Left,
                   tKObject.Width,
                   tKObject.Height,
                   tKObject.Align,
                   tKObject.FontSize,
                   tKObject.FontStyle,
                   tKObject.Cadre);
            }
        }

        /// <summary>
        /// Formattage d'un TKTextBlockPropriete
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <param name="tKObject">Objet à formatter</param>
        public void FormatData(XmlTextWriter XTW, TKTextBlockPropriete tKObject)
        {
            string textBox = "";
            // A non-empty StringFormat is applied with the invariant culture, so {0:0.00} on 3.5
            // gives 3.50 whatever the current culture. Otherwise the resolved value's own ToString
            // is used, which is safe to call because getValue never returns null.
            if(tKObject.StringFormat != null && tKObject.StringFormat.Length > 0 )
                textBox = string.Format(CultureInfo.InvariantCulture, tKObject.StringFormat, NavigationGetValue(tKObject.Propriete));
            else
                textBox = NavigationGetValue(tKObject.Propriete).ToString();

            try
            {
                this.XMLTextbloc(XTW,
                     "TKTBP" + this.Items.ToString(),
                     textBox,
                    tKObject.Top,
                    tKObject.Left,
                    tKObject.Width,
                    tKObject.Height,
                    tKObject.Align,
                    tKObject.FontSize,
                    tKObject.FontStyle,
                    tKObject.Cadre,
                    ((dynamic)tKObject).FontColor,
                    ((dynamic)tKObject).BackgroundColor);
            }
            catch (Exception)
            {
                this.XMLTextbloc(XTW,
                     "TKTBP" + this.Items.ToString(),
                     textBox,
                    tKObject.Top,
                    tKObject.Left,
                    tKObject.Width,
                    tKObject.Height,
                    tKObject.Align,
                    tKObject.FontSize,
                    tKObject.FontStyle,
                    tKObject.Cadre);
            }
        }

        /// <summary>
        /// Formattage d'un TKTextBlockFlatPropertiesList
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <param name="tKObject">Objet à formatter</param>
        // #21777 Comptabiliser les enregistrements avec un champ null
        public void FormatData(XmlTextWriter XTW, TKTextBlockFlatPropertiesList tKObject)
        {
            // Header, column and total settings are parsed first. A parse error, such as a
            // Colonnes entry without a comma or a TotColumns part that is not an integer, is
            // caught at the end, and the block then writes nothing.
            try
            {
                // Colonnes (name,format) et headers de la rangée des titres
                string[] headers = tKObject.Headers.Split(';');
                // Colonnes entries are name,format pairs: Qty,Decimal;Date,Date gives columns Qty
                // and Date with formats Decimal and Date.
                string[] columns = tKObject.Colonnes.Split(';').Select(w => w.Split(',')[0]).ToArray();
                string[] columnsFormat = tKObject.Colonnes.Split(';').Select(w => w.Split(',')[1]).ToArray();

                // Lignes
                string[] rows = tKObject.Rows.Split(';');

                // Somme pour la ligne "totaux" au bas du tableau
                // Liste des totalisateurs non nuls, en fonction des index(index des colones) et valeurs(valeur du Type colonne)
                object[] sums = tKObject.TotColumns.Split(';').ToList().Select(w => w.Split(',')[0]).ToList().Select(w => (object)Convert.ToInt32(w)).ToArray();

                // Colonne susceptible d'être null pour ne pas être prise en compte à l'affichage
                string NullColumnFilter = tKObject.NullColumnFilter;
                // Méthode : Calcul en fonction des lignes ? true(By row) : false(By column)
                bool NullColumnFilterFromRows = tKObject.NullColumnFilterFromRows;
                // Totalisateur ? true(Oui) : false(Non)
                bool Totalise = tKObject.Totalise;

                // Nombres de lignes&colonnes réelles à afficher
                var AllProperties = TObject.GetType().GetProperties();
                // Properties of TObject are matched by name containment, so row and column keys
                // act as name fragments. Row Jan and column Qty select the first property whose
                // name contains both, such as JanQty.
                int nbRows = rows.Count();
                int nbColumns = columns.Count();

                // Width is shared evenly: 12 cm over 3 columns gives 4 cm cells placed at Left,
                // Left+4 and Left+8.
                decimal wColumns = tKObject.Width / nbColumns;

                // One slot per row; rows that fail the null filter stay null and are dropped after
                // the loop.
                object[][] project = new object[nbRows][];

                for (int ie = 0; ie < nbRows; ie++)
                {
                    // By row, the filter property must contain both the filter fragment and the
                    // row key. By column, the first property containing the fragment is used for
                    // every row. A null NullColumnFilter makes Contains throw, which skips the
                    // whole block.
                    var nullFilter = NullColumnFilterFromRows ? AllProperties.FirstOrDefault(w => w.Name.Contains(NullColumnFilter) && w.Name.Contains(rows[ie])) : AllProperties.FirstOrDefault(w => w.Name.Contains(NullColumnFilter));
                    if (nullFilter != null)
                    {
                        // A row is kept only if its filter property exists and holds a non-null
                        // value; cells with no matching property stay null.
                        if (nullFilter.GetValue(TObject) != null)
                        {
                            project[ie] = new object[nbColumns];

                            for (int j = 0; j < nbColumns; j++)
                            {
                                var row = AllProperties.FirstOrDefault(w => w.Name.Contains(rows[ie]) && w.Name.Contains(columns[j]));
                                if (row != null)
                                    project[ie][j] = row.GetValue(TObject);
                            }
                        }
                    }
                }

                // Kept rows close up, so positions and totals count only the rows that are
                // displayed.
                object[][] final = project.Where(w => w != null).ToArray();

                // Ajout de la rangée des totaux en fin de tableau
                List<object[]> p = new List<object[]>();
                // The header row comes first at index 0. Data rows therefore start at index 1 and
                // receive column formats, while headers are printed as they are.
                p.Add(headers);
                p.AddRange(final);

                if (Totalise)
                {
                    // Column indexes listed in TotColumns are summed, and all other columns get
                    // null. Values that are not decimals count as null and are ignored by Sum,
                    // which gives 0 when nothing is summable.
                    object[] total = new object[nbColumns];
                    for (int i = 0; i < nbColumns; i++)
                    {
                        // sums holds boxed ints, and Contains compares each one by value with the
                        // boxed column index.
                        if (sums.Contains(i)) // si non null
                        {
                            total[i] = final.Select(x => x[i] as decimal?).Sum();
                        }
                        else
                        {
                            total[i] = null;
                        }
                    }
                    p.Add(total);
                }

                // Each cell becomes its own text box, placed 0.5 cm lower per row, so the first
                // data row sits at Top+0.5. Every cell takes the block's full Height.
                for (int rowNum = 0; rowNum < p.Count; rowNum++) // rangée
                {
                    for (int cN = 0; cN < p[rowNum].Count(); cN++) // cellule
                    {
                        bool row2 = false;

                        try
                        {
                            // A cell is framed only when it holds a value, so empty cells and null
                            // totals get no border.
                            row2 = p[rowNum][cN] != null;

                            // Data and total rows are formatted by their column's type; the header
                            // row uses plain ToString.
                            this.XMLTextbloc(XTW,
                                "TKTBFPL" + this.Items.ToString(),
                                this.formatDataFromType(p[rowNum][cN], rowNum > 0 ? columnsFormat[cN] : ""),
                                tKObject.Top + 0.5m * rowNum,
                                tKObject.Left + wColumns * cN,
                                wColumns,
                                tKObject.Height,
                                tKObject.Align,
                                tKObject.FontSize,
                                tKObject.FontStyle,
                                row2,
                                ((dynamic)tKObject).FontColor,
                                ((dynamic)tKObject).BackgroundColor);
                        }
                        catch (Exception)
                        {
                            // Fallback without colours, reached when dynamic binding of FontColor
                            // or BackgroundColor fails.
                            this.XMLTextbloc(XTW,
                                "TKTBFPL" + this.Items.ToString(),
                                this.formatDataFromType(p[rowNum][cN], rowNum > 0 ? columnsFormat[cN] : ""),
                                tKObject.Top + 0.5m * rowNum,
                                tKObject.Left + wColumns * cN,
                                wColumns,
                                tKObject.Height,
                                tKObject.Align,
                                tKObject.FontSize,
                                tKObject.FontStyle,
                                row2);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An error stops the block at that point, and its message is only printed to the
                // console.
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Récupération des propriétés d'un type donnée
        /// </summary>
        /// <param name="data">Données dans lesquelles on souhaite récupérer une propriété puis la convertir</param>
        /// <param name="type">Type de la propriété => "Date"(sous-type System.Datetime), "Decimal"(sous-type System.Decimal), "" (sous-type différent des types ci-dessus)</param>
        /// <returns>Données converties en string</returns>
        public string formatDataFromType(object data, string type = "")
        {
            // Null data, or a type name other than Date, Decimal or empty, gives empty text.
            if (data != null)
            {
                if (type == "Date")
                {
                    DateTime d;
                    // Dates go through the value's current-culture text and back, and are printed
                    // as the culture's short date; unparsable text gives empty text.
                    if (DateTime.TryParse(data.ToString(), out d))
                        return d.ToShortDateString();
                    else
                        return "";
                }
                else if (type == "Decimal")
                {
                    decimal d;
                    // Decimals are parsed from the current-culture text and printed again, so
                    // 12.50 keeps its trailing zero; non-numeric text gives empty text.
                    if (decimal.TryParse(data.ToString(), out d))
                        return d.ToString();
                    else
                        return "";
                }
                else if (type == "")
                {
                    return data.ToString();
                }
                else
                    return "";
            }
            else
                return "";
        }

        /// <summary>
        /// Formattage d'un TKTextBlockPropertiesList
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <param name="tKObject">Objet à formatter</param>
        public void FormatData(XmlTextWriter XTW, TKTextBlockPropertiesList tKObject)
        {
            // A missing path or a null value comes back from getValue as a string, and a string is
            // itself IEnumerable. collection is therefore null only when the resolved value is
            // neither a string nor a collection.
            IEnumerable collection = NavigationGetValue(tKObject.PropertyCollection) as IEnumerable;

            if (!tKObject.Concat)
            {
                // Colonnes lists ;-separated property paths, each read relative to an element of
                // the collection.
                string[] colonnes = tKObject.Colonnes.Split(';');
                if (collection != null)
                {
                    // Column width is the block width shared evenly, and every row is 0.5 cm high;
                    // the block's own Height is not used in this branch.
                    decimal width_column = tKObject.Width / colonnes.Count();
                    decimal height_row = 0.5m;
                    decimal top = tKObject.Top;
                    decimal left = tKObject.Left;

                    for (int i = 0; i < colonnes.Count(); i++)
                    {
                        decimal xWidth = left + i * width_column;
                        string colonne = colonnes[i];

                        PDicoChamp champ = null;

                        if (colonne.Contains('.'))
                        {
                            var champ0 = colonne.Split('.');
                            var champLength = champ0.Count();
                            var table = champ0[champLength - 2];
                            var colName = champ0.Last();

                            champ = paramsEntities.PDicoChamp.FirstOrDefault(w => w.RefChamp == colName && w.RefTable == table);
                        }
                        else
                        {
                            var table = tKObject.PropertyCollection.Split('.').Last();
                            champ = paramsEntities.PDicoChamp.FirstOrDefault(w => w.RefChamp == colonne && w.RefTable == table);
                        }
                    }

                    // Elements are taken as plain objects, and element i sits at Top + 0.5 times
                    // i.
                    var r = collection.OfType<object>();

                    for (int i = 0; i < r.Count(); i++)
                    {
                        decimal ytop = top + i * height_row;

                        for (int j = 0; j < colonnes.Count(); j++)
                        {
                            object t = r.ElementAt(i);

                            // Each column path is walked from the element itself, not from
                            // TObject, following getValue's space and empty-string rules.
                            string val = this.getValue(t, colonnes[j].Split('.')).ToString();
                            decimal xWidth = left + j * width_column;

                            try
                            {
                                this.XMLTextbloc(XTW,
                                    "TKTBPL" + this.Items.ToString(),
                                    val,
                                    ytop,
                                    xWidth,
                                    width_column,
                                    height_row,
                                    tKObject.Align,
                                    tKObject.FontSize,
                                    tKObject.FontStyle,
                                    tKObject.Cadre,
                                    ((dynamic)tKObject).FontColor,
                                    ((dynamic)tKObject).BackgroundColor);
                            }
                            catch (Exception)
                            {
                                // Fallback without colours and without the frame.
                                this.XMLTextbloc(XTW,
                                    "TKTBPL" + this.Items.ToString(),
                                    val,
                                    ytop,
                                    xWidth,
                                    width_column,
                                    height_row,
                                    tKObject.Align,
                                    tKObject.FontSize,
                                    tKObject.FontStyle);
                            }
                        }
                    }
                }
            }
            else // Cas concat de liste de propriété d'un type donné
            {
                // Strings are excluded here, since a failed path lookup comes back as a string.
                if (collection is string == false)
                {
                    // The element type is the collection type's first generic argument, and
                    // Colonnes here names a single property of that type.
                    var type = collection.GetType().GenericTypeArguments[0];
                    if (type != null)
                    {
                        var property = type.GetProperty(tKObject.Colonnes);

                        if (property != null)
                        {
                            var ptype = property.PropertyType;

                            if (ptype != null)
                            {
                                // getConcatCollection is closed over the element and property
                                // types by reflection, since both are known only at run time; W
                                // must be a class or MakeGenericMethod throws.
                                MethodInfo getConcatCollectionMethod = this.GetType().GetMethod("getConcatCollection");
                                MethodInfo getConcatCollectionGeneric = getConcatCollectionMethod.MakeGenericMethod(type, ptype);
                                // Exceptions raised inside the invoked method arrive wrapped in a
                                // TargetInvocationException.
                                string concat = (string)getConcatCollectionGeneric.Invoke(this, new object[] { collection, tKObject.Colonnes });

                                try
                                {
                                    this.XMLTextbloc(XTW,
                                        "TKTBPL" + this.Items.ToString(),
                                        concat,
                                        tKObject.Top,
                                        tKObject.Left,
                                        tKObject.Width,
                                        tKObject.Height,
                                        tKObject.Align,
                                        tKObject.FontSize,
                                        tKObject.FontStyle,
                                        tKObject.Cadre,
                                        ((dynamic)tKObject).FontColor,
                                        ((dynamic)tKObject).BackgroundColor);
                                }
                                catch (Exception)
                                {
                                    this.XMLTextbloc(XTW,
                                        "TKTBPL" + this.Items.ToString(),
                                        concat,
                                        tKObject.Top,
                                        tKObject.Left,
                                        tKObject.Width,
                                        tKObject.Height,
                                        tKObject.Align,
                                        tKObject.FontSize,
                                        tKObject.FontStyle,
                                        tKObject.Cadre);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Récupération d'une concaténation de valeurs provenant d'une collection d'objets
        /// </summary>
        /// <typeparam name="W">Objet qui porte la propriété du type S</typeparam>
        /// <typeparam name="S">Type de la propriété W.</typeparam>
        /// <param name="elements">Collection d'objets W</param>
        /// <param name="colonne">Nom d'une propriété commune à tous les objets W</param>
        /// <returns>Concaténation de valeurs provenant d'une collection d'objets</returns>
        public string getConcatCollection<W, S>(IEnumerable elements, string colonne) where W : class
        {
            // The property name is turned into a typed selector expression by the getExpressionGen
            // extension.
            Expression<Func<W, S>> exp = colonne.getExpressionGen<W, S>();

            // OfType drops elements of other types, and AsQueryable runs the expression over the
            // in-memory sequence. Values are joined with a comma and a space, so two elements give
            // A, B, and null values join as empty text.
            return string.Join(", ", elements.OfType<W>().AsQueryable().Select<W, S>(exp));
        }

        /// <summary>
        /// Formattage d'un TKTextBlockCombinedProperties
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <param name="tKObject">Objet à formatter</param>
        public void FormatData(XmlTextWriter XTW, TKTextBlockCombinedProperties tKObject)
        {
            // ChaineFormat is a ;-separated list of trimmed tokens, and the first character of
            // each token picks its source.
            var separt = tKObject.ChaineFormat.Split(';').Select(w => w.Trim());

            List<string> v = new List<string>();
            foreach (var f in separt)
            {
                // An empty token yields the default char and falls to the default case, adding an
                // empty part.
                var t = f.FirstOrDefault();
                var w = new string(f.Skip(1).ToArray());
                switch (t)
                {
                    // % plus a number takes that message id; an unparsable number leaves p at 0.
                    case '%':
                        int p = 0;
                        var success = int.TryParse(w, out p);
                        v.Add(EvbeRel.API.Messages.getMessage(p));
                        break;

                    // $ plus a path reads a value from TObject by navigation.
                    case '$':
                        v.Add(NavigationGetValue(w).ToString());
                        break;
                    // £ tokens are dropped, and continue moves straight to the next token.
                    case '£':
                        continue;
                    // Any other token is kept verbatim, its first character included.
                    default:
                        v.Add(f);
                        break;
                }
            }

            try
            {
                // Parts are joined with Separateur, so %12;$Client.Nom with a dash separator gives
                // message 12, the dash, then the name. The element name puts the object Id before
                // the counter.
                this.XMLTextbloc(XTW,
                    "TKTBCP" + tKObject.Id.ToString() + this.Items.ToString(),
                     string.Join(tKObject.Separateur, v),
                    tKObject.Top,
                    tKObject.Left,
                    tKObject.Width,
                    tKObject.Height,
                    tKObject.Align,
                    tKObject.FontSize,
                    tKObject.FontStyle,
                    tKObject.Cadre,
                    ((dynamic)tKObject).FontColor,
                    ((dynamic)tKObject).BackgroundColor);
            }
            catch (Exception)
            {
                this.XMLTextbloc(XTW,
                    "TKTBCP" + tKObject.Id.ToString() + this.Items.ToString(),
                     string.Join(tKObject.Separateur, v),
                    tKObject.Top,
                    tKObject.Left,
                    tKObject.Width,
                    tKObject.Height,
                    tKObject.Align,
                    tKObject.FontSize,
                    tKObject.FontStyle,
                    tKObject.Cadre);
            }
        }

        /// <summary>
        /// Formattage d'un TKCadre
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <param name="tKObject">Objet à formatter</param>
        public void FormatData(XmlTextWriter XTW, TKCadre tKObject)
        {
            // Frames become bordered rectangles named TKC plus the counter, using the value Items
            // has before XMLRectangle increments it.
            this.XMLRectangle(XTW,
                    "TKC" + this.Items.ToString(),
                    tKObject.Top,
                    tKObject.Left,
                    tKObject.Width,
                    tKObject.Height);
        }

        /// <summary>
        /// Formattage d'un TKImage
        /// </summary>
        /// <param name="XTW">Output</param>
        /// <param name="tKObject">Objet à formatter</param>
        public void FormatData(XmlTextWriter XTW, TKImage tKObject)
        {
            // The name TKI plus Id must match the EmbeddedImages entry that Report writes for the
            // same object.
            this.XMLImage(XTW,
                "TKI" + tKObject.Id.ToString(),
                tKObject.Top,
                tKObject.Left,
                tKObject.Width,
                tKObject.Height);
        }

        public void UniteRdlc()
        {
        }
    }
}

/*
 * Builds an RDLC report definition in memory for one table whose columns come from a list of
 * ColumnSelect entries, plus positioned text and image blocks in the page header, the page footer
 * or the body. The constructor fixes page and table sizes from the summed column lengths, and
 * callers may then add or remove blocks before calling launch. launch adds the standard title, row
 * count, page number, logo and footer label blocks, then drives a chain of private writer methods
 * that share one XmlTextWriter, each opening an element, delegating to the next level and closing
 * it. The finished XML is exposed through Stream.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace DLL_RDLCGenerateur
{
    /// <summary>
    /// Instances keep state between calls: the block list and the text box counter persist, so a
    /// second launch reuses the existing blocks and continues numbering header cells where the
    /// first stopped.
    /// </summary>
    public class SimpleReporter
    {
        /// <summary>
        /// Font settings shared by every table cell and text block; table cells always use
        /// FONTSIZE, while text blocks carry their own size.
        /// </summary>
        const string FONTFAMILY = "Cambria"; //Arial for example
        const int FONTSIZE = 10;
        const string FONTWEIGHT = "Bold";
        string _ReportName { get; set; }
        List<ColumnSelect> _ColumnSelect { get; set; }
        /// <summary>
        /// Default page and table offsets in centimetres, used as is only when the constructor gets
        /// print true; otherwise all four are recomputed from the column lengths.
        /// </summary>
        double BIGLENGTH = 29.7;
        double LITTLELENGTH = 21;
        double BIGTABLIXLENGTH = 17.5;
        double LITTLETABLIXLENGTH = 9.0;
        /// <summary>
        /// Blocks placed in the header, footer or body; names are unique because addDataReport
        /// keeps the first block with a given name.
        /// </summary>
        List<DataReport> _DataReports { get; set; }
        /// <summary>
        /// One value names the data source, the dataset, the tablix DataSetName and the CountRows
        /// scope, so all four always match.
        /// </summary>
        string _TypeOfReport { get; set; }
        /// <summary>
        /// Sum of all column lengths; ColumnCalcul divides by it, so an empty column list makes it
        /// zero.
        /// </summary>
        double _FullSize { get; set; }
        /// <summary>
        /// Item1 is the page width and Item2 the page height, both in centimetres.
        /// </summary>
        Tuple<double, double> _Size { get; set; }

        /// <summary>
        /// Incremented once per table cell, header and data alike, and read only to name header
        /// cells.
        /// </summary>
        int _TextBoxIncrement = 0;
        bool _LandScape = true;
        string _Color { get; set; }
        byte[] _Logo = null;
        string _Title { get; set; }
        /// <summary>
        /// Label placed before the row count in the header; set it through setNbLignesText before
        /// launch, because a null value concatenates as empty text.
        /// </summary>
        string NbLignes { get; set; }
        

        /// <summary>
        /// Null until launch runs; afterwards it holds a new MemoryStream over the UTF-8 XML,
        /// positioned at the start.
        /// </summary>
        public Stream Stream { get; set; }

        /// <summary>
        /// Screen layout (print false) derives the page size from the columns; print layout keeps
        /// the fixed defaults above.
        /// </summary>
        public SimpleReporter(List<ColumnSelect> columnSelect, string typeOfReport, string reportTitle, string reportName, bool landScape = true, byte[] logo = null, bool print = false) {
            _DataReports = new List<DataReport>();
            _Logo = logo;
            _LandScape = landScape;
            _ColumnSelect = columnSelect;
            _TypeOfReport = typeOfReport;
            _ReportName = reportName;
            _FullSize = columnSelect.Sum(w => w.ColPhysicLength);
            if (!print) {
                // Example: columns totalling 600 give a big length of 30, a little length of 21.3,
                // a big table offset of 17.8 and a little table offset of 9.3.
                BIGLENGTH = (columnSelect.Sum(w => w.ColPhysicLength)) / 20;
                LITTLELENGTH = BIGLENGTH - 8.7;
                BIGTABLIXLENGTH = (BIGLENGTH - 12.2);
                LITTLETABLIXLENGTH = (BIGLENGTH - 20.7);
            }
            // Landscape swaps the roles, so the 600 example gives a page of 30 wide by 21.3 high,
            // or 21.3 by 30 in portrait.
            _Size = new Tuple<double, double>(_LandScape ? BIGLENGTH : LITTLELENGTH , _LandScape ? LITTLELENGTH : BIGLENGTH); 
            // HTML form of the RGB colour 200,200,200, used for cell borders and header cell
            // backgrounds.
            _Color = ColorTranslator.ToHtml(Color.FromArgb(200, 200, 200));
            _Title = reportTitle;
       
        }
        public void addDataReportText(string name, string value, double top, double left, double width, double height, AbsolutePositionBloc position, bool leftAlign, int fontSize) {
            addDataReport(new DataReportTextBloc { Name = name, Value = value, Top = top, Left = left, Width = width, Height = height, Position = position, LeftAlign = leftAlign , FontSize= fontSize});
        }

        /// <summary>
        /// A null image is skipped, so without a logo no Logo block is added and Report writes no
        /// EmbeddedImages section.
        /// </summary>
        public void addDataReportImage(string name, byte[] value, double top, double left, double width, double height, AbsolutePositionBloc position) {
            if (value != null) addDataReport(new DataReportImage { Name = name, Value = value, Top = top, Left = left, Width = width, Height = height, Position = position });
        }

        void addDataReport(DataReport data) {
            // A block whose name is already present is ignored, so launch cannot duplicate its
            // standard blocks and a block added earlier under the same name wins.
            if (_DataReports.FirstOrDefault(w => w.Name == data.Name) != null) return;
            if (data != null) _DataReports.Add(data);
        }

        /// <summary>
        /// Removes only the first block with that name; an unknown name does nothing.
        /// </summary>
        public void removeDataReport(string dataName) {
            var data = _DataReports.FirstOrDefault(w => w.Name == dataName);
            if (data != null) _DataReports.Remove(data);
        }

        public void set_TextBoxIncrement() { _TextBoxIncrement++; }
        public int get_TextBoxIncrement() { return _TextBoxIncrement; }

        public void setNbLignesText(string nbLignesText) {
            NbLignes = nbLignesText;
        }

        /// <summary>
        /// Scales a column's length to its share of the usable width: page width minus 4 in
        /// landscape, minus 1 in portrait. Example: 150 out of 600 on a 30 wide landscape page
        /// gives 0.25 × 26 = 6.5.
        /// </summary>
        public string ColumnCalcul(double colSize) {
            var result = colSize / _FullSize * (_Size.Item1 - (_LandScape ? 4 : 1));
            // ToString follows the current culture, so callers replace a comma decimal separator
            // before writing the value.
            return result.ToString();
        }

        public void launch()
        {
            var rosConstraints = "=Globals!PageNumber";
            // RDL expression that prints the current date and time, a line break, the NbLignes
            // label, then the number of rows in the dataset named by _TypeOfReport.
            var countRowsConstraints = "= \"" + DateTime.Now.ToString() + "\" & vbcrlf & \"" + NbLignes + " \" & CountRows(\"" + _TypeOfReport + "\")";
            // The title starts one third of the way along the table offset; for landscape print
            // that is 17.5 / 3, about 5.83 cm.
            addDataReportText("TxtTitle", _Title, 0.6, (_LandScape ? BIGTABLIXLENGTH : LITTLETABLIXLENGTH) / 3, 8.5, 2, AbsolutePositionBloc.Header, false, 15);
            addDataReportText("TxtCountRows", countRowsConstraints, 0.6, _LandScape ? BIGTABLIXLENGTH : LITTLETABLIXLENGTH, 7.5, 2, AbsolutePositionBloc.Header, false, FONTSIZE);
            addDataReportText("TxtPageNumber", rosConstraints, 0.6, _LandScape ? BIGTABLIXLENGTH : LITTLETABLIXLENGTH, 7.5, 0.8, AbsolutePositionBloc.Footer, false, FONTSIZE);
            // Added only when a logo was passed to the constructor; see addDataReportImage.
            addDataReportImage("Logo", _Logo, 0.42016, 0.5, 4.5,2, AbsolutePositionBloc.Header);
            addDataReportText("Societe", "Galnevia MasterK", 0.6, 0.5, 5, 0.8, AbsolutePositionBloc.Footer, true, 12);

            // The standard blocks must be added before Report runs, because the header and footer
            // writers read _DataReports while serializing.
            MemoryStream XmlStream = new MemoryStream();
            XmlTextWriter XTW = new XmlTextWriter(XmlStream, Encoding.UTF8);
            XTW.Indentation = 2;
            XTW.Formatting = Formatting.Indented;
            Report(XTW);
            XTW.Flush();
            // The reader reads lazily, so seeking the shared base stream back to zero before
            // ReadToEnd is what lets it see the whole document.
            StreamReader XSR = new StreamReader(XTW.BaseStream, Encoding.UTF8, true);
            XTW.BaseStream.Seek(0, SeekOrigin.Begin);
            string XmlText = XSR.ReadToEnd();

            // The text is re-encoded into a fresh MemoryStream so that Stream starts at position
            // zero for the consumer.
            var byteArray = Encoding.UTF8.GetBytes(XmlText);
            MemoryStream r = new MemoryStream(byteArray);
            Stream = r;
        }

        #region StyleReport
        /// <summary>
        /// Writes the root element's children in a fixed order: body, width, page, auto refresh,
        /// data sources, datasets, embedded images when any exist, then the unit type.
        /// </summary>
        private XmlTextWriter Report(XmlTextWriter XTW) {
            XTW.XMLStart("Report", new XMLTuple[]{
            XMLTuple.Xt("xmlns:rd", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner"),
            XMLTuple.Xt("xmlns", "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition")
            , XMLTuple.Xt("ConsumeContainerWhitespace", "true")
            });
            Body(XTW);
            XTW.XMElement(new XMLTuple[]{XMLTuple.Xt("Width", "7.5656in") });
            Page(XTW);
            XTW.XMElement(new XMLTuple[] { XMLTuple.Xt("AutoRefresh", "0") });
            DataSources(XTW);
            DataSets(XTW);
            // Embedded images are written only when at least one image block exists.
            if (_DataReports.OfType<DataReportImage>().Count() > 0) EmbeddedImages(XTW);
            XTW.XMElement(new XMLTuple[] { XMLTuple.Xt("rd:ReportUnitType", "Cm") });
            XTW.XMLEnd();
            return XTW;
        }
        /// <summary>
        /// Each embedded image takes its block's Name, which XMLImage references through its Value,
        /// so the two names must agree.
        /// </summary>
        private XmlTextWriter EmbeddedImages(XmlTextWriter XTW) {
            XTW.XMLStart("EmbeddedImages");
            foreach (var item in _DataReports.OfType<DataReportImage>())
            {
                XMLImageSource(XTW,item.Name, item.Value);
            }

            XTW.XMLEnd();
            return XTW;
        }
        private XmlTextWriter XMLImageSource(XmlTextWriter XTW, string name, byte[] imageBytes) {
            XTW.XMLStart("EmbeddedImage",new XMLTuple[] { XMLTuple.Xt("Name", name) });
            // Every image is declared as JPEG whatever its bytes contain.
            XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("MIMEType", "image/jpeg")
            ,XMLTuple.Xt("ImageData", Convert.ToBase64String(imageBytes))});
            XTW.XMLEnd();
            return XTW;
        }
        /// <summary>
        /// The body holds the table and any Center blocks, with a fixed height of 1 inch.
        /// </summary>
        private XmlTextWriter Body(XmlTextWriter XTW) {
            XTW.XMLStart("Body");
            ReportItems(XTW);
            XTW.XMElement(new XMLTuple[]{XMLTuple.Xt("Height", "1in"),
            XMLTuple.Xt("Style", "")});
            XTW.XMLEnd();
            return XTW;
        }
        /// <summary>
        /// The table is written first, followed by Center images and then Center text blocks.
        /// </summary>
        private XmlTextWriter ReportItems(XmlTextWriter XTW) {
            XTW.XMLStart("ReportItems");
            Tablix(XTW);
            foreach (var item in _DataReports.OfType<DataReportImage>().Where(w => w.Position == AbsolutePositionBloc.Center))
            {
                XMLImage(XTW, item.Name, item.Top, item.Left, item.Width, item.Height);
            }
            foreach (var item in _DataReports.OfType<DataReportTextBloc>().Where(w => w.Position == AbsolutePositionBloc.Center))
            {
                XMLTextbloc(XTW, item.Name, item.Value, item.Top, item.Left, item.Width, item.Height, item.LeftAlign, item.FontSize);
            }
                XTW.XMLEnd();
            return XTW;
        }
        /// <summary>
        /// Only a single table is produced; its body, column hierarchy and row hierarchy all follow
        /// the same column list.
        /// </summary>
        private XmlTextWriter Tablix(XmlTextWriter XTW) {
            XTW.XMLStart("Tablix",new XMLTuple[] { XMLTuple.Xt("Name", "Tablix1") });
            TablixBody(XTW);
            TablixColumnHierarchy(XTW);
            TablixRowHierarchy(XTW);
            XTW.XMElement(new XMLTuple[] { XMLTuple.Xt("DataSetName", _TypeOfReport) });
            XTW.XMLStart("Style");
            XTW.XMLStart("Border");
            XTW.XMElement(new XMLTuple[] { XMLTuple.Xt("Style", "None") });
            XTW.XMLEnd();
            XTW.XMLEnd();
            XTW.XMLEnd();
            return XTW;
        }
        /// <summary>
        /// Writes one empty member per column, so the member count matches the TablixColumn count
        /// written in TablixColumns.
        /// </summary>
        private XmlTextWriter TablixColumnHierarchy(XmlTextWriter XTW) {
            XTW.XMLStart("TablixColumnHierarchy");
            XTW.XMLStart("TablixMembers");
            foreach (var item in _ColumnSelect)
            {
                XTW.XMElement(new XMLTuple[] { XMLTuple.Xt("TablixMember", "") });
            }
            XTW.XMLEnd();
            XTW.XMLEnd();
            return XTW;
        }
        /// <summary>
        /// Two row members matching the two rows from TablixRows: a static header kept with the
        /// details and repeated on each new page, then the detail group.
        /// </summary>
        private XmlTextWriter TablixRowHierarchy(XmlTextWriter XTW) {
            XTW.XMLStart("TablixRowHierarchy");
            XTW.XMLStart("TablixMembers");
                XTW.XMLStart("TablixMember");
                XTW.XMElement(new XMLTuple[] {
                    XMLTuple.Xt("KeepWithGroup", "After")
                    , XMLTuple.Xt("RepeatOnNewPage", "true")
                    , XMLTuple.Xt("KeepTogether", "true")
                    });
                XTW.XMLEnd();
                XTW.XMLStart("TablixMember");
                    XTW.XMLStart("Group",new XMLTuple[] { XMLTuple.Xt("Name", "Détails") });
                    XTW.XMLEnd();
                XTW.XMLEnd();
            XTW.XMLEnd();
            XTW.XMLEnd();
            return XTW;
        }
        private XmlTextWriter TablixBody(XmlTextWriter XTW) {
            XTW.XMLStart("TablixBody");
                TablixColumns(XTW);
                TablixRows(XTW);
            XTW.XMLEnd();
            return XTW;
        }
        private XmlTextWriter TablixColumns(XmlTextWriter XTW) {
            XTW.XMLStart("TablixColumns");
            foreach (var item in _ColumnSelect)
            {
                TablixColumn(XTW, item);
            }
            XTW.XMLEnd();
            return XTW;
        }
        /// <summary>
        /// Width comes from ColumnCalcul, with a comma decimal separator turned into a dot.
        /// </summary>
        private XmlTextWriter TablixColumn(XmlTextWriter XTW, ColumnSelect column) {
            XTW.XMLStart("TablixColumn");
            var colSize = ColumnCalcul(column.ColPhysicLength);
            colSize = colSize.Replace(',', '.');
            XTW.XMElement(new XMLTuple[] {
                    XMLTuple.Xt("Width", string.Format("{0}cm",colSize))
                    });
            XTW.XMLEnd();
            return XTW;
        }
        /// <summary>
        /// Header row first and data row second; this order matches the row hierarchy, so swapping
        /// them would misplace the repeated header.
        /// </summary>
        private XmlTextWriter TablixRows(XmlTextWriter XTW) {
            XTW.XMLStart("TablixRows");
            TablixRow(XTW, false);
            TablixRow(XTW, true);
            XTW.XMLEnd();
            return XTW;
        }
        private XmlTextWriter TablixRow(XmlTextWriter XTW, bool withData) {
            XTW.XMLStart("TablixRow");
            XTW.XMElement(new XMLTuple[] {
                    XMLTuple.Xt("Height", "0.6cm")
                    });
            TablixCells(XTW, withData);
            XTW.XMLEnd();
            return XTW;
        }
        private XmlTextWriter TablixCells(XmlTextWriter XTW, bool withData) {
            XTW.XMLStart("TablixCells");
            foreach (var item in _ColumnSelect)
            {
                TablixCell(XTW, item, withData);
            }
            XTW.XMLEnd();
            return XTW;
        }
        /// <summary>
        /// The counter moves for data cells too, so with three columns the header cells are named
        /// Textbox1 to Textbox3 and the counter ends at 6.
        /// </summary>
        private XmlTextWriter TablixCell(XmlTextWriter XTW, ColumnSelect columns, bool withData) {
            set_TextBoxIncrement();
            string nameToUse = "";
            string valueToUse = "";
            // Data cells are named after the column's Libelle plus 1 and show the matching field;
            // a StringFormat of exactly "Date" formats the field as a short date.
            if (withData) {
                nameToUse = string.Format("{0}1", columns.Libelle);
                if (columns.StringFormat != "Date")
                    valueToUse = string.Format("=Fields!{0}.Value", columns.Libelle);
                else {
                    if (columns.StringFormat == "Date") {
                        valueToUse = string.Format("=FormatDateTime(Fields!{0}.Value, DateFormat.ShortDate)", columns.Libelle);
                    }
                }
            }
            else {
                // Header cells show the column's UserLibelle as literal text.
                nameToUse = string.Format("Textbox{0}", get_TextBoxIncrement());
                valueToUse = string.Format("{0}", columns.UserLibelle);
            }

            XTW.XMLStart("TablixCell");
            XTW.XMLStart("CellContents");
            XTW.XMLStart("Textbox",new XMLTuple[] { XMLTuple.Xt("Name", nameToUse) });
            XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("CanGrow", "true"),
            XMLTuple.Xt("KeepTogether", "true")
            });
            XTW.XMLStart("Paragraphs");
            XTW.XMLStart("Paragraph");
            XTW.XMLStart("TextRuns");
            XTW.XMLStart("TextRun");

            XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("Value", valueToUse)
            });
            XTW.XMLStart("Style");
            XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("FontFamily", FONTFAMILY),
            XMLTuple.Xt("FontSize", string.Format("{0}pt",FONTSIZE.ToString())),
            XMLTuple.Xt("FontWeight", FONTWEIGHT)
            });
            XTW.XMLEnd();

            XTW.XMLEnd();
            XTW.XMLEnd();
            // Only header cells get centred text and the grey background; every cell gets the grey
            // solid border and 5 pt padding.
            if (!withData) {
                XTW.XMLStart("Style");
                XTW.XMElement(new XMLTuple[] { XMLTuple.Xt("TextAlign", "Center") });
                XTW.XMLEnd();
            }
            XTW.XMLEnd();
            XTW.XMLEnd();
            XTW.XMLStart("Style");
            XTW.XMLStart("Border");
            XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("Color", _Color),
            XMLTuple.Xt("Style", "Solid")
            });
            XTW.XMLEnd();
            if (!withData) XTW.XMElement(new XMLTuple[] { XMLTuple.Xt("BackgroundColor", _Color) });
            XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("PaddingLeft","5pt")
            ,XMLTuple.Xt("PaddingRight","5pt")
            ,XMLTuple.Xt("PaddingTop","5pt")
            ,XMLTuple.Xt("PaddingBottom","5pt")
            });
            XTW.XMLEnd();
            XTW.XMLEnd();
            XTW.XMLEnd();

            XTW.XMLEnd();
            return XTW;
        }
        private XmlTextWriter HeightBody(XmlTextWriter XTW) {
            return XTW;
        }
        private XmlTextWriter StyleBody(XmlTextWriter XTW) {
            return XTW;
        }
        private XmlTextWriter Rd_ReportID(XmlTextWriter XTW) {
            return XTW;
        }
        private XmlTextWriter Rd_ReportUnitType(XmlTextWriter XTW) {
            return XTW;
        }
        private XmlTextWriter DataSets(XmlTextWriter XTW) {
            XTW.XMLStart("DataSets");
            DataSet(XTW);
            XTW.XMLEnd();
            return XTW;
        }
        /// <summary>
        /// The dataset and its query both name _TypeOfReport, the same name given to the data
        /// source.
        /// </summary>
        private XmlTextWriter DataSet(XmlTextWriter XTW){
            
            XTW.XMLStart("DataSet", new XMLTuple[]{
            XMLTuple.Xt("Name", _TypeOfReport)});
            XTW.XMLStart("Query");
            XTW.XMElement(new XMLTuple[]{
            XMLTuple.Xt("DataSourceName", _TypeOfReport),
            XMLTuple.Xt("CommandText", "/* Local Query */")
            });
            XTW.XMLEnd();
            Fields(XTW);
            Rd_DataSetInfo(XTW);
            XTW.XMLEnd();
            return XTW;
        }
        private XmlTextWriter Rd_DataSetInfo(XmlTextWriter XTW){
            return XTW;
        }
        private XmlTextWriter Fields(XmlTextWriter XTW){
            XTW.XMLStart("Fields");
            foreach (var item in _ColumnSelect)
            {
                Field(XTW, item);
            }
            XTW.XMLEnd();
            return XTW;
        }
        /// <summary>
        /// Field name and data field are both the column's Libelle, which the data cells reference,
        /// and the type name is System. followed by TypeOfColumn.
        /// </summary>
        private XmlTextWriter Field(XmlTextWriter XTW, ColumnSelect column){
            XTW.XMLStart("Field", new XMLTuple[]{ XMLTuple.Xt("Name", string.Format("{0}",column.Libelle)) });
            XTW.XMElement(new XMLTuple[]{XMLTuple.Xt("DataField", string.Format("{0}",column.Libelle)), XMLTuple.Xt("rd:TypeName", string.Format("System.{0}",column.TypeOfColumn)) });
            XTW.XMLEnd();
            return XTW;
        }
        private XmlTextWriter DataSources(XmlTextWriter XTW){
            XTW.XMLStart("DataSources");
            DataSource(XTW);
            XTW.XMLEnd();
            return XTW;
        }
        /// <summary>
        /// Declares a data source backed by a DataSet, with placeholder connection text.
        /// </summary>
        private XmlTextWriter DataSource(XmlTextWriter XTW){
            XTW.XMLStart("DataSource",new XMLTuple[]{ XMLTuple.Xt("Name", _TypeOfReport) });
            XTW.XMLStart("ConnectionProperties");
            XTW.XMElement(new XMLTuple[]{
            XMLTuple.Xt("DataProvider", "System.Data.DataSet"),
            XMLTuple.Xt("ConnectString", "/* Local Connection */")
            });
            XTW.XMLEnd();
            XTW.XMLEnd();
            return XTW;
        }
        private XmlTextWriter AutoRefresh(XmlTextWriter XTW){
            return XTW;
        }
        /// <summary>
        /// Header and footer are written before the page dimensions, which come from _Size with any
        /// comma replaced by a dot; the margins are fixed.
        /// </summary>
        private XmlTextWriter Page(XmlTextWriter XTW) {
            XTW.XMLStart("Page");

            PageHeader(XTW);
            PageFooter(XTW);
            XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("PageHeight",string.Format("{0}cm",_Size.Item2.ToString().Replace(',', '.')))
            ,XMLTuple.Xt("PageWidth",string.Format("{0}cm",_Size.Item1.ToString().Replace(',', '.')))
            ,XMLTuple.Xt("LeftMargin","1.7cm")
            ,XMLTuple.Xt("TopMargin","0.5cm")
            ,XMLTuple.Xt("BottomMargin","0cm")
            ,XMLTuple.Xt("ColumnSpacing","0cm")
            ,XMLTuple.Xt("Style","")
            });
            XTW.XMLEnd();
            return XTW;
        }
        /// <summary>
        /// Header height is fixed at 2.5 cm and shown on the first and last pages; it holds the
        /// Header images and then the Header text blocks.
        /// </summary>
        private XmlTextWriter PageHeader(XmlTextWriter XTW) {
            XTW.XMLStart("PageHeader");
            XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("Height","2.5cm")
            ,XMLTuple.Xt("PrintOnFirstPage","true")
            ,XMLTuple.Xt("PrintOnLastPage","true")
            });
            XTW.XMLStart("ReportItems");
            foreach (var item in _DataReports.OfType<DataReportImage>().Where(w => w.Position == AbsolutePositionBloc.Header))
            {
                XMLImage(XTW, item.Name, item.Top, item.Left, item.Width, item.Height);
            }
            foreach (var item in _DataReports.OfType<DataReportTextBloc>().Where(w=>w.Position == AbsolutePositionBloc.Header))
            {
                XMLTextbloc(XTW, item.Name, item.Value, item.Top, item.Left, item.Width, item.Height, item.LeftAlign, item.FontSize);
            }
            XTW.XMLEnd();
            XTW.XMLStart("Style");
            XTW.XMLStart("Border");
            XTW.XMElement(new XMLTuple[] { XMLTuple.Xt("Style", "None") });
            XTW.XMLEnd();
            XTW.XMLEnd();

            XTW.XMLEnd();
            return XTW;
        }
        /// <summary>
        /// Footer height is fixed at 1.7 cm and shown on the first and last pages; it holds the
        /// Footer images and then the Footer text blocks.
        /// </summary>
        private XmlTextWriter PageFooter(XmlTextWriter XTW) {
            XTW.XMLStart("PageFooter");
            XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("Height","1.7cm")
            ,XMLTuple.Xt("PrintOnFirstPage","true")
            ,XMLTuple.Xt("PrintOnLastPage","true")
            });
            XTW.XMLStart("ReportItems");
            foreach (var item in _DataReports.OfType<DataReportImage>().Where(w => w.Position == AbsolutePositionBloc.Footer))
            {
                XMLImage(XTW, item.Name, item.Top, item.Left, item.Width, item.Height);
            }
            foreach (var item in _DataReports.OfType<DataReportTextBloc>().Where(w => w.Position == AbsolutePositionBloc.Footer))
            {
                XMLTextbloc(XTW, item.Name, item.Value, item.Top, item.Left, item.Width, item.Height, item.LeftAlign, item.FontSize);
            }

            XTW.XMLEnd();
            XTW.XMLStart("Style");
            XTW.XMLStart("Border");
            XTW.XMElement(new XMLTuple[] { XMLTuple.Xt("Style", "None") });
            XTW.XMLEnd();
            XTW.XMLEnd();

            XTW.XMLEnd();
            return XTW;
        }
        /// <summary>
        /// The report item gets the name plus a trailing 1, while its Value keeps the plain name to
        /// point at the embedded image of that name.
        /// </summary>
        public XmlTextWriter XMLImage(XmlTextWriter XTW, string name, double? top = null, double? left = null, double? width = null, double? height = null) {
            XTW.XMLStart("Image",new XMLTuple[] { XMLTuple.Xt("Name", string.Format("{0}1",name)) });
            XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("Source","Embedded")
            ,XMLTuple.Xt("Value",name)
            ,XMLTuple.Xt("Sizing","FitProportional") });
            // Each position or size value is written in centimetres only when supplied; a comma
            // decimal separator is turned into a dot.
            if (top != null) XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("Top",string.Format("{0}cm",top.ToString().Replace(',', '.')))
            });
            if (left != null) XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("Left",string.Format("{0}cm",left.ToString().Replace(',', '.')))
            });
            if (height != null) XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("Height",string.Format("{0}cm",height.ToString().Replace(',', '.')))
            });
            if (width != null) XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("Width",string.Format("{0}cm",width.ToString().Replace(',', '.')))
            });

            XTW.XMLStart("Style");
            XTW.XMLStart("Border");
            XTW.XMElement(new XMLTuple[] { XMLTuple.Xt("Style", "None") });
            XTW.XMLEnd();
            XTW.XMLEnd();

            XTW.XMLEnd();
            return XTW;
        }
        /// <summary>
        /// Writes a positioned text box whose value may be literal text or an expression such as
        /// the page number or row count.
        /// </summary>
        public XmlTextWriter XMLTextbloc(XmlTextWriter XTW, string name, string value, double? top = null, double? left = null, double? width = null, double? height = null, bool leftAlign = true, int? fontSize = 10) {
            XTW.XMLStart("Textbox",new XMLTuple[] { XMLTuple.Xt("Name", name) });
            XTW.XMElement(new XMLTuple[] { XMLTuple.Xt("CanGrow", "true")
            , XMLTuple.Xt("KeepTogether", "true")
            , XMLTuple.Xt("rd:DefaultName",name)});

            if (top != null) XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("Top",string.Format("{0}cm",top.ToString().Replace(',', '.')))
            });
            if (left != null) XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("Left",string.Format("{0}cm",left.ToString().Replace(',', '.')))
            });
            if (height != null) XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("Height",string.Format("{0}cm",height.ToString().Replace(',', '.')))
            });
            if (width != null) XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("Width",string.Format("{0}cm",width.ToString().Replace(',', '.')))
            });

            XTW.XMLStart("Paragraphs");
            XTW.XMLStart("Paragraph");
            XTW.XMLStart("TextRuns");
            XTW.XMLStart("TextRun");
            XTW.XMElement(new XMLTuple[] { XMLTuple.Xt("Value", value) });
            XTW.XMLStart("Style");
            XTW.XMElement(new XMLTuple[] {
            XMLTuple.Xt("FontFamily", FONTFAMILY),
            XMLTuple.Xt("FontSize", string.Format("{0}pt", fontSize)),
            XMLTuple.Xt("FontWeight", FONTWEIGHT)
            });
            XTW.XMLEnd();
            XTW.XMLEnd();
            XTW.XMLEnd();
            XTW.XMLStart("Style");
            // leftAlign true gives left alignment and false gives right alignment.
            XTW.XMElement(new XMLTuple[] { XMLTuple.Xt("TextAlign", leftAlign ? "Left" : "Right") });
            XTW.XMLEnd();
            XTW.XMLEnd();
            XTW.XMLEnd();
            XTW.XMLEnd();

            return XTW;
        }
        private XmlTextWriter Width(XmlTextWriter XTW) {
            return XTW;
        }
        private XmlTextWriter TablixMembers(XmlTextWriter XTW) {
            return XTW;
        }
        #endregion
    }
}

/*
 * Builds a single master RDLC report that stacks several subreport definitions one under another,
 * each in its own table row, and loads it into a ReportViewer ready to be printed. The
 * constructors collect the subreport streams, either from RDLCFlatGenerator or supplied directly,
 * and give each one a name "Report0", "Report1" and so on. ReportWithSubReport then writes the
 * master definition, with one row for each name in reportsToLoad, into a memory stream. The
 * constructor loads that definition, a one-item DataSet1 and every subreport into the viewer, and
 * exposes the viewer as Report. The static Print methods take a lock, export and print the viewer
 * through DirectPrinter, and then dispose it.
 */
using EvbeRel.Work;
using DLL_RDLCGenerateur;
using EvbeRel.Code;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Text;
using System.Xml;

namespace EvbeRel.RDLC
{
    public class RDLCGenerator:IDisposable
    {
        /// <summary>
        /// Static, so one lock is shared by every instance and thread, and only one Print call at a
        /// time can build, export and print.
        /// </summary>
        static object Locker = new object();

        private Dictionary<string, StreamReport> Reports = new Dictionary<string, StreamReport>();
        List<StreamReport> distinctReportsToLoad = new List<StreamReport>();
        /// <summary>
        /// One entry per subreport stream that loaded, each holding its generated name; every entry
        /// is passed to LoadSubreportDefinition exactly once.
        /// </summary>
        List<StreamReport> reports = new List<StreamReport>();
        /// <summary>
        /// Subreport names in print order, one per table row; a name repeats when its input asks
        /// for several copies, so this list can be longer than reports.
        /// </summary>
        List<string> reportsToLoad = new List<string>();

        /// <summary>
        /// Paper format code read by ReportWithSubReport; 3 and 5 pick other page sizes and any
        /// other value falls back to the same sizes as 4.
        /// </summary>
        private int FormatPapier = 4;
        private bool Paysage = false;
        /// <summary>
        /// Page margins in centimetres, written into the Page element; they stay 0 unless the
        /// margin constructors set them.
        /// </summary>
        private decimal LeftMargin = 0;
        private decimal RightMargin = 0;
        private decimal TopMargin = 0;
        private decimal BottomMargin = 0;

        /// <summary>
        /// Every public constructor chains down to this one, so orientation and format are always
        /// set before ReportWithSubReport runs; any exception from the forced collection is
        /// ignored.
        /// </summary>
        private RDLCGenerator(bool paysage, int formatPapier)
        {
            try {
                GC.Collect();
            }
            catch (Exception) { }
            Paysage = paysage;
            FormatPapier = formatPapier;
        }

        /// <summary>
        /// Portrait, format 4 and zero margins, by way of the three-argument constructor.
        /// </summary>
        public RDLCGenerator(params RDLCInput[] rDLCInputs)
            : this(false, 4, rDLCInputs)
        {

        }

        /// <summary>
        /// Builds the viewer from inputs that still need rendering; an exception thrown while
        /// rendering one input is swallowed and that input is skipped, but failures while loading
        /// the master definition are not caught and leave Report unset.
        /// </summary>
        public RDLCGenerator(bool paysage, int formatPapier, decimal leftMargin, decimal rightMargin, decimal topMargin, decimal bottomMargin, params RDLCInput[] rDLCInputs)
            : this(paysage, formatPapier)
        {
            LeftMargin = leftMargin;
            RightMargin = rightMargin;
            TopMargin = topMargin;
            BottomMargin = bottomMargin;

            // Advances only for inputs that produced a stream, so names stay contiguous: inputs A,
            // failed, C give Report0 and Report1.
            int i = 0;
            foreach (var input in rDLCInputs)
            {
                try
                {
                    StreamReport report = new StreamReport();
                    // Asks RDLCFlatGenerator for a subreport definition stream built from the
                    // input's TicketName and TObject; a null result drops the input.
                    report.Stream = new RDLCFlatGenerator().getReport(input.TicketName, input.TObject);
                    {
                        if (report.Stream != null)
                        {
                            var name = "Report" + i;
                            report.SubReportName = name;
                            reports.Add(report);
                            reportsToLoad.Add(name);
                            // Extra copies reuse the same name, so the definition is loaded once
                            // but printed NbTicket times; with NbTicket 3 and index 0,
                            // reportsToLoad gets Report0 three times.
                            if (input.NbTicket > 1)
                                for (int j = 0; j < input.NbTicket - 1; j++)
                                {
                                    reportsToLoad.Add(name);
                                }
                            i++;
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
            //génération RDLC avec sous rapports
            XmlTextWriter rdlc = null;
            // The master definition is written compactly into memory and flushed so that every
            // byte reaches the stream before it is read back.
            MemoryStream ms = new MemoryStream();
            rdlc = new XmlTextWriter(ms, Encoding.UTF8);
            rdlc.Indentation = 0;
            rdlc.Formatting = Formatting.None;
            ReportWithSubReport(rdlc);
            rdlc.Flush();

            //crée le  report viewer
            var report_ = new ReportViewer();
            report_.SetDisplayMode(DisplayMode.PrintLayout);
            report_.ZoomMode = ZoomMode.Percent;

            // Writing left the stream at its end, so it is rewound before ReadToEnd, which would
            // otherwise return nothing; the reader reads nothing until ReadToEnd, so seeking after
            // creating it still works.
            var readerStream = new StreamReader(rdlc.BaseStream, Encoding.UTF8, true);
            rdlc.BaseStream.Seek(0, SeekOrigin.Begin);
            string stringBuilder = readerStream.ReadToEnd();

            // The text is re-encoded into a fresh stream positioned at zero, which is the stream
            // the viewer loads.
            byte[] byteArray = Encoding.UTF8.GetBytes(stringBuilder);
            MemoryStream stream = new System.IO.MemoryStream(byteArray);

            //charge le RDLC
            report_.LocalReport.LoadReportDefinition(stream);

            //ajoute les données
            var dt = new ReportDataSource("DataSet1", new List<Class1>() { new Class1() });
            // The name must match the DataSet Name "DataSet1" written by ReportWithSubReport; the
            // single Class1 item gives the master report one data row.
            report_.LocalReport.DataSources.Add(dt);

            // Each name passed here must equal a ReportName written in the table rows, so that
            // every subreport row finds its definition.
            foreach (var subReport in reports)
            {
                var readerStreamSub = new StreamReader(subReport.Stream, Encoding.UTF8, true);
                subReport.Stream.Seek(0, SeekOrigin.Begin);
                string stringBuilderSub = readerStreamSub.ReadToEnd();

                byte[] byteArraySub = Encoding.UTF8.GetBytes(stringBuilderSub);
                MemoryStream streamSub = new System.IO.MemoryStream(byteArraySub);

                report_.LocalReport.LoadSubreportDefinition(subReport.SubReportName, streamSub);
            }
            // Set only after the master report and all subreports have loaded.
            Report = report_;
        }

        /// <summary>
        /// Same flow for ready-made definition streams: one row per non-null stream, with no repeat
        /// count.
        /// </summary>
        public RDLCGenerator(bool paysage, int formatPapier, decimal leftMargin, decimal rightMargin, decimal topMargin, decimal bottomMargin, params Stream[] rDLCInputs)
            : this(paysage, formatPapier)
        {
            LeftMargin = leftMargin;
            RightMargin = rightMargin;
            TopMargin = topMargin;
            BottomMargin = bottomMargin;

            int i = 0;
            foreach (var stream in rDLCInputs)
            {
                try
                {
                    StreamReport report = new StreamReport();
                    report.Stream = stream;
                    if (report.Stream != null)
                    {
                        var name = "Report" + i;
                        report.SubReportName = name;
                        reports.Add(report);
                        reportsToLoad.Add(name);

                        i++;
                    }
                }
                catch (Exception) { }

            }
            //génération RDLC avec sous rapports
            XmlTextWriter rdlc = null;
            // Unlike the RDLCInput constructor, the streams here are disposed once loaded.
            using (var ms = new MemoryStream())
            {
                rdlc = new XmlTextWriter(ms, Encoding.UTF8);
                rdlc.Indentation = 0;
                rdlc.Formatting = Formatting.None;
                ReportWithSubReport(rdlc);
                rdlc.Flush();

                //crée le  report viewer
                var report_ = new ReportViewer();
                report_.SetDisplayMode(DisplayMode.PrintLayout);
                report_.ZoomMode = ZoomMode.Percent;

                using (var readerStream = new StreamReader(rdlc.BaseStream, Encoding.UTF8, true))
                {
                    rdlc.BaseStream.Seek(0, SeekOrigin.Begin);
                    string stringBuilder = readerStream.ReadToEnd();

                    byte[] byteArray = Encoding.UTF8.GetBytes(stringBuilder);
                    using (MemoryStream stream = new System.IO.MemoryStream(byteArray))
                    {

                        //charge le RDLC
                        report_.LocalReport.LoadReportDefinition(stream);

                        //ajoute les données
                        var dt = new ReportDataSource("DataSet1", new List<Class1>() { new Class1() });
                        report_.LocalReport.DataSources.Add(dt);
                        foreach (var subReport in reports)
                        {
                            // Disposing this reader also closes the caller's stream, so streams
                            // passed to this constructor cannot be read again after construction.
                            using (var readerStreamSub = new StreamReader(subReport.Stream, Encoding.UTF8, true))
                            {
                                // Rewinds the caller's stream, so a stream that has already been
                                // read is still loaded in full.
                                subReport.Stream.Seek(0, SeekOrigin.Begin);
                                string stringBuilderSub = readerStreamSub.ReadToEnd();
                                byte[] byteArraySub = Encoding.UTF8.GetBytes(stringBuilderSub);
                                using (MemoryStream streamSub = new System.IO.MemoryStream(byteArraySub))
                                {
                                    report_.LocalReport.LoadSubreportDefinition(subReport.SubReportName, streamSub);
                                }
                            }
                        }
                        Report = report_;
                    }
                }
            }
        }

        /// <summary>
        /// Zero margins for every side.
        /// </summary>
        public RDLCGenerator(bool paysage, int formatPapier, params RDLCInput[] rDLCInputs)
        :this(paysage, formatPapier, 0, 0, 0, 0, rDLCInputs)
        {

        }

        public RDLCGenerator(bool paysage, int formatPapier, params Stream[] rDLCInputs)
            : this(paysage, formatPapier, 0, 0, 0, 0, rDLCInputs)
        {

        }

        public RDLCGenerator(params Stream[] rDLCInputs)
        : this(false, 4, rDLCInputs)
        {

        }

        public ReportViewer Report { get; private set; }

        /// <summary>
        /// Wraps the single input in an array and forwards it to the params overload.
        /// </summary>
        public static void Print(string printerName = "", RDLCInput rDLCInputs = null)
        {
            Print(printerName, new RDLCInput[] { rDLCInputs });

        }

        /// <summary>
        /// Prints with the default layout (portrait, format 4, zero margins) and one copy; any
        /// failure, including a failed build, is swallowed, so the caller gets no sign that nothing
        /// was printed.
        /// </summary>
        public static void Print(string printerName = "", params RDLCInput[] rDLCInputs)
        {
            try
            {
                lock (Locker)
                {
                    var rdlc = new RDLCGenerator(rDLCInputs);
                    using (var printer = new DirectPrinter())
                    {
                        printer.Export(rdlc.Report.LocalReport, false);
                        printer.Print(printerName, false, 1);
                    }
                    // The viewer is disposed after printing, so a generator built here cannot be
                    // printed a second time.
                    rdlc.Report.Dispose();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Uses the generator's own orientation for both export and print and prints nbEdition
        /// copies; unlike the other overload, exceptions reach the caller. The viewer is disposed
        /// afterwards, so the same generator cannot be passed in again.
        /// </summary>
        public static void Print(RDLCGenerator rdlc, string printerName, int nbEdition)
        {
            try
            {
                lock (Locker)
                {
                    using (var printer = new DirectPrinter())
                    {
                        printer.Export(rdlc.Report.LocalReport, rdlc.Paysage);
                        printer.Print(printerName, rdlc.Paysage, nbEdition);
                    }
                    rdlc.Report.Dispose();
                }
            }
            catch (Exception)
            {
                throw;
            }

        }

        public static void Print<T>(string ticketName, Expression<Func<T, bool>> expression) where T : class
        {
            using (workEntities db = new workEntities())
            {

            }
        }

        /// <summary>
        /// Writes the whole master RDL document into XTW and returns the same writer; the caller
        /// must flush it. Element names passed to XMLStart and XMElement give the structure:
        /// Report, Body, a single-column Tablix, Page, DataSources and DataSets.
        /// </summary>
        public XmlTextWriter ReportWithSubReport(XmlTextWriter XTW)
        {
            // Sizes are in centimetres; these defaults are replaced in every branch below.
            decimal report_width = (decimal)21.0;
            decimal report_height = (decimal)29.7;

            // Landscape swaps width and height: format 3 gives 42.0 by 29.7, format 5 gives 21.0
            // by 14.8, and any other code gives 29.7 by 21.0.
            if (Paysage)
                switch (FormatPapier)
                {
                    case 3:
                        report_width = (decimal)42.0;
                        report_height = (decimal)29.7;
                        break;
                    case 5:
                        report_width = (decimal)21.0;
                        report_height = (decimal)14.8;
                        break;
                    case 4:
                    default:
                        report_width = (decimal)29.7;
                        report_height = (decimal)21.0;
                        break;
                }
            else
            {
                // Portrait: format 3 gives 29.7 wide by 42.0 high, format 5 gives 14.8 by 21.0,
                // and any other code gives 21.0 by 29.7.
                switch (FormatPapier)
                {
                    case 3:
                        report_height = (decimal)42.0;
                        report_width = (decimal)29.7;
                        break;
                    case 5:
                        report_height = (decimal)21.0;
                        report_width = (decimal)14.8;
                        break;
                    case 4:
                    default:
                        report_height = (decimal)29.7;
                        report_width = (decimal)21.0;
                        break;
                }
            }

            XMLElementExtension.XMLStart(XTW, "Report",
                XMLTuple.Xt("xmlns:rd", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner"),
                XMLTuple.Xt("xmlns", "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition"),
                XMLTuple.Xt("ConsumeContainerWhitespace", "true"));

            XMLElementExtension.XMLStart(XTW, "Body");
            XMLElementExtension.XMLStart(XTW, "ReportItems");
            XMLElementExtension.XMLStart(XTW, "Tablix", XMLTuple.Xt("Name", "Tablix1"));
            XMLElementExtension.XMLStart(XTW, "TablixBody");
            XMLElementExtension.XMLStart(XTW, "TablixColumns");
            XMLElementExtension.XMLStart(XTW, "TablixColumn");
            // The column is 0.1 cm narrower than the page, 20.9cm for the portrait default;
            // decimal.ToString follows the current culture, so a comma separator is replaced to
            // keep values like "20.9" valid.
            XMLElementExtension.XMElement(XTW, XMLTuple.Xt("Width", (report_width - ((decimal)0.1)).ToString().Replace(',', '.') + "cm"));
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLStart(XTW, "TablixRows");

            // Numbers the Subreport item names so they stay unique even when the same ReportName
            // repeats across rows.
            int i = 0;
            foreach (var rdlc in reportsToLoad)
            {
                XMLElementExtension.XMLStart(XTW, "TablixRow");
                // Each row is the page height minus 0.1 cm (29.6cm for the portrait default), so
                // each subreport occupies about one page; KeepTogether keeps it from being split.
                XMLElementExtension.XMElement(XTW, XMLTuple.Xt("Height", (report_height - ((decimal)0.1)).ToString().Replace(',', '.') + "cm"));
                XMLElementExtension.XMLStart(XTW, "TablixCells");
                XMLElementExtension.XMLStart(XTW, "TablixCell");
                XMLElementExtension.XMLStart(XTW, "CellContents");
                XMLElementExtension.XMLStart(XTW, "Subreport", XMLTuple.Xt("Name", string.Format("Subreport{0}", i)));
                // This name must match one passed to LoadSubreportDefinition, or the row has no
                // definition to render.
                XMLElementExtension.XMElement(XTW, XMLTuple.Xt("ReportName", rdlc),
                    XMLTuple.Xt("KeepTogether", "true"));
                XMLElementExtension.XMLStart(XTW, "Style");
                XMLElementExtension.XMLStart(XTW, "Border");
                XMLElementExtension.XMElement(XTW, XMLTuple.Xt("Style", "None"));
                XMLElementExtension.XMLEnd(XTW);
                XMLElementExtension.XMLEnd(XTW);
                XMLElementExtension.XMLEnd(XTW);
                XMLElementExtension.XMLEnd(XTW);
                XMLElementExtension.XMLEnd(XTW);
                XMLElementExtension.XMLEnd(XTW);
                XMLElementExtension.XMLEnd(XTW);
                i++;
            }
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLStart(XTW, "TablixColumnHierarchy");
            XMLElementExtension.XMLStart(XTW, "TablixMembers");
            XMLElementExtension.XMLStart(XTW, "TablixMember");
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLStart(XTW, "TablixRowHierarchy");

            XMLElementExtension.XMLStart(XTW, "TablixMembers");
            // Walks the same list as the row loop, so the row hierarchy gets exactly one member
            // per TablixRow; the two counts must stay equal.
            foreach (var rdlc in reportsToLoad)
            {
                XMLElementExtension.XMLStart(XTW, "TablixMember");
                XMLElementExtension.XMLEnd(XTW);
            }
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLStart(XTW, "Style");
            XMLElementExtension.XMLStart(XTW, "Border");
            XMLElementExtension.XMElement(XTW, XMLTuple.Xt("Style", "None"));
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLEnd(XTW);

            // Body height and, below, report width are only 1 inch; the page size and margins come
            // from the Page element.
            XMLElementExtension.XMElement(XTW, XMLTuple.Xt("Height", "1in"));
            XMLElementExtension.XMLStart(XTW, "Style");
            XMLElementExtension.XMLStart(XTW, "Border");
            XMLElementExtension.XMElement(XTW, XMLTuple.Xt("Style", "None"));
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMElement(XTW, XMLTuple.Xt("Width", "1in"));
            XMLElementExtension.XMLStart(XTW, "Page");
            // Page size comes from the orientation and format switch, and the margins from the
            // fields, all written in centimetres with a dot separator; a landscape format 5 page
            // becomes 14.8cm by 21cm.
            XMLElementExtension.XMElement(XTW,
                XMLTuple.Xt("PageHeight", string.Format("{0}cm", report_height.ToString().Replace(',', '.'))),
                XMLTuple.Xt("PageWidth", string.Format("{0}cm", report_width.ToString().Replace(',', '.'))),
                XMLTuple.Xt("LeftMargin", string.Format("{0}cm", LeftMargin.ToString().Replace(',', '.'))),
                XMLTuple.Xt("RightMargin", string.Format("{0}cm", RightMargin.ToString().Replace(',', '.'))),
                XMLTuple.Xt("TopMargin", string.Format("{0}cm", TopMargin.ToString().Replace(',', '.'))),
                XMLTuple.Xt("BottomMargin", string.Format("{0}cm", BottomMargin.ToString().Replace(',', '.'))),
                XMLTuple.Xt("ColumnSpacing", "0cm"),
                XMLTuple.Xt("Style", ""));           
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMElement(XTW, XMLTuple.Xt("AutoRefresh", "0"));
            XMLElementExtension.XMLStart(XTW, "DataSources");
            // The data source name "MultipleRDLC" is referenced by the Query's DataSourceName
            // below, so the two must match.
            XMLElementExtension.XMLStart(XTW, "DataSource", XMLTuple.Xt("Name", "MultipleRDLC"));
            XMLElementExtension.XMLStart(XTW, "ConnectionProperties");
            XMLElementExtension.XMElement(XTW,
                    XMLTuple.Xt("DataProvider", "System.Data.DataSet"),
                XMLTuple.Xt("ConnectString", "/* Local Connection */"));
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLStart(XTW, "DataSets");
            // The name "DataSet1" is what the constructors use for the ReportDataSource; renaming
            // it on one side only leaves the data set unbound.
            XMLElementExtension.XMLStart(XTW, "DataSet", XMLTuple.Xt("Name", "DataSet1"));
            XMLElementExtension.XMLStart(XTW, "Query");
            XMLElementExtension.XMElement(XTW, XMLTuple.Xt("DataSourceName", "MultipleRDLC"), XMLTuple.Xt("CommandText", "/* Local Query */"));
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLStart(XTW, "Fields");
            // The fields Id and Libelle are declared for the Class1 item supplied at load time.
            XMLElementExtension.XMLStart(XTW, "Field", XMLTuple.Xt("Name", "Id"));
            XMLElementExtension.XMElement(XTW, XMLTuple.Xt("DataField", "Id"), XMLTuple.Xt("rd:TypeName", "System.Int32"));
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLStart(XTW, "Field", XMLTuple.Xt("Name", "Libelle"));
            XMLElementExtension.XMElement(XTW, XMLTuple.Xt("DataField", "Libelle"), XMLTuple.Xt("rd:TypeName", "System.String"));
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLStart(XTW, "rd:DataSetInfo");
            XMLElementExtension.XMElement(XTW,
                XMLTuple.Xt("rd:DataSetName", "MultipleRDLC"),
                XMLTuple.Xt("rd:TableName", "Class1"),
                XMLTuple.Xt("rd:ObjectDataSourceType", "MultipleRDLC.Class1, MultipleRDLC, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
                );
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLEnd(XTW);
            XMLElementExtension.XMLEnd(XTW);
            // Root-level settings: whitespace handling and centimetres as the designer unit,
            // matching the cm values written above.
            XMLElementExtension.XMElement(XTW,
                XMLTuple.Xt("ConsumeContainerWhitespace", "true"),
                XMLTuple.Xt("rd:ReportUnitType", "Cm")
                );

            // Closes the Report root element opened at the top of this method.
            XMLElementExtension.XMLEnd(XTW);

            return XTW;
        }

        public void Dispose()
        {
        }

        ~RDLCGenerator()
        {
        }
    }
}

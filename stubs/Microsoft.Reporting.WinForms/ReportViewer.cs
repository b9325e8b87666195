// Stand-in for Microsoft.Reporting.WinForms (assembly Microsoft.ReportViewer.WinForms: the Report Viewer control
// and its LocalReport; not served here). Only the members EvbeRel (014, 015, 027's EvbeRel/RDLC) and PWExportService
// (023) call. No report renderer: LocalReport.Render writes, whatever the format asked, a plain PDF of the report's
// text (the literal textbox values of the report and of its loaded subreports, in order) followed by the rows of its
// data sources; asked page by page (a stream callback, as printing asks), one PNG image of those lines a page.
// ReportViewer is not a WinForms control: services create it without a display; its PrintDialog prints those images.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public enum DisplayMode { Normal, PrintLayout }
    public enum ZoomMode { FullPage, PageWidth, Percent }
    public enum PageCountMode { Estimate, Actual }

    public sealed class Warning { }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object dataSourceValue) { Name = name; Value = dataSourceValue; }
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public sealed class ReportDataSourceCollection : Collection<ReportDataSource> { }

    public sealed class ReportErrorEventArgs : EventArgs
    {
        public ReportErrorEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }

    public sealed class RenderingCompleteEventArgs : EventArgs { }

    public sealed class PageNavigationEventArgs : EventArgs
    {
        public PageNavigationEventArgs(int newPage) { NewPage = newPage; }
        public int NewPage { get; private set; }
    }

    public delegate void ReportErrorEventHandler(object sender, ReportErrorEventArgs e);
    public delegate void RenderingCompleteEventHandler(object sender, RenderingCompleteEventArgs e);
    public delegate void PageNavigationEventHandler(object sender, PageNavigationEventArgs e);
    public delegate Stream CreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek);

    public sealed class LocalReport
    {
        private XDocument definition;
        private readonly Dictionary<string, XDocument> subreports = new Dictionary<string, XDocument>();

        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();

        public void LoadReportDefinition(Stream report) { definition = XDocument.Load(report); }

        public void LoadSubreportDefinition(string reportName, Stream report) { subreports[reportName] = XDocument.Load(report); }

        /// <summary>
        /// deviceInfo is ignored here too, whereas the library takes settings such as page size and
        /// margins from it.
        /// </summary>
        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            mimeType = "application/pdf";
            encoding = null;
            fileNameExtension = "pdf";
            streams = new string[0];
            warnings = new Warning[0];
            return Pdf.Write(Lines());
        }

        // Paged rendering (the print path asks "Image", EMF): one stream a page, each here a PNG of the page's lines
        // (no EMF encoder here; Image.FromStream reads both).
        public void Render(string format, string deviceInfo, CreateStreamCallback createStream, out Warning[] warnings)
        {
            warnings = new Warning[0];
            int numero = 0;
            foreach (var page in Pdf.Pages(Lines()))
                using (var image = Pdf.Dessiner(page))
                    image.Save(createStream("Page" + (++numero), "png", null, "image/png", true), ImageFormat.Png);
        }

        /// <summary>
        /// Internal here, while the library's LocalReport offers GetTotalPages publicly.
        /// </summary>
        internal int GetTotalPages() { return Pdf.Pages(Lines()).Count; }

        internal List<string> Lines()
        {
            if (definition == null) throw new InvalidOperationException("The report definition has not been specified.");
            var lines = new List<string>();
            Texts(definition, lines);
            foreach (var source in DataSources)
            {
                var rows = source.Value is DataTable ? ((DataTable)source.Value).DefaultView : source.Value as IEnumerable;
                if (rows == null) continue;
                foreach (var row in rows)
                    lines.Add(string.Join(" | ", TypeDescriptor.GetProperties(row).Cast<PropertyDescriptor>().Select(p => Convert.ToString(p.GetValue(row)))));
            }
            return lines;
        }

        // Literal textbox values in document order; a subreport's text comes where the subreport stands.
        private void Texts(XDocument report, List<string> lines)
        {
            foreach (var e in report.Descendants())
            {
                if (e.Name.LocalName == "Value" && e.Parent.Name.LocalName == "TextRun" && !e.Value.StartsWith("=") && e.Value.Trim().Length > 0)
                    lines.AddRange(e.Value.Replace("\r", "").Split('\n'));
                else if (e.Name.LocalName == "Subreport")
                {
                    var name = e.Elements().FirstOrDefault(x => x.Name.LocalName == "ReportName");
                    XDocument sub;
                    if (name != null && subreports.TryGetValue(name.Value, out sub)) Texts(sub, lines);
                }
            }
        }
    }

    public class ReportViewer : IDisposable
    {
        private DisplayMode displayMode = DisplayMode.Normal;
        private int currentPage = 1;

        public LocalReport LocalReport { get; } = new LocalReport();
        public string Name { get; set; } = "";
        public object Tag { get; set; }
        /// <summary>
        /// ShowToolBar, PageCountMode, AutoScaleMode, ZoomMode and ZoomPercent are only stored
        /// here, and nothing reads them. In the library they shape what the viewer shows.
        /// </summary>
        public bool ShowToolBar { get; set; } = true;
        public PageCountMode PageCountMode { get; set; }
        public AutoScaleMode AutoScaleMode { get; set; }
        public ZoomMode ZoomMode { get; set; }
        public int ZoomPercent { get; set; } = 100;

        public int CurrentPage
        {
            get { return currentPage; }
            set
            {
                if (value == currentPage) return;
                currentPage = value;
                PageNavigation?.Invoke(this, new PageNavigationEventArgs(value));
            }
        }

        public event ReportErrorEventHandler ReportError;
        public event RenderingCompleteEventHandler RenderingComplete;
        public event PageNavigationEventHandler PageNavigation;

        /// <summary>
        /// The mode is only stored here, and nothing reads it. The library's control switches
        /// between its interactive and print-layout views.
        /// </summary>
        public void SetDisplayMode(DisplayMode mode) { displayMode = mode; }

        /// <summary>
        /// Runs synchronously here, so RenderingComplete or ReportError is raised before
        /// RefreshReport returns. The library's viewer processes the report in the background and
        /// raises these events later.
        /// </summary>
        public void RefreshReport()
        {
            try
            {
                LocalReport.GetTotalPages();
                RenderingComplete?.Invoke(this, new RenderingCompleteEventArgs());
            }
            catch (Exception ex)
            {
                ReportError?.Invoke(this, new ReportErrorEventArgs(ex));
            }
        }

        /// <summary>
        /// Always answers Actual with the exact count, whatever PageCountMode is set to. The
        /// library can return an estimate when PageCountMode is Estimate.
        /// </summary>
        public int GetTotalPages(out PageCountMode pageCountMode)
        {
            pageCountMode = PageCountMode.Actual;
            return LocalReport.GetTotalPages();
        }

        // The WinForms print dialog (a window: a display is needed), then the report's pages, drawn as for a direct print,
        // sent to the printer chosen.
        public DialogResult PrintDialog()
        {
            using (var document = new PrintDocument())
            using (var dialogue = new System.Windows.Forms.PrintDialog { Document = document, UseEXDialog = true })
            {
                DialogResult resultat = dialogue.ShowDialog();
                if (resultat != DialogResult.OK) return resultat;
                var pages = Pdf.Pages(LocalReport.Lines());
                int numero = 0;
                document.PrintPage += (sender, e) =>
                {
                    using (var page = Pdf.Dessiner(pages[numero])) e.Graphics.DrawImage(page, e.PageBounds);
                    e.HasMorePages = ++numero < pages.Count;
                };
                document.Print();
                return resultat;
            }
        }

        // What a window's WindowsFormsHost shows (host.Child = reportViewer): a read-only text box of the report's
        // lines, made only when a window asks for it, so that services never create a control.
        private TextBox vue;

        public static implicit operator Control(ReportViewer viewer)
        {
            if (viewer.vue == null)
                viewer.vue = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Lines = viewer.LocalReport.Lines().ToArray() };
            return viewer.vue;
        }

        public void Dispose() { vue?.Dispose(); }
    }

    // A4 pages of Helvetica 10pt lines, one text line after the other; written by hand (PDF 1.4, Latin-1 text).
    internal static class Pdf
    {
        private const int LignesParPage = 60;
        private const int CaracteresParLigne = 95;

        internal static List<List<string>> Pages(List<string> lines)
        {
            var wrapped = new List<string>();
            foreach (var line in lines.Select(l => l.Replace('\t', ' ')))
                for (int i = 0; i == 0 || i < line.Length; i += CaracteresParLigne)
                    wrapped.Add(line.Substring(i, Math.Min(CaracteresParLigne, line.Length - i)));
            var pages = new List<List<string>>();
            for (int i = 0; i == 0 || i < wrapped.Count; i += LignesParPage)
                pages.Add(wrapped.Skip(i).Take(LignesParPage).ToList());
            return pages;
        }

        internal static byte[] Write(List<string> lines)
        {
            var pages = Pages(lines);
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", Enumerable.Range(0, pages.Count).Select(i => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            foreach (var page in pages)
            {
                var content = new StringBuilder("BT /F1 10 Tf 12 TL 40 802 Td");
                foreach (var line in page)
                    content.Append(" (").Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '");
                content.Append(" ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (objects.Count + 2) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }
            using (var pdf = new MemoryStream())
            {
                var offsets = new List<long>();
                Ecrire(pdf, "%PDF-1.4\n");
                for (int i = 0; i < objects.Count; i++)
                {
                    offsets.Add(pdf.Position);
                    Ecrire(pdf, (i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
                }
                long xref = pdf.Position;
                Ecrire(pdf, "xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n" + string.Concat(offsets.Select(o => o.ToString("D10") + " 00000 n \n"))
                    + "trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
                return pdf.ToArray();
            }
        }

        // The same page as an A4 image at 150 dpi: white, black text, the PDF's margins and leading.
        internal static Bitmap Dessiner(List<string> lines)
        {
            var image = new Bitmap(1240, 1754);
            image.SetResolution(150, 150);
            using (var graphics = Graphics.FromImage(image))
            using (var police = new Font(FontFamily.GenericSansSerif, 10, GraphicsUnit.Pixel))
            {
                graphics.Clear(Color.White);
                graphics.ScaleTransform(150f / 72, 150f / 72); // in points
                for (int i = 0; i < lines.Count; i++)
                    graphics.DrawString(lines[i], police, Brushes.Black, 40, 40 + 12 * i);
            }
            return image;
        }

        private static void Ecrire(Stream pdf, string text)
        {
            var bytes = text.Select(c => c < 256 ? (byte)c : (byte)'?').ToArray();
            pdf.Write(bytes, 0, bytes.Length);
        }
    }
}

/*
 * Prints a report without preview in two calls that share the Pages list. Export renders the
 * report as EMF images, one memory stream per page. Print then sends those pages to a named
 * printer and draws one page per PrintPage event. Dispose, and every new Export, free the previous
 * pages.
 */
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;

namespace EvbeRel.Code
{
    /// <summary>
    /// Impression directe d'un rapport, sans aperçu : Export rend ses pages (images : EMF, ou PNG du rendu de remplacement), Print les envoie à l'imprimante.
    /// </summary>
    public class DirectPrinter : IDisposable
    {
        /// <summary>
        /// Index of the next page to draw; Print resets it before printing starts.
        /// </summary>
        private int pageCourante;

        /// <summary>Les pages rendues par Export, un flux par page.</summary>
        public List<Stream> Pages { get; } = new List<Stream>();

        public void Export(LocalReport report, bool paysage)
        {
            // Old page streams are disposed so that a second Export does not mix pages.
            Vider();
            Warning[] warnings;
            // The renderer calls CreerPage once per page, so Pages fills in rendering order.
            report.Render("Image", "<DeviceInfo><OutputFormat>EMF</OutputFormat></DeviceInfo>", CreerPage, out warnings);
            // Streams are rewound after rendering so they can be read from the start.
            foreach (Stream page in Pages)
                page.Position = 0;
        }

        private Stream CreerPage(string name, string fileNameExtension, Encoding encoding, string mimeType, bool willSeek)
        {
            Stream page = new MemoryStream();
            Pages.Add(page);
            return page;
        }

        public void Print(string printerName, bool paysage, int nbCopies)
        {
            // Export must run first; with no pages, Print throws before touching the printer.
            if (Pages.Count == 0)
                throw new InvalidOperationException("Aucune page à imprimer.");
            if (!PrinterSettings.InstalledPrinters.Cast<string>().Contains(printerName))
                throw new ArgumentException(string.Format("Imprimante introuvable : {0}", printerName), nameof(printerName));

            using (PrintDocument document = new PrintDocument())
            {
                document.PrinterSettings.PrinterName = printerName;
                // A copy count below 1 becomes 1.
                document.PrinterSettings.Copies = (short)Math.Max(1, nbCopies);
                document.DefaultPageSettings.Landscape = paysage;
                document.PrintPage += ImprimerPage;
                // Reset so that a second Print starts again at the first page.
                pageCourante = 0;
                document.Print();
            }
        }

        private void ImprimerPage(object sender, PrintPageEventArgs ev)
        {
            Stream flux = Pages[pageCourante];
            // Rewound each time, since a previous print leaves the stream at its end.
            flux.Position = 0;
            using (Image page = Image.FromStream(flux))
            {
                // The area is shifted back by the hard margins so the image covers the physical
                // sheet from its corner rather than only the printable area.
                Rectangle zone = new Rectangle(
                    ev.PageBounds.Left - (int)ev.PageSettings.HardMarginX,
                    ev.PageBounds.Top - (int)ev.PageSettings.HardMarginY,
                    ev.PageBounds.Width,
                    ev.PageBounds.Height);
                ev.Graphics.FillRectangle(Brushes.White, zone);
                ev.Graphics.DrawImage(page, zone);
            }
            pageCourante++;
            // With 3 pages, the third event sets HasMorePages to false and printing ends.
            ev.HasMorePages = pageCourante < Pages.Count;
        }

        private void Vider()
        {
            foreach (Stream page in Pages)
                page.Dispose();
            Pages.Clear();
        }

        public void Dispose()
        {
            Vider();
        }
    }
}

/*
 * Builds a weighing ticket report from an FHPesees record, then either shows it in a preview
 * window or sends it to a printer; the built report can afterwards be rendered to PDF. Each
 * constructor first asks PeseeRDLC.New for the report data. RDLCFlatGenerator.getReport then turns
 * the TKTicket layout and that data into a stream, which an RDLCGenerator wraps. The generator is
 * kept in a field so ToPDF and Dispose can reach it later. If PeseeRDLC.New returns null, nothing
 * is built and the generator field stays null.
 */
using EvbeRel.RDLC;
using EvbeRel.Work;
using EvbeRel.FramesWindow;
using System;
using System.IO;

namespace EvbeRel.Extended.ViewModel
{
    public class ReeditionTicketRDLC : IDisposable
    {
        #region Methodes
        /// <summary>
        /// Assigned only once a report stream has been wrapped; while it is null, ToPDF returns
        /// null and both cleanup paths do nothing.
        /// </summary>
        RDLCGenerator rDLCGenerator = null;
        public PeseeRDLC PeseeRDLC { get; set; }
        /// <summary>
        /// PeseeRDLC is cleared before the generator is released, so a later ToPDF call returns
        /// null; any exception raised while disposing is discarded.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (rDLCGenerator != null)
                {
                    this.PeseeRDLC = null;
                    rDLCGenerator.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Releases the generator when the object is collected without Dispose having been called,
        /// discarding any exception in the same way.
        /// </summary>
        ~ReeditionTicketRDLC()
        {
            try
            {
                if (rDLCGenerator != null)
                {
                    rDLCGenerator.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion Methodes

        #region Constructeur
        /// <summary>
        /// Construit le ticket de pesée, le prépare en vue de l'impression.
        /// </summary>
        /// <param name="fHPesees"></param>
        public ReeditionTicketRDLC(FHPesees fHPesees, PAActivite_Impression pAActivite_Impression = null)
        {
            // Preview constructor: format and orientation are chosen from the print activity, and
            // the result is shown in a window rather than printed.
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();
            this.PeseeRDLC = PeseeRDLC.New(fHPesees, pAActivite_Impression);
            if (this.PeseeRDLC != null)
            {
                // These defaults apply when no print activity is given or its TypeFormat is not 0,
                // 1 or 2. For example, TypeFormat 1 gives format 5 in portrait, and TypeFormat 2
                // gives format 4 in landscape.
                int tF = 4;
                bool paysage = false;
                if (pAActivite_Impression != null)
                {
                    switch (pAActivite_Impression.TypeFormat)
                    {
                        case 0:
                            tF = 4;
                            paysage = false;
                            break;
                        case 1:
                            tF = 5;
                            paysage = false;
                            break;
                        case 2:
                            tF = 4;
                            paysage = true;
                            break;
                    }
                }

                try
                {
                    // Format and orientation are written onto the ticket before getReport, so the
                    // generated layout matches the values passed to RDLCGenerator.
                    this.PeseeRDLC.TKTicket.Format = tF;
                    this.PeseeRDLC.TKTicket.Paysage = paysage;

                    Stream streamTKTicket = rDLCFlatGenerator.getReport(this.PeseeRDLC.TKTicket, this.PeseeRDLC);
                    var tiketRC = new RDLCGenerator(paysage, tF, streamTKTicket);
                    this.rDLCGenerator = tiketRC;
                    DateTime dateTimeNow = DateTime.Now;
                    // Builds a year, month, day stamp with month and day padded to two digits,
                    // e.g. month 3 and day 7 become "03" and "07".
                    string date = string.Format("{0}{1}{2}", dateTimeNow.Year, dateTimeNow.Month < 10 ? "0" + dateTimeNow.Month : dateTimeNow.Month.ToString(), dateTimeNow.Day < 10 ? "0" + dateTimeNow.Day : dateTimeNow.Day.ToString());
                    var message = API.Messages.getMessage(90055, false);
                    // The window receives the message text, the report and a suggested name made
                    // from the weighing Numero and the date stamp.
                    var frmVisualisation = new FVisualisationRapport(message, tiketRC.Report, string.Format("ficheDePesee{0}-{1}", fHPesees.Numero, date));
                    frmVisualisation.Show();
                }
                catch (Exception e)
                {

                }
            }
        }
        /// <summary>
        /// Preview constructor variant in which format and orientation are read from the supplied
        /// TKTicket instead of from TypeFormat; the suggested name uses the weighing Id.
        /// </summary>
        public ReeditionTicketRDLC(FHPesees fHPesees, TKTicket tKTicket, PAActivite_Impression pAActivite_Impression = null)
        {
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();
            this.PeseeRDLC = PeseeRDLC.New(fHPesees, tKTicket, pAActivite_Impression);
            if (this.PeseeRDLC != null)
            {
                try
                {
                    Stream streamTKTicket = rDLCFlatGenerator.getReport(this.PeseeRDLC.TKTicket, this.PeseeRDLC);
                    // Paysage and Format come directly from the tKTicket argument, so the ticket
                    // is not modified here.
                    var tiketRC = new RDLCGenerator(tKTicket.Paysage, tKTicket.Format, streamTKTicket);
                    this.rDLCGenerator = tiketRC;

                    DateTime dateTimeNow = DateTime.Now;
                    string date = string.Format("{0}{1}{2}", dateTimeNow.Year, dateTimeNow.Month < 10 ? "0" + dateTimeNow.Month : dateTimeNow.Month.ToString(), dateTimeNow.Day < 10 ? "0" + dateTimeNow.Day : dateTimeNow.Day.ToString());
                    var message = API.Messages.getMessage(90055, false);
                    var frmVisualisationTicket = new FVisualisationRapport(message, tiketRC.Report, string.Format("ficheDePesee{0}-{1}", fHPesees.Id, date));
                    frmVisualisationTicket.Show();
                }
                catch (Exception e)
                {
                }
            }
        }

        /// <summary>
        /// Construit le ticket de pesée, le prépare en vue de l'impression.
        /// </summary>
        /// <param name="fHPesees"></param>
        public ReeditionTicketRDLC(FHPesees fHPesees, string printerName, int nbEdition, PAActivite_Impression pAActivite_Impression = null)
        {
            // Print constructor: it uses the same TypeFormat rules as the first preview
            // constructor but opens no window, and exceptions reach the caller through the
            // rethrow.
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();
            this.PeseeRDLC = PeseeRDLC.New(fHPesees, pAActivite_Impression);
            if (this.PeseeRDLC != null)
            {
                try
                {
                    int tF = 4;
                    bool paysage = false;
                    if (pAActivite_Impression != null)
                    {
                        switch (pAActivite_Impression.TypeFormat)
                        {
                            case 0:
                                tF = 4;
                                paysage = false;
                                break;
                            case 1:
                                tF = 5;
                                paysage = false;
                                break;
                            case 2:
                                tF = 4;
                                paysage = true;
                                break;
                        }
                    }

                    this.PeseeRDLC.TKTicket.Format = tF;
                    this.PeseeRDLC.TKTicket.Paysage = paysage;

                    Stream streamTKTicket = rDLCFlatGenerator.getReport(this.PeseeRDLC.TKTicket, this.PeseeRDLC);
                    var tiketRC = new RDLCGenerator(paysage, tF, streamTKTicket);
                    this.rDLCGenerator = tiketRC;
                    // The report is sent to the printer only for a non-empty printer name, with
                    // nbEdition passed through as given; otherwise it is only built and can still
                    // be rendered with ToPDF.
                    if (printerName != null && printerName.Length > 0)
                        RDLCGenerator.Print(tiketRC, printerName, nbEdition);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        /// <summary>
        /// Print constructor variant in which format and orientation come from the supplied
        /// TKTicket, as in the second preview constructor.
        /// </summary>
        public ReeditionTicketRDLC(FHPesees fHPesees, TKTicket tKTicket, string printerName, int nbEdition, PAActivite_Impression pAActivite_Impression = null)
        {
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();
            this.PeseeRDLC = PeseeRDLC.New(fHPesees, tKTicket, pAActivite_Impression);
            if (this.PeseeRDLC != null)
            {
                try
                {
                    Stream streamTKTicket = rDLCFlatGenerator.getReport(this.PeseeRDLC.TKTicket, this.PeseeRDLC);
                    var tiketRC = new RDLCGenerator(tKTicket.Paysage, tKTicket.Format, streamTKTicket);
                    this.rDLCGenerator = tiketRC;
                    if (printerName != null && printerName.Length > 0)
                        RDLCGenerator.Print(tiketRC, printerName, nbEdition);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        #endregion Constructeur

        #region PDF
        /// <summary>
        /// Renders the already built local report to PDF and returns it as a stream. The result is
        /// null when no report was built, after Dispose, or when rendering throws.
        /// </summary>
        public MemoryStream ToPDF()
        {
            MemoryStream memoryStream = null;
            try
            {
                if (this.PeseeRDLC != null && this.rDLCGenerator != null)
                {
                    var report = this.rDLCGenerator.Report.LocalReport;

                    Microsoft.Reporting.WinForms.Warning[] warnings;
                    string[] streamIds;

                    string mimeType = "";
                    string encoding = "";
                    string filenameExtension = "";
                    // An empty device info string passes no PDF device settings to Render, and the
                    // out values are not used afterwards.
                    string deviceInfo = "";
                    var bytes = report.Render("PDF", deviceInfo, out mimeType, out encoding, out filenameExtension, out streamIds, out warnings);

                    // The stream wraps the rendered byte array starting at position 0, so the
                    // caller can read the PDF from the start.
                    memoryStream = new MemoryStream(bytes, 0, bytes.Length);
                }
            }
            catch (Exception e)
            {

            }
            // Returns null unless every step before it succeeded.
            return memoryStream;
        }
        #endregion Membres
    }
}

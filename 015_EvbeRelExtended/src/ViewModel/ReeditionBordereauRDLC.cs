/*
 * Builds the report for an FHBordereau and either shows it in a viewer window or sends it to a
 * named printer. It keeps the generator so that ToPDF can render the same report to PDF later.
 * Every constructor follows the same chain: BordereauRDLC.New wraps the record,
 * RDLCFlatGenerator.getReport turns the wrapper and its ticket into a stream, and RDLCGenerator
 * loads that stream as a report. The constructors without a TKTicket write fixed page settings
 * onto the wrapper's ticket first. Viewing constructors discard exceptions, while printing
 * constructors rethrow them to the caller.
 */
using EvbeRel.FramesWindow;
using EvbeRel.RDLC;
using EvbeRel.Work;
using System;

namespace EvbeRel.Extended.ViewModel
{
    public class ReeditionBordereauRDLC
    {
        /// <summary>
        /// Wrapper returned by BordereauRDLC.New. When New returns null, the constructor stops
        /// there, and ToPDF returns null because this property stays null.
        /// </summary>
        public BordereauRDLC BordereauRDLC { get; set; }

        /// <summary>
        /// Set by a constructor once its report is built, so ToPDF can render the report again
        /// after it was shown or printed. It stays null if New returned null or if an exception
        /// came first.
        /// </summary>
        private RDLCGenerator rDLCGenerator = null;

        /// <summary>
        /// Bordereau pour visualisation sur l'écran
        /// </summary>
        /// <param name="fHBordereau"></param>
        /// <param name="pAActivite_Impression"></param>
        public ReeditionBordereauRDLC(EvbeRel.Work.FHBordereau fHBordereau, PAActivite_Impression pAActivite_Impression = null)
        {
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();
            // When New returns null nothing more happens, so no window opens, nothing is printed,
            // and both fields stay null.
            this.BordereauRDLC = BordereauRDLC.New(fHBordereau, (PAActivite_Impression)null);
            if (this.BordereauRDLC != null)
            {
                // Viewing without a ticket uses format 4 in portrait. The printing constructor
                // falls back to the same pair when no activity setting applies.
                int tFormat = 4;
                bool tPaysage = false;

                // Any exception in this block is caught and dropped. A failure leaves no window,
                // and the caller is not told.
                try
                {
                    // These values must be written to the wrapper's ticket before getReport, which
                    // reads that ticket. Top and bottom margins are forced to 0, and left and
                    // right keep whatever New put there.
                    this.BordereauRDLC.TKTicket.Format = tFormat;
                    this.BordereauRDLC.TKTicket.Paysage = tPaysage;
                    this.BordereauRDLC.TKTicket.TopMargin = 0;
                    this.BordereauRDLC.TKTicket.BottomMargin = 0;

                    System.IO.Stream stream = rDLCFlatGenerator.getReport(this.BordereauRDLC.TKTicket, this.BordereauRDLC);

                    // This overload passes all four margins, read back from the ticket after the
                    // assignments above, so top and bottom arrive as 0.
                    RDLCGenerator rDLCGenerator = new RDLCGenerator(tPaysage, tFormat, this.BordereauRDLC.TKTicket.LeftMargin, this.BordereauRDLC.TKTicket.RightMargin, this.BordereauRDLC.TKTicket.TopMargin, this.BordereauRDLC.TKTicket.BottomMargin, new System.IO.Stream[] { stream });

                    // Stored before the window is created, so ToPDF still has the report if
                    // building or showing the window throws.
                    this.rDLCGenerator = rDLCGenerator; //pour imprimer depuis le pdf

                    DateTime dtCurDate = DateTime.Now;
                    // Builds a yyyyMMdd stamp by hand from the year, then the month and the day
                    // each padded to two digits. For example, month 3 and day 7 become "03" and
                    // "07".
                    string strCurDatefiename = string.Format("{0}{1}{2}", dtCurDate.Year, (dtCurDate.Month < 10 ? "0" + dtCurDate.Month.ToString() : dtCurDate.Month.ToString()), (dtCurDate.Day < 10 ? "0" + dtCurDate.Day.ToString() : dtCurDate.Day.ToString()));
                    string messageTitle = "Bordereau de suivi des déchets";
                    // The third argument joins the title, the record Id and the stamp with dashes;
                    // for example, Id 12 gives "Bordereau de suivi des déchets-12-" followed by
                    // the stamp.
                    FVisualisationRapport f = new FVisualisationRapport(messageTitle, rDLCGenerator.Report, string.Format("{0}-{1}-{2}", messageTitle, fHBordereau.Id, strCurDatefiename));
                    f.Show();
                }
                catch (Exception exp)
                {

                }
            }
        }

        /// <summary>
        /// Bordereau pour visualisation sur l'écran
        /// </summary>
        /// <param name="fHBordereau"></param>
        /// <param name="tKTicket"></param>
        /// <param name="pAActivite_Impression"></param>
        public ReeditionBordereauRDLC(EvbeRel.Work.FHBordereau fHBordereau, EvbeRel.Work.TKTicket tKTicket, PAActivite_Impression pAActivite_Impression = null)
        {
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();
            this.BordereauRDLC = BordereauRDLC.New(fHBordereau, (PAActivite_Impression)null);
            if (this.BordereauRDLC != null)
            {
                try
                {
                    // The stream comes from the wrapper's own ticket, which this constructor
                    // leaves exactly as BordereauRDLC.New produced it.
                    System.IO.Stream stream = rDLCFlatGenerator.getReport(this.BordereauRDLC.TKTicket, this.BordereauRDLC);
                    // Only orientation and format come from the caller's tKTicket. This overload
                    // passes no margins to the generator.
                    RDLCGenerator rDLCGenerator = new RDLCGenerator(tKTicket.Paysage, tKTicket.Format, new System.IO.Stream[] { stream });

                    // As in the first constructor, stored before the window is built so that ToPDF
                    // does not depend on the window succeeding.
                    this.rDLCGenerator = rDLCGenerator; //pour imprimer depuis le pdf

                    DateTime dtCurDate = DateTime.Now;
                    string strCurDatefiename = string.Format("{0}{1}{2}", dtCurDate.Year, (dtCurDate.Month < 10 ? "0" + dtCurDate.Month.ToString() : dtCurDate.Month.ToString()), (dtCurDate.Day < 10 ? "0" + dtCurDate.Day.ToString() : dtCurDate.Day.ToString()));
                    string messageTitle = "Bordereau de suivi des déchets";
                    FVisualisationRapport f = new FVisualisationRapport(messageTitle, rDLCGenerator.Report, string.Format("{0}-{1}-{2}", messageTitle, fHBordereau.Id, strCurDatefiename));
                    f.Show();
                }
                catch (Exception exp)
                {

                }
            }
        }

        /// <summary>
        /// Bordereau pour impression
        /// </summary>
        /// 
        /// <param name="fHBordereau"></param>
        /// <param name="printerName"></param>
        /// <param name="nbEdition"></param>
        /// <param name="pAActivite_Impression"></param>
        public ReeditionBordereauRDLC(EvbeRel.Work.FHBordereau fHBordereau, string printerName, int nbEdition, PAActivite_Impression pAActivite_Impression = null)
        {
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();

            this.BordereauRDLC = BordereauRDLC.New(fHBordereau, (PAActivite_Impression)null);

            if (this.BordereauRDLC != null)
            {
                try
                {
                    // Defaults kept when no activity setting is given, or when its TypeFormat is
                    // not 0, 1 or 2.
                    int tFormat = 4;
                    bool tPaysage = false;
                    // TypeFormat picks the pair written to the ticket. For example, TypeFormat 1
                    // gives format 5 in portrait, and TypeFormat 2 gives format 4 in landscape.
                    if (pAActivite_Impression != null)
                    {
                        switch (pAActivite_Impression.TypeFormat)
                        {
                            case 0: //TKT -- 80mm
                                tFormat = 4;
                                tPaysage = false;
                                break;

                            case 1: //A4 - portrait
                                tFormat = 5;
                                tPaysage = false;
                                break;

                            case 2: //A4 - paysage
                                tFormat = 4;
                                tPaysage = true;
                                break;
                        }
                    }

                    // The chosen pair goes onto the ticket before getReport reads it, with top and
                    // bottom margins forced to 0 as in the viewing path.
                    this.BordereauRDLC.TKTicket.Format = tFormat;
                    this.BordereauRDLC.TKTicket.Paysage = tPaysage;
                    this.BordereauRDLC.TKTicket.TopMargin = 0;
                    this.BordereauRDLC.TKTicket.BottomMargin = 0;

                    System.IO.Stream stream = rDLCFlatGenerator.getReport(this.BordereauRDLC.TKTicket, this.BordereauRDLC);
                    // Unlike the first viewing constructor, no margins are passed here, even
                    // though the ticket's were just set.
                    RDLCGenerator rDLCGenerator = new RDLCGenerator(tPaysage, tFormat, new System.IO.Stream[] { stream });

                    this.rDLCGenerator = rDLCGenerator; //pour imprimer depuis le pdf

                    // A null or empty printer name skips printing, so the object only holds the
                    // generator for ToPDF. nbEdition is passed through unchanged.
                    if (printerName != null && printerName.Length > 0)
                        RDLCGenerator.Print(rDLCGenerator, printerName, nbEdition);
                }
                catch (Exception)
                {
                    // A bare throw keeps the original stack trace, so failures while building or
                    // printing reach the caller.
                    throw;
                }
            }
        }

        /// <summary>
        /// Bordereau pour impression
        /// </summary>
        /// <param name="fHBordereau"></param>
        /// <param name="tKTicket"></param>
        /// <param name="printerName"></param>
        /// <param name="nbEdition"></param>
        /// <param name="pAActivite_Impression"></param>
        public ReeditionBordereauRDLC(EvbeRel.Work.FHBordereau fHBordereau, EvbeRel.Work.TKTicket tKTicket, string printerName, int nbEdition, PAActivite_Impression pAActivite_Impression = null)
        {
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();

            this.BordereauRDLC = BordereauRDLC.New(fHBordereau, (PAActivite_Impression)null);

            if (this.BordereauRDLC != null)
            {
                try
                {
                    // The wrapper's ticket drives getReport unchanged. The caller's tKTicket
                    // supplies only orientation and format to the generator.
                    System.IO.Stream stream = rDLCFlatGenerator.getReport(this.BordereauRDLC.TKTicket, this.BordereauRDLC);
                    RDLCGenerator rDLCGenerator = new RDLCGenerator(tKTicket.Paysage, tKTicket.Format, new System.IO.Stream[] { stream });

                    this.rDLCGenerator = rDLCGenerator; //pour imprimer depuis le pdf

                    // Printing happens only for a non-empty printer name, as in the other printing
                    // constructor.
                    if (printerName != null && printerName.Length > 0)
                        RDLCGenerator.Print(rDLCGenerator, printerName, nbEdition);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Renders the stored generator's LocalReport to PDF and wraps the bytes in a MemoryStream.
        /// The result is null when no wrapper or generator was stored, or when rendering throws.
        /// </summary>
        public System.IO.MemoryStream ToPDF()
        {
            System.IO.MemoryStream result = null;

            // The bare catch turns any rendering error into a null result instead of an exception.
            try
            {
                if (this.BordereauRDLC != null
                    && this.rDLCGenerator != null)
                {
                    Microsoft.Reporting.WinForms.LocalReport l = this.rDLCGenerator.Report.LocalReport;

                    Microsoft.Reporting.WinForms.Warning[] l_w = null;
                    string[] l_streamids = null;
                    string l_mimeType = "";
                    string l_encoding = "";
                    string l_extension = "";
                    // An empty device info string sends no device-specific options, so the
                    // renderer's defaults apply.
                    string l_deviceInfo = "";
                    string l_format = "PDF";

                    // The out values (MIME type, encoding, extension, stream ids, warnings) must
                    // be supplied to Render but are not used afterwards. Only the byte array
                    // matters.
                    byte[] raw_bytes = l.Render(
                            l_format,
                    l_deviceInfo,
                            out l_mimeType,
                            out l_encoding,
                            out l_extension,
                            out l_streamids,
                            out l_w);

                    // This MemoryStream constructor wraps the rendered array without copying it,
                    // starts at position 0 and cannot grow. The caller owns disposing it.
                    result = new System.IO.MemoryStream(raw_bytes, 0, raw_bytes.Length);
                }
            }
            catch { }

            return result;
        }

    }
}

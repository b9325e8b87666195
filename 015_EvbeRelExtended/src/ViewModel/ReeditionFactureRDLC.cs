/*
 * Builds the report for an FHPiece and either shows it in a viewer window, titled according to the
 * piece Type, or prints it to a named printer. It keeps the generator so that ToPDF can export the
 * same report as PDF. Every constructor runs FactureRDLC.New, RDLCFlatGenerator.getReport and
 * RDLCGenerator in that order. The overloads without a TKTicket force format 4, portrait and top
 * and bottom margins of 1 onto the wrapper's ticket, while those with a ticket take format,
 * orientation and all four margins from it. Viewing constructors discard exceptions, and printing
 * constructors rethrow them.
 */
using EvbeRel.FramesWindow;
using EvbeRel.RDLC;
using EvbeRel.Work;
using System;

namespace EvbeRel.Extended.ViewModel
{
    public class ReeditionFactureRDLC
    {
        /// <summary>
        /// Wrapper built by FactureRDLC.New. When it is null, the constructor does nothing further,
        /// and ToPDF returns null.
        /// </summary>
        public FactureRDLC FactureRDLC { get; set; }

        /// <summary>
        /// Generator kept for ToPDF. It stays null when New returns null or when an exception
        /// occurs before it is stored.
        /// </summary>
        private RDLCGenerator rDLCGenerator = null;

        /// <summary>
        /// Facture pour visualisation sur l'écran
        /// </summary>
        /// <param name="fHPiece"></param>
        public ReeditionFactureRDLC(FHPiece fHPiece)
        {
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();
            // When New returns null, no window opens and both fields stay null.
            this.FactureRDLC = FactureRDLC.New(fHPiece);
            if (this.FactureRDLC != null)
            {
                int tFormat = 4;
                bool tPaysage = false;

                // Exceptions in this block are swallowed, so the caller cannot tell whether the
                // window appeared.
                try
                {
                    // Written before getReport, because the stream is built from this ticket. Left
                    // and right margins keep the values New produced, and top and bottom become 1.
                    this.FactureRDLC.TKTicket.Format = tFormat;
                    this.FactureRDLC.TKTicket.Paysage = tPaysage;
                    this.FactureRDLC.TKTicket.TopMargin = 1;
                    this.FactureRDLC.TKTicket.BottomMargin = 1;

                    System.IO.Stream stream = rDLCFlatGenerator.getReport(this.FactureRDLC.TKTicket, this.FactureRDLC);

                    // The margins are read back from the ticket after the assignments above, so
                    // the generator receives 1 for top and bottom.
                    RDLCGenerator rDLCGenerator = new RDLCGenerator(tPaysage, tFormat, this.FactureRDLC.TKTicket.LeftMargin, this.FactureRDLC.TKTicket.RightMargin, this.FactureRDLC.TKTicket.TopMargin, this.FactureRDLC.TKTicket.BottomMargin, new System.IO.Stream[] { stream });

                    // Stored before the window is created, so ToPDF keeps working even if the
                    // window fails.
                    this.rDLCGenerator = rDLCGenerator; //pour imprimer depuis le pdf

                    DateTime dtCurDate = DateTime.Now;
                    // Pads month and day to two digits after the year to give yyyyMMdd. For
                    // example, month 11 stays "11" and day 4 becomes "04".
                    string strCurDatefiename = string.Format("{0}{1}{2}", dtCurDate.Year, (dtCurDate.Month < 10 ? "0" + dtCurDate.Month.ToString() : dtCurDate.Month.ToString()), (dtCurDate.Day < 10 ? "0" + dtCurDate.Day.ToString() : dtCurDate.Day.ToString()));
                    // Default title, kept for Type 1 and for any Type not listed in the switch
                    // below.
                    string messageTitle = API.Messages.getMessage(90106);
                    // Type picks the window title. Types 0, 2 and 100 look up other messages, 200
                    // uses a fixed text, and 1 or any other value keeps the default.
                    switch (fHPiece.Type)
                    {
                        case 0:// Avoir
                            messageTitle = API.Messages.getMessage(90107);
                            break;

                        case 2:// REGLEMENT
                            messageTitle = API.Messages.getMessage(90108);
                            break;

                        case 100://FACTUREPROVISOIRE
                            messageTitle = API.Messages.getMessage(60114);
                            break;

                        case 200://Proforma
                            messageTitle = "Facture Proforma";
                            break;

                        case 1://Facture
                            break;
                    }

                    // The third argument joins the title, the piece Id and the stamp with dashes.
                    // For example, a Type 200 piece with Id 5 gives "Facture Proforma-5-" followed
                    // by the stamp.
                    FVisualisationRapport f = new FVisualisationRapport(messageTitle, rDLCGenerator.Report, string.Format("{0}-{1}-{2}", messageTitle, fHPiece.Id, strCurDatefiename));
                    f.Show();
                }
                catch (Exception exp)
                {

                }
            }
        }

        /// <summary>
        /// Facture pour visualisation sur l'écran
        /// </summary>
        /// <param name="fHPiece"></param>
        /// <param name="tKTicket"></param>
        public ReeditionFactureRDLC(FHPiece fHPiece, TKTicket tKTicket)
        {
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();
            // The caller's ticket goes into FactureRDLC.New here, and nothing on the resulting
            // ticket is overwritten before getReport.
            this.FactureRDLC = FactureRDLC.New(fHPiece, tKTicket);
            if (this.FactureRDLC != null)
            {
                try
                {
                    System.IO.Stream stream = rDLCFlatGenerator.getReport(this.FactureRDLC.TKTicket, this.FactureRDLC);
                    // Format, orientation and all four margins come straight from tKTicket rather
                    // than from the fixed values the first constructor uses.
                    RDLCGenerator rDLCGenerator = new RDLCGenerator(tKTicket.Paysage, tKTicket.Format, tKTicket.LeftMargin, tKTicket.RightMargin, tKTicket.TopMargin, tKTicket.BottomMargin, new System.IO.Stream[] { stream });

                    // Stored before the window is created, as in the first constructor.
                    this.rDLCGenerator = rDLCGenerator; //pour imprimer depuis le pdf

                    DateTime dtCurDate = DateTime.Now;
                    string strCurDatefiename = string.Format("{0}{1}{2}", dtCurDate.Year, (dtCurDate.Month < 10 ? "0" + dtCurDate.Month.ToString() : dtCurDate.Month.ToString()), (dtCurDate.Day < 10 ? "0" + dtCurDate.Day.ToString() : dtCurDate.Day.ToString()));
                    // Same title rule as the first constructor: Type 1 and unlisted values keep
                    // this default.
                    string messageTitle = API.Messages.getMessage(90106);
                    switch (fHPiece.Type)
                    {
                        case 0:// Avoir
                            messageTitle = API.Messages.getMessage(90107);
                            break;

                        case 2:// REGLEMENT
                            messageTitle = API.Messages.getMessage(90108);
                            break;

                        case 100://FACTUREPROVISOIRE
                            messageTitle = API.Messages.getMessage(60114);
                            break;
                        case 200://Proforma
                            messageTitle = "Facture Proforma";
                            break;

                        case 1://Facture
                            break;
                    }
                    // File name built from the title, the piece Id and the yyyyMMdd stamp, joined
                    // by dashes.
                    FVisualisationRapport f = new FVisualisationRapport(messageTitle, rDLCGenerator.Report, string.Format("{0}-{1}-{2}", messageTitle, fHPiece.Id, strCurDatefiename));
                    f.Show();
                }
                catch (Exception exp)
                {

                }
            }
        }

        /// <summary>
        /// Facture pour impression
        /// </summary>
        /// 
        /// <param name="fHPiece"></param>
        /// <param name="printerName"></param>
        /// <param name="nbEdition"></param>
        public ReeditionFactureRDLC(FHPiece fHPiece, string printerName, int nbEdition)
        {
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();

            // When New returns null, nothing is printed and no exception is raised.
            this.FactureRDLC = FactureRDLC.New(fHPiece);

            if (this.FactureRDLC != null)
            {
                try
                {
                    // Printing without a ticket uses the same fixed values as viewing: format 4,
                    // portrait, and top and bottom margins of 1, with left and right kept from the
                    // ticket New produced.
                    int tFormat = 4;
                    bool tPaysage = false;

                    this.FactureRDLC.TKTicket.Format = tFormat;
                    this.FactureRDLC.TKTicket.Paysage = tPaysage;
                    this.FactureRDLC.TKTicket.TopMargin = 1;
                    this.FactureRDLC.TKTicket.BottomMargin = 1;

                    System.IO.Stream stream = rDLCFlatGenerator.getReport(this.FactureRDLC.TKTicket, this.FactureRDLC);
                    // The margins passed here are read from the ticket after the assignments
                    // above.
                    RDLCGenerator rDLCGenerator = new RDLCGenerator(tPaysage, tFormat, this.FactureRDLC.TKTicket.LeftMargin, this.FactureRDLC.TKTicket.RightMargin, this.FactureRDLC.TKTicket.TopMargin, this.FactureRDLC.TKTicket.BottomMargin, new System.IO.Stream[] { stream });

                    this.rDLCGenerator = rDLCGenerator; //pour imprimer depuis le pdf

                    // Prints only for a non-empty name. Otherwise the object just holds the
                    // generator for ToPDF, and nbEdition is unused.
                    if (printerName != null && printerName.Length > 0)
                        RDLCGenerator.Print(rDLCGenerator, printerName, nbEdition);
                }
                catch (Exception)
                {
                    // A bare throw keeps the stack trace, so errors on the print path reach the
                    // caller, unlike the viewing constructors.
                    throw;
                }
            }
        }

        /// <summary>
        /// Facture pour impression
        /// </summary>
        /// <param name="fHPiece"></param>
        /// <param name="tKTicket"></param>
        /// <param name="printerName"></param>
        /// <param name="nbEdition"></param>
        public ReeditionFactureRDLC(FHPiece fHPiece, TKTicket tKTicket, string printerName, int nbEdition)
        {
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();

            // The caller's ticket is passed into New, and its values are not overwritten.
            this.FactureRDLC = FactureRDLC.New(fHPiece, tKTicket);

            if (this.FactureRDLC != null)
            {
                try
                {
                    System.IO.Stream stream = rDLCFlatGenerator.getReport(this.FactureRDLC.TKTicket, this.FactureRDLC);
                    // All page settings for the generator come from tKTicket.
                    RDLCGenerator rDLCGenerator = new RDLCGenerator(tKTicket.Paysage, tKTicket.Format, tKTicket.LeftMargin, tKTicket.RightMargin, tKTicket.TopMargin, tKTicket.BottomMargin, new System.IO.Stream[] { stream });

                    this.rDLCGenerator = rDLCGenerator; //pour imprimer depuis le pdf

                    // Printing happens only when a non-empty printer name was given.
                    if (printerName != null && printerName.Length > 0)
                        RDLCGenerator.Print(rDLCGenerator, printerName, nbEdition);
                }
                catch (Exception)
                {
                    // Rethrows unchanged so the caller sees build and print failures.
                    throw;
                }
            }
        }

        /// <summary>
        /// Renders the stored generator's LocalReport to PDF bytes and wraps them in a MemoryStream
        /// at position 0. It returns null when the wrapper or generator is missing, or when
        /// rendering throws.
        /// </summary>
        public System.IO.MemoryStream ToPDF()
        {
            System.IO.MemoryStream result = null;

            // The bare catch turns any rendering error into a null result.
            try
            {
                if (this.FactureRDLC != null
                    && this.rDLCGenerator != null)
                {
                    Microsoft.Reporting.WinForms.LocalReport l = this.rDLCGenerator.Report.LocalReport;

                    Microsoft.Reporting.WinForms.Warning[] l_w = null;
                    string[] l_streamids = null;
                    string l_mimeType = "";
                    string l_encoding = "";
                    string l_extension = "";
                    // Empty device info means no renderer options are passed.
                    string l_deviceInfo = "";
                    string l_format = "PDF";

                    // The out parameters are required by Render but ignored afterwards. Only the
                    // returned bytes are used.
                    byte[] raw_bytes = l.Render(
                            l_format,
                    l_deviceInfo,
                            out l_mimeType,
                            out l_encoding,
                            out l_extension,
                            out l_streamids,
                            out l_w);

                    // Wraps the array without copying it. The stream cannot grow, and the caller
                    // is responsible for disposing it.
                    result = new System.IO.MemoryStream(raw_bytes, 0, raw_bytes.Length);
                }
            }
            catch { }

            return result;
        }
    }
}

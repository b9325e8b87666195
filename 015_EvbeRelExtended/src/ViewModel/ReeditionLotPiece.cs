/*
 * Shows or prints the report for an FHLotPiece, and in viewing mode also builds one report per
 * piece in the lot. The viewing constructor first opens a window for the lot summary. It then
 * walks the pieces in Numero order, turning each into a FactureRDLC stream that feeds both its own
 * titled generator and one combined generator. A second window shows the combined report together
 * with the list of per-piece viewers. The combined generator replaces the summary one in the
 * shared field, so ToPDF then exports the pieces instead of the summary; the printing constructor
 * prints only the summary.
 */
using EvbeRel.API;
using EvbeRel.FramesWindow;
using EvbeRel.RDLC;
using EvbeRel.Work;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeRel.Extended.ViewModel
{
    public class ReeditionLotPiece
    {
        /// <summary>
        /// Summary wrapper from LotPieceRDLC.New. While it is null, no report is built and ToPDF
        /// returns null.
        /// </summary>
        public LotPieceRDLC LotPieceRDLC { get; set; }

        /// <summary>
        /// The report ToPDF renders. In the viewing constructor it first holds the lot summary and
        /// is later replaced by the combined pieces report.
        /// </summary>
        private RDLCGenerator rDLCGenerator = null;
        /// <summary>
        /// Per-piece generators, each with its title on the viewer's Tag. Only the viewing
        /// constructor fills this, and only when the lot's piece collection is not null.
        /// </summary>
        private List<RDLCGenerator> listeRDLCPiece = null;

        /// <summary>
        /// Lot de pièces pour visualisation sur ecran
        /// </summary>
        /// <param name="fHLotPiece"></param>
        public ReeditionLotPiece(FHLotPiece fHLotPiece)
        {
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();
            // When New returns null, neither window opens and neither the summary nor the piece
            // reports are built.
            this.LotPieceRDLC = LotPieceRDLC.New(fHLotPiece);
            if (this.LotPieceRDLC != null)
            {
                // The summary is laid out as format 4 in portrait. Top and bottom margins of 1 are
                // set on the ticket before getReport reads it.
                int tFormat = 4;
                bool tPaysage = false;

                try
                {
                    this.LotPieceRDLC.TKTicket.Format = tFormat;
                    this.LotPieceRDLC.TKTicket.Paysage = tPaysage;
                    this.LotPieceRDLC.TKTicket.TopMargin = 1;
                    this.LotPieceRDLC.TKTicket.BottomMargin = 1;

                    System.IO.Stream stream = rDLCFlatGenerator.getReport(this.LotPieceRDLC.TKTicket, this.LotPieceRDLC);

                    // Margins are read back from the ticket, so top and bottom arrive as 1 while
                    // left and right keep the values from New.
                    RDLCGenerator rDLCGenerator = new RDLCGenerator(tPaysage, tFormat, this.LotPieceRDLC.TKTicket.LeftMargin, this.LotPieceRDLC.TKTicket.RightMargin, this.LotPieceRDLC.TKTicket.TopMargin, this.LotPieceRDLC.TKTicket.BottomMargin, new System.IO.Stream[] { stream });

                    // Stored before the window is built, so ToPDF has the summary even if the
                    // window fails.
                    this.rDLCGenerator = rDLCGenerator; //pour imprimer depuis le pdf

                    DateTime dtCurDate = DateTime.Now;
                    // yyyyMMdd stamp with month and day padded to two digits; for example, month 6
                    // becomes "06".
                    string strCurDatefiename = string.Format("{0}{1}{2}", dtCurDate.Year, (dtCurDate.Month < 10 ? "0" + dtCurDate.Month.ToString() : dtCurDate.Month.ToString()), (dtCurDate.Day < 10 ? "0" + dtCurDate.Day.ToString() : dtCurDate.Day.ToString()));
                    string messageTitle = Messages.getMessage(10125);
                    // File name joins the summary title, the lot Id and the stamp with dashes.
                    FVisualisationRapport f = new FVisualisationRapport(messageTitle, rDLCGenerator.Report, string.Format("{0}-{1}-{2}", Messages.getMessage(10125), fHLotPiece.Id, strCurDatefiename));
                    f.Show();
                }
                catch (Exception exp)
                {

                }

                // A separate try, so a failure in the summary window does not stop the per-piece
                // reports. Errors here are also discarded.
                try
                {
                    // Collects the stream of each piece whose wrapper was built and whose
                    // getReport returned, in Numero order. This list feeds the combined report.
                    List<System.IO.Stream> listeStreamPiece = new List<System.IO.Stream>();
                    // With a null piece collection, no second window opens, and the field keeps
                    // the summary generator.
                    if (fHLotPiece.FHPiece != null)
                    {
                        listeRDLCPiece = new List<RDLCGenerator>();                        
                        // Ordering by Numero fixes the page order of the combined report and of
                        // the viewer list. For example, pieces numbered 7, 3 and 5 appear as 3, 5
                        // and 7.
                        foreach (var item in fHLotPiece.FHPiece.OrderBy(w => w.Numero))
                        {
                            // A piece for which New returns null is skipped and appears in neither
                            // list.
                            FactureRDLC factureRDLC = FactureRDLC.New(item);
                            if (factureRDLC != null)
                            {
                                try
                                {
                                    // Each piece gets the same fixed layout as the summary,
                                    // written before its getReport call.
                                    factureRDLC.TKTicket.Format = 4;
                                    factureRDLC.TKTicket.Paysage = false;
                                    factureRDLC.TKTicket.TopMargin = 1;
                                    factureRDLC.TKTicket.BottomMargin = 1;

                                    System.IO.Stream stream = rDLCFlatGenerator.getReport(factureRDLC.TKTicket, factureRDLC);
                                    // Added before the piece's own generator is built, so a piece
                                    // whose generator fails in the inner try still appears in the
                                    // combined report.
                                    listeStreamPiece.Add(stream);

                                    try
                                    {
                                        // Uses literal values: portrait, format 4, left and right
                                        // margins of 0, and top and bottom of 1. The piece
                                        // ticket's left and right margins are not used.
                                        RDLCGenerator rDLCGenerator = new RDLCGenerator(false, 4, 
                                            0, 0, 1, 1, 
                                            new System.IO.Stream[] { stream });

                                        // Type picks the title message. Types 0 and 2 choose other
                                        // messages, while 1 and every other value keep this
                                        // default.
                                        string reportTitle = Messages.getMessage(90106); //Facture
                                        switch (item.Type)
                                        {
                                            case 0: // AVOIR
                                                reportTitle = Messages.getMessage(90107); //AVOIR
                                                break;

                                            case 2: // REGLEMENT
                                                reportTitle = Messages.getMessage(90108); //REGLEMENT
                                                break;

                                            case 1://Facture
                                                break;

                                            default: //idem Facture
                                                break;
                                        }
                                        // Appends the piece number. For example, Numero 42 gives
                                        // the title followed by "_42".
                                        reportTitle = reportTitle + "_" + item.Numero.ToString();
                                        // Stored on the viewer's Tag, which goes with it into the
                                        // list handed to the second window.
                                        rDLCGenerator.Report.Tag = reportTitle;
                                        // Only pieces whose generator was built without error are
                                        // added, so this list can be shorter than the combined
                                        // stream list.
                                        listeRDLCPiece.Add(rDLCGenerator);
                                    }
                                    catch (Exception exp1)
                                    { }
                                }
                                catch (Exception exp)
                                {

                                }
                            }
                        }

                        // Combined generator over all collected streams with the same literal
                        // layout. It is built even when no stream was collected.
                        RDLCGenerator rDLCGeneratorPiece = new RDLCGenerator(false, 4, 
                            0, 0, 1, 1, 
                            listeStreamPiece.ToArray());
                        // Replaces the summary generator, so from here on ToPDF renders the
                        // combined pieces report.
                        this.rDLCGenerator = rDLCGeneratorPiece;

                        DateTime date = DateTime.Now;                        
                        // Viewers of the per-piece generators, in Numero order. Each carries its
                        // title in Tag.
                        List<ReportViewer> listeReport = new List<ReportViewer>();
                        try
                        {
                            foreach (RDLCGenerator itemGen in listeRDLCPiece)
                            {
                                listeReport.Add(itemGen.Report);
                            }
                        }
                        catch (Exception exp)
                        { }

                        // Same yyyyMMdd stamp, rebuilt from the date read just before the viewer
                        // list.
                        string strCurDatefiename = string.Format("{0}{1}{2}", date.Year, (date.Month < 10 ? "0" + date.Month.ToString() : date.Month.ToString()), (date.Day < 10 ? "0" + date.Day.ToString() : date.Day.ToString()));
                        string messageTitlePiece = API.Messages.getMessage(11697);
                        // File name joins two message titles, the lot Id and the stamp with
                        // dashes. The true flag and the viewer list are passed through to the
                        // window.
                        FVisualisationRapport f = new FVisualisationRapport(messageTitlePiece, rDLCGeneratorPiece.Report, string.Format("{0}-{1}-{2}-{3}", Messages.getMessage(11697), Messages.getMessage(10125), fHLotPiece.Id, strCurDatefiename), true, listeReport);
                        f.Show();
                    }
                }
                catch (Exception exp)
                {

                }
            }
        }

        /// <summary>
        /// Lot de pièces pour impression
        /// </summary>
        /// <param name="fHLotPiece"></param>
        /// <param name="printerName"></param>
        /// <param name="nbEdition"></param>
        public ReeditionLotPiece(FHLotPiece fHLotPiece, string printerName, int nbEdition)
        {
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();
            // When New returns null, nothing is printed and no exception is raised.
            this.LotPieceRDLC = LotPieceRDLC.New(fHLotPiece);
            if (this.LotPieceRDLC != null)
            {
                try
                {
                    int tFormat = 4;
                    bool tPaysage = false;

                    // Same fixed summary layout as the viewing constructor, written before
                    // getReport.
                    this.LotPieceRDLC.TKTicket.Format = tFormat;
                    this.LotPieceRDLC.TKTicket.Paysage = tPaysage;
                    this.LotPieceRDLC.TKTicket.TopMargin = 1;
                    this.LotPieceRDLC.TKTicket.BottomMargin = 1;

                    System.IO.Stream stream = rDLCFlatGenerator.getReport(this.LotPieceRDLC.TKTicket, this.LotPieceRDLC);
                    // Only the summary is built and printed here; no per-piece reports are made.
                    RDLCGenerator rDLCGenerator = new RDLCGenerator(tPaysage, tFormat, this.LotPieceRDLC.TKTicket.LeftMargin, this.LotPieceRDLC.TKTicket.RightMargin, this.LotPieceRDLC.TKTicket.TopMargin, this.LotPieceRDLC.TKTicket.BottomMargin, new System.IO.Stream[] { stream });

                    this.rDLCGenerator = rDLCGenerator; //pour imprimer depuis le pdf

                    // A null or empty printer name skips printing, so the object only holds the
                    // summary for ToPDF.
                    if (printerName != null && printerName.Length > 0)
                        RDLCGenerator.Print(rDLCGenerator, printerName, nbEdition);
                }
                catch (Exception)
                {
                    // A bare throw keeps the original stack trace for the caller.
                    throw;
                }
            }
        }

        /// <summary>
        /// Renders whichever generator the field holds at call time: the combined pieces report
        /// after viewing a lot with pieces, otherwise the summary. It returns null when nothing is
        /// stored or rendering throws.
        /// </summary>
        public System.IO.MemoryStream ToPDF()
        {
            System.IO.MemoryStream result = null;

            try
            {
                if (this.LotPieceRDLC != null
                    && this.rDLCGenerator != null)
                {
                    Microsoft.Reporting.WinForms.LocalReport l = this.rDLCGenerator.Report.LocalReport;

                    Microsoft.Reporting.WinForms.Warning[] l_w = null;
                    string[] l_streamids = null;
                    string l_mimeType = "";
                    string l_encoding = "";
                    string l_extension = "";
                    string l_deviceInfo = "";
                    // Empty device info passes no renderer options; the other out values are
                    // ignored after Render.
                    string l_format = "PDF";

                    byte[] raw_bytes = l.Render(
                            l_format,
                    l_deviceInfo,
                            out l_mimeType,
                            out l_encoding,
                            out l_extension,
                            out l_streamids,
                            out l_w);

                    // Wraps the rendered array without copying it, at position 0. The stream
                    // cannot grow, and the caller disposes it.
                    result = new System.IO.MemoryStream(raw_bytes, 0, raw_bytes.Length);
                }
            }
            catch { }

            return result;
        }

    }
}

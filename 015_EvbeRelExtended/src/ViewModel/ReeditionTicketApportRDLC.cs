/*
 * Builds the report for an FHApport and either shows it in a viewer window or prints it. It keeps
 * the generator so that ToPDF can export the report as PDF and Dispose can release it. The
 * activity print setting is passed into ApportRDLC.New, and in the overloads without a TKTicket
 * its TypeFormat also picks the format and orientation written to the ticket before getReport. No
 * margins are set here: each generator gets only orientation, format and the single stream.
 * Viewing constructors discard exceptions, printing constructors rethrow them, and both Dispose
 * and the finalizer dispose the stored generator.
 */
using EvbeRel.FramesWindow;
using EvbeRel.RDLC;
using EvbeRel.Work;
using System;

namespace EvbeRel.Extended.ViewModel
{
    /// <summary>
    /// Disposable so that the stored generator can be released by Dispose or, if Dispose is never
    /// called, by the finalizer.
    /// </summary>
    public class ReeditionTicketApportRDLC : IDisposable
    {
        /// <summary>
        /// Wrapper from ApportRDLC.New. While it is null, the constructor does nothing further and
        /// ToPDF returns null.
        /// </summary>
        public ApportRDLC ApportRDLC { get; set; }

        /// <summary>
        /// Generator shared by ToPDF, Dispose and the finalizer. It stays null when New returns
        /// null or an exception comes before it is stored.
        /// </summary>
        private RDLCGenerator rDLCGenerator = null;

        /// <summary>
        /// Ticket d'apport pour visualisation sur l'écran
        /// </summary>
        /// <param name="fHApport"></param>
        /// <param name="pAActivite_Impression"></param>
        public ReeditionTicketApportRDLC(FHApport fHApport, PAActivite_Impression pAActivite_Impression = null)
        {
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();
            // Unlike the other report classes, the activity setting goes into New as well as into
            // the format switch below.
            this.ApportRDLC = ApportRDLC.New(fHApport, pAActivite_Impression);
            if (this.ApportRDLC != null)
            {
                // Defaults kept when no activity setting is given or its TypeFormat is outside 0
                // to 2.
                int tFormat = 4;
                bool tPaysage = false;

                // TypeFormat picks the pair. For example, 1 gives format 5 in portrait, 2 gives
                // format 4 in landscape, and 0 keeps format 4 in portrait.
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


                // Exceptions in this block are swallowed, so a failure leaves no window and the
                // caller is not told.
                try
                {
                    // Only format and orientation are written before getReport; the ticket's
                    // margins stay as New left them.
                    this.ApportRDLC.TKTicket.Format = tFormat;
                    this.ApportRDLC.TKTicket.Paysage = tPaysage;

                    System.IO.Stream stream = rDLCFlatGenerator.getReport(this.ApportRDLC.TKTicket, this.ApportRDLC);
                    // This overload passes no margins to the generator.
                    RDLCGenerator rDLCGenerator = new RDLCGenerator(tPaysage, tFormat, new System.IO.Stream[] { stream });

                    // Stored before the window is created, so ToPDF and Dispose see it even if the
                    // window fails.
                    this.rDLCGenerator = rDLCGenerator; //pour imprimer depuis le pdf

                    DateTime dtCurDate = DateTime.Now;
                    // yyyyMMdd stamp with month and day padded to two digits; for example, day 9
                    // becomes "09".
                    string strCurDatefiename = string.Format("{0}{1}{2}", dtCurDate.Year, (dtCurDate.Month < 10 ? "0" + dtCurDate.Month.ToString() : dtCurDate.Month.ToString()), (dtCurDate.Day < 10 ? "0" + dtCurDate.Day.ToString() : dtCurDate.Day.ToString()));
                    string messageTitle = EvbeRel.API.Messages.getMessage(90055);
                    // The file name is the literal prefix "ficheDePesee" followed directly by the
                    // Id read through FHMouvement, a dash and the stamp. For example, Id 8 gives
                    // "ficheDePesee8-" and the stamp.
                    FVisualisationRapport f = new FVisualisationRapport(messageTitle, rDLCGenerator.Report, string.Format("ficheDePesee{0}-{1}", ((FHMouvement)fHApport).Id, strCurDatefiename));
                    f.Show();
                }
                catch (Exception exp)
                {

                }
            }
        }

        /// <summary>
        /// Ticket d'apport pour visualisation sur l'écran
        /// </summary>
        /// <param name="fHApport"></param>
        /// <param name="tKTicket"></param>
        /// <param name="pAActivite_Impression"></param>
        public ReeditionTicketApportRDLC(FHApport fHApport, TKTicket tKTicket, PAActivite_Impression pAActivite_Impression = null)
        {
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();
            // The caller's ticket and the activity setting both go into New, and the ticket is not
            // changed afterwards.
            this.ApportRDLC = ApportRDLC.New(fHApport, tKTicket, pAActivite_Impression);
            if (this.ApportRDLC != null)
            {
                try
                {
                    System.IO.Stream stream = rDLCFlatGenerator.getReport(this.ApportRDLC.TKTicket, this.ApportRDLC);
                    // Orientation and format come from tKTicket rather than from the activity
                    // setting.
                    RDLCGenerator rDLCGenerator = new RDLCGenerator(tKTicket.Paysage, tKTicket.Format, new System.IO.Stream[] { stream });

                    this.rDLCGenerator = rDLCGenerator; //pour imprimer depuis le pdf

                    DateTime dtCurDate = DateTime.Now;
                    string strCurDatefiename = string.Format("{0}{1}{2}", dtCurDate.Year, (dtCurDate.Month < 10 ? "0" + dtCurDate.Month.ToString() : dtCurDate.Month.ToString()), (dtCurDate.Day < 10 ? "0" + dtCurDate.Day.ToString() : dtCurDate.Day.ToString()));
                    string messageTitle = EvbeRel.API.Messages.getMessage(90055);
                    // Same file name rule as the first constructor.
                    FVisualisationRapport f = new FVisualisationRapport(messageTitle, rDLCGenerator.Report, string.Format("ficheDePesee{0}-{1}", ((FHMouvement)fHApport).Id, strCurDatefiename));
                    f.Show();
                }
                catch (Exception exp)
                {

                }
            }
        }

        /// <summary>
        /// Ticket pour impression
        /// </summary>
        /// <param name="fHApport"></param>
        /// <param name="printerName"></param>
        /// <param name="nbEdition"></param>
        /// <param name="pAActivite_Impression"></param>
        public ReeditionTicketApportRDLC(FHApport fHApport, string printerName, int nbEdition, PAActivite_Impression pAActivite_Impression = null)
        {
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();
            // When New returns null, nothing is printed and no exception is raised.
            this.ApportRDLC = ApportRDLC.New(fHApport, pAActivite_Impression);
            if (this.ApportRDLC != null)
            {
                try
                {
                    // Same defaults and TypeFormat mapping as the first viewing constructor.
                    int tFormat = 4;
                    bool tPaysage = false;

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

                    // Written to the ticket before getReport, which reads it.
                    this.ApportRDLC.TKTicket.Format = tFormat;
                    this.ApportRDLC.TKTicket.Paysage = tPaysage;

                    System.IO.Stream stream = rDLCFlatGenerator.getReport(this.ApportRDLC.TKTicket, this.ApportRDLC);
                    RDLCGenerator rDLCGenerator = new RDLCGenerator(tPaysage, tFormat, new System.IO.Stream[] { stream });

                    this.rDLCGenerator = rDLCGenerator; //pour imprimer depuis le pdf

                    // Prints only for a non-empty printer name. Otherwise the object just holds
                    // the generator for ToPDF and Dispose.
                    if (printerName != null && printerName.Length > 0)
                        RDLCGenerator.Print(rDLCGenerator, printerName, nbEdition);
                }
                catch (Exception)
                {
                    // A bare throw keeps the original stack trace, so build and print failures
                    // reach the caller.
                    throw;
                }
            }
        }

        /// <summary>
        /// Ticket pour impression
        /// </summary>
        /// <param name="fHApport"></param>
        /// <param name="tKTicket"></param>
        /// <param name="printerName"></param>
        /// <param name="nbEdition"></param>
        /// <param name="pAActivite_Impression"></param>
        public ReeditionTicketApportRDLC(FHApport fHApport, TKTicket tKTicket, string printerName, int nbEdition, PAActivite_Impression pAActivite_Impression = null)
        {
            RDLCFlatGenerator rDLCFlatGenerator = new RDLCFlatGenerator();
            // Ticket and activity setting go into New unchanged.
            this.ApportRDLC = ApportRDLC.New(fHApport, tKTicket, pAActivite_Impression);
            if (this.ApportRDLC != null)
            {
                try
                {
                    System.IO.Stream stream = rDLCFlatGenerator.getReport(this.ApportRDLC.TKTicket, this.ApportRDLC);
                    // Page format and orientation come from the caller's ticket.
                    RDLCGenerator rDLCGenerator = new RDLCGenerator(tKTicket.Paysage, tKTicket.Format, new System.IO.Stream[] { stream });

                    this.rDLCGenerator = rDLCGenerator; //pour imprimer depuis le pdf

                    // Printing happens only when a non-empty printer name was given.
                    if (printerName != null && printerName.Length > 0)
                        RDLCGenerator.Print(rDLCGenerator, printerName, nbEdition);
                }
                catch (Exception)
                {
                    // Rethrows unchanged for the caller.
                    throw;
                }
            }
        }

        /// <summary>
        /// Renders the stored generator's LocalReport to PDF and wraps the bytes in a MemoryStream
        /// at position 0. It returns null when the wrapper or generator is missing, or when
        /// rendering throws.
        /// </summary>
        public System.IO.MemoryStream ToPDF()
        {
            System.IO.MemoryStream result = null;

            try
            {
                if (this.ApportRDLC != null
                    && this.rDLCGenerator != null)
                {
                    Microsoft.Reporting.WinForms.LocalReport l = this.rDLCGenerator.Report.LocalReport;

                    Microsoft.Reporting.WinForms.Warning[] l_w = null;
                    string[] l_streamids = null;
                    string l_mimeType = "";
                    string l_encoding = "";
                    string l_extension = "";
                    string l_deviceInfo = "";
                    // Empty device info passes no renderer options; the out values from Render are
                    // ignored.
                    string l_format = "PDF";

                    byte[] raw_bytes = l.Render(
                            l_format,
                    l_deviceInfo,
                            out l_mimeType,
                            out l_encoding,
                            out l_extension,
                            out l_streamids,
                            out l_w);

                    // Wraps the array without copying it. The stream cannot grow, and the caller
                    // disposes it.
                    result = new System.IO.MemoryStream(raw_bytes, 0, raw_bytes.Length);
                }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Disposes the stored generator and swallows any error. The field is not cleared and
        /// finalization is not suppressed, so the finalizer calls the generator's Dispose again
        /// when this object is collected.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (this.rDLCGenerator != null)
                {
                    this.rDLCGenerator.Dispose();
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs on the finalizer thread during garbage collection and disposes the generator if one
        /// was stored. Any exception is caught so that it does not escape the finalizer.
        /// </summary>
        ~ReeditionTicketApportRDLC()
        {
            try
            {
                if (this.rDLCGenerator != null)
                {
                    this.rDLCGenerator.Dispose();
                }
            }
            catch { }
        }
    }
}

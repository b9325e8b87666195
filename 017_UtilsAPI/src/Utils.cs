/*
 * Provides shared helpers: an append-only text log that rolls over at 1 MiB, a process-wide SMTP
 * sender with address checking, a static holder for the application mode, QR code rendering to
 * bitmaps or PNG streams, and byte-to-image conversion, plus enums and a cell descriptor.
 * MailApi.New must run before SendMail; until then SendMail returns false. MailApi and MailCouple
 * report problems through a LogApi that writes beside the executing assembly. Each MailApi.New or
 * ModeApplicationApi.New call replaces the previous static instance.
 */
using EvbeRel.Params;
using DocumentFormat.OpenXml;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Media.Imaging;

namespace Utils.API
{
    /// <summary>
    /// Holds a cell's display text, property path, type name and width; the private constructor
    /// means instances come only from New.
    /// </summary>
    public class CellForm
    {
        public string DisplayValue { get; set; }
        /// <summary>
        /// Three types of values are possible: PropertyPath="Nom" or PropertyPath="[Variable]"; propertyPath="[Libelle]Uniforme"; propertyPath="Date" type=CellTypes.DateTime
        /// </summary>
        public string PropertyPath { get; set; }
        /// <summary>
        /// Default, Number or CellTypes enum
        /// </summary>
        public string Type { get; set; }
        public DoubleValue Width { get; set; }
        public UInt32Value Min { get; set; }
        public UInt32Value Max { get; set; }
        private CellForm() { }
        public static CellForm New(string propertyPath, string displayValue = "", string type = "string", DoubleValue width = null)
        {
            // A null width becomes 20, while Min and Max are left null.
            return new CellForm() { DisplayValue = displayValue, PropertyPath = propertyPath, Type = type, Width = width ?? 20 };
        }
    }
    public class LogApi
    {
        /// <summary>
        /// By default the log sits in the executing assembly's folder and is named after its file,
        /// extension included, so an assembly at C:\app\Utils.dll logs to C:\app\Utils.dll.log.
        /// </summary>
        public string DirectoryName = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        public string FileName = Path.GetFileName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        public LogApi() { }
        public LogApi(string directoryName, string fileName)
        {
            DirectoryName = directoryName;
            FileName = fileName;
        }
        /// <summary>
        /// Appends one line "dd/MM/yyyy HH:mm:ss.fff;mess1;mess2"; every exception is swallowed, so
        /// logging never fails the caller.
        /// </summary>
        public void ecrire(string mess1, string mess2 = "")
        {
            try
            {
                StreamWriter sw = null;
                string logPath = Path.Combine(DirectoryName, FileName + ".log");
                try
                {
                    // When the log has reached 1048576 bytes it is renamed with a ddMMyyyy_HHmmss
                    // prefix before this write. If the file does not exist yet, Length throws, the
                    // catch ignores it and the write below creates the file; if the rename fails,
                    // writing continues into the large file.
                    FileInfo fi = new FileInfo(logPath);
                    if (fi.Length >= (1048576))
                    {
                        string fileMoved = Path.Combine(DirectoryName, DateTime.Now.ToString("ddMMyyyy") + "_" + DateTime.Now.ToString("HHmmss") + FileName + ".log");
                        File.Move(logPath, fileMoved);
                    }
                }
                catch (Exception) { }
                try
                {
                    sw = new StreamWriter(logPath, true);
                    DateTime dt = DateTime.Now;
                    // The milliseconds are zero-padded to three digits, so 7 ms gives ".007".
                    string mil = "." + dt.Millisecond.ToString("000");
                    sw.WriteLine("{0};{1};{2}", dt.ToString("dd/MM/yyyy HH:mm:ss") + mil, mess1, mess2);
                    // sw is cleared after closing so the finally block closes it only when
                    // WriteLine threw.
                    sw.Close();
                    sw = null;
                }
                finally
                {
                    if (sw != null)
                        sw.Close();
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Formats len bytes from index start as "&lt;XX&gt;" each and skips indices outside the
        /// array. For example, {0x0A, 0xFF} with len 3 and start 1 gives "&lt;FF&gt;". A null array
        /// gives "" once the loop is entered, because the exception is caught.
        /// </summary>
        public static string ToHexString(byte[] array, int len, int start = 0)
        {
            string res = "";
            try
            {
                for (int i = start; i < len + start; i++)
                {
                    if (i >= 0 && i < array.Length)
                        res += ("<" + array[i].ToString("X2") + ">");
                }
            }
            catch (Exception) { }
            return res;
        }
    }
    /// <summary>
    /// Keeps one static configured client and sender address that SendMail uses.
    /// </summary>
    public class MailApi
    {
        private static MailApi Instance { get; set; }
        private SmtpClient SmtpClient { get; set; }
        private MailAddress From { get; set; }
        /// <summary>
        /// Replaces any existing instance. On port 25 the client is built from the server name
        /// alone, with no credentials or SSL; any other port uses SSL and logs in with the sender
        /// address. An invalid sender leaves From null, so later sends return false. If an
        /// exception occurs after the instance is assigned, the instance stays in place with
        /// missing parts.
        /// </summary>
        public static void New(string from, string password, string smtpServer, int smtpPort)
        {
            try
            {
                if (Instance != null)
                {
                    Instance = null;
                }
                if (Instance == null)
                {
                    Instance = new MailApi();
                    Instance.From = MailCouple.New(from);
                    if (smtpPort == 25)
                    {
                        Instance.SmtpClient = new SmtpClient(smtpServer);
                    }
                    else
                    {
                        Instance.SmtpClient = new SmtpClient(smtpServer, smtpPort)
                        {
                            Credentials = new NetworkCredential(from, password),
                            EnableSsl = true
                        };
                    }
                    if (Instance.SmtpClient != null) new LogApi().ecrire("New", "SmtpClient ok");
                }
            }
            catch (Exception ex)
            {
                new LogApi().ecrire(ex.Message, ex.InnerException == null ? "" : ex.InnerException.Message);
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Works like the other overload, except that the login name is given separately from the
        /// sender address.
        /// </summary>
        public static void New(string from, string user, string password, string smtpServer, int smtpPort)
        {
            try
            {
                if (Instance != null)
                {
                    Instance = null;
                }
                if (Instance == null)
                {
                    Instance = new MailApi();
                    Instance.From = MailCouple.New(from);
                    if (smtpPort == 25)
                    {
                        Instance.SmtpClient = new SmtpClient(smtpServer);
                    }
                    else
                    {
                        Instance.SmtpClient = new SmtpClient(smtpServer, smtpPort)
                        {
                            Credentials = new NetworkCredential(user, password),
                            EnableSsl = true
                        };
                    }
                    if (Instance.SmtpClient != null) new LogApi().ecrire("New", "SmtpClient ok");
                }
            }
            catch (Exception ex)
            {
                new LogApi().ecrire(ex.Message, ex.InnerException == null ? "" : ex.InnerException.Message);
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Turns the address strings into MailAddress values and drops invalid ones, each of which
        /// is logged. The sequences are lazy, so each address is checked again every time the
        /// private overload enumerates them. If every recipient in to is invalid, the filtered list
        /// is empty and the send returns false.
        /// </summary>
        public static bool SendMail(string subject, IEnumerable<string> to, IEnumerable<string> cc, IEnumerable<string> cci, IEnumerable<Attachment> attachments, params string[] bodyLines)
        {
            if (to != null && to.Count() > 0)
            {
                return SendMail(
                    subject, 
                    to.Select(w => MailCouple.New(w)).Where(w => w != null),
                    cc != null ? cc.Select(w => MailCouple.New(w)).Where(w => w != null) : new List<MailAddress>().AsEnumerable(),
                    cci != null ? cci.Select(w => MailCouple.New(w)).Where(w => w != null) : new List<MailAddress>().AsEnumerable(),
                    attachments,
                    bodyLines);
            }
            else
            {
                new LogApi().ecrire("SendMail", "aucun destinataire");
                return false;
            }
        }
        /// <summary>
        /// Returns false without sending unless New has produced a sender and a client and at least
        /// one recipient remains. Body lines are joined with "\n". A failed send is logged and
        /// reported as false, not thrown.
        /// </summary>
        private static bool SendMail(string subject, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> cci, IEnumerable<Attachment> attachments, params string[] bodyLines)
        {
            if (Instance != null && Instance.From != null && Instance.SmtpClient != null)
            {
                MailMessage mail = new MailMessage();
                mail.Subject = subject ?? "";
                mail.From = Instance.From;
                if (to != null && to.Count() > 0)
                {
                    to.ToList().ForEach(w => { mail.To.Add(w); });
                    if (cc != null) cc.ToList().ForEach(w => { mail.CC.Add(w); });
                    if (cci != null) cci.ToList().ForEach(w => { mail.Bcc.Add(w); });
                    if (attachments != null) attachments.ToList().ForEach(w => { mail.Attachments.Add(w); });
                    mail.Body = string.Join("\n", bodyLines);
                    try
                    {
                        Instance.SmtpClient.Send(mail);
                        new LogApi().ecrire("SendMail", "Envoi réussi");
                        return true;
                    }
                    catch (Exception ex)
                    {
                        new LogApi().ecrire(ex.Message, ex.InnerException == null ? "" : ex.InnerException.Message);
                        Console.WriteLine(ex.Message);
                        return false;
                    }
                }
                else { return false; }
            }
            else
            {
                return false;
            }
        }
    }
    public class MailCouple
    {
        private MailCouple() {}
        private static Regex regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
        /// <summary>
        /// A null or non-matching address is logged and returns null instead of throwing, so
        /// callers must filter out nulls.
        /// </summary>
        public static MailAddress New(string email, string displayName = null)
        {
            if (email != null)
            {
                Match math = regex.Match(email);
                if (math.Success)
                {
                    if (displayName != null)
                        return new MailAddress(email, displayName);
                    else
                        return new MailAddress(email);
                }
                else
                {
                    new LogApi().ecrire("MailAddress", "email invalide");
                    return null;
                }
            }
            else
            {
                new LogApi().ecrire("MailAddress", "email invalide");
                return null;
            }
        }
        /// <summary>
        /// Unlike the string overload used by MailApi, this returns null entries for invalid
        /// addresses without filtering them, and it evaluates lazily.
        /// </summary>
        public static IEnumerable<MailAddress> New(params string[] mails)
        {
            if (mails == null) return new MailAddress[] { };
            return mails.Select(w => MailCouple.New(w, null));
        }
    }
    /// <summary>
    /// A static holder whose latest New call defines the mode and limitations that the static
    /// getters report.
    /// </summary>
    public class ModeApplicationApi
    {
        private static ModeApplicationApi Instance { get; set; }
        public ModeApplication ModeApplication { get; private set; }
        /// <summary>
        /// The initializer is overwritten by the constructor, which New always gives a non-null
        /// list.
        /// </summary>
        public List<string> Limitations = new List<string>();
        private ModeApplicationApi(ModeApplication modeApplication, List<string> limitations)
        {
            ModeApplication = modeApplication;
            Limitations = limitations;
        }
        public static ModeApplicationApi New(ModeApplication modeApplication, List<string> limitations)
        {
            Instance = new ModeApplicationApi(modeApplication, limitations ?? new List<string>());
            return Instance;
        }
        /// <summary>
        /// Reports Light when New has never been called.
        /// </summary>
        public static ModeApplication getMode()
        {
            if (Instance != null) return Instance.ModeApplication;
            else return ModeApplication.Light;
        }
        /// <summary>
        /// Returns the stored list itself, so changes a caller makes are seen by later callers. It
        /// returns a fresh empty list when unset.
        /// </summary>
        public static List<string> GetLimites()
        {
            if (Instance != null) return Instance.Limitations;
            else return new List<string>();
        }
    }
    public static class QRCodeApi
    {
        /// <summary>
        /// Return a Bitmap to save
        /// </summary>
        public static Bitmap GetQRCode(string code)
        {
            QRCodeGenerator qrGenerator = new QRCodeGenerator();
            // ECC level Q is one of QRCoder's four standard error-correction levels, above L and M
            // and below H.
            QRCodeData qrCodeData = qrGenerator.CreateQrCode(code, QRCodeGenerator.ECCLevel.Q);
            QRCode qrCode = new QRCode(qrCodeData);
            // Each QR module is drawn 20 pixels wide.
            Bitmap qrCodeImage = qrCode.GetGraphic(20);
            return qrCodeImage;
        }
        /// <summary>
        /// Return a Bitmap image
        /// </summary>
        public static BitmapImage GetQRCodeToBitmapImage(string code)
        {
            Bitmap bitmap = GetQRCode(code);
            BitmapImage bitmapImage = new BitmapImage();
            using (MemoryStream memory = new MemoryStream())
            {
                // The PNG-encoded data is rewound so that the decoder reads it from the start.
                bitmap.Save(memory, ImageFormat.Png);
                memory.Position = 0;
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                // OnLoad decodes everything during EndInit, so the stream can be disposed when the
                // using block ends. Freeze then allows the image to be used from other threads.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
            }
            return bitmapImage;
        }
        /// <summary>
        /// Return a stream image
        /// </summary>
        public static MemoryStream GetQRCodeToStreamImage(string code)
        {
            Bitmap bitmap = GetQRCode(code);
            // The caller owns the returned stream, which is positioned at 0 and ready to read.
            MemoryStream memory = new MemoryStream();
            bitmap.Save(memory, ImageFormat.Png);
            memory.Position = 0;
            return memory;
        }
    }
    public static class Utilities
    {
        /// <summary>
        /// A null array returns null. Otherwise the stream stays attached as StreamSource, because
        /// no cache option is set.
        /// </summary>
        public static BitmapImage getImage(byte[] image)
        {

            if (image != null)
            {
                var ms = new MemoryStream(image);
                BitmapImage imageSource = new BitmapImage();
                imageSource.BeginInit();
                imageSource.StreamSource = ms;
                imageSource.EndInit();
                return imageSource;
            }
            return null;
        }
    }
    public enum AppType
    {
        NONE = 0,
        CONSOLE = 1,
        SERVICE = 2,
        WINFORM = 3,
        WPF = 4,
        Api = 5,
        Web = 6,
        Android = 7,
        Maui = 8
    };

    /// <summary>
    /// The Description attributes carry the French display labels for each mode.
    /// </summary>
    public enum ModeApplication
    {
        [System.ComponentModel.Description("Démo")]
        Demo = 0,
        [System.ComponentModel.Description("Light")]
        Light = 1,
        [System.ComponentModel.Description("Standard")]
        Standard = 2,
        [System.ComponentModel.Description("Inconnu")]
        Inconnu = 3,
        [System.ComponentModel.Description("Démo restreinte")]
        DemoRestreinte = 4,
        [System.ComponentModel.Description("Autonome")]
        Autonome = 5,
        [System.ComponentModel.Description("Synchro")]
        Synchro = 6
    }
    public enum SpreadsheetDocumentReturn
    {
        writeFile = 0,
        memoryFile = 1
    }
    /// <summary>
    /// Field descriptions in CellForm refer to these names, and a Type value is "Default", "Number"
    /// or one of them.
    /// </summary>
    public enum CellTypes
    {
        /// <summary>
        /// int, double
        /// </summary>
        Number = 0,
        Boolean = 1,
        DateTime = 2,
        /// <summary>
        /// Only date
        /// </summary>
        Date = 3,
        /// <summary>
        /// Only time
        /// </summary>
        Time = 4,
        /// <summary>
        /// Default
        /// </summary>
        String = 5,
        ListeTable = 6,
        ICollection = 7,
        Nullable = 8
    }
}

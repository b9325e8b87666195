/*
 * Exports a pack in four stages that share one list of compiled files. Each view is compiled to
 * bytes in memory. Every compiled file is then written to each of the pack's folders, attached to
 * each of the pack's mails, and uploaded by FTP when UseFtp parses as true. A failure is logged
 * through ExceptionApi and turns the result false, but later stages still run. Finally the pack's
 * LastSync is set to the start time and saved through RWExportFiles, whatever the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using FluentFTP;
using PWExportModel.Models;
using Utils.API;

namespace PWExportService.Apis
{
    /// <summary>
    /// Export d'un pack : chaque vue compilée dans le format de son modèle, écrite dans les dossiers du pack,
    /// envoyée à ses destinataires (MailApi, configuration du service) et par FTP si UseFtp, puis LastSync
    /// </summary>
    public static class DistributionApi
    {
        /// <summary>
        /// Built-in output formats and their extensions; any other output name is looked up among
        /// the specific export types in NomFichier.
        /// </summary>
        private static readonly Dictionary<string, string> Extensions = new Dictionary<string, string>
        {
            { "Excel", "xlsx" }, { "Json", "json" }, { "XML", "xml" }, { "CSV", "csv" }, { "PDF", "pdf" }
        };

        /// <summary>
        /// Returns true only if there was at least one view and no step failed. A null pack returns
        /// false before anything is done. An empty view list still sends the pack's mails without
        /// attachments, updates LastSync and returns false.
        /// </summary>
        public static bool Dispatch(Pack pack, List<ViewClass> views, bool withPeriod)
        {
            if (pack == null)
                return false;
            bool res = views.Count > 0;
            // Taken once, this time names every file of the run and becomes LastSync, so all files
            // of one dispatch share the same date suffix.
            DateTime debut = DateTime.Now;
            List<Tuple<string, byte[]>> fichiers = new List<Tuple<string, byte[]>>();
            foreach (ViewClass view in views)
            {
                try
                {
                    // A view that fails here, including on an unknown output format in NomFichier,
                    // is left out of every later stage while the other views still go out.
                    using (MemoryStream ms = view.Compile(pack, withPeriod))
                        fichiers.Add(Tuple.Create(NomFichier(pack, view._Model, debut), ms.ToArray()));
                }
                catch (Exception e)
                {
                    ExceptionApi.Log("Compile " + view._Model.Name, e, "Dispatch");
                    res = false;
                }
            }

            foreach (FileBase dossier in pack.Files?.Files ?? new List<FileBase>())
            {
                foreach (Tuple<string, byte[]> fichier in fichiers)
                {
                    try
                    {
                        // A folder with its own FileName renames the file but keeps the extension
                        // of the model's format: FileName "Stock" with "Ventes.xlsx" gives
                        // "Stock.xlsx".
                        string nom = string.IsNullOrWhiteSpace(dossier.FileName) ? fichier.Item1 : dossier.FileName + Path.GetExtension(fichier.Item1);
                        string chemin = Path.Combine(dossier.Path, nom);
                        // Without Crush, an existing file is kept and the new one gets a
                        // millisecond timestamp suffix, as in "Stock_yyyyMMddHHmmssfff.xlsx".
                        if (File.Exists(chemin) && !dossier.Crush)
                            chemin = Path.Combine(dossier.Path, Path.GetFileNameWithoutExtension(nom) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Path.GetExtension(nom));
                        Directory.CreateDirectory(dossier.Path);
                        File.WriteAllBytes(chemin, fichier.Item2);
                    }
                    catch (Exception e)
                    {
                        ExceptionApi.Log("Fichier " + dossier.Path, e, "Dispatch");
                        res = false;
                    }
                }
            }

            Config config = RWExportFiles.Get().GetAll().EMailConfig;
            if (pack.EMails != null && pack.EMails.Count > 0)
            {
                if (config == null)
                {
                    ExceptionApi.Log("Mail", "Pas de configuration mail;Pack=" + pack.Name, "Dispatch");
                    res = false;
                }
                else
                {
                    // MailApi is set up once per dispatch from the service configuration, before
                    // any mail is sent.
                    MailApi.New(config.SMTPUser, config.SMTPPassword, config.SMTPServeur, config.SMTPPort);
                    foreach (OutputMail mail in pack.EMails)
                    {
                        // Each mail gets its own attachment streams built from the same bytes, so
                        // no two mails share a stream.
                        List<Attachment> attachments = fichiers.Select(w => new Attachment(new MemoryStream(w.Item2), w.Item1)).ToList();
                        if (!MailApi.SendMail(mail.Subject, Adresses(mail.To), Adresses(mail.Cc), Adresses(mail.Cci), attachments, mail.Body))
                            res = false;
                    }
                }
            }

            // UseFtp is a string; any value other than "true" or "false" (case-insensitive) means
            // no FTP.
            if (bool.TryParse(pack.UseFtp, out bool useFtp) && useFtp)
            {
                try
                {
                    using (FtpClient client = new FtpClient(config.FTPServer, config.FTPUser, config.FTPPassword, config.FTPPort))
                    {
                        client.Connect();
                        foreach (Tuple<string, byte[]> fichier in fichiers)
                        {
                            // The remote path is FTPPath without trailing slashes, plus "/" and
                            // the file name, so an empty FTPPath gives "/Ventes.xlsx". Existing
                            // remote files are overwritten and missing remote folders are created.
                            if (client.UploadBytes(fichier.Item2, (config.FTPPath ?? "").TrimEnd('/') + "/" + fichier.Item1, FtpRemoteExists.Overwrite, true) != FtpStatus.Success)
                                res = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    ExceptionApi.Log("FTP " + config?.FTPServer, e, "Dispatch");
                    res = false;
                }
            }

            // LastSync is saved whatever the result, so a partly failed dispatch still counts as
            // synchronised at its start time.
            pack.LastSync = debut;
            RWExportFiles.Get().Update(pack);
            return res;
        }

        private static string NomFichier(Pack pack, Model model, DateTime date)
        {
            // The model's own Output in the pack, matched by model name, wins over the pack's
            // Output.
            string output = pack.Models.FirstOrDefault(w => w.Name == model.Name)?.Output ?? pack.Output;
            // An output name found in neither table throws KeyNotFoundException, which Dispatch
            // catches as a compile failure of that view.
            string extension = Extensions.ContainsKey(output) ? Extensions[output] : PWExportSpeApi.Get().ExportTypes[output].Extension;
            // A model "Ventes" with DateInFile and Excel output gives
            // "Ventes_yyyyMMdd_HHmmss.xlsx".
            return (string.IsNullOrWhiteSpace(model.ExportFileName) ? model.Name : model.ExportFileName)
                + (pack.DateInFile ? "_" + date.ToString("yyyyMMdd_HHmmss") : "") + "." + extension;
        }

        private static IEnumerable<string> Adresses(List<EMailBase> mails)
        {
            // A null address list is passed to MailApi.SendMail as null.
            return mails?.Select(w => w.Email);
        }
    }
}

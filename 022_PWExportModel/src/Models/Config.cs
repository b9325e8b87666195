/*
 * SMTP and FTP connection settings stored as an ExportBase item, so they carry an Id and a Name,
 * and Dir<Config>() resolves to "Config". Defaults are SMTP port 465 with the SSL/TLS flag on, FTP
 * port 990 and FTP path "/".
 */
using Newtonsoft.Json;

namespace PWExportModel.Models
{
    public class Config : ExportBase
    {
        public string SMTPServeur { get; set; }

        public int SMTPPort { get; set; } = 465;

        public bool SMTPSLLTLS { get; set; } = true;

        public string SMTPUser { get; set; }

        public string SMTPPassword { get; set; }

        public string FTPServer { get; set; }

        public int FTPPort { get; set; } = 990;

        public string FTPUser { get; set; }

        public string FTPPassword { get; set; }

        public string FTPPath { get; set; } = "/";
    }
}

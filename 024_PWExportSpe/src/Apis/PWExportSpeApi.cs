/*
 * Converts a list of FHPesees records into a Windows-1252 encoded, semicolon-separated stream with
 * one line per record and no header. ExportTypes registers this under the key "SPE" with its
 * content type, file extension and a reflected handle to Spe, so a caller can pick the format by
 * key and invoke it. For each record, Spe looks up the matching FGOrigine row for contact details,
 * fills a fixed set of columns and writes the line at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvbeRel.Work;
using PWExportModel.Models;

namespace PWExportSpe.Apis
{
    public class PWExportSpeApi
    {
        /// <summary>
        /// Method is found by name through reflection, so renaming Spe leaves it null.
        /// </summary>
        public static Dictionary<string, Tpl> ExportTypes = new Dictionary<string, Tpl>
        {
            {
                "SPE",
                new Tpl()
                {
                    ContentType = "application/csv",
                    Extension = "csv",
                    Method = typeof(PWExportSpeApi).GetMethod("Spe")
                }
            }
        };

        public static MemoryStream Spe(List<FHPesees> data)
        {
            var enc = System.Text.Encoding.GetEncoding(1252);
            MemoryStream stream = new MemoryStream();
            System.IO.StreamWriter csvFile = new System.IO.StreamWriter(stream, enc);
            List<Dictionary<string, object>> query = new List<Dictionary<string, object>>();
            foreach (var item in data)
            {
                var temp = new Dictionary<string, object>();

                //get contact info from 'FGOrigine'
                string originEmail = null;
                string originPhone = null;
                try
                {
                    // A new context is opened per record, so each item costs one database lookup.
                    using (var context = new workEntities())
                    {
                        var origine = context.FGOrigine.FirstOrDefault(w => w.Id == item.FGOrigine_Id);
                        if(origine != null)
                        {
                            originEmail = origine.Email;
                            // Tel is preferred; Mobile is used only when Tel is null.
                            originPhone = origine.Tel ?? origine.Mobile;
                        }
                    }
                }
                catch(Exception)
                {
                }

                temp.Add("NOM_CHARGEUR", item.FGOrigine_Designation);
                temp.Add("NUMERO_CONTRIBUABLE", item.FGOrigine_Siret);
                temp.Add("BOITE_POSTALE", item.FGOrigine_CodePostal);
                temp.Add("EMAIL", originEmail);
                temp.Add("TELEPHONE", originPhone);
                temp.Add("VILLE", item.FGOrigine_Ville);
                temp.Add("ADRESSE", item.FGOrigine_Adresse1);
                temp.Add("CODE_OPERATEUR", "DPWS");
                // These fallbacks take the second value when present, otherwise the first.
                temp.Add("CODE_PONT", item.PMPointPassage2_Designation ?? item.PMPointPassage1_Designation);
                temp.Add("NUMERO_CERTIFICAT", item.PMIndicateur2_Designation ?? item.PMIndicateur1_Designation);
                temp.Add("NUMERO", item.FGFichier2_Id);
                temp.Add("PLOMB", item.FGFichier3_Id);
                temp.Add("VGM", item.PoidsNet);
                temp.Add("REFERENCE_PESEE", item.Numero);
                temp.Add("DATE", item.DateHeure2 ?? item.DateHeure1);
                query.Add(temp);

                // Null values become empty strings, and other values are written through their
                // ToString output.
                csvFile.WriteLine(string.Join("; ", temp.Select(c => c.Value ?? "")));
            }
            // Flushing pushes buffered text into the stream, and rewinding lets the caller read
            // from the start.
            csvFile.Flush();
            stream.Position = 0;
            return stream;
        }


    }
}

/*
 * Checks three helpers of Utils.API using files in a fresh temporary folder that Dispose deletes.
 * ExcelApi writes a worksheet from a list of objects, QRCodeApi draws a square code image, and
 * CryptageApi encrypts a connection string in an exe's config and reads it back. xUnit builds a
 * new instance for each test, so each test gets its own folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Utils.API;
using Xunit;

namespace PowerWeight.Tests
{
    public class UtilsTests : IDisposable
    {
        /// <summary>
        /// Row type given to ExcelApi, whose properties are matched by the names passed to
        /// CellForm.New.
        /// </summary>
        public class Ligne
        {
            public string Nom { get; set; }
            public int Poids { get; set; }
        }

        /// <summary>
        /// Created as the instance is constructed, so the folder exists before any test writes into
        /// it.
        /// </summary>
        private readonly string dossier = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose() => Directory.Delete(dossier, true);

        [Fact]
        public void ExcelApi_ecrit_un_xlsx_depuis_des_lignes()
        {
            string fichier = Path.Combine(dossier, "pesees.xlsx");
            var lignes = new List<Ligne> { new Ligne { Nom = "Camion A", Poids = 12500 }, new Ligne { Nom = "Camion B", Poids = 9800 } };
            // The third column names a property that Ligne lacks, and the header row shows only
            // Nom and Poids, so that column is dropped rather than failing.
            ExcelApi.File(fichier, lignes, new[] { CellForm.New("Nom", "Nom"), CellForm.New("Poids", "Poids", "int"), CellForm.New("Absente", "Absente") }, "Pesees");

            using (var doc = SpreadsheetDocument.Open(fichier, false))
            {
                Assert.Equal("Pesees", doc.WorkbookPart.Workbook.Descendants<Sheet>().Single().Name.Value);
                var rows = doc.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Row>().Select(r => r.Elements<Cell>().ToArray()).ToArray();
                Assert.Equal(new[] { "Nom", "Poids" }, rows[0].Select(c => c.CellValue.Text));
                // rows[0] is the header row, so rows[2] is the second data row.
                Assert.Equal(new[] { "Camion B", "9800" }, rows[2].Select(c => c.CellValue.Text));
                // The "int" form makes the weight a numeric cell rather than text.
                Assert.Equal(CellValues.Number, rows[1][1].DataType.Value);
            }
        }

        [Fact]
        public void QRCodeApi_donne_une_image_carree_avec_son_repere()
        {
            using (Bitmap image = QRCodeApi.GetQRCode("PW-000123"))
            {
                Assert.Equal(image.Width, image.Height);
                Assert.Equal(System.Drawing.Color.Black.ToArgb(), image.GetPixel(4 * 20 + 1, 4 * 20 + 1).ToArgb());
                Assert.Equal(System.Drawing.Color.White.ToArgb(), image.GetPixel(1, 1).ToArgb());
            }
        }

        [Fact]
        public void CryptageApi_crypte_les_chaines_du_config_et_les_relit()
        {
            string exe = Path.Combine(dossier, "Service.exe");
            File.WriteAllText(exe, "");
            string clair = "Data Source=C:\\PW\\work.db;Version=3;";
            File.WriteAllText(exe + ".config", "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><connectionStrings>" +
                "<add name=\"workEntities\" connectionString=\"" + clair + "\" providerName=\"System.Data.SqlClient\" /></connectionStrings></configuration>");
            string[] noms = { "workEntities" };

            CryptageApi.getConfig(exe);
            // paramEntities is not in this config, so asking for it makes CryptConfig return
            // false, while workEntities alone returns true.
            Assert.False(CryptageApi.CryptConfig(new[] { "workEntities", "paramEntities" }));
            Assert.True(CryptageApi.CryptConfig(noms));
            // The build runs twice with a reload in between. The later checks show the plain text
            // is gone and that a single Decrypt still gives it back unchanged.
            CryptageApi.configurationBuild(noms);
            CryptageApi.getConfig(exe);
            CryptageApi.configurationBuild(noms);

            Assert.DoesNotContain("Version=3", File.ReadAllText(exe + ".config"));
            CryptageApi.getConfig(exe);
            var settings = CryptageApi.getConnectionString("workEntities");
            Assert.Equal(clair, CryptageApi.Decrypt(settings.ConnectionString));
            // The provider name stored in the config maps to the SqlClient connection type.
            Assert.Equal(typeof(System.Data.SqlClient.SqlConnection), CryptageApi.getProvider(settings.ProviderName));
        }
    }
}

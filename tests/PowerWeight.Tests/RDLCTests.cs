/*
 * Checks the RDLC XML that SimpleReporter writes to its Stream. The tests look at the data set
 * name, one data field and one table column per selected column, and a header row of user labels
 * above a row of field expressions. They also look at the title, the embedded logo and the page
 * size in each orientation. An empty column list must make Reporter.launch throw.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DLL_RDLCGenerateur;
using Xunit;

namespace PowerWeight.Tests
{
    public class RDLCTests
    {
        /// <summary>
        /// Text, date and decimal columns; only paysage and logo vary between tests.
        /// </summary>
        private static XDocument Rapport(bool paysage, byte[] logo)
        {
            var colonnes = new List<ColumnSelect>
            {
                new ColumnSelect { Libelle = "Immatriculation", UserLibelle = "Immat.", TypeOfColumn = "String", ColPhysicLength = 100 },
                new ColumnSelect { Libelle = "DateHeure", UserLibelle = "Date", TypeOfColumn = "DateTime", ColPhysicLength = 80, StringFormat = "Date" },
                new ColumnSelect { Libelle = "PoidsNet", UserLibelle = "Poids net", TypeOfColumn = "Decimal", ColPhysicLength = 60 }
            };
            var reporter = new SimpleReporter(colonnes, "FHPesees", "Pesées du jour", "Pesees", paysage, logo, true);
            reporter.setNbLignesText("Nombre lignes : ");
            reporter.launch();
            // Parsed only after launch has run.
            return XDocument.Load(reporter.Stream);
        }

        /// <summary>
        /// Matches on LocalName so elements are found whatever XML namespace the report uses.
        /// </summary>
        private static IEnumerable<XElement> Tous(XContainer d, string nom) => d.Descendants().Where(e => e.Name.LocalName == nom);

        [Fact]
        public void SimpleReporter_fait_le_RDLC_d_une_liste_de_lignes()
        {
            var rdlc = Rapport(true, new byte[] { 0xFF, 0xD8, 0xFF });

            Assert.Equal("FHPesees", Tous(rdlc, "DataSet").Single().Attribute("Name").Value);
            Assert.Equal(new[] { "Immatriculation", "DateHeure", "PoidsNet" }, Tous(rdlc, "DataField").Select(e => e.Value));
            // For each table row, the text of each TextRun's first child; row 0 is the header and
            // row 1 the data.
            var rangees = Tous(rdlc, "TablixRow").Select(r => Tous(r, "TextRun").Select(t => t.Elements().First().Value).ToArray()).ToArray();
            Assert.Equal(new[] { "Immat.", "Date", "Poids net" }, rangees[0]);
            // The "Date" format wraps the DateTime field in a short-date FormatDateTime call,
            // while the other two stay plain field values.
            Assert.Equal(new[] { "=Fields!Immatriculation.Value", "=FormatDateTime(Fields!DateHeure.Value, DateFormat.ShortDate)", "=Fields!PoidsNet.Value" }, rangees[1]);
            Assert.Equal(3, Tous(rdlc, "TablixColumn").Count());
            Assert.Contains(Tous(rdlc, "Value"), v => v.Value == "Pesées du jour");
            // The three logo bytes are stored Base64-encoded: three bytes become four characters.
            Assert.Equal("/9j/", Tous(rdlc, "ImageData").Single().Value);
            // Landscape gives a page 29.7cm wide.
            Assert.Equal("29.7cm", Tous(rdlc, "PageWidth").Single().Value);
        }

        [Fact]
        public void SimpleReporter_colonne_au_format_vide_garde_sa_valeur()
        {
            // FUniExport gives every column the format ""
            var colonnes = new List<ColumnSelect> { new ColumnSelect { Libelle = "Immatriculation", UserLibelle = "Immat.", TypeOfColumn = "String", ColPhysicLength = 100, StringFormat = "" } };
            var reporter = new SimpleReporter(colonnes, "FHPesees", "Export", "Export", true, null, true);
            reporter.launch();
            var rdlc = XDocument.Load(reporter.Stream);

            var rangees = Tous(rdlc, "TablixRow").Select(r => Tous(r, "TextRun").Select(t => t.Elements().First().Value).ToArray()).ToArray();
            // An empty format leaves the bare field expression with no formatting call.
            Assert.Equal(new[] { "=Fields!Immatriculation.Value" }, rangees[1]);
        }

        [Fact]
        public void Reporter_signale_l_erreur_du_rapport()
        {
            // FUniTotalisation shows launch's error in its popup
            var reporter = new Reporter { ListOfColumns = new List<ColumnSelect>() };
            // Any exception type passes; the test needs only that launch throws.
            Assert.ThrowsAny<System.Exception>(() => reporter.launch());
        }

        [Fact]
        public void SimpleReporter_en_portrait_sans_logo()
        {
            var rdlc = Rapport(false, null);

            // Without a logo there is no EmbeddedImages element at all.
            Assert.Empty(Tous(rdlc, "EmbeddedImages"));
            // Portrait swaps the sizes: 21cm wide, 29.7cm high.
            Assert.Equal("21cm", Tous(rdlc, "PageWidth").Single().Value);
            Assert.Equal("29.7cm", Tous(rdlc, "PageHeight").Single().Value);
        }
    }
}

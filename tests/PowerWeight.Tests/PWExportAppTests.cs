/*
 * Checks that MapItemApi builds the export model of one list screen from the screen tables of a
 * fresh SQLite database. The list row supplies the type, title and hidden filter. Its columns
 * become fields with a label and a width, and the DateTime column becomes the date field.
 */
using System.Data.SQLite;
using System.Linq;
using EvbeRel.API;
using PowerWeight.Tests.Helpers;
using PWExportApp.APIs;
using Xunit;

namespace PowerWeight.Tests
{
    [Collection(BaseDeTest.Collection)]
    public class PWExportAppTests
    {
        [Fact]
        public void MapItemApi_fait_un_modele_d_export_des_colonnes_d_un_ecran()
        {
            string connexion = BaseDeTest.Creer();
            using (var cnx = new SQLiteConnection(connexion))
            {
                cnx.Open();
                // The AutreEcran column also points at FHPassage.Numero; it must not appear in the
                // model, which keeps only the columns whose parent is the requested screen.
                new SQLiteCommand(@"
INSERT INTO PMessage (PLangue_Id, Id, Message) VALUES ('FR', 9001, 'Pesées'), ('FR', 9002, 'Numéro'), ('FR', 9003, 'Date entrée');
INSERT INTO PDicoTable (RefTable) VALUES ('FHPassage');
-- the other screens' tables: the badge and vehicle ones ship in the 005_ scripts
INSERT OR IGNORE INTO PDicoTable (RefTable) VALUES ('FGBadge'), ('FGVehicule');
INSERT INTO PDicoChamp (RefTable, RefChamp, PMessage_Id, PTypeChamp_Id) VALUES ('FHPassage', 'Numero', 9002, 'Int'), ('FHPassage', 'DateHeure1', 9003, 'DateTime');
INSERT INTO PFenetre (Id) VALUES ('FLstFHPassage');
INSERT INTO PFenetre_PFenetre_Liste (Id, RefEntete, RefTable, PMessage_Id, FiltreCache) VALUES ('FLstFHPassage', 'FHPassage', 'FHPassage', 9001, 'Annule|Equal|False');
INSERT INTO PColonne (ElementParent, NoColonne, Ordre, RefTable, RefChamp, Taille, Visible) VALUES
  ('FLstFHPassage', 1, 1, 'FHPassage', 'Numero', 80, 1), ('FLstFHPassage', 2, 2, 'FHPassage', 'DateHeure1', 120, 1), ('AutreEcran', 1, 1, 'FHPassage', 'Numero', 50, 1);", cnx).ExecuteNonQuery();
            }
            // Messages are loaded only after the inserts, so that ids 9001 to 9003 resolve to the
            // French texts expected below.
            Messages.initMessages("FR");

            MapItemApi.Set();

            var modele = MapItemApi.GetTable("FLstFHPassage");
            Assert.Equal("FHPassage", modele.TypeRef);
            Assert.Equal("Pesées", modele.Message);
            Assert.Equal("Annule|Equal|False", modele.Filter);
            // Each field reads as RefChamp, message text and Taille: Numero with message 9002 and
            // width 80 gives Numero:Numéro:80.
            Assert.Equal(new[] { "Numero:Numéro:80", "DateHeure1:Date entrée:120" },
                modele.Fields.OrderBy(f => f.Position).Select(f => f.Column + ":" + f.Text + ":" + f.Length));
            Assert.Equal("DateHeure1", modele.DateField.Column);
        }
    }
}

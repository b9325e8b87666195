using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using EvbeRel.API;
using EvbeRel.Code;
using EvbeRel.Extended.ViewModel;
using EvbeRel.RDLC;
using EvbeRel.Work;
using PowerWeight.Tests.Helpers;
using Xunit;

namespace PowerWeight.Tests
{
    [Collection(BaseDeTest.Collection)]
    public class ReeditionTests
    {
        private const string ImprimanteAbsente = "Imprimante absente";

        // A first weighing of the activity ACT1, whose file FGTiers ("Client") is printed on the ticket, read back from SQLite.
        private static FHPesees PeseeEnBase()
        {
            BaseDeTest.Creer();
            Messages.initMessages("FR");
            Guid id;
            using (var ctx = new workEntities())
            {
                var activite = new PAActivite { Id = "ACT1", Designation = "Carrière du Nord", Adresse1 = "1 route du Port", CodePostal = "59000", Ville = "LILLE", Telephone = "0320000000" };
                activite.PAActivite_Fichier.Add(new PAActivite_Fichier { Id = Guid.NewGuid(), Ordre = 1, Impression = true, PGFichier = new PGFichier { Id = Guid.NewGuid(), Table = "FGTiers" } });
                ctx.PAActivite.Add(activite);
                ctx.Z_PersoTable.Add(new Z_PersoTable { Id = "FGTiers", Table = "FGTiers", Libelle = "Client", Actif = true });
                var pesee = new FHPesees { Type = 1, PAActivite = activite, FGTiers_Id = "C042", FGTiers_Designation = "DUPONT TP", Poids1 = 12340m, DSD1 = 17, DateHeure1 = new DateTime(2026, 3, 4, 5, 6, 7) };
                pesee.AffectationNumero();
                ctx.FHPesees.Add(pesee);
                ctx.SaveChanges();
                id = pesee.Id;
            }
            // Read as VelvaVo reads it: the weighing, then what the ticket reads of it loaded lazily while the context is open.
            using (var ctx = new workEntities())
            {
                FHPesees relue = ctx.FHPesees.Single(w => w.Id == id);
                // These navigations are read while the context is still open, so lazy loading
                // fills them before the entity is returned from a disposed context.
                Assert.Equal("FGTiers", relue.PAActivite.PAActivite_Fichier.Single().PGFichier.Table);
                // The weighing has no containers, trailers or axles. The ticket must cope with all
                // three collections being empty.
                Assert.Empty(relue.FHMouvement_Container.Concat<object>(relue.FHMouvement_Remorque).Concat(relue.FHPesees_Essieu));
                return relue;
            }
        }

        [Fact]
        public void Ticket_de_pesee_rendu_en_pages_images_pour_l_imprimante()
        {
            FHPesees pesee = PeseeEnBase();

            // The steps of ReeditionTicketRDLC's print constructor, then those of RDLCGenerator.Print; each page loaded as
            // DirectPrinter loads it to print.
            Bitmap PageImprimee()
            {
                // The ticket is rebuilt from the current state of pesee on every call, which is
                // what lets the weight changed below show up.
                PeseeRDLC ticket = PeseeRDLC.New(pesee, null);
                var rapport = (MemoryStream)new RDLCFlatGenerator().getReport(ticket.TKTicket, ticket);
                // A label whose text is missing would carry Messages.Notwrited in the generated
                // report.
                Assert.DoesNotContain(Messages.Notwrited, Encoding.UTF8.GetString(rapport.ToArray())); // each label has its text
                var rdlc = new RDLCGenerator(false, 4, rapport);
                using (var imprimante = new DirectPrinter())
                {
                    imprimante.Export(rdlc.Report.LocalReport, false);
                    // Single(): the weighing ticket must fit on exactly one page.
                    using (Image page = Image.FromStream(imprimante.Pages.Single()))
                        return new Bitmap(page);
                }
            }

            // The page, an A4 image, holds the weighing's values: another weight changes its pixels.
            using (Bitmap page = PageImprimee())
            {
                // Only Poids1 changes between the two renderings, so any differing pixel comes
                // from the weight.
                pesee.Poids1 = 56780m;
                using (Bitmap autre = PageImprimee())
                {
                    Assert.True(page.Height > page.Width);
                    // The assertion passes if at least one row has at least one differing pixel.
                    Assert.Contains(Enumerable.Range(0, page.Height), y => Enumerable.Range(0, page.Width).Any(x => page.GetPixel(x, y) != autre.GetPixel(x, y)));
                }
            }
        }

        [Fact]
        public void Reedition_imprimee_sur_une_imprimante_absente_leve_l_erreur_que_le_service_journalise()
        {
            FHPesees pesee = PeseeEnBase();

            // VelvaVo's ImpressionTicketGraphique catches it, logs it with the installed printers and goes on.
            var erreur = Assert.Throws<ArgumentException>(() => new ReeditionTicketRDLC(pesee, ImprimanteAbsente, 1));
            Assert.Contains(ImprimanteAbsente, erreur.Message);

            // Without a printer name nothing is printed; the ticket is still made (the dematerialised ticket is its PDF).
            var reedition = new ReeditionTicketRDLC(pesee, "", 1);
            // ISO-8859-1 maps every byte to one char, so the raw PDF can be searched as text. The
            // tiers id and designation are printed joined by " - ".
            Assert.Contains("(C042 - DUPONT TP)", Encoding.GetEncoding("ISO-8859-1").GetString(reedition.ToPDF().ToArray()));
        }

        [Fact]
        public void Reedition_d_un_ticket_personnalise_sur_une_imprimante_absente_leve_aussi_l_erreur()
        {
            FHPesees pesee = PeseeEnBase();
            // A minimal custom layout: one text block bound to the Poids property.
            var ticket = new TKTicket { Font = "Arial", Format = 4, TKObjet = new System.Collections.Generic.List<TKObjet> { new TKTextBlockPropriete { Id = 1, Propriete = "Poids", Top = 1m, Left = 1m, Width = 4m, Height = 0.5m, FontSize = 10 } } };

            // the activity's own ticket layout (TKTicket_Id) goes the same way: VelvaVo catches and logs the error
            var erreur = Assert.Throws<ArgumentException>(() => new ReeditionTicketRDLC(pesee, ticket, ImprimanteAbsente, 1));
            Assert.Contains(ImprimanteAbsente, erreur.Message);
        }

        [Fact]
        public void Facture_d_une_piece_sans_activite_quand_le_parametrage_general_n_en_a_pas()
        {
            BaseDeTest.Creer(); // the shipped PGParametre row has no activity
            Messages.initMessages("FR");
            var piece = new FHPiece { Type = 0, Numero = 12, FGTiers_Id = "C042", FGTiers_Designation = "DUPONT TP", DatePiece = new DateTime(2026, 1, 15) };
            piece.FHLignePiece.Add(new FHLignePiece { Designation = "Grave 0/20", Quantite = 2m, Prix = 10m, TotalHT = 20m });

            // Building the invoice must not require an activity on the piece or in the parameters.
            FactureRDLC facture = FactureRDLC.New(piece);

            var rapport = (MemoryStream)new RDLCFlatGenerator().getReport(facture.TKTicket, facture);
            Assert.Contains("DUPONT TP", Encoding.UTF8.GetString(rapport.ToArray()));
        }

        // The ids the ticket, invoice, report and reprint classes of 015 read as literals each have a shipped text.
        [Fact]
        public void Messages_lus_par_numero_par_les_tickets_factures_et_rapports_livres()
        {
            BaseDeTest.Creer();
            Messages.initMessages("FR");
            // CallerFilePath gives this source file's path at compile time. The 015 sources are
            // then found at tests/PowerWeight.Tests/../../015_EvbeRelExtended/src whatever the
            // working directory.
            string Source([CallerFilePath] string ici = "") => Path.Combine(Path.GetDirectoryName(ici), "..", "..", "015_EvbeRelExtended", "src");
            var ids = Directory.GetFiles(Source(), "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"\bMessages\.getMessage\((\d+)").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)))
                .Concat(Enum.GetValues(typeof(TypesMessage)).Cast<int>()).Concat(Enum.GetValues(typeof(ItemsControlStringResources)).Cast<int>()).Distinct();
            // A known id must be found, so a scan that matches nothing cannot pass the next
            // assertion vacuously.
            Assert.Contains(60109, ids);
            Assert.Empty(ids.Where(id => Messages.getMessage(id) == Messages.Notwrited));
        }

        [Fact]
        public void TableMap_colonnes_d_un_fichier_et_lignes_multiples()
        {
            PeseeEnBase();

            TableMap tiers = TableMap.GetTable("FGTiers");
            Assert.False(tiers.IsMultiple);
            Assert.Equal("Client", tiers.Message);
            // A single-row table has exactly one reference column, its _Id.
            Assert.Equal("FGTiers_Id", tiers.ColumnMaps.Single(w => w.IsReference).ColumnName);
            // Only the id and the designation go on the ticket, in that order.
            Assert.Equal(new[] { "FGTiers_Id", "FGTiers_Designation" }, tiers.ColumnMaps.Where(w => w.TakeInTicket).Select(w => w.ColumnName));
            // Columns of the linked FGTypeTiers table must not leak into FGTiers's map.
            Assert.DoesNotContain(tiers.ColumnMaps, w => w.ColumnName.StartsWith("FGTypeTiers"));

            TableMap conteneurs = TableMap.GetTable("FGContainer");
            // A container table allows several rows per weighing, unlike FGTiers.
            Assert.True(conteneurs.IsMultiple);
            Assert.Equal("FGContainer_Id", conteneurs.ColumnMaps.Single(w => w.IsReference).ColumnName);
            Assert.Equal("Produit", TableMap.GetTable("FGProduit").Message); // no user label: the shipped dictionary's
        }
    }
}

/*
 * Tests the management side of Power-Weight: waste slip numbering, the SQLite backup, the bridges
 * a post keeps in the licence service, custom table labels, pieces created from the list screen,
 * and truck-bin lots. Base rebuilds the test base, drops the shared context and loads the French
 * messages. Tiers adds two customers and one product on top of that. Each test then drives a view
 * model or an Api class and checks the rows it wrote by opening a new workEntities.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using AldaBex;
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.Extended.ViewModel;
using EvbeRel.Repositories;
using EvbeRel.Work;
using Microsoft.Owin.Hosting;
using PowerWeight.Tests.Helpers;
using PW.Api;
using PW.Frames.LorriraFramesViewModel;
using PW.Frames.LorriraFramesViewModel.FUniSpecifique;
using PWLicenceService.Hubs;
using VelvaVo.Api;
using Xunit;

namespace PowerWeight.Tests
{
    /// <summary>
    /// Power-Weight (018): waste slip numbering, the SQLite backup, the bridges of a post kept by the licence service,
    /// custom table labels, pieces and truck-bin lots
    /// </summary>
    [Collection(BaseDeTest.Collection)]
    public class PowerWeightGestionTests
    {
        /// <summary>
        /// This is the common start of each test: a fresh base, no shared context left from an
        /// earlier test, and French messages for the view models.
        /// </summary>
        private static void Base()
        {
            BaseDeTest.Creer();
            TrameAppManager<workEntities>.disposeContext();
            Messages.initMessages("FR");
        }

        [Fact]
        public void Bordereau_NumeroteAuDelaDe9_EtNeufDepuisLaListe()
        {
            Base();
            using (var ctx = new workEntities())
            {
                // The activity id matches the one set on the weighing below.
                ctx.Set<PAActivite>().Add(new PAActivite { Id = "DECHETS", Designation = "Déchets", Actif = true });
                // Stores slips numbered with the strings "1" to "9".
                for (int i = 1; i <= 9; i++)
                    ctx.Set<FHBordereau>().Add(new FHBordereau { Numero = i.ToString() });
                ctx.SaveChanges();
            }
            var pesee = new FHPesees { Id = Guid.NewGuid(), PAActivite = new PAActivite { Id = "DECHETS" } };

            FHBordereau dixieme = BordereauApi.CreationBordereau(pesee);
            // The number is a string, and "10" is only the next value in numeric order. In text
            // order "9" would stay the highest.
            Assert.Equal("10", dixieme.Numero);
            Assert.True(Repo<workEntities, FHBordereau>.addElement(dixieme));
            // The slip numbered 10 is now saved, so the next one proposed is 11.
            Assert.Equal("11", BordereauApi.CreationBordereau(pesee).Numero);

            var liste = new FUniDetFHBordereauViewModel(DetailActions.Ajouter, null, null);
            // The list screen in add mode proposes 11 as well, because the second slip at 218 was
            // never saved.
            Assert.Equal("11", liste.FHBordereau.Numero);
            Assert.True(liste.Enregistrer());
            using (var ctx = new workEntities())
                Assert.Equal(11, ctx.Set<FHBordereau>().Count());
        }

        [Fact]
        public void Sauvegarde_TientLaLigneEncoreDansLeJournal()
        {
            // Creer returns the connection string of the base it built. That string is used for
            // both the guard connection and the backup.
            string connexion = BaseDeTest.Creer();
            string copie = Path.Combine(Path.GetTempPath(), "pw-sauvegarde-" + Guid.NewGuid().ToString("N") + ".db");
            // a connection left open keeps the last write in the WAL file (no checkpoint at close)
            using (var garde = new SQLiteConnection(connexion))
            {
                garde.Open();
                using (var ctx = new workEntities())
                {
                    ctx.Set<Z_PersoTable>().Add(new Z_PersoTable { Id = "FGTiers", Table = "FGTiers", Libelle = "Clients", Actif = true });
                    ctx.SaveChanges();
                }
                // The backup runs while the guard connection is still open. The assert on the copy
                // then expects the row that is only in the journal.
                BaseDeDonneesApi.SauvegarderSQLite(connexion, copie);
            }
            using (var cx = new SQLiteConnection("Data Source=" + copie))
            {
                cx.Open();
                using (var cmd = new SQLiteCommand("SELECT Libelle FROM Z_PersoTable WHERE Id = 'FGTiers'", cx))
                    Assert.Equal("Clients", cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void PontsDuPoste_GardesParLeServiceDeLicences_FiltrentLesPontsProposes()
        {
            Base();
            using (var ctx = new workEntities())
            {
                for (int i = 1; i <= 3; i++)
                    ctx.Set<PMPont>().Add(new PMPont { Id = i, Designation = "PONT " + i, Actif = true });
                ctx.SaveChanges();
            }
            // Starts the licence service and reports the port it listens on. The clients connect
            // to that port on loopback.
            var serveur = ServiceLicences.Demarrer(out int port);
            PWLicenceApi client = null;
            try
            {
                client = PWLicenceApi<PWLicenceApiExt>.New("127.0.0.1", port, false);
                Assert.True(PWLicenceApi.Connect("ADMIN", "ADMIN", false));
                // Keeps only bridge 2 for this post in the service.
                Assert.True(PontPosteApi.setPonts(new List<int> { 2 }));
                // Ends this session, so the read below comes from a new connection.
                client.HubConnection.Stop(TimeSpan.FromSeconds(2));

                // the next session of the post reads them back from the service
                client = PWLicenceApi<PWLicenceApiExt>.New("127.0.0.1", port, false);
                Assert.True(PWLicenceApi.Connect("ADMIN", "ADMIN", false));
                Assert.Equal(new[] { 2 }, PontPosteApi.getPonts());
                // Of the three active bridges, the filter offers only the one kept for the post.
                Assert.Equal(new[] { 2 }, PontPosteApi.filtrer(Repo<workEntities, PMPont>.findElements(w => w.Actif).OrderBy(w => w.Id).ToList()).Select(w => w.Id));
            }
            finally
            {
                // no bridge ticked: every bridge is offered again
                Assert.True(PontPosteApi.setPonts(new List<int>()));
                Assert.Equal(new[] { 1, 2, 3 }, PontPosteApi.filtrer(Repo<workEntities, PMPont>.findElements(w => w.Actif).OrderBy(w => w.Id).ToList()).Select(w => w.Id));
                // The client is null if creating it threw. The server is disposed last, after the
                // client has stopped.
                client?.HubConnection.Stop(TimeSpan.FromSeconds(2));
                serveur.Dispose();
            }
        }

        [Fact]
        public void TablePersonnalisee_SansLibelle_NArretePasLEnregistrement()
        {
            Base();
            using (var ctx = new workEntities())
            {
                // FGChantier is stored without a label and is never edited.
                ctx.Set<Z_PersoTable>().Add(new Z_PersoTable { Id = "FGChantier", Table = "FGChantier", Actif = true });
                ctx.Set<Z_PersoTable>().Add(new Z_PersoTable { Id = "FGProduit", Table = "FGProduit", Actif = true });
                ctx.Set<Z_PersoTable>().Add(new Z_PersoTable { Id = "FGTiers", Table = "FGTiers", Libelle = "Tiers", Actif = true });
                ctx.SaveChanges();
            }
            var vm = new FUniDetZ_PersoTableViewModel();
            vm.PersoTablesFGViewModel.Single(w => w.Id == "FGProduit").Libelle = "Matières";
            vm.PersoTablesFGViewModel.Single(w => w.Id == "FGTiers").Libelle = "Clients";

            // The label left empty must not make the save fail.
            Assert.True((bool)typeof(FUniDetZ_PersoTableViewModel).GetMethod("save", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, null));

            // Sorted by id, the rows are FGChantier, FGProduit and FGTiers. The untouched label
            // stays null, and the two edited ones are saved.
            using (var ctx = new workEntities())
                Assert.Equal(new[] { null, "Matières", "Clients" }, ctx.Set<Z_PersoTable>().Where(w => w.Id == "FGChantier" || w.Id == "FGProduit" || w.Id == "FGTiers")
                    .OrderBy(w => w.Id).Select(w => w.Libelle).ToArray());
        }

        /// <summary>
        /// T1 pays on type 2 at 30 days. T2 has no payment conditions. P1 sells at 10 with 20 %
        /// VAT, by the sale unit that the movement test treats as tons.
        /// </summary>
        private static void Tiers()
        {
            Base();
            using (var ctx = new workEntities())
            {
                var famille = new FFFamilleTaxe { Id = Guid.NewGuid(), Taux = 20m, FFTaxe = new FFTaxe { Id = "TVA20" } };
                ctx.Set<FGTiers>().Add(new FGTiers { Id = "T1", Designation = "Tiers 1", Actif = true, ConditionsReglementType = 2, ConditionsReglementJour = 30 });
                ctx.Set<FGTiers>().Add(new FGTiers { Id = "T2", Designation = "Tiers 2", Actif = true });
                ctx.Set<FGProduit>().Add(new FGProduit { Id = "P1", Designation = "Gravats", Actif = true, Prix = 10m, UniteVente = 2, FFFamilleTaxe = famille });
                ctx.SaveChanges();
            }
        }

        [Fact]
        public void Piece_AjouteeDepuisLaListe_NumeroteeEnregistreeEtFacturee()
        {
            Tiers();
            // getNumero takes the quote number here, so the saved piece is expected to get the
            // next one.
            int devis = PieceApi.getNumero(TypePieceFH.Devis);
            var vm = new FUniDetFHPieceViewModel(DetailActions.Ajouter, null, null);
            vm.Tiers = vm.TiersListe.Single(w => w.Id == "T1");
            // Adds 2 units of P1, which gives 2 × 10 = 20 HT and 24 TTC.
            vm.AjoutLigne(vm.Produits.Single(w => w.Id == "P1"), 2m);

            Assert.True(vm.Enregistrer());
            Assert.Equal(devis + 1, vm.FHPiece.Numero);
            // T1's terms of 30 days are counted from today's piece date.
            Assert.Equal(DateTime.Today.AddDays(30), vm.FHPiece.DateEcheance);
            Assert.Equal(24m, vm.FHPiece.TotalTTC);

            int facture = PieceApi.getNumero(TypePieceFH.Facture);
            // The first invoicing succeeds. The second is refused, because the piece is already an
            // invoice.
            Assert.True(vm.Facturation());
            Assert.False(vm.Facturation());
            TrameAppManager<workEntities>.disposeContext();
            using (var ctx = new workEntities())
            {
                FHPiece piece = ctx.Set<FHPiece>().Include("FHLignePiece").Single();
                // The piece is now type 1 and carries invoice number facture + 1.
                Assert.Equal(new[] { 1, facture + 1 }, new[] { piece.Type, piece.Numero });
                // Its lines carry the same new number.
                Assert.Equal(new[] { facture + 1 }, piece.FHLignePiece.Select(w => w.FHPiece_Numero));
            }
        }

        [Fact]
        public void Piece_AjoutDesMouvementsNonVerrouillesDuTiersChoisi_VerrouillesALEnregistrement()
        {
            Tiers();
            DateTime hier = DateTime.Now.AddDays(-1);
            // Four movements are seeded: T1 unlocked at −3000, T1 already locked at 5000, T2 at
            // 7000, and one with no customer at 9000.
            Assert.True(Repo<workEntities, FHPesees>.addElement(new FHPesees { Id = Guid.NewGuid(), Type = 2, DateHeure = hier, FGTiers_Id = "T1", FGProduit_Id = "P1", PoidsNet = -3000m }));
            Assert.True(Repo<workEntities, FHPesees>.addElement(new FHPesees { Id = Guid.NewGuid(), Type = 2, DateHeure = hier, FGTiers_Id = "T1", FGProduit_Id = "P1", PoidsNet = 5000m, Verrou = true }));
            Assert.True(Repo<workEntities, FHPesees>.addElement(new FHPesees { Id = Guid.NewGuid(), Type = 2, DateHeure = hier, FGTiers_Id = "T2", FGProduit_Id = "P1", PoidsNet = 7000m }));
            Assert.True(Repo<workEntities, FHPesees>.addElement(new FHPesees { Id = Guid.NewGuid(), Type = 2, DateHeure = hier, FGProduit_Id = "P1", PoidsNet = 9000m }));
            // Lists the weights of the locked movements in ascending order, read each time through
            // a new context.
            Func<decimal?[]> verrouillees = () => { using (var ctx = new workEntities()) return ctx.Set<FHPesees>().Where(w => w.Verrou == true).OrderBy(w => w.PoidsNet).Select(w => w.PoidsNet).ToArray(); };
            var vm = new FUniDetFHPieceViewModel(DetailActions.Ajouter, null, null);
            // no customer chosen: nothing added (not the weighing without a customer), nothing locked
            Assert.Equal(0, vm.AjoutMouvements());
            vm.Tiers = vm.TiersListe.Single(w => w.Id == "T1");

            // Only T1's unlocked movement is added.
            Assert.Equal(1, vm.AjoutMouvements());
            // A second call adds nothing more.
            Assert.Equal(0, vm.AjoutMouvements());
            // 3 t (sold by the ton) at 10, VAT 20 %
            Assert.Equal(new decimal?[] { 3m }, vm.Lignes.Select(w => w.FHLignePiece.Quantite));
            // 3 × 10 = 30 HT, and 30 × 1.2 = 36 TTC.
            Assert.Equal(36m, vm.FHPiece.TotalTTC);
            // locked when the piece is saved, not before
            Assert.Equal(new decimal?[] { 5000m }, verrouillees());
            Assert.True(vm.Enregistrer());
            // Saving locks the movement that was added, next to the one already locked.
            Assert.Equal(new decimal?[] { -3000m, 5000m }, verrouillees());
        }

        [Fact]
        public void LotDeBenne_PeseeAjoutee_CumulEnregistre()
        {
            Base();
            // This weighing belongs to no lot, so it is the one offered to the lot.
            var pesee = new FHPesees { Id = Guid.NewGuid(), Type = 2, DateHeure = DateTime.Now, FGProduit_Id = "P1", PoidsNet = -1200m };
            Assert.True(Repo<workEntities, FHPesees>.addElement(pesee));
            var lot = new FHLotPeseesBenne { Id = Guid.NewGuid(), FGBenne_Id = "B1", FGProduit_Id = "P1" };
            // The lot already holds one detail of 800 kg.
            lot.FHLotPeseesBenneDetail.Add(new FHLotPeseesBenneDetail { Id = Guid.NewGuid(), PoidsNet = 800m, FHLotPeseesBenne = lot });
            Assert.True(Repo<workEntities, FHLotPeseesBenne>.addElement(lot));

            var vm = new FUniDetFHLotPeseesBenneViewModel(DetailActions.Modifier, Repo<workEntities, FHLotPeseesBenne>.findElement(w => w.Id == lot.Id), null);
            Assert.Equal(pesee.Id, vm.PeseesDisponibles.Single().Id);
            vm.AjoutLigne(vm.PeseesDisponibles.Single());
            // The weighing is still offered, but adding it a second time does not count it twice.
            vm.AjoutLigne(vm.PeseesDisponibles.Single());
            // 800 + |−1200| = 2000.
            Assert.Equal(2000m, vm.CumulPoids);
            Assert.True(vm.Enregistrer());

            TrameAppManager<workEntities>.disposeContext();
            using (var ctx = new workEntities())
            {
                // The total saved on the lot is the same 2000.
                Assert.Equal(2000m, ctx.Set<FHLotPeseesBenne>().Single().FGBenne_CumulPoids);
                // The existing detail and the one added from the weighing make two rows.
                Assert.Equal(2, ctx.Set<FHLotPeseesBenneDetail>().Count());
            }
        }
    }
}

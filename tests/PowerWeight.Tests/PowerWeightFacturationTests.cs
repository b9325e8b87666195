/*
 * Tests the billing rules of the Power-Weight view models: line totals and piece totals, payment
 * due dates, line reordering, delivery notes built from a weighing, waste slips saved by mode, and
 * custom table labels. Each test first rebuilds the test base through BaseDeTest.Creer. Tarifs
 * then seeds one customer, two products and a special price, and the tests read these back through
 * Repo. Several tests call TrameAppManager<workEntities>.disposeContext before reading, so the
 * checks are made against what was written to the base.
 */
using System;
using System.Linq;
using System.Reflection;
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.Extended.ViewModel;
using EvbeRel.Repositories;
using EvbeRel.Work;
using PowerWeight.Tests.Helpers;
using PW.Api;
using PW.Frames.LorriraFramesViewModel;
using Xunit;

namespace PowerWeight.Tests
{
    /// <summary>
    /// Power-Weight (018), lots, pieces, delivery notes, waste slips and custom tables: the rules their view models hold
    /// </summary>
    [Collection(BaseDeTest.Collection)]
    public class PowerWeightFacturationTests
    {
        /// <summary>
        /// Holds the 20 % tax family created by the latest Tarifs call. Its FFTaxe id is "TVA20",
        /// which the line test expects to be copied onto a line.
        /// </summary>
        private static FFFamilleTaxe famille;

        /// <summary>
        /// Seeds customer T1 and two products. T1 pays on payment condition type 2 with 30 days.
        /// P1, "Gravats", sells at 10 with a TGAP rate of 50. P2, "Location benne", sells at 100.
        /// Both products use the 20 % family.
        /// </summary>
        private static void Tarifs()
        {
            BaseDeTest.Creer();
            // Drops the shared context before seeding, so later Repo reads start from the base
            // that was just rebuilt.
            TrameAppManager<workEntities>.disposeContext();
            using (var ctx = new workEntities())
            {
                var taxe = new FFTaxe { Id = "TVA20" };
                famille = new FFFamilleTaxe { Id = Guid.NewGuid(), Taux = 20m, FFTaxe = taxe };
                var tgap = new FFTGAP { Id = "TGAP", Taux = 50m };
                var tiers = new FGTiers { Id = "T1", Designation = "Tiers 1", Actif = true, ConditionsReglementType = 2, ConditionsReglementJour = 30 };
                var gravats = new FGProduit { Id = "P1", Designation = "Gravats", DesignationComp1 = "0/31", Actif = true, Prix = 10m, UniteVente = 2, FFFamilleTaxe = famille, FFTGAP = tgap };
                var benne = new FGProduit { Id = "P2", Designation = "Location benne", Actif = true, Prix = 100m, UniteVente = 3, FFFamilleTaxe = famille };
                ctx.Set<FGTiers>().Add(tiers);
                ctx.Set<FGProduit>().Add(gravats);
                ctx.Set<FGProduit>().Add(benne);
                // Gives T1 a special price of 80 with 10 % off on the skip. The tests expect this
                // price instead of the list price of 100.
                ctx.Set<FFTarifSpecial>().Add(new FFTarifSpecial { Id = Guid.NewGuid(), FGProduit = benne, FGTiers = tiers, Prix = 80m, Remise = 10m });
                ctx.SaveChanges();
            }
        }

        [Fact]
        public void LotDePieces_TotauxDeLaPieceDepuisSesLignes()
        {
            Tarifs();
            FGTiers tiers = Repo<workEntities, FGTiers>.findElement(w => w.Id == "T1");
            var piece = new FHPiece { FGTiers_Id = tiers.Id, DatePiece = new DateTime(2026, 1, 15), Type = 0 };
            var lignes = new[] { new FHLignePiece { FGProduit_Id = "P1", FGProduit_Designation = "Gravats", FGProduit_DesignationComp1 = "0/31", Quantite = 2m }, new FHLignePiece { FGProduit_Id = "P2", FGProduit_Designation = "Location benne", Quantite = 1m } };
            foreach (FHLignePiece ligne in lignes)
            {
                var lignePiece = new LignePieceViewModel(ligne);
                string produitId = ligne.FGProduit_Id;
                // Fills the line from its product and the customer. This is where the designation,
                // the tax id and the special price come from.
                lignePiece.majInformationsLigne(Repo<workEntities, FGProduit>.findElement(w => w.Id == produitId), tiers);
                lignePiece.CalculTotaux();
                // Numbers each line with the count so far plus one, giving the orders 1 and 2
                // checked below.
                piece.FHLignePiece.Add(lignePiece.getLignePiece(piece, piece.FHLignePiece.Count + 1));
            }
            // Sums the finished lines into the piece totals. The piece is passed by ref.
            PieceApi.calculTotaux(ref piece);

            // 2 t x 10 = 20 HT, TGAP 2 t x 50 = 100, TTC (20 + 100) x 1,2 ; the skip at its special price 80 less 10 %
            Assert.Equal(new decimal?[] { 20m, 72m }, piece.FHLignePiece.Select(w => w.TotalHT));
            Assert.Equal(new decimal?[] { 144m, 86.4m }, piece.FHLignePiece.Select(w => w.TotalTTC));
            Assert.Equal(new int?[] { 1, 2 }, piece.FHLignePiece.Select(w => w.Ordre));
            // The designation joins the product's designation and its first complement with a
            // space.
            Assert.Equal("Gravats 0/31", lignes[0].Designation);
            Assert.Equal("TVA20", lignes[0].FFTaxe_Id);
            // The HT total is 20 + 72 = 92. The TGAP total is the gravel's 100 alone. The TTC
            // total is 144 + 86.4 = 230.4.
            Assert.Equal(92m, piece.TotalHT);
            Assert.Equal(100m, piece.TotalTGAP);
            Assert.Equal(230.4m, piece.TotalTTC);
        }

        [Fact]
        public void Piece_EcheanceSelonLesConditionsDeReglementDuTiers()
        {
            BaseDeTest.Creer();
            Messages.initMessages("FR");
            var datePiece = new DateTime(2026, 1, 15, 10, 30, 0);
            // Type 2 with 30 days adds 30 days to the date and drops the time of day: 15 January
            // gives 14 February.
            Assert.Equal(new DateTime(2026, 2, 14), FUniDetFHPieceViewModel.calculDateEcheance(new FGTiers { ConditionsReglementType = 2, ConditionsReglementJour = 30 }, datePiece));
            // Type 3 with 30 days is expected to give 28 February. That is the last day of the
            // month into which 15 January plus 30 days falls.
            Assert.Equal(new DateTime(2026, 2, 28), FUniDetFHPieceViewModel.calculDateEcheance(new FGTiers { ConditionsReglementType = 3, ConditionsReglementJour = 30 }, datePiece));
            // A customer with no payment conditions gets the piece date itself, without its time.
            Assert.Equal(datePiece.Date, FUniDetFHPieceViewModel.calculDateEcheance(new FGTiers(), datePiece));
        }

        [Fact]
        public void Piece_LigneDeplaceeEtRenumerotee()
        {
            BaseDeTest.Creer();
            Messages.initMessages("FR");
            var piece = new FHPiece();
            foreach (string produit in new[] { "A", "B", "C" })
                piece.FHLignePiece.Add(new FHLignePiece { FGProduit_Designation = produit, Ordre = piece.FHLignePiece.Count + 1 });
            var vm = new FUniDetFHPieceViewModel(DetailActions.Modifier, piece, null);

            // Drops the third line, C, at index 0.
            vm.DropLigne(0, vm.Lignes[2]);

            Assert.Equal(new[] { "C", "A", "B" }, vm.Lignes.Select(w => w.Designation));
            // After the move the orders are rewritten as 1 to 3 in the new sequence, not kept from
            // before.
            Assert.Equal(new int?[] { 1, 2, 3 }, vm.Lignes.Select(w => w.FHLignePiece.Ordre));
        }

        [Fact]
        public void BonDeLivraison_FactureLaLigneDeLaPesee()
        {
            Tarifs();
            var pesee = new FHPesees { Id = Guid.NewGuid(), Numero = 7, DateHeure = DateTime.Now, FGTiers_Id = "T1", FGProduit_Id = "P1", FGProduit_Designation = "Gravats", PoidsNet = -3000m };
            var bl = new FHPiece { Type = 100, FGTiers_Id = pesee.FGTiers_Id, DatePiece = DateTime.Today };
            // The net weight of −3000 kg is negative, so its absolute value is taken and divided
            // by 1000, giving 3 t.
            var ligne = new FHLignePiece { FHPiece = bl, FHPesees_Id = pesee.Id, FHPesees_Numero = pesee.Numero, FGProduit_Id = pesee.FGProduit_Id, FGProduit_Designation = pesee.FGProduit_Designation, Quantite = Math.Abs(pesee.PoidsNet.Value) / 1000m };
            bl.FHLignePiece.Add(ligne);

            // Fills in the line's price, tax and TGAP from the product and the customer before the
            // totals are worked out.
            PieceApi.setInfosFacturation(ref ligne);
            PieceApi.calculTotaux(ref bl);
            // Takes the next invoice number. The test expects a second call to return premier + 1,
            // so each call takes a number even before the piece is saved.
            int premier = PieceApi.getNumero(TypePieceFH.Facture);
            bl.Numero = premier;

            // HT is 3 × 10 = 30, TGAP is 3 × 50 = 150, and TTC is (30 + 150) × 1.2 = 216.
            Assert.Equal(30m, ligne.TotalHT);
            Assert.Equal(150m, ligne.TotalTGAP);
            Assert.Equal(216m, bl.TotalTTC);
            Assert.Equal(premier + 1, PieceApi.getNumero(TypePieceFH.Facture));
            // Saving the note also saves its line, which is read back by its weighing id.
            Assert.True(Repo<workEntities, FHPiece>.addElement(bl));
            using (var ctx = new workEntities())
                Assert.Equal(216m, ctx.Set<FHLignePiece>().Single(w => w.FHPesees_Id == pesee.Id).TotalTTC);
        }

        [Fact]
        public void Bordereau_DUnePeseeEnregistreSeulementEnAjoutOuModification()
        {
            BaseDeTest.Creer();
            TrameAppManager<workEntities>.disposeContext();
            var bordereau = new FHBordereau { Id = Guid.NewGuid(), FHMouvement_Id = Guid.NewGuid(), Numero = "BSDD-1", Type = 1, Emetteur_Type = 0, Emetteur_Nom = "Producteur" };

            // In view mode, Enregistrer writes nothing and returns false.
            Assert.False(new FUniDetFHBordereauViewModel(DetailActions.Consulter, bordereau, null).Enregistrer());
            Assert.True(new FUniDetFHBordereauViewModel(DetailActions.Ajouter, bordereau, null).Enregistrer());
            bordereau.Emetteur_Nom = "Collecteur";
            // The same slip saved again in edit mode updates the existing row: the read below
            // finds a single row holding the new issuer name.
            Assert.True(new FUniDetFHBordereauViewModel(DetailActions.Modifier, bordereau, null).Enregistrer());

            using (var ctx = new workEntities())
                Assert.Equal("Collecteur", ctx.Set<FHBordereau>().Single(w => w.Id == bordereau.Id).Emetteur_Nom);
        }

        [Fact]
        public void TablePersonnalisee_ChangementDeLibelle()
        {
            BaseDeTest.Creer();
            TrameAppManager<workEntities>.disposeContext();
            using (var ctx = new workEntities())
            {
                ctx.Set<Z_PersoTable>().Add(new Z_PersoTable { Id = "FGTiers", Table = "FGTiers", Libelle = "Tiers", Actif = true });
                ctx.SaveChanges();
            }
            Messages.initMessages("FR");
            // The view model loads the custom tables from the base when it is built.
            var vm = new FUniDetZ_PersoTableViewModel();
            PersoTableViewModel tiers = vm.PersoTablesFGViewModel.Single(w => w.Id == "FGTiers");
            tiers.Libelle = "Clients";
            // Adds a second entry with the same id and a blank label. The save is still expected
            // to succeed, and it keeps "Clients".
            vm.PersoTablesFGViewModel.Add(new PersoTableViewModel { Id = "FGTiers", Libelle = "  ", Actif = true });

            // The save method is private, so it is called through reflection and its bool result
            // is unboxed.
            Assert.True((bool)typeof(FUniDetZ_PersoTableViewModel).GetMethod("save", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, null));

            TrameAppManager<workEntities>.disposeContext();
            // The context is dropped first, so TableMap is expected to read the new label from the
            // base.
            Assert.Equal("Clients", TableMap.GetTable("FGTiers").Message);
        }
    }
}

/*
 * Tests the rules of the weighing screen without a bridge service: the PTAC limit, the missing
 * activity, the selection of a vehicle's pending entry, cancelling, and copying a record onto a
 * weighing. Entree builds an unsaved entry weighing of type 1 for a vehicle. Every Pesage call
 * here is refused before any client is used, so null is passed as the client.
 */
using System;
using System.Linq;
using EvbeRel.Repositories;
using EvbeRel.Work;
using PowerWeight.Tests.Helpers;
using PW.Frames.LorriraFramesViewModel;
using Xunit;

namespace PowerWeight.Tests
{
    /// <summary>
    /// The weighing rules of Power-Weight's weighing screens (FUniPeseeViewModel and its pending entries), without WPF.
    /// Pesage against VelvaVo's WCF service on 127.0.0.1 (gross, tare and net from the bridge) is in PowerWeightWcfTests.
    /// </summary>
    [Collection(BaseDeTest.Collection)]
    public class PowerWeightPesageTests
    {
        /// <summary>
        /// Builds an entry weighing: type 1, first weight and first time set, vehicle attached. The
        /// caller saves it.
        /// </summary>
        private static FHPesees Entree(string vehicule, decimal poids)
        {
            return new FHPesees { Id = Guid.NewGuid(), Type = 1, Poids1 = poids, DateHeure1 = DateTime.Now, FGVehicule_Id = vehicule };
        }

        [Fact]
        public void DepassePTAC_DuVehiculeDeSonTypeOuParDefaut()
        {
            // The vehicle's own PTAC is used first: 19500 exceeds 19000.
            Assert.True(FUniPeseeViewModel.DepassePTAC(new FGVehicule { PTAC = 19000 }, 19500, 44000));
            Assert.False(FUniPeseeViewModel.DepassePTAC(new FGVehicule { PTAC = 19000 }, 18000, 44000));
            // A vehicle with no PTAC of its own uses the PTAC of its type, and 4000 exceeds 3500.
            Assert.True(FUniPeseeViewModel.DepassePTAC(new FGVehicule { FGTypeVehicule = new FGTypeVehicule { PTAC = 3500 } }, 4000, 44000));
            // With no vehicle, the default of 44000 applies, and 45000 exceeds it.
            Assert.True(FUniPeseeViewModel.DepassePTAC(null, 45000, 44000));
            // With no vehicle and no default, there is no limit to exceed.
            Assert.False(FUniPeseeViewModel.DepassePTAC(null, 45000, null));
        }

        [Fact]
        public void Pesage_AuDessusDuPTAC_EstRefuseAvecSonMessage()
        {
            BaseDeTest.Creer();
            TrameAppManager<workEntities>.disposeContext();
            var vm = new FUniPeseeViewModel
            {
                SelectedPontViewModel = new PMPont { Id = 1 },
                FHPesees = new FHPesees { PAActivite = new PAActivite { Id = "ACT" } },
                FGVehicule = new FGVehicule { Id = "V1", PTAC = 19000 },
                Poids = 26000
            };
            // refused before the service is asked: no client needed
            Assert.False(vm.Pesage(null));
            Assert.Equal(FUniPeseeViewModel.PoidsSuperieurAuPTAC, vm.MessageErreur);

            // The vehicle is still over its PTAC, yet the missing activity is the error reported.
            // So the activity is checked before the weight.
            vm.FHPesees = new FHPesees();
            Assert.False(vm.Pesage(null));
            Assert.Equal(FUniPeseeViewModel.PasDActivite, vm.MessageErreur);
        }

        [Fact]
        public void PeseeEnAttente_EstCelleDuVehicule_EtSaSortieLaComplete()
        {
            BaseDeTest.Creer();
            TrameAppManager<workEntities>.disposeContext();
            FHPesees entree = Entree("V1", 12000);
            Assert.True(Repo<workEntities, FHPesees>.addElement(entree));
            Assert.True(Repo<workEntities, FHPesees>.addElement(Entree("V2", 9000)));
            TrameAppManager<workEntities>.disposeContext();

            var vm = new FUniPeseeViewModel();
            vm.FUniPeseesEntreeViewModel = new FUniPeseesEntreeViewModel(null, vm, false);
            // Both pending entries are listed, whatever the vehicle.
            Assert.Equal(2, vm.FUniPeseesEntreeViewModel.PeseesEnAttente.Count);
            // Without a vehicle, no entry is selected.
            Assert.Null(vm.FUniPeseesEntreeViewModel.PeseeEntreeSelectionnee);

            vm.FGVehicule = new FGVehicule { Id = "V1" };
            // Refreshing after the vehicle is set selects that vehicle's pending entry.
            vm.RefreshFUniPeseeEntreesViewModelCollection(null);
            Assert.Equal(entree.Id, vm.FUniPeseesEntreeViewModel.PeseeEntreeSelectionnee.Id);

            // the exit weighing is sent for the pending entry (type 2: entry + exit), refused here over the PTAC
            vm.SelectedPontViewModel = new PMPont { Id = 1 };
            vm.FHPesees = new FHPesees { PAActivite = new PAActivite { Id = "ACT" } };
            vm.FGVehicule.PTAC = 19000;
            vm.Poids = 30000;
            Assert.False(vm.Pesage(null));
            // The pending entry is switched to type 2 even though the weighing itself was refused.
            Assert.Equal(2, vm.FUniPeseesEntreeViewModel.PeseeEntreeSelectionnee.Type);
        }

        [Fact]
        public void Annulation_NEcritRien()
        {
            BaseDeTest.Creer();
            TrameAppManager<workEntities>.disposeContext();
            Assert.True(Repo<workEntities, FHPesees>.addElement(Entree("V1", 12000)));
            // Counts the stored weighings before the cancel, to check that it writes nothing.
            int avant = Repo<workEntities, FHPesees>.findElements().Count();

            var vm = new FUniPeseeViewModel { FHPesees = new FHPesees { Poids1 = 5000 } };
            vm.FUniPeseesEntreeViewModel = new FUniPeseesEntreeViewModel(null, vm, false);
            // Cancelling clears the first weight on the screen.
            vm.AnnulerPesee.Execute(null);

            Assert.Null(vm.FHPesees.Poids1);
            TrameAppManager<workEntities>.disposeContext();
            Assert.Equal(avant, Repo<workEntities, FHPesees>.findElements().Count());
        }

        [Fact]
        public void SetObjectOnPesee_RecopieEtEffaceLaFiche()
        {
            var vm = new FUniPeseeViewModel();
            var pesee = new FHPesees();
            // Copies the customer's id and designation onto the weighing.
            vm.SetObjectOnPesee(new FGTiers { Id = "T1", Designation = "Tiers 1" }, pesee);
            Assert.Equal("T1", pesee.FGTiers_Id);
            Assert.Equal("Tiers 1", pesee.FGTiers_Designation);
            // An empty customer clears the id again.
            vm.SetObjectOnPesee(new FGTiers(), pesee);
            Assert.Null(pesee.FGTiers_Id);

            // Passing a type with free text fills only the designation.
            vm.SetObjectOnPesee(typeof(FGTiers), pesee, "Client de passage");
            Assert.Equal("Client de passage", pesee.FGTiers_Designation);
        }
    }
}

/*
 * Tests the Power-Weight APIs on a freshly created database. It builds a waste slip from a
 * weighing and numbers it, removes drop-off details that belong to no drop-off, and checks that
 * WCF data contracts written on one side are read on the other. Each database test calls
 * BaseDeTest.Creer first. NouvellePesee saves a weighing and rereads it together with its
 * activity.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using EvbeRel.Work;
using PowerWeight.Tests.Helpers;
using PW.Api;
using Xunit;

namespace PowerWeight.Tests
{
    /// <summary>
    /// Power-Weight (018), part 1: the APIs that EvbeRel's screens call in Power-Weight.exe (the waste slip of a weighing,
    /// the orphan drop-off details), on the SQLite database the shipped scripts make.
    /// </summary>
    [Collection(BaseDeTest.Collection)]
    public class PowerWeightApiTests
    {
        /// <summary>
        /// Saves an activity and a weighing with gross 18500, tare 6000 and net 12500. It then
        /// rereads the weighing in a new query, so PAActivite is loaded through Include and not
        /// through the object just added.
        /// </summary>
        private static FHPesees NouvellePesee(string activite)
        {
            using (var d = new workEntities())
            {
                var pAActivite = d.PAActivite.Add(new PAActivite { Id = activite, Designation = "Déchets verts", Actif = true, Siret = "12345678900012", Adresse1 = "1 rue des Saules", CodePostal = "69100", Ville = "Villeurbanne", Telephone = "0400000000" });
                var pesee = new FHPesees { Type = 1, PAActivite = pAActivite, FGVehicule_Id = "AB-123-CD", DateHeure = new DateTime(2024, 5, 6, 8, 0, 0), Poids1 = 18500m, Poids2 = 6000m, PoidsNet = 12500m,
                    FGProduit_Designation = "Gravats", FGDestination_Designation = "Centre de tri", FGDestination_Siret = "98765432100018", FGDestination_Ville = "Lyon", FGTransporteur_Designation = "Transports Martin" };
                d.FHPesees.Add(pesee);
                d.SaveChanges();
                // comme la liste de l'écran : la pesée lue avec son activité
                return d.FHPesees.Include("PAActivite").Single(w => w.Id == pesee.Id);
            }
        }

        [Fact]
        public void Bordereau_CreeDepuisLaPeseeCommeLaListeDesPesees_PuisExisteAvecSonNumero()
        {
            BaseDeTest.Creer();
            FHPesees pesee = NouvellePesee("DV");
            // Before any slip is saved, the result is false with no number.
            Assert.Equal(Tuple.Create(false, (string)null), BordereauApi.ExisteBordereau(pesee));

            // CreationBordereau only builds the slip; nothing is stored until the test adds it
            // below.
            FHBordereau bordereau = BordereauApi.CreationBordereau(pesee);
            Assert.Equal(pesee.Id, bordereau.FHMouvement_Id);
            Assert.Equal("1", bordereau.Numero);
            // émetteur pris de l'activité, destination et transporteur de la pesée
            Assert.Equal("Déchets verts", bordereau.Emetteur_Nom);
            Assert.Equal("12345678900012", bordereau.Emetteur_Siret);
            Assert.Equal("1 rue des Saules", bordereau.Emetteur_Adresse1);
            // The second address line is the postcode and the town joined by a space.
            Assert.Equal("69100 Villeurbanne", bordereau.Emetteur_Adresse2);
            Assert.Equal("Centre de tri", bordereau.Destination_Nom);
            Assert.Equal("98765432100018", bordereau.Destination_Siret);
            Assert.Equal("Transports Martin", bordereau.Transporteur_Nom);
            // le déchet : le produit et le poids net en tonnes
            Assert.Equal("Gravats", bordereau.Dechet_Nom);
            // The net weight of 12500 becomes 12.5, that is, divided by 1000.
            Assert.Equal(12.5m, bordereau.Dechet_Quantite);
            Assert.Equal(DateTime.Today, bordereau.Emetteur_DateSignature);

            // enregistré comme le fait la liste des pesées (StacksMethods de 015), il existe ensuite avec son numéro
            using (var d = new workEntities())
            {
                d.FHBordereau.Add(bordereau);
                d.SaveChanges();
            }
            // Once saved, the slip is found along with its number.
            Assert.Equal(Tuple.Create(true, "1"), BordereauApi.ExisteBordereau(pesee));

            // un second bordereau prend le numéro suivant
            using (var d = new workEntities())
            {
                // Built after the first slip is stored, this one gets number 2, so numbering
                // follows what is already in the table.
                d.FHBordereau.Add(BordereauApi.CreationBordereau(pesee));
                d.SaveChanges();
                Assert.Equal(new[] { "1", "2" }, d.FHBordereau.Select(w => w.Numero).OrderBy(w => w).ToArray());
            }
        }

        [Fact]
        public void Bordereau_PeseeSansActivite_BordereauVideSansNumero()
        {
            BaseDeTest.Creer();
            // Without an activity, the slip comes back empty instead of failing: no number and no
            // link to a movement.
            FHBordereau bordereau = BordereauApi.CreationBordereau(new FHPesees { Type = 1 });
            Assert.Null(bordereau.Numero);
            Assert.Null(bordereau.FHMouvement_Id);
        }

        [Fact]
        public void ApportDetailsOrphelins_SupprimesLesAutresGardes()
        {
            BaseDeTest.Creer();
            var apport = new FHApport { DateHeure = DateTime.Now };
            using (var d = new workEntities())
            {
                apport.FHApportDetail.Add(new FHApportDetail { FGProduit_Designation = "Bois" });
                d.FHApport.Add(apport);
                // Added on its own, this detail belongs to no drop-off, unlike Bois, which is
                // attached through the collection.
                d.FHApportDetail.Add(new FHApportDetail { FGProduit_Designation = "Orphelin" });
                d.SaveChanges();
            }

            ApportApi.SuppressionApportDetailOrpheline();

            using (var d = new workEntities())
                Assert.Equal(new[] { "Bois" }, d.FHApportDetail.Select(w => w.FGProduit_Designation).ToArray());
        }

        /// <summary>
        /// Writes an object with the serializer of its own type and reads it back as another type.
        /// This only succeeds if both types share data contract names, which is how the test pairs
        /// the service classes with the client classes.
        /// </summary>
        private static TLu Relu<TLu>(object ecrit)
        {
            using (var flux = new MemoryStream())
            {
                new DataContractSerializer(ecrit.GetType()).WriteObject(flux, ecrit);
                flux.Position = 0;
                return (TLu)new DataContractSerializer(typeof(TLu)).ReadObject(flux);
            }
        }

        [Fact]
        public void ClientWCF_ResultatEtImpressionsLusCommeVelvaVoLesEcrit()
        {
            // le résultat d'un pesage tel que le service VelvaVo l'envoie, lu par le client de Power-Weight
            var resultat = Relu<PW.ServiceProcess.ResultatPesage>(new VelvaVo.WCF.ResultatPesage { Authentification = true, PontExiste = true, Surcharge = true, FHMouvement_Id = Guid.Empty, FHMouvement_Numero = 42 });
            // PontActif was not set on the sent object, so it comes back false.
            Assert.True(resultat.Authentification && resultat.PontExiste && resultat.Surcharge && !resultat.PontActif);
            Assert.Equal(42, resultat.FHMouvement_Numero);
            Assert.Equal(12.5m, Relu<PW.ServiceProcess.ResultatPrisePoidsImmobilite>(new VelvaVo.WCF.ResultatPrisePoidsImmobilite { PesageImmobilite = true, Poids = 12.5m, NoDSD = 7 }).Poids);

            // les impressions et actions que le client envoie, lues par le service
            var impression = Relu<VelvaVo.WCF.DataImpression>(new PW.ServiceProcess.DataImpression { Type = 2, Imprimante = "Ticket", TypeImpression = 1, NbEdition = 2, EditionParametrable = true });
            Assert.Equal(new object[] { 2, "Ticket", 1, 2, true }, new object[] { impression.Type, impression.Imprimante, impression.TypeImpression, impression.NbEdition, impression.EditionParametrable });
            // An action with only Type set is enough to check that the field maps across.
            Assert.Equal(5, Relu<VelvaVo.WCF.DataAction>(new PW.ServiceProcess.DataAction { Type = 5 }).Type);
        }
    }
}

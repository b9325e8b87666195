/*
 * Tests the generic Repository<T> and the message lookups against the test database, and each fact
 * calls BaseDeTest.Creer first so it starts from the state that call sets up. The facts cover the
 * filtered forms of Get, Count, Max, GetFirstOrDefault and GetLastOrDefaultOrder, and Update and
 * Delete through an explicit workEntities context. They also check that Add returns false on a
 * duplicate key and writes nothing. Sharing the BaseDeTest collection makes xUnit run these facts
 * one after another, never in parallel with the other facts of that collection.
 */
using System;
using System.Linq;
using EvbeRel.API;
using EvbeRel.Work;
using PowerWeight.Tests.Helpers;
using VelvaVo.Donnees;
using VelvaVo.Messages;
using Xunit;

namespace PowerWeight.Tests
{
    [Collection(BaseDeTest.Collection)]
    public class VelvaVoRepositoryTests
    {
        [Fact]
        public void ListeImprimantes_RemplaceeCommeAuDemarrage_PuisModifieeEtSupprimee()
        {
            BaseDeTest.Creer();
            Assert.True(Repository<Z_Liste>.Add(new Z_Liste { RefTable = "PAActivite_Impression", RefChamp = "Imprimante", NoParam = 0, Ordre = 1, Description = "Ancienne" }));

            // comme le démarrage du service : la liste des imprimantes est vidée puis refaite
            Repository<Z_Liste>.Delete(w => w.RefTable == "PAActivite_Impression" && w.RefChamp == "Imprimante");
            // NoParam takes the index and Ordre the index plus one, so "PDF" gets 0/1 and "Ticket"
            // gets 1/2; the lookups by NoParam 0 and 1 further down rely on this.
            string[] imprimantes = { "PDF", "Ticket" };
            for (int i = 0; i < imprimantes.Length; i++)
                Assert.True(Repository<Z_Liste>.Add(new Z_Liste { RefTable = "PAActivite_Impression", RefChamp = "Imprimante", NoParam = i, Ordre = i + 1, Description = imprimantes[i] }));

            Assert.Equal(new[] { "PDF", "Ticket" }, Repository<Z_Liste>.Get(w => w.RefChamp == "Imprimante").OrderBy(w => w.Ordre).Select(w => w.Description));
            Assert.Equal(2, Repository<Z_Liste>.Count(w => w.RefTable == "PAActivite_Impression"));
            // Max takes a filter, a selector and a default; here Ordre 1 and 2 give 2, and the
            // default 0 would be returned only if no row matched.
            Assert.Equal(2, Repository<Z_Liste>.Max(w => w.RefChamp == "Imprimante", x => x.Ordre, 0));

            // une entité lue sans contexte est modifiée dans un autre
            Z_Liste ticket = Repository<Z_Liste>.GetFirstOrDefault(w => w.Description == "Ticket");
            ticket.Description = "Ticket caisse";
            // The entity was read without a context, so Update must attach it to this new context
            // for the change to be saved.
            using (var ctx = new workEntities())
                Assert.True(Repository<Z_Liste>.Update(ctx, ticket));
            Assert.Equal("Ticket caisse", Repository<Z_Liste>.GetFirstOrDefault(w => w.NoParam == 1).Description);

            // The row is read and deleted through the same context, unlike the update above.
            using (var ctx = new workEntities())
                Assert.True(Repository<Z_Liste>.Delete(ctx, Repository<Z_Liste>.GetFirstOrDefault(ctx, w => w.NoParam == 0)));
            // Only the NoParam 1 row is left, so Single succeeds and shows the renamed
            // description.
            Assert.Equal("Ticket caisse", Repository<Z_Liste>.Get().Single(w => w.RefChamp == "Imprimante").Description);
        }

        [Fact]
        public void NumeroJournalier_MaxDuJourOuZeroSansPeseeCeJour()
        {
            BaseDeTest.Creer();
            // The day is the half-open range from midnight up to, but not including, the next
            // midnight.
            DateTime jour = new DateTime(2024, 5, 6), dtDebut = jour, dtFin = jour.AddDays(1);
            // A null NumeroJournalier counts as 0, and with no weighing in the range Max returns
            // its default 0.
            Assert.Equal(0, Repository<FHPesees>.Max(w => w.DateHeure1 >= dtDebut && w.DateHeure1 < dtFin, x => x.NumeroJournalier == null ? 0 : x.NumeroJournalier.Value, 0));

            // Two weighings fall on the day with numbers 1 and 2; the third, numbered 7, falls the
            // next day and must stay out of the day's maximum.
            foreach (var (dateHeure, numero) in new[] { (jour.AddHours(8), 1), (jour.AddHours(9), 2), (jour.AddDays(1).AddHours(8), 7) })
            {
                var pesee = new FHPesees { Type = 1, FGVehicule_Id = "AB-123-CD", Poids1 = 12000m, DateHeure = dateHeure, DateHeure1 = dateHeure, NumeroJournalier = numero };
                // The assertions below expect the numbers set in the initialiser to still be there
                // after this call.
                pesee.AffectationNumero();
                Assert.True(Repository<FHPesees>.Add(pesee));
            }

            Assert.Equal(2, Repository<FHPesees>.Max(w => w.DateHeure1 >= dtDebut && w.DateHeure1 < dtFin, x => x.NumeroJournalier == null ? 0 : x.NumeroJournalier.Value, 0));
            // Sorted by DateHeure1, the last weighing for the vehicle is the next-day one, so its
            // number 7 is read back.
            FHPesees derniere = Repository<FHPesees>.GetLastOrDefaultOrder(w => w.FGVehicule_Id == "AB-123-CD", z => z.DateHeure1);
            Assert.Equal(7, derniere.NumeroJournalier);
        }

        [Fact]
        public void Ajout_CleEnDouble_RenvoieFauxSansRienEcrire()
        {
            BaseDeTest.Creer();
            Assert.True(Repository<Z_Liste>.Add(new Z_Liste { RefTable = "T", RefChamp = "C", NoParam = 1, Ordre = 1, Description = "Premier" }));
            // Only Ordre and Description differ from the first row, so Add is expected to fail and
            // leave "Premier" in place.
            Assert.False(Repository<Z_Liste>.Add(new Z_Liste { RefTable = "T", RefChamp = "C", NoParam = 1, Ordre = 2, Description = "Second" }));
            Assert.Equal("Premier", Repository<Z_Liste>.GetFirstOrDefault(w => w.RefTable == "T").Description);
        }

        [Fact]
        public void GestionMessages_LangueCouranteOuLangueDemandee()
        {
            BaseDeTest.Creer();
            // FR becomes the current language, which getMessage uses when no language is given.
            Messages.initMessages("FR");
            Assert.Equal("Service WCF ouvert : ", GestionMessages.getMessage(91003));
            Assert.Equal("Service WCF ouvert : ", GestionMessages.getMessage(91003, true, "FR"));
            // No EN text is loaded for this id, so the Notwrited value comes back.
            Assert.Equal(Messages.Notwrited, GestionMessages.getMessage(91003, true, "EN"));
            // Accents are removed while case, spaces and the apostrophe are kept.
            Assert.Equal("ETE A L'ECOLE", GestionMessages.getMessageSansAccent("ÉTÉ À L'ÉCOLE"));
        }
    }
}

/*
 * Exercises the EvbeRel library against a database rebuilt by BaseDeTest.Creer. It covers generic
 * repository writes through a shared context, exception wrapping, and predicates built from
 * "Property|Operation|Value" selector strings, on in-memory lists and through Entity Framework. It
 * also covers a multi-site save that leaves a sync pack in the local store, login with a user
 * action trace, RDLC generation from a ticket layout, property-path navigation and type lookup by
 * name. Several tests change static state (the shared context, SiteApi, the licence instance, the
 * local pack store), so they sit in the BaseDeTest collection, which xUnit runs one test at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using EvbeRel.API;
using EvbeRel.MultiSite;
using EvbeRel.RDLC;
using EvbeRel.ReflectionApi;
using EvbeRel.Repositories;
using EvbeRel.Work;
using PowerWeight.Tests.Helpers;
using Xunit;

namespace PowerWeight.Tests
{
    [Collection(BaseDeTest.Collection)]
    public class EvbeRelTests
    {
        [Fact]
        public void Repo_AjoutModificationSuppressionParLeContextePartage()
        {
            BaseDeTest.Creer();
            // Discards the context that TrameAppManager holds, so the Repo calls below work on the
            // database Creer just built rather than on a context left over from another test.
            TrameAppManager<workEntities>.disposeContext();
            var unite = new FGUnite { Id = "T", Designation = "Tonne" };
            Assert.True(Repo<workEntities, FGUnite>.addElement(unite));
            // A second FGUnite with the same key "T" must be reported through a false return value
            // rather than an exception.
            Assert.False(Repo<workEntities, FGUnite>.addElement(new FGUnite { Id = "T" }));
            // Dropping the context again makes findElement read the row back from the database
            // instead of returning the instance tracked since the add.
            TrameAppManager<workEntities>.disposeContext();
            unite = Repo<workEntities, FGUnite>.findElement(w => w.Id == "T");
            unite.Designation = "Tonnes";
            // changeElement is expected to hand back the very instance it was given, not a
            // reloaded copy.
            Assert.Same(unite, Repo<workEntities, FGUnite>.changeElement(unite));
            // A separate context proves the change reached the database rather than only the
            // shared context's cache.
            using (var ctx = new workEntities())
                Assert.Equal("Tonnes", ctx.FGUnite.Find("T").Designation);
            Assert.True(Repo<workEntities, FGUnite>.removeElement(unite));
            using (var ctx = new workEntities())
                Assert.Null(ctx.FGUnite.Find("T"));
            // getPrimaryOfEntity is taken on the non-generic Repo<workEntities> and reports the
            // key property's name.
            Assert.Equal("Id", Repo<workEntities>.getPrimaryOfEntity(typeof(FGUnite)).KeyName);
        }

        [Fact]
        public void ExceptionManager_DbUpdateExceptionSansInterne_RendSonTypeEtSonMessage()
        {
            // getLastException ne passe à dbUpdateException que l'exception sans InnerException
            ExceptionContainer ex = ExceptionManager<workEntities>.getLastException(new DbUpdateException("Échec de l'enregistrement"));
            // With no InnerException to unwrap, the container reports the outer exception's own
            // type and message.
            Assert.Equal(typeof(DbUpdateException), ex.ExceptionType);
            Assert.Equal("Échec de l'enregistrement", ex.Message);
        }

        [Fact]
        public void SelectorObjectByT_ChaqueOperationEtEnchainement()
        {
            // Five items with NoParam 1 to 5; only the even ones get a Description ("pair 2",
            // "pair 4"), so Contains filters must skip the null descriptions without raising.
            var listes = Enumerable.Range(1, 5).Select(n => new Z_Liste { NoParam = n, Description = n % 2 == 0 ? "pair " + n : null }).ToList();
            // Parses a selector string with getSelector, turns it into a predicate, applies it to
            // the list and returns the matching NoParam values in list order.
            Func<string, int[]> filtre = requete => listes.AsQueryable().Where(ReflectionAPI.selectorObjectByT<Z_Liste>(FilterInitApi.getSelector(requete))).Select(w => w.NoParam).ToArray();
            Assert.Equal(new[] { 1, 2 }, filtre("NoParam|LessThan|3"));
            Assert.Equal(new[] { 1, 2, 3 }, filtre("NoParam|LessThanOrEqual|3"));
            Assert.Equal(new[] { 3 }, filtre("NoParam|Equal|3"));
            Assert.Equal(new[] { 3, 4, 5 }, filtre("NoParam|GreaterThanOrEqual|3"));
            Assert.Equal(new[] { 4, 5 }, filtre("NoParam|GreaterThan|3"));
            Assert.Equal(new[] { 1, 2, 4, 5 }, filtre("NoParam|NotEqual|3"));
            Assert.Equal(new[] { 4 }, filtre("Description|Contains|4"));
            // "&" chains three selectors, joined with And by default: NoParam 2 and 3 pass the
            // bounds, and of those only 2 has a description containing "pair".
            Assert.Equal(new[] { 2 }, filtre("NoParam|GreaterThan|1&NoParam|LessThan|4&Description|Contains|pair"));
            var ou = FilterInitApi.getSelector("NoParam|Equal|1&NoParam|Equal|5");
            // Switching the second selector's concatenation to Or turns "Equal 1, Equal 5" into a
            // union, so 1 and 5 match.
            ou[1].TypeOfConcatenationExpression = "Or";
            Assert.Equal(new[] { 1, 5 }, listes.AsQueryable().Where(ReflectionAPI.selectorObjectByT<Z_Liste>(ou)).Select(w => w.NoParam));
            // An empty request yields no selector, and selectorObjectByT then returns null rather
            // than a match-all predicate.
            Assert.Null(ReflectionAPI.selectorObjectByT<Z_Liste>(FilterInitApi.getSelector("")));

            // The second half runs the predicate through Entity Framework, so it must translate to
            // a database query and not only run in memory.
            BaseDeTest.Creer();
            using (var ctx = new workEntities())
            {
                ctx.FGUnite.Add(new FGUnite { Id = "KG", DateCreation = new DateTime(2024, 1, 10) });
                ctx.FGUnite.Add(new FGUnite { Id = "T", DateCreation = new DateTime(2024, 3, 10) });
                ctx.SaveChanges();
                // The bound is passed as the DateTime's ToString text and must be read back as a
                // date; it falls between the two creation dates, so only "T" matches.
                var depuis = ReflectionAPI.selectorObjectByT<FGUnite>("DateCreation", "GreaterThanOrEqual", new DateTime(2024, 2, 1).ToString());
                Assert.Equal("T", ctx.FGUnite.Where(depuis).Single().Id);
            }
        }

        [Fact]
        public void SaveChangesExt_EnregistreEtGardeLePaquetMultiSite()
        {
            BaseDeTest.Creer();
            // Port 0 lets the system pick a free port; stopping the listener straight away leaves
            // SiteApi pointed at a port where nothing answers.
            var libre = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            libre.Start();
            int port = ((System.Net.IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            SiteApi.InitParamsService("127.0.0.1", port);
            SiteApi.Init();
            Assert.Equal("SITE1", SiteApi.CurrentSiteId);

            // StacksMethods calls it by reflection
            MethodInfo saveChangesExt = typeof(SiteApi).Assembly.GetType("EvbeRel.Repositories.DbContextExtension")
                .GetMethod("SaveChangesExt", new Type[] { typeof(DbContext), typeof(List<string>) });
            using (var ctx = new workEntities())
            {
                ctx.FGUnite.Add(new FGUnite { Id = "L" });
                ctx.FGUnite.Add(new FGUnite { Id = "M" });
                // SaveChangesExt returns the count of saved entries (two added units) and takes
                // the list of destination sites for the sync pack.
                Assert.Equal(2, saveChangesExt.Invoke(null, new object[] { ctx, new List<string> { "SITE2" } }));
            }
            using (var ctx = new workEntities())
                Assert.NotNull(ctx.FGUnite.Find("L"));

            // the synchro service is not there: the pack waits in the local store
            var attente = Stopwatch.StartNew();
            Tuple<SyncPack, List<string>> paquet = null;
            // The pack may reach the local store only after SaveChangesExt returns, so the store
            // is polled every 100 ms for up to a minute.
            while (paquet == null && attente.Elapsed.TotalSeconds < 60)
            {
                var lu = DataPackLocal.Get().read();
                // A null Item1 means the store is empty for now; packs without unit "L" come from
                // other saves and are removed so later reads can reach this one.
                if (lu.Item1 == null)
                    Thread.Sleep(100);
                else if (lu.Item1.SyncItems.Any(w => w.EntityType == "FGUnite" && w.EntityKey.Any(k => k.Key == "Id" && (string)k.Value == "L")))
                    paquet = lu;
                else
                    DataPackLocal.Get().remove(lu.Item1);
            }
            Assert.NotNull(paquet);
            // two lines of one type: each keeps its own key
            Assert.Equal(new[] { "L", "M" }, paquet.Item1.SyncItems.Select(w => (string)w.EntityKey.Single().Value).OrderBy(v => v));
            // Both rows were inserted, so every sync item carries the Added state.
            Assert.All(paquet.Item1.SyncItems, w => Assert.Equal(EntityState.Added, w.Action));
            // The site list given to SaveChangesExt travels with the pack as Item2.
            Assert.Equal(new[] { "SITE2" }, paquet.Item2);
            // Removing the pack keeps it from being picked up by later tests.
            DataPackLocal.Get().remove(paquet.Item1);
        }

        [Fact]
        public void UserApi_ConnexionEtTraceUtilisateur()
        {
            BaseDeTest.Creer();
            // no licence client (the login then takes no licence seat)
            typeof(PWLicenceApi).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // A wrong password is refused; ADMIN/ADMIN is expected in the database that Creer
            // builds.
            Assert.False(UserApi.connection("ADMIN", "faux"));
            Assert.True(UserApi.connection("ADMIN", "ADMIN"));
            // A successful login sets CurrentUser, which the trace below records as the author.
            Assert.Equal("ADMIN", UserApi.CurrentUser.Id);

            // StacksMethods calls it by reflection, with the trace code as an int
            MethodInfo trace = typeof(UserApi).Assembly.GetType("EvbeRel.API.UserApi+TraceUtilisateur")
                .GetMethod("addTraceUtilisateur", new Type[] { typeof(int), typeof(string) });
            // The enum is cast to int so that GetMethod's (int, string) overload is the one
            // invoked.
            Assert.True((bool)trace.Invoke(null, new object[] { (int)UserApi.TypeAction.Suppression, "FHPesees : 1" }));
            using (var ctx = new workEntities())
            {
                // Single also checks that the two connection calls above wrote no row to this
                // table.
                Z_EvenementUtilisateur evenement = ctx.Z_EvenementUtilisateur.Single();
                Assert.Equal("ADMIN", evenement.Utilisateur_Id);
                // The test expects Suppression to be stored with Action_Id 4 and its name as the
                // label.
                Assert.Equal(4, evenement.Action_Id);
                Assert.Equal("Suppression", evenement.Action_Libelle);
                Assert.Equal("FHPesees : 1", evenement.Enregistrement);
            }
        }

        [Fact]
        public void RDLCFlatGenerator_TicketEnRapportRDLC()
        {
            BaseDeTest.Creer();
            // Positions and sizes are decimals that the report writes with a "cm" suffix; the four
            // text blocks cover a fixed label, two properties and a concatenated collection, and
            // TKCadre is a plain frame.
            var ticket = new TKTicket
            {
                Font = "Arial", Format = 5, Paysage = true, LeftMargin = 1.5m,
                TKObjet = new List<TKObjet>
                {
                    new TKTextBlockValeur { Id = 1, Libelle = "Ticket \"pesée\"", Top = 1m, Left = 2.5m, Width = 4m, Height = 0.5m, FontSize = 12, FontStyle = "Bold|Italic", Align = "Center", Cadre = true },
                    new TKTextBlockPropriete { Id = 2, Propriete = "FGVehicule_Id", Top = 2m, Left = 1m, Width = 4m, Height = 0.5m, FontSize = 10 },
                    new TKTextBlockPropriete { Id = 3, Propriete = "Poids1", StringFormat = "{0:0} kg", Top = 3m, Left = 1m, Width = 4m, Height = 0.5m, FontSize = 10 },
                    new TKTextBlockPropertiesList { Id = 4, PropertyCollection = "FHMouvement_Container", Colonnes = "FGContainer_Id", Concat = true, Top = 4m, Left = 1m, Width = 8m, Height = 0.5m, FontSize = 10 },
                    new TKCadre { Id = 5, Top = 0.5m, Left = 0.5m, Width = 10m, Height = 5m },
                }
            };
            var pesee = new FHPesees { FGVehicule_Id = "AB-123-CD", Poids1 = 12340m };
            pesee.FHMouvement_Container.Add(new FHMouvement_Container { FGContainer_Id = "C1" });
            pesee.FHMouvement_Container.Add(new FHMouvement_Container { FGContainer_Id = "C2" });

            // The stream is rewound before loading, since XDocument.Load reads from the current
            // position.
            Stream rdlc = new RDLCFlatGenerator().getReport(ticket, pesee);
            rdlc.Position = 0;
            XNamespace ns = "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition";
            XElement report = XDocument.Load(rdlc).Root;
            XElement page = report.Element(ns + "Page");
            // Landscape Format 5 is expected to give a 21cm wide by 14.8cm high page, with the
            // left margin copied from the ticket.
            Assert.Equal("21cm", page.Element(ns + "PageWidth").Value);
            Assert.Equal("14.8cm", page.Element(ns + "PageHeight").Value);
            Assert.Equal("1.5cm", page.Element(ns + "LeftMargin").Value);
            XElement[] textes = report.Descendants(ns + "Textbox").ToArray();
            // Textboxes follow TKObjet order: the double quotes in the label become spaces, 12340
            // goes through "{0:0} kg", and the container ids are joined with ", ".
            Assert.Equal(new[] { "Ticket  pesée ", "AB-123-CD", "12340 kg", "C1, C2" }, textes.Select(w => w.Descendants(ns + "Value").Single().Value));
            Assert.Equal("2.5cm", textes[0].Element(ns + "Left").Value);
            // The TextRun style lists font, size with "pt", then each part of "Bold|Italic" split
            // into its own element.
            Assert.Equal(new[] { "Arial", "12pt", "Bold", "Italic" }, textes[0].Descendants(ns + "TextRun").Single().Element(ns + "Style").Elements().Select(w => w.Value));
            Assert.Equal("Center", textes[0].Descendants(ns + "TextAlign").Single().Value);
            // Cadre = true shows as a solid border on the textbox; the TKCadre becomes the single
            // Rectangle, not a Textbox.
            Assert.Equal("Solid", textes[0].Element(ns + "Style").Element(ns + "Border").Element(ns + "Style").Value);
            Assert.Equal("10cm", report.Descendants(ns + "Rectangle").Single().Element(ns + "Width").Value);
        }

        [Fact]
        public void NavigationObject_ChaqueNiveauLuSurSonObjet()
        {
            // list print and export (TFrameList, FUniExport): the value, on the object before the last segment
            var pesee = new FHPesees { PAActivite = new PAActivite { Id = "ACT1", FGPays = new FGPays { Id = "FR" } } };
            var valeur = new NavigationObject(pesee, "PAActivite.FGPays.Id", false);
            // After moving to the last segment, Previus steps back one, so Navigation.Object is
            // the FGPays and "Id" is read on it.
            valeur.setToLastElement();
            valeur.Previus();
            Assert.Equal("FR", valeur.Navigation.Object.getPropertyValue("Id"));

            // the column types, read on a new object: null links are built from their type, not the last value
            foreach (string chemin in new[] { "PAActivite.Designation", "PAActivite.FGPays.Id" })
            {
                // On a new FHPesees PAActivite is null; with true, the type of the last property
                // still has to be reachable, for one and two levels of links.
                var type = new NavigationObject(new FHPesees(), chemin, true);
                type.setToLastElement();
                type.Previus();
                Assert.Equal(typeof(string), type.Navigation.Object.getPropertyType(chemin.Split('.').Last()).PropertyType);
            }
        }

        [Fact]
        public void EvbeRelSousMono_ApiSansWpf()
        {
            // getSelector is reached by name through reflection, as a host that only loads the
            // assembly would call it.
            Assembly evbeRel = Assembly.Load("EvbeRel");
            object selecteurs = evbeRel.GetType("EvbeRel.API.FilterInitApi").GetMethod("getSelector").Invoke(null, new object[] { "Id|Equal|T" });
            Assert.Equal("T", ((List<ReflectionSelector>)selecteurs).Single().Value);
            // EvbeRel's types that derive from WPF don't load under Mono: the others are found
            Assert.Equal(typeof(SiteApi), ReflectionAPI.getTypeFromAssembly("SiteApi"));
            // Registers workEntities' types with ReflectionAPI so that the "FGUnite" lookup below
            // can find it.
            ReflectionAPI.setTypesFromAssemblyLocal(typeof(workEntities).Assembly.GetTypes());
            Assert.Equal(typeof(FGUnite), ReflectionAPI.getTypeFromAssembly("FGUnite", true));
        }
    }
}

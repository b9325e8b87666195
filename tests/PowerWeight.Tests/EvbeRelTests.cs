using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using EvbeRel.API;
using EvbeRel.MultiSite;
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
            TrameAppManager<workEntities>.disposeContext();
            var unite = new FGUnite { Id = "T", Designation = "Tonne" };
            Assert.True(Repo<workEntities, FGUnite>.addElement(unite));
            Assert.False(Repo<workEntities, FGUnite>.addElement(new FGUnite { Id = "T" }));
            TrameAppManager<workEntities>.disposeContext();
            unite = Repo<workEntities, FGUnite>.findElement(w => w.Id == "T");
            unite.Designation = "Tonnes";
            Assert.Same(unite, Repo<workEntities, FGUnite>.changeElement(unite));
            using (var ctx = new workEntities())
                Assert.Equal("Tonnes", ctx.FGUnite.Find("T").Designation);
            Assert.True(Repo<workEntities, FGUnite>.removeElement(unite));
            using (var ctx = new workEntities())
                Assert.Null(ctx.FGUnite.Find("T"));
            Assert.Equal("Id", Repo<workEntities>.getPrimaryOfEntity(typeof(FGUnite)).KeyName);
        }

        [Fact]
        public void SelectorObjectByT_ChaqueOperationEtEnchainement()
        {
            var listes = Enumerable.Range(1, 5).Select(n => new Z_Liste { NoParam = n, Description = n % 2 == 0 ? "pair " + n : null }).ToList();
            Func<string, int[]> filtre = requete => listes.AsQueryable().Where(ReflectionAPI.selectorObjectByT<Z_Liste>(FilterInitApi.getSelector(requete))).Select(w => w.NoParam).ToArray();
            Assert.Equal(new[] { 1, 2 }, filtre("NoParam|LessThan|3"));
            Assert.Equal(new[] { 1, 2, 3 }, filtre("NoParam|LessThanOrEqual|3"));
            Assert.Equal(new[] { 3 }, filtre("NoParam|Equal|3"));
            Assert.Equal(new[] { 3, 4, 5 }, filtre("NoParam|GreaterThanOrEqual|3"));
            Assert.Equal(new[] { 4, 5 }, filtre("NoParam|GreaterThan|3"));
            Assert.Equal(new[] { 1, 2, 4, 5 }, filtre("NoParam|NotEqual|3"));
            Assert.Equal(new[] { 4 }, filtre("Description|Contains|4"));
            Assert.Equal(new[] { 2 }, filtre("NoParam|GreaterThan|1&NoParam|LessThan|4&Description|Contains|pair"));
            var ou = FilterInitApi.getSelector("NoParam|Equal|1&NoParam|Equal|5");
            ou[1].TypeOfConcatenationExpression = "Or";
            Assert.Equal(new[] { 1, 5 }, listes.AsQueryable().Where(ReflectionAPI.selectorObjectByT<Z_Liste>(ou)).Select(w => w.NoParam));
            Assert.Null(ReflectionAPI.selectorObjectByT<Z_Liste>(FilterInitApi.getSelector("")));

            BaseDeTest.Creer();
            using (var ctx = new workEntities())
            {
                ctx.FGUnite.Add(new FGUnite { Id = "KG", DateCreation = new DateTime(2024, 1, 10) });
                ctx.FGUnite.Add(new FGUnite { Id = "T", DateCreation = new DateTime(2024, 3, 10) });
                ctx.SaveChanges();
                var depuis = ReflectionAPI.selectorObjectByT<FGUnite>("DateCreation", "GreaterThanOrEqual", new DateTime(2024, 2, 1).ToString());
                Assert.Equal("T", ctx.FGUnite.Where(depuis).Single().Id);
            }
        }

        [Fact]
        public void SaveChangesExt_EnregistreEtGardeLePaquetMultiSite()
        {
            BaseDeTest.Creer();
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
                Assert.Equal(1, saveChangesExt.Invoke(null, new object[] { ctx, new List<string> { "SITE2" } }));
            }
            using (var ctx = new workEntities())
                Assert.NotNull(ctx.FGUnite.Find("L"));

            // the synchro service is not there: the pack waits in the local store
            var attente = Stopwatch.StartNew();
            Tuple<SyncPack, List<string>> paquet = null;
            while (paquet == null && attente.Elapsed.TotalSeconds < 20)
            {
                var lu = DataPackLocal.Get().read();
                if (lu.Item1 == null)
                    Thread.Sleep(100);
                else if (lu.Item1.SyncItems.Any(w => w.EntityType == "FGUnite" && w.EntityKey.Any(k => k.Key == "Id" && (string)k.Value == "L")))
                    paquet = lu;
                else
                    DataPackLocal.Get().remove(lu.Item1);
            }
            Assert.NotNull(paquet);
            Assert.Equal(EntityState.Added, paquet.Item1.SyncItems.Single().Action);
            Assert.Equal(new[] { "SITE2" }, paquet.Item2);
            DataPackLocal.Get().remove(paquet.Item1);
        }

        [Fact]
        public void UserApi_ConnexionEtTraceUtilisateur()
        {
            BaseDeTest.Creer();
            Assert.False(UserApi.connection("ADMIN", "faux"));
            Assert.True(UserApi.connection("ADMIN", "ADMIN"));
            Assert.Equal("ADMIN", UserApi.CurrentUser.Id);

            // StacksMethods calls it by reflection, with the trace code as an int
            MethodInfo trace = typeof(UserApi).Assembly.GetType("EvbeRel.API.UserApi+TraceUtilisateur")
                .GetMethod("addTraceUtilisateur", new Type[] { typeof(int), typeof(string) });
            Assert.True((bool)trace.Invoke(null, new object[] { (int)UserApi.TypeAction.Suppression, "FHPesees : 1" }));
            using (var ctx = new workEntities())
            {
                Z_EvenementUtilisateur evenement = ctx.Z_EvenementUtilisateur.Single();
                Assert.Equal("ADMIN", evenement.Utilisateur_Id);
                Assert.Equal(4, evenement.Action_Id);
                Assert.Equal("Suppression", evenement.Action_Libelle);
                Assert.Equal("FHPesees : 1", evenement.Enregistrement);
            }
        }

        [Fact]
        public void EvbeRelSousMono_ApiSansWpf()
        {
            Assembly evbeRel = Assembly.Load("EvbeRel");
            object selecteurs = evbeRel.GetType("EvbeRel.API.FilterInitApi").GetMethod("getSelector").Invoke(null, new object[] { "Id|Equal|T" });
            Assert.Equal("T", ((List<ReflectionSelector>)selecteurs).Single().Value);
            // EvbeRel's types that derive from WPF don't load under Mono: the others are found
            Assert.Equal(typeof(SiteApi), ReflectionAPI.getTypeFromAssembly("SiteApi"));
            ReflectionAPI.setTypesFromAssemblyLocal(typeof(workEntities).Assembly.GetTypes());
            Assert.Equal(typeof(FGUnite), ReflectionAPI.getTypeFromAssembly("FGUnite", true));
        }
    }
}

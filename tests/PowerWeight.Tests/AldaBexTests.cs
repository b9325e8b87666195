/*
 * Tests of Licence, which keeps its settings in AldaBex.cle in the current directory. Each test
 * gets a new temporary directory, and the private static Licence.Instance is cleared by reflection
 * before and after the test, so every Licence.New starts from no object and no file. The tests
 * read the saved file by decrypting it with CryptageApi.Decrypt and deserialising the JSON into
 * Proprietes. They cover a refused machine code, the defaults written on first start, rejected
 * keys and the Demo weighing counter.
 */
using System;
using System.IO;
using System.Reflection;
using AldaBex;
using Newtonsoft.Json;
using Utils.API;
using Xunit;

namespace PowerWeight.Tests
{
    /// <summary>
    /// Environment.CurrentDirectory belongs to the whole process, so a test running in parallel
    /// would read and write its licence file in another test's directory.
    /// </summary>
    [CollectionDefinition("Licence", DisableParallelization = true)]
    public class LicenceCollection { }

    /// <summary>
    /// La licence lit et écrit AldaBex.cle dans le dossier courant : chaque test tourne dans un dossier temporaire,
    /// seul (collection sans parallélisme), sur une instance neuve.
    /// </summary>
    [Collection("Licence")]
    public class AldaBexTests : IDisposable
    {
        // Clé bien formée (sommes de contrôle justes) dont le code machine "ZZ" ne peut être celui d'aucune machine.
        private const string CleAutreMachine = "ZZ10521E0";
        private readonly string ancien = Environment.CurrentDirectory;
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test creates its own
        /// randomly named directory here; ancien is captured above, before the constructor changes
        /// the current directory.
        /// </summary>
        private readonly string dossier = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public AldaBexTests()
        {
            Environment.CurrentDirectory = dossier;
            // Clears the cached licence object so that nothing from an earlier test is carried
            // into this one.
            typeof(Licence).GetField("Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public void Dispose()
        {
            // The current directory is moved back before the delete, so the process is no longer
            // inside the directory it removes.
            Environment.CurrentDirectory = ancien;
            typeof(Licence).GetField("Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Directory.Delete(dossier, true);
        }

        [Fact]
        public void Sans_fichier_les_valeurs_par_defaut_sont_prises_et_ecrites_mauvais_code_sans_instance()
        {
            // Code "1234" is refused: no instance is returned and no key file is created.
            Assert.Null(Licence.New("1234"));
            Assert.False(File.Exists("AldaBex.cle"));

            Licence licence = Licence.New("0112");
            // Licence.Get returns the same object that New just built.
            Assert.Same(licence, Licence.Get());
            Assert.Equal(ModeApplication.Inconnu, licence.GetValue<ModeApplication>("ModeApplication"));
            // With no key read, the licence allows one user.
            Assert.Equal(1, Licence.GetMaxUsers());
            // The file holds encrypted JSON; decrypting and deserialising it shows the defaults
            // were written: mode Inconnu and a limit of 100 weighings.
            var ecrit = JsonConvert.DeserializeObject<Proprietes>(CryptageApi.Decrypt(File.ReadAllText("AldaBex.cle")));
            Assert.Equal(ModeApplication.Inconnu, ecrit.ModeApplication);
            Assert.Equal(100, ecrit.LimitationFlux);
        }

        [Fact]
        public void Cle_malformee_ou_d_une_autre_machine_refusee_sans_rien_changer()
        {
            Licence licence = Licence.New("0112");
            string avant = File.ReadAllText("AldaBex.cle");

            // "00Q100" is malformed, and CleAutreMachine is well formed but bound to another
            // machine; both give false.
            Assert.False(Licence.ReadLicence("00Q100"));
            Assert.False(Licence.ReadLicence(CleAutreMachine));

            // The file is identical byte for byte, and the values in memory are still the
            // defaults.
            Assert.Equal(avant, File.ReadAllText("AldaBex.cle"));
            Assert.Equal(ModeApplication.Inconnu, licence.GetValue<ModeApplication>("ModeApplication"));
            Assert.Equal(1, Licence.GetMaxUsers());
        }

        [Fact]
        public void Compteur_Demo_s_arrete_a_la_limite_et_repart_avec_le_mois()
        {
            Licence licence = Licence.New("0112");
            licence.SetValue("ModeApplication", ModeApplication.Demo);
            licence.SetValue("LimitationFlux", 2);

            // With a limit of 2, the first two weighings are allowed and the third is refused.
            Assert.True(Licence.CanSetWeight());
            Assert.True(Licence.CanSetWeight());
            Assert.False(Licence.CanSetWeight());
            // The refused call does not count, so the counter stays at 2.
            Assert.Equal(2, licence.GetValue<int>("FluxActuel"));

            // Moving InitDay back one month stands for a new month: the next call restarts the
            // counter and counts this weighing.
            licence.SetValue("InitDay", DateTime.Today.AddMonths(-1));
            Assert.True(Licence.CanSetWeight());
            // The restarted counter, 1, is already saved in the key file.
            Assert.Equal(1, JsonConvert.DeserializeObject<Proprietes>(CryptageApi.Decrypt(File.ReadAllText("AldaBex.cle"))).FluxActuel);
        }
    }
}

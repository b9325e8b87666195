/*
 * Tests the configuration assistant on config files written into a fresh temporary folder.
 * ConfigurationFile loads a file, and ServeursInstall and SQLInstall expose its
 * applicationSettings and one connection string as editable ConfigurationProperties.
 * MainViewModel.SetValues then writes the edited values back. The second test opens the whole
 * folder with Ouvrir, which gives a server page for PWLicenceService and a free page for
 * VelvaVo.exe.config. One SetValues call must save both a new free key and a changed server
 * setting.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using VelroFen.Models;
using VelroFen.ViewModels;
using Xunit;

namespace PowerWeight.Tests
{
    public class VelroFenTests : IDisposable
    {
        /// <summary>
        /// Created for each test instance, and Dispose removes it with all its files.
        /// </summary>
        private readonly string dossier = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose() => Directory.Delete(dossier, true);

        [Fact]
        public void L_assistant_change_les_cles_du_config_d_un_serveur_et_l_enregistre()
        {
            string fichier = Path.Combine(dossier, "VelvaVo.exe.config");
            File.WriteAllText(fichier, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <connectionStrings><add name=""workEntities"" connectionString=""Data Source=old.db"" providerName=""System.Data.SQLite"" /></connectionStrings>
  <applicationSettings><VelvaVo.Properties.Settings>
    <setting name=""UrlLicence"" serializeAs=""String""><value>10.0.0.1</value></setting>
    <setting name=""PortLicence"" serializeAs=""String""><value>8081</value></setting>
  </VelvaVo.Properties.Settings></applicationSettings>
</configuration>");
            var configuration = new ConfigurationFile(fichier);
            var serveurs = new ServeursInstall(configuration);
            // SQLInstall is bound to the workEntities connection string, and its single property
            // is that string.
            var work = new SQLInstall(configuration, "workEntities");
            Assert.Equal("10.0.0.1", serveurs.ConfigurationProperties.Single(p => p.Key == "UrlLicence").Value);

            serveurs.ConfigurationProperties.Single(p => p.Key == "UrlLicence").Value = "127.0.0.1";
            work.ConfigurationProperties.Single().Value = "Data Source=PowerWeight.db;BinaryGUID=False";
            var vm = new MainViewModel();
            // The properties come from two objects built on the same ConfigurationFile, and a
            // single SetValues must land both kinds of change in the one file.
            vm.SetValues(serveurs.ConfigurationProperties.Concat(work.ConfigurationProperties).ToList());

            var relu = XDocument.Load(fichier);
            Assert.Equal("127.0.0.1", relu.Descendants("setting").Single(s => (string)s.Attribute("name") == "UrlLicence").Element("value").Value);
            // The untouched setting keeps its value.
            Assert.Equal("8081", relu.Descendants("setting").Single(s => (string)s.Attribute("name") == "PortLicence").Element("value").Value);
            // The new string replaces the old one in place, so there is still a single add
            // element.
            Assert.Equal("Data Source=PowerWeight.db;BinaryGUID=False", (string)relu.Descendants("connectionStrings").Elements("add").Single().Attribute("connectionString"));
        }

        [Fact]
        public void Une_cle_libre_et_une_valeur_de_la_page_serveurs_changees_ensemble_sont_enregistrees()
        {
            string fichier = Path.Combine(dossier, "VelvaVo.exe.config");
            // This config has no appSettings section, yet the free key is expected under
            // appSettings after saving.
            File.WriteAllText(fichier, @"<configuration><applicationSettings><VelvaVo.Properties.Settings>
    <setting name=""UrlLicence"" serializeAs=""String""><value>10.0.0.1</value></setting>
  </VelvaVo.Properties.Settings></applicationSettings></configuration>");
            // The licence service's own config is where the server page takes its port and https
            // flag from.
            File.WriteAllText(Path.Combine(dossier, "PWLicenceService.exe.config"), @"<configuration><applicationSettings><PWLicenceService.Properties.Settings>
    <setting name=""Https"" serializeAs=""String""><value>True</value></setting>
    <setting name=""Port"" serializeAs=""String""><value>8081</value></setting>
  </PWLicenceService.Properties.Settings></applicationSettings></configuration>");
            var vm = new MainViewModel();
            vm.Ouvrir(dossier);
            // la page du serveur de licence : le port et le https sur lesquels PWLicenceService écoute
            var licence = (ServerInstall)vm.BaseInstallView;
            Assert.Equal(8081, licence.Port);
            // "True" reads as SSL on, and the value 8081 as the port number.
            Assert.True(licence.SSL);

            vm.ServeursInstallView.ConfigurationProperties.Single(p => p.Key == "UrlLicence").Value = "127.0.0.1";
            // The free page for the VelvaVo config is found by its title, which is the file name.
            FreeFrameInstall libre = vm.FrameInstall.OfType<FreeFrameInstall>().Single(f => f.TitleWindow == "VelvaVo.exe.config");
            libre.NewKey = "CleLibre";
            // AddCMD turns NewKey into a property, and it is the page's only one, so Single finds
            // it.
            libre.AddCMD.Execute(null);
            libre.ConfigurationProperties.Single().Value = "valeur";
            // The properties of every page are gathered into one list, so the server page and the
            // free page both write into VelvaVo.exe.config in the same call.
            vm.SetValues(vm.FrameInstall.SelectMany(f => f.ConfigurationProperties).ToList()); // Terminer

            var relu = XDocument.Load(fichier);
            Assert.Equal("127.0.0.1", relu.Descendants("setting").Single(s => (string)s.Attribute("name") == "UrlLicence").Element("value").Value);
            Assert.Equal("valeur", (string)relu.Descendants("appSettings").Elements("add").Single(a => (string)a.Attribute("key") == "CleLibre").Attribute("value"));
        }
    }
}

using System;
using System.IO;
using System.Threading;
using NorreVel;
using PellaBex;
using PowerWeight.Tests.Helpers;
using RalroTix;
using TelneTec;
using Xunit;

namespace PowerWeight.Tests
{
    public class PellaBexTests
    {
        [Fact]
        public void Saphymo_Andrea_et_CTM304_lisent_alarmes_et_mesures_en_JBus()
        {
            using (var pair = new PairModbus(rtu: true))
            using (var liaison = new Ethernet(new JBus(0), "127.0.0.1", pair.Port, 300))
            {
                // Alarm word 0x0011 is expected to raise alarms on channel 1 and on the sum, but
                // not on channel 2.
                pair.EcrireMots(0x85, 0x0011);
                // Values are read as pairs of words, low word first. The 25 at 0x87 and the 30 at
                // 0x89 are the channel backgrounds, and the 55 at 0x8F is the sum background.
                pair.EcrireMots(0x87, 25, 0, 30, 0, 0, 0, 0, 0, 55, 0);
                pair.EcrireMots(0x91, 100, 0, 100, 0, 0, 0, 0, 0, 200, 0);
                // The pair 0, 1 at 0x9B gives 1 × 65536 + 0 = 65536 for the channel 1 maximum; the
                // 40 at 0x9D gives the channel 2 maximum.
                pair.EcrireMots(0x9B, 0, 1, 40, 0, 0, 0, 0, 0, 0, 1);
                var andrea = new SaphymoAndrea(1, "Andrea", liaison, 2, true);
                Assert.Equal(EReponseFonction.FonctionReussie, andrea.LectureMesure());
                Assert.True(andrea.alarmeVoie1 && !andrea.alarmeVoie2 && andrea.alarmeVoieSomme);
                Assert.Equal(new[] { 25m, 30m, 55m, 100m, 200m, 65536m, 40m }, new[] { andrea.bruitFondVoie1, andrea.bruitFondVoie2, andrea.bruitFondVoieSomme, andrea.seuilVoie1, andrea.seuilVoieSomme, andrea.mesureMaxVoie1, andrea.mesureMaxVoie2 });
                Assert.Equal(EReponseFonction.FonctionReussie, andrea.AcquittementAlarme());
                // Acknowledging writes 0xFFFF to 0x106.
                Assert.Equal(0xFFFF, pair.Lire(0x106));

                pair.EcrireMots(0x13, 0x0400);
                pair.EcrireMots(0x03, 7, 8, 15);
                pair.EcrireMots(0x16, 0, 0, 1);
                pair.EcrireMots(0x0A, 90);
                var ctm = new SaphymoCTM304(2, "CTM", liaison, 2, true);
                Assert.Equal(EReponseFonction.FonctionReussie, ctm.LectureMesure());
                Assert.True(!ctm.alarmeVoie1 && ctm.alarmeVoie2);
                // The sum background of 65551 is 1 × 65536 + 15: the 15 at 0x05 is combined with
                // the 1 written at 0x18 as its high word.
                Assert.Equal(new[] { 7m, 8m, 65551m, 90m }, new[] { ctm.bruitFondVoie1, ctm.bruitFondVoie2, ctm.bruitFondVoieSomme, ctm.mesureMaxVoie1 });
                Assert.Equal(EReponseFonction.FonctionReussie, ctm.AcquittementAlarme());
                // The CTM304 acknowledges by writing 0xFFFF over its alarm word at 0x13.
                Assert.Equal(0xFFFF, pair.Lire(0x13));
            }
        }

        [Fact]
        public void Berthold_GammaScan_repond_a_sa_trame_de_lecture()
        {
            // The reply starts with 43 fixed characters. The measures follow as colon-separated
            // value and unit pairs, maximum then background for each channel, ending with a
            // carriage return.
            string reponse = new string('0', 43) + "40000100" + "0" + "120:cps:15:cps:130:cps:16:cps" + "\r";
            using (var pair = new PairLignes(reponse: reponse))
            using (var liaison = new Ethernet("127.0.0.1", pair.Port, 300))
            {
                var gammaScan = new BertholdGammaScan(1, "GammaScan", liaison, 1, true);
                Assert.Equal(EReponseFonction.FonctionReussie, gammaScan.LectureMesure());
                Assert.True(gammaScan.alarmeVoie1 && !gammaScan.alarmeVoie2);
                Assert.Equal(new[] { 120m, 15m, 130m, 16m }, new[] { gammaScan.mesureMaxVoie1, gammaScan.bruitFondVoie1, gammaScan.mesureMaxVoie2, gammaScan.bruitFondVoie2 });
            }
        }

        [Fact]
        public void Berthold_MultiScan_lit_le_compte_rendu_pousse()
        {
            using (var pair = new PairLignes("Fin de mesure: ALARME\nRP\tV1\tSomme\tBdF\tV1x\tSommex\n100\t110\t210\t20\t22\t42\r\n"))
            using (var liaison = new Ethernet("127.0.0.1", pair.Port, 300))
            {
                // The link is opened first, so the report the peer pushes is already there when
                // LectureMesure reads.
                Assert.True(liaison.connexion());
                var multiScan = new BertholdMultiScan(1, "MultiScan", liaison, 1, true);
                Assert.Equal(EReponseFonction.FonctionReussie, multiScan.LectureMesure());
                Assert.True(multiScan.alarme);
                // The line after the header gives, in order, the maxima of channel 1, channel 2
                // and the sum, then the three backgrounds.
                Assert.Equal(new[] { 100m, 110m, 210m, 20m, 22m, 42m }, new[] { multiScan.mesureMaxVoie1, multiScan.mesureMaxVoie2, multiScan.mesureMaxVoieSomme, multiScan.bruitFondVoie1, multiScan.bruitFondVoie2, multiScan.bruitFondVoieSomme });
            }
        }

        [Fact]
        public void Canberra_SYREN_lit_les_lignes_poussees_par_le_detecteur()
        {
            // Builds one fixed-width detector line: the timestamp, channel, background and delta
            // in padded columns, then the state word.
            Func<string, string, string, string, string> ligne = (canal, bdf, delta, etat) =>
                "01/01/2024 12:00:00".PadRight(23) + canal.PadRight(11) + bdf.PadLeft(11).PadRight(19) + delta.PadLeft(11) + " " + etat + "\r\n";
            using (var pair = new PairLignes(ligne("# 01", "12.50", "+1.25", "OK") + ligne("# 02", "14.00", "+9.00", "ALARME")))
            using (var liaison = new Ethernet("127.0.0.1", pair.Port, 200))
            using (var syren = new CanberraSYREN(1, "SYREN", liaison, true))
            {
                // SYREN reads the pushed lines on its own, so the test waits up to 15 s (150 × 100
                // ms) for the second channel to arrive.
                for (int i = 0; i < 150 && syren.mesureMaxVoie2 == 0; i++)
                    Thread.Sleep(100);
                Assert.Equal(EReponseFonction.FonctionReussie, syren.LectureMesure());
                Assert.True(!syren.alarmeVoie1 && syren.alarmeVoie2);
                // Each maximum is the background plus the delta: 12.50 + 1.25 = 13.75 and 14.00 +
                // 9.00 = 23.
                Assert.Equal(new[] { 12.5m, 13.75m, 14m, 23m }, new[] { syren.bruitFondVoie1, syren.mesureMaxVoie1, syren.bruitFondVoie2, syren.mesureMaxVoie2 });
            }
        }

        [Fact]
        public void Nanotech_lit_et_consomme_le_fichier_d_echange()
        {
            // A unique folder keeps runs apart, since the driver deletes the file it reads.
            string dossier = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dossier);
            var nanotech = new Nanotech(901, "Nanotech", null, 1, true);
            nanotech.paramNanotech.dossierEchange = dossier;
            File.WriteAllText(Path.Combine(dossier, "Ract.txt"), "RAD\n10\n12\n3\n4\n");
            Assert.Equal(EReponseFonction.FonctionReussie, nanotech.LectureMesure());
            Assert.True(nanotech.alarmeVoieSomme);
            // The sum maximum is 10 + 12 = 22 and the sum background is 3 + 4 = 7, with the alarm
            // raised.
            Assert.Equal(new[] { 22m, 7m }, new[] { nanotech.mesureMaxVoieSomme, nanotech.bruitFondVoieSomme });
            Assert.False(File.Exists(Path.Combine(dossier, "Ract.txt")));
            Directory.Delete(dossier, true);
        }

        [Fact]
        public void DetecteurViaModuleES_lit_l_alarme_et_acquitte_par_relais()
        {
            using (var pair = new PairModbus())
            using (var liaison = new Ethernet(new ModbusTCP(1), "127.0.0.1", pair.Port, 300))
            {
                pair.EcrireMots(48, 0x0001);
                // On acknowledgement the relay is held for 300 ms.
                var detecteur = new DetecteurViaModuleES<ioLogik>(1, "Portique", liaison, 1, true) { TemporisationRelaisAcquittement = 300 };
                Assert.Equal(EReponseFonction.FonctionReussie, detecteur.LectureMesure());
                Assert.True(detecteur.alarme);
                Assert.Equal(EReponseFonction.FonctionReussie, detecteur.TestLiaison());
                Assert.Equal(EReponseFonction.FonctionReussie, detecteur.AcquittementAlarme());
                Assert.Equal(1, pair.Lire(32));
                // Polls for up to 15 s for the relay at 32 to drop back to 0 once the hold ends.
                for (int i = 0; i < 150 && pair.Lire(32) != 0; i++)
                    Thread.Sleep(100);
                Assert.Equal(0, pair.Lire(32));
            }
        }

        [Fact]
        public void DetecteurDemo_donne_une_mesure_sans_alarme()
        {
            var demo = new DetecteurDemo(1, "Demo", null, 1, true);
            Assert.Equal(EReponseFonction.FonctionReussie, demo.LectureMesure());
            // The demo detector needs no link and gives a channel 1 maximum between 800 and 999.
            Assert.InRange(demo.mesureMaxVoie1, 800m, 999m);
            Assert.False(demo.alarme);
        }

        [Fact]
        public void Detecteur_muet_ou_commande_sans_objet()
        {
            using (var pair = new PairModbus(rtu: true) { Muet = true })
            using (var liaison = new Ethernet(new JBus(0), "127.0.0.1", pair.Port, 100))
            {
                // A silent peer with a 100 ms wait yields ErreurCommunication, while the GammaScan
                // acknowledgement gives FonctionIndisponible on the same link.
                Assert.Equal(EReponseFonction.ErreurCommunication, new SaphymoAndrea(1, "Andrea", liaison, 2, true).LectureMesure());
                Assert.Equal(EReponseFonction.FonctionIndisponible, new BertholdGammaScan(1, "GammaScan", liaison, 1, true).AcquittementAlarme());
            }
        }
    }
}
